/*
 * Runs the sign-up screen. It either validates email registration input and posts it to the
 * register URL, or signs in through Facebook and posts a social login to the login URL. Awake
 * creates and initialises the Facebook helper before Start wires the buttons. Both server paths
 * finish in WaitForRequest, which saves the login model on status 1, sets the Photon nickname and
 * moves to the terms-of-use scene. Each path shows the progress dialog before the request, and the
 * coroutine hides it when the request completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using JsonFx.Json;
using AssemblyCSharp;

public class RegisterController : MonoBehaviour {

    public InputField InputName;
    public InputField InputLastName;
    public InputField InputPhoneNumber;
    public InputField InputEmail;
    public InputField InputPassword;
    public InputField InputConfirmPassword;
    public Button ButtonRegister;
    public Button ButtonGotoLogin;
    public Button FacebookButton;

    public AlertDialogController AlertDialog;
    public ProgressDialogController ProgressDialog;
    FBController FBController;
    // Use this for initialization
    void Awake() {
        // The helper is built in Awake, so it is ready before Start attaches the Facebook button
        // listener.
        FBController = new FBController();
        FBController.init();
    }
    void Start() {
        AlertDialog.Hide();
        ProgressDialog.Hide();
        ButtonRegister.onClick.AddListener(OnRegisterButtonClick);       
        ButtonGotoLogin.onClick.AddListener(OnGotoButtonClick);
        FacebookButton.onClick.AddListener(()=> {
            ProgressDialog.Show();
            // On success the Facebook id and names go to LoginSocial with the fixed password
            // "password"; on failure a fixed alert is shown.
            FBController.StartFacebookLogin((FacebookUserId, FirstName, LastName)=> {
                ProgressDialog.Hide();
                LoginSocial(FacebookUserId, FirstName, LastName, "password");
            },()=> {
                ProgressDialog.Hide();
                AlertDialog.Show("Facebook Login Failed", false);
            });
        });
    }

    // Update is called once per frame
    void Update () {
        
    }

    /// <summary>
    /// Validation order: first name, then last name (each non-empty, at most 10 characters, holding
    /// a letter), then email non-empty, password and confirmation non-empty, equality, and length
    /// of at least 8. The phone number is not checked, and the email is checked only for emptiness.
    /// </summary>
    void OnRegisterButtonClick() {

        string FirstName = InputName.text;
        string LastName = InputLastName.text;
        string Email = InputEmail.text;
        string Password = InputPassword.text;
        string ConfirmPassword = InputConfirmPassword.text;
        string PhoneNumber = InputPhoneNumber.text;

        if (FirstName.Length == 0) {
            AlertDialog.Show("First Name is empty", false);
            return;
        }

        if (FirstName.Length > 10) {
            AlertDialog.Show("First Name should not be greater than 10 characters", false);
            return;
        }

        //check for domain ==fname       
        bool isFirstNameAlphabet = false;
        // Any single Unicode letter is enough, so "a1" passes and "123" fails.
        foreach (var ch in FirstName.ToCharArray()) {
            if (char.IsLetter(ch)) {
                isFirstNameAlphabet = true;
                break;
            }
        }
        if (!isFirstNameAlphabet) {
            AlertDialog.Show("First Name should be alphanumeric", false);
            return;
        }


        //check for Last Name
        if (LastName.Length == 0) {
            AlertDialog.Show("Last Name is empty", false);
            return;
        }

        if (LastName.Length > 10) {
            AlertDialog.Show("Last Name should not be greater than 10 characters", false);
            return;
        }

        //check for domain ==lname
        bool isLastNameAlphabet = false;
        foreach (var ch in LastName.ToCharArray()) {
            if (char.IsLetter(ch)) {
                isLastNameAlphabet = true;
                break;
            }
        }

        if (!isLastNameAlphabet) {
            AlertDialog.Show("Last name should be alphanumeric", false);
            return;
        }
        //check for Email
        if (Email.Length == 0) {
            AlertDialog.Show("Email is empty", false);
            return;
        }


        //check for password

        if(Password.Length == 0) {
            AlertDialog.Show("Password is empty", false);
            return;
        }
        //check for confirm password
        if(ConfirmPassword.Length == 0) {
            AlertDialog.Show("Confirm password is empty", false);
            return;
        }
        
        // Equality is checked before length, so "abc" and "abd" report a mismatch rather than a
        // short password.
        if(!Password.Equals(ConfirmPassword)) {
            AlertDialog.Show("Password doesn't match", false);
            return;
        }

        if(Password.Length < 8) {
            AlertDialog.Show("Password should be greater than or equal to 8 characters", false);
            return;
        }
        Register(FirstName, LastName, Email, Password, PhoneNumber);
    }


    void OnGotoButtonClick() {
        SceneManager.LoadScene("LoginScene");
    }


    /// <summary>
    /// Builds the registration form. The email doubles as the username, the password is also sent
    /// as confirm_password, and user_type "self" separates this path from the "social" one.
    /// </summary>
    void Register(string FirstName, string LastName, string Email, string Password, string PhoneNumber) {
        WWWForm Form = new WWWForm();
        Form.AddField("username", Email);
        Form.AddField("password", Password);
        Form.AddField("confirm_password", Password);
        Form.AddField("email", Email);
        Form.AddField("user_type", "self");

        string DeviceType = Utils.GetDeviceType();
        string DeviceToken = Config.GetDeviceToken();
        string UdidID = Utils.GetDeviceUniqueIdentifier();

        Form.AddField("device_type", DeviceType);
        Form.AddField("device_token", DeviceToken);
        Form.AddField("device_id", UdidID);

        Form.AddField("first_name", FirstName);
        Form.AddField("last_name", LastName);
        Form.AddField("phone_number", PhoneNumber);
 
        ProgressDialog.Show();
        // Giving WWW a form makes it a POST. The coroutine receives the plain password so it can
        // be cached with the login data.
        WWW Www = new WWW(RestURL.REGISTER_URL, Form);
        StartCoroutine(WaitForRequest(Www, Password));
    }

    /// <summary>
    /// Waits for the request to finish, then hides the progress dialog. A transport error is logged
    /// and shown. Otherwise the reply is parsed as a login model: status 1 saves it, sets the
    /// Photon nickname and loads the terms-of-use scene, and any other status shows the response's
    /// error text. The WWW is disposed on every path.
    /// </summary>
    IEnumerator WaitForRequest(WWW www, string Password) {

        yield return www;
        ProgressDialog.Hide();

        if(www.error == null) {
            string Response = www.text;
            LoginResponse.LoginModel LoginResponse = JsonUtility.FromJson<LoginResponse.LoginModel>(Response);

            // The password is written into the parsed model before the status check, because the
            // server reply is not relied on to carry it. ProfileController later masks it and
            // sends it as the old password.
            LoginResponse.response.data.password = Password;
            // Joins the names with a space, e.g. "Ann" and "Lee" give "Ann Lee".
            string Name = LoginResponse.response.data.first_name + " " + LoginResponse.response.data.last_name;
            if(LoginResponse.response.status == 1) {
                Config.SaveLoginData(LoginResponse);
                PhotonNetwork.player.NickName = Name;
                SceneManager.LoadScene(Scenes.TERMS_OF_USE_SCENE);
            }
            else {
                AlertDialog.Show(LoginResponse.response.error, false);
            }
        }
        else {
            Debug.Log("WWW Error: " + www.error);
            AlertDialog.Show(www.error, false);
        }
        www.Dispose();
    }

    /// <summary>
    /// Builds a social login carrying device details, user_type "social" and the Facebook id. It
    /// posts the encoded form bytes to the login URL and reuses WaitForRequest with the password
    /// "password".
    /// </summary>
    void LoginSocial(string FacebookUserID, string FirstName, string LastName, string Password) {
        WWWForm Form = new WWWForm();
        string DeviceType = Utils.GetDeviceType();
        string DeviceToken = Config.GetDeviceToken();
        string UdidID = Utils.GetDeviceUniqueIdentifier();

        Form.AddField("device_type", DeviceType);
        Form.AddField("device_token", DeviceToken);
        Form.AddField("device_id", UdidID);
        Form.AddField("user_type", "social");

        Form.AddField("social_id", FacebookUserID);

        // Names are sent only when Facebook supplied them.
        if(!string.IsNullOrEmpty(FirstName)) {
            Form.AddField("first_name", FirstName);
        }
        if(!string.IsNullOrEmpty(LastName)) {
            Form.AddField("last_name", LastName);
        }
        byte[] data = Form.data;
        ProgressDialog.Show();
        WWW www = new WWW(RestURL.LOGIN_URL, data);
        StartCoroutine(WaitForRequest(www, "password"));

    }

    /// <summary>
    /// Alternative login-response handler. On status 1 it saves the raw response text and shows the
    /// server message, and closing that alert loads the login scene. Other statuses show the
    /// message, and transport errors are only logged.
    /// </summary>
    IEnumerator LoginRequestCoroutine(	WWW www) {

        yield return www;
        ProgressDialog.Hide();

        if(www.error == null) {
            string Response = www.text;
            LoginResponse.LoginModel LoginResponse = JsonUtility.FromJson<LoginResponse.LoginModel>(Response);
            if(LoginResponse.response.status == 1) {
                Config.SaveLoginData(Response);
                AlertDialog.Show(LoginResponse.response.message, ()=> {
                    SceneManager.LoadScene(Scenes.LOGIN_SCENE);
                }, false);
            }
            else {
                AlertDialog.Show(LoginResponse.response.message, false);
            }
        }
        else {
            Debug.Log("WWW Error: " + www.error);
        }
    }
}
