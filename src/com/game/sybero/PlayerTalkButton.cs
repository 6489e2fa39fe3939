/*
 * A per-player talk button that reports hover state to a single callback. Pointer enter calls
 * pressChanged with the player's PhotonID and true; pointer exit calls it with false. The click,
 * down, up and select handlers are empty. The caller sets the name, the id and the callback
 * through the three setters; until SetId runs, the reported id is 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace com.game.sybero
{
    public class PlayerTalkButton : MonoBehaviour, IPointerClickHandler,IPointerDownHandler,IPointerUpHandler,IPointerEnterHandler,IPointerExitHandler,ISelectHandler
    {
        public delegate void PressChanged(int PhotonID, bool Status);

        public Text PlayerName;

        /// <summary>
        /// Zero until SetId is called, and that zero is passed to the callback.
        /// </summary>
        private int PhotonID;

        public Image IsTalkingImage;

        /// <summary>
        /// Public, so it can also be assigned directly; while it is null, enter and exit events are
        /// logged but not reported.
        /// </summary>
        public PressChanged pressChanged;

        public void SetPressChanged(PressChanged pressChanged)
        {
            this.pressChanged = pressChanged;
        }

        public void SetName(string name)
        {
            PlayerName.text = name;
        }

        public void SetId(int ID)
        {
            PhotonID = ID;
        }

		#region IPointerEnterHandler implementation


		public void OnPointerEnter (PointerEventData evd)
		{
            Debug.Log("OnPointerEnter");

			if (pressChanged != null) {
				// Reports true as the pointer enters, and the matching exit reports false, so the
				// state lasts only while the pointer is over the button.
				pressChanged (this.PhotonID, true);
			}
		}

		#endregion

		#region IPointerExitHandler implementation

		public void OnPointerExit (PointerEventData evd)
		{
            Debug.Log("OnPointerExit");

            if (pressChanged != null) {
				pressChanged (this.PhotonID, false);
			}
		}
		#endregion

        #region IPointerClickHandler implementation
        /// <summary>
        /// Left empty; click, down, up and select trigger no callback.
        /// </summary>
        public void OnPointerClick(PointerEventData evd)
        { 
           
        }
        #endregion

        #region IPointerDownHandler implementation
        public void OnPointerDown(PointerEventData evd)
        {
        }
        #endregion

        #region IPointerUpHandler implementation

        public void OnPointerUp(PointerEventData evd)
        { 
        }
        #endregion

        #region ISelectHandler implementation

        public void OnSelect(BaseEventData evd)
        {
             
        }
        #endregion
    }
}
