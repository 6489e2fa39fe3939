/*
 * Shows or hides a dialog by toggling the GameObject this component sits on.
 */
using UnityEngine;

public class ProgressDialogController : MonoBehaviour {

    public void Show() {
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }
}
