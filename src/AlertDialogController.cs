/*
 * A reusable message dialog. Its Show overloads set the text, the OK button's visibility and an
 * optional callback, and remember whether the parent object was switched on so that Hide can
 * switch it off again.
 */
using UnityEngine;
using UnityEngine.UI;
using AssemblyCSharp;

public class AlertDialogController : MonoBehaviour
{
    public Text TextMessage;
    public Button ButtonOk;

    public delegate void OnOkDelegate();
    /// <summary>
    /// Every Show except the overload that takes a callback clears this, so an old callback never
    /// fires for a later message.
    /// </summary>
    private OnOkDelegate OkDelegate = null;


    // Use this for initialization
    void Start()
    {
        ButtonOk.onClick.AddListener(ButtonOkClick);
    }

    void ButtonOkClick()
    {
        // The dialog hides before the callback runs, so a callback that calls Show again leaves
        // the dialog visible.
        Hide();
        if (OkDelegate != null)
        {
            OkDelegate();
        }
    }

    public void SetMessage(string message)
    {
        TextMessage.text = message;
    }

    /// <summary>
    /// Holds the ShowParent choice of the last Show. Hide deactivates the parent only when it is
    /// true.
    /// </summary>
    private bool HideParent = false;
    /// <summary>
    /// This overload leaves the message text and the OK button as the previous call set them.
    /// </summary>
    public void Show(bool ShowParent = false)
    {
        OkDelegate = null;
        gameObject.SetActive(true);
        if (ShowParent)
        {
            HideParent = true;
            gameObject.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            HideParent = false;
        }

    }

    public void Show(string message, bool ShowParent = false)
    {
        OkDelegate = null;
        SetMessage(message);
        gameObject.SetActive(true);
        ButtonOk.gameObject.SetActive(true);
        if (ShowParent)
        {
            HideParent = true;
            gameObject.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            HideParent = false;
        }
    }

    public void ShowWithoutOkButton(string message, bool ShowParent = false)
    {
        OkDelegate = null;
        SetMessage(message);
        gameObject.SetActive(true);
        ButtonOk.gameObject.SetActive(false);
        if (ShowParent)
        {
            HideParent = true;
            gameObject.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            HideParent = false;
        }
    }

    public void Show(string message, OnOkDelegate OkDelegateValue, bool ShowParent = false)
    {
        OkDelegate = OkDelegateValue;
        SetMessage(message);
        gameObject.SetActive(true);
        ButtonOk.gameObject.SetActive(true);
        if (ShowParent)
        {
            HideParent = true;
            gameObject.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            HideParent = false;
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        if (HideParent)
        {
            gameObject.transform.parent.gameObject.SetActive(false);
        }
    }

}
