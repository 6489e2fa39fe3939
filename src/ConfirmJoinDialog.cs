/*
 * Yes/no confirmation dialog: the confirm button hides the dialog and then runs the registered
 * callback, while the close button only hides it. Show and Hide toggle both this object and its
 * parent, so the parent panel appears and disappears together with the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmJoinDialog : MonoBehaviour {

    public delegate void ConfirmJoinDelegate();
    public ConfirmJoinDelegate confirmJoinListener;
    public Button ConfirmButton;
    public Button CloseButton;

    
    public void setConfirmJoinListener(ConfirmJoinDelegate confirmJoinListener)
    {
        this.confirmJoinListener = confirmJoinListener;
    }

    // Use this for initialization
    void Start () {
        ConfirmButton.onClick.AddListener(() =>
        {
            Hide();
            // The listener is optional; with none set, confirming just closes the dialog.
            if (confirmJoinListener != null)
            {
                confirmJoinListener();
            }
        });

        CloseButton.onClick.AddListener(() =>
        {
            Hide();
        });
    }
	
    //Use this to display dialog
    public void Show()
    {
        gameObject.SetActive(true);
        gameObject.transform.parent.gameObject.SetActive(true);
    }

    //Use this to hide dialog
    public void Hide()
    {
        gameObject.SetActive(false);
        gameObject.transform.parent.gameObject.SetActive(false);
    }
}
