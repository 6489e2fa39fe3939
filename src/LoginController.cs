/*
 * Runs the login screen: it wires the login, register, Facebook and forgot-password buttons to
 * handlers that validate input, call the server and report results through the alert and progress
 * dialogs. Email login and Facebook login each build a form and hand the request to the same
 * WaitForRequest coroutine. That coroutine parses the reply, saves it through Config, sets the
 * Photon nickname and loads the next scene on success. The progress dialog is shown before each
 * request and hidden in every reply path.
 */
using System.Collections;
using System.Collections.Generic;
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoginController : MonoBehaviour
{

    /// <summary>
    /// Set in Awake to whichever instance woke last, with no duplicate check.
    /// </summary>
    public static LoginController instance;
    public AlertDialogController AlertDialog;
    public ProgressDialogController ProgressDialog;

    public InputField InputUserEmail;
    public InputField InputUserPassword;
    public Button ButtonLogin;
    public Button ButtonGotoRegister;
    public Button FacebookButton;

    public Button ButtonForgotPassword;
    public GameObject popUpForgotPassword;
    public Button SubmitForgotButton;
    public InputField InputForgotPassword;
    public Button ButtonCloseForgotPassword;

    FBController FbController;
    public RestClient RestClient;
    public string playerName;

    void Awake()
    {
        instance = this;
        // Created and initialised in Awake so it is ready before Start wires the Facebook button
        // to it.
        FbController = new FBController();
        FbController.init();
    }

    // Use this for initialization
    void Start()
    {

        // Hides both dialogs and the forgot-password popup, so the scene opens on the plain login
        // form.
        AlertDialog.Hide();
        ProgressDialog.Hide();
        popUpForgotPassword.SetActive(false);

        FacebookButton.onClick.AddListener(() =>
        {

            ProgressDialog.Show();

            // Both the success and the failure callbacks hide the progress dialog shown just
            // above.
            FbController.StartFacebookLogin(
                (string FacebookUserId, string FirstName, string LastName) =>
                {
                    ProgressDialog.Hide();
                    // The fixed string passed as the password ends up in the saved login data
                    // through WaitForRequest.
                    LoginSocial(FacebookUserId, FirstName, LastName, "password");

                }, () =>
                {

                    ProgressDialog.Hide();
                    AlertDialog.Show("Facebook Login Failed", false);
                });

        });

        ButtonLogin.onClick.AddListener(OnLoginClick);
        ButtonGotoRegister.onClick.AddListener(RegisterNowClick);

        ButtonForgotPassword.onClick.AddListener(ForgotPasswordClick);
        SubmitForgotButton.onClick.AddListener(SubmitForgotButtonClick);
        ButtonCloseForgotPassword.onClick.AddListener(ButtonCloseForgotPasswordClick);


    }

    // Update is called once per frame
    void Update()
    {

    }

    private void ForgotPasswordClick()
    {
        popUpForgotPassword.SetActive(true);
    }

    private void ButtonCloseForgotPasswordClick()
    {
        popUpForgotPassword.SetActive(false);
        InputForgotPassword.text = string.Empty;
    }
    private void SubmitForgotButtonClick()
    {

        // Only an empty field is rejected; whitespace-only text is still sent.
        if (InputForgotPassword.text.Length == 0)
        {
            AlertDialog.Show("Email is empty", false);

        }
        else
        {
            ProgressDialog.Show();

            RestClient.ForgotPassword(InputForgotPassword.text,
                (response) =>
                {
                    // The popup is closed and the field cleared before the reply is parsed, so
                    // this happens whatever status the server returns.
                    popUpForgotPassword.SetActive(false);
                    ProgressDialog.Hide();
                    InputForgotPassword.text = string.Empty;
                   ForgotpasswordModel.ForgotpasswordModel forgotPasswordResponse = JsonUtility.FromJson<ForgotpasswordModel.ForgotpasswordModel>(response);
                    // If the reply parses to null, no alert is shown; the progress dialog is
                    // already hidden.
                    if (forgotPasswordResponse != null)
                    {
                        if (forgotPasswordResponse.response.status == 1)
                        {
                            AlertDialog.Show(forgotPasswordResponse.response.success, false);
                        }
                        else
                        {
                            AlertDialog.Show(forgotPasswordResponse.response.message, false);
                        }
                    }



                }, (message) =>
                {
                    // On a request error the popup and its text are left as they were, so the user
                    // can resubmit.
                    ProgressDialog.Hide();
                    AlertDialog.Show(message, false);
                });

        }

    }

    void OnLoginClick()
    {
        string Email = InputUserEmail.text;
        string Password = InputUserPassword.text;

        // Email is checked before password, so only one alert appears even when both fields are
        // empty.
        if (Email.Length == 0)
        {
            AlertDialog.Show("Please Enter Email", false);
        }
        else if (Password.Length == 0)
        {
            AlertDialog.Show("Please Enter Password", false);
        }
        else
        {
            LoginNormal(Email, Password);
        }
    }

    void RegisterNowClick()
    {
        SceneManager.LoadScene("RegisterScene");
    }

    void LoginNormal(string Email, string Password)
    {
        WWWForm form = new WWWForm();

        string deviceType = Utils.GetDeviceType();
        string device_token = Config.GetDeviceToken();
        string device_id = Utils.GetDeviceUniqueIdentifier();

        form.AddField("device_type", deviceType);
        form.AddField("device_token", device_token);
        form.AddField("device_id", device_id);
        form.AddField("user_type", "self");

        // The form body is taken here; the form's header dictionary below is extended with an
        // Authorization entry before both go into the request.
        byte[] rawData = form.data;

        var headers = form.headers;
        // Credentials are sent as HTTP Basic auth: with email "a" and password "b", "a:b" is
        // Base64-encoded to "YTpi", giving "Basic YTpi".
        string authorization = Email + ":" + Password;
        var authorization_base64 = System.Convert.ToBase64String(
            System.Text.Encoding.UTF8.GetBytes(authorization));
        headers["Authorization"] = "Basic " + authorization_base64;

        ProgressDialog.Show();

        // Passing body data makes this a POST to the login URL.
        WWW www = new WWW(RestURL.LOGIN_URL, rawData, headers);

        StartCoroutine(WaitForRequest(www, Password));
    }

    /// <summary>
    /// Sends no Authorization header; the account is identified by social_id, and first_name and
    /// last_name are added only when they are non-empty.
    /// </summary>
    void LoginSocial(string FacebookUserID, string FirstName, string LastName, string Password)
    {

        WWWForm form = new WWWForm();

        string deviceType = Utils.GetDeviceType();
        string device_token = Config.GetDeviceToken();
        string device_id = Utils.GetDeviceUniqueIdentifier();

        form.AddField("device_type", deviceType);
        form.AddField("device_token", device_token);
        form.AddField("device_id", device_id);
        form.AddField("user_type", "social");
        form.AddField("social_id", FacebookUserID);

        if(!string.IsNullOrEmpty(FirstName))
            form.AddField("first_name", FirstName);

        if (!string.IsNullOrEmpty(LastName))
            form.AddField("last_name", LastName);

        byte[] rawData = form.data;

        ProgressDialog.Show();

        WWW www = new WWW(RestURL.LOGIN_URL, rawData);

        StartCoroutine(WaitForRequest(www,Password));
    }

    /// <summary>
    /// Waits for the request to finish, then hides the progress dialog before looking at the
    /// result.
    /// </summary>
    private IEnumerator WaitForRequest(WWW www,string Password)
    {
        yield return www;

        ProgressDialog.Hide();

        // check for errors
        if (www.error == null)
        {
            string data = www.text;
            Debug.Log(data);
            LoginResponse.LoginModel loginInfo = JsonUtility.FromJson<LoginResponse.LoginModel>(data);
            // The password passed in overwrites the parsed one, so the data saved below carries
            // it.
            loginInfo.response.data.password = Password;
            // playerName is built before the status check, so it is updated even when login fails.
            playerName = loginInfo.response.data.first_name + " " + loginInfo.response.data.last_name;
            if (loginInfo.response.status == 1)
            {
                // The login data is saved and the Photon nickname is set before the scene change.
                Config.SaveLoginData(loginInfo);
                PhotonNetwork.player.NickName = playerName;
                SceneManager.LoadScene(Scenes.TERMS_OF_USE_SCENE);
            }
            else
            {
                AlertDialog.Show(loginInfo.response.message, false);
            }
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
            AlertDialog.Show(www.error, false);
        }
        // Runs after both the success path and the error path.
        www.Dispose();
    }
}
