/*
 * Shows or hides its own game object, optionally switching its parent on or off too, so an
 * indicator can appear with its container.
 */
using UnityEngine;

public class SceneProgress : MonoBehaviour {

    public void Show(bool ShowParent = false)
    {
        if (ShowParent)
        {
            gameObject.transform.parent.gameObject.SetActive(true);
        }
        gameObject.SetActive(true);
    }

    public void Hide(bool HideParent = false)
    {
        if (HideParent)
        {
            gameObject.transform.parent.gameObject.SetActive(false);
        }
        gameObject.SetActive(false);
    }
}
