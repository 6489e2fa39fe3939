/*
 * Dialog that asks for a group name: Show activates it with its parent and stores the callback,
 * and the OK button hides the dialog and passes the typed title to that callback. The callback is
 * only set in Show, so OK does nothing useful until Show has been called.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateGroupDialog : MonoBehaviour {
    public delegate void CreateDialogDelegate(string title);
    public Button CloseButton;
    public Button OkButton;
    public InputField InputName;

    public CreateDialogDelegate createDialogListener;

    // Use this for initialization
    void Start () {

        CloseButton.onClick.AddListener(() =>
        {
            Hide();
        });

        OkButton.onClick.AddListener(() =>
        {
            string title = InputName.text;
            // An empty field keeps the dialog open and calls nothing.
            if (!string.IsNullOrEmpty(title))
            {
                Hide();
                if (createDialogListener != null)
                {
                    createDialogListener(title);
                }
            }
        });
    }

    //메시지를 지정하여 다이얼로그를 표시한다.
    //이때 parent대상체에도 active속성을 설정하여야 한다.
    public void Show(CreateDialogDelegate createDialogListener)
    {
        gameObject.SetActive(true);
        gameObject.transform.parent.gameObject.SetActive(true);

        this.createDialogListener = createDialogListener;
    }

    //다이얼로그를 숨긴다.
    public void Hide()
    {
        gameObject.SetActive(false);
        gameObject.transform.parent.gameObject.SetActive(false);
    }
}
