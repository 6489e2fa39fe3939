/*
 * Shows the user's redeem code. Start wires the back button, hides both dialogs and requests the
 * code for the cached user id. A reply with status 1 fills the label; any other status, or a
 * transport error, shows a message in the alert.
 */
using JsonFx.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using AssemblyCSharp;

public class RedeemController : MonoBehaviour {

    public Button BackButton;

    public Text TextRedeemCode;    
    public RestClient RestClient;   
    public AlertDialogController AlertDialog;
    public ProgressDialogController ProgressDialog;


    // Use this for initialization
    void Start () {
        BackButton.onClick.AddListener(() => {
            SceneManager.UnloadSceneAsync(Scenes.REDEEM);
        });
        AlertDialog.Hide();
        ProgressDialog.Hide();
        GetRedeemCode();
    }
	
    void GetRedeemCode() {
        LoginResponse.LoginModel loginData = Config.GetLoginData();
        // With no saved login, no request is made and the label keeps its scene text.
        if(loginData == null) {
            return;
        }
        // Turns the integer id into text, e.g. 42 becomes "42".
        string UserId = string.Empty + loginData.response.data.id;
        if(string.IsNullOrEmpty(UserId)) {
            return;
        }
        ProgressDialog.Show();
        RestClient.GetRedeemCode(UserId, Response => {
            ProgressDialog.Hide();
            // A reply that parses to null is ignored, so no alert appears.
            RedeemCodeResponse.RedeemCodeModel redeemCodeModel = JsonUtility.FromJson<RedeemCodeResponse.RedeemCodeModel>(Response);
            if(redeemCodeModel != null) {
                if(redeemCodeModel.response.status == 1) {
                    TextRedeemCode.text = string.Empty + redeemCodeModel.response.redeem_code;
                }
                else {
                    AlertDialog.Show(redeemCodeModel.response.message, false);
                }
            }
        }, message => {
            ProgressDialog.Hide();
            AlertDialog.Show(message, false);
        });
    }

    // Update is called once per frame
    void Update () {

        // Escape, also raised by the Android back button, closes the scene like BackButton does.
        if(Input.GetKeyDown(KeyCode.Escape)) {
            SceneManager.UnloadSceneAsync(Scenes.REDEEM);
        }
    }
}
