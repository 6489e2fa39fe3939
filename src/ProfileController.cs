/*
 * Drives the profile screen: it shows the cached login data and lets the user change the password,
 * change the first and last name, log out or close the scene. Start hides every dialog, wires all
 * button listeners, then fills the labels through SetData. Each server action shows the progress
 * dialog and calls RestClient with a success callback and an error callback, and both callbacks
 * hide the dialog again. Successful edits are written back into the saved login model through
 * Config.SaveLoginData, so later Config.GetLoginData reads return the new values.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using JsonFx.Json;
using Facebook.Unity;
using System;
using AssemblyCSharp;

public class ProfileController : MonoBehaviour {

    public GameObject UpdatePasswordPanel;

    public Button BackButton;
    public Button CloseButtonName;
    public Button CloseButtonPassword;

    public Text TextName;

    public Text TextEmail;

    public Text TextPhoneNumber;

    public Text TextPassword;

    public Text TextTotalCarring;

    public GameObject EditProfileObject;

    public GameObject PasswordObject;

    public InputField InputPassword;

    public InputField InputConfirmPassword;

    public Button ButtonUpdatePassword;

    public Button ButtonShowUpdatePassword;

    public Button ButtonLogout;

    public GameObject UpdateNameDialog;

    public InputField InputFirstName;

    public InputField InputLastName;

    public Button ButtonShowUpdatePasswordDialog;
    public Button ButtonUpdateName;

    public AlertDialogController AlertDialog;
    public ProgressDialogController ProgressDialog;

    public RestClient RestClient;

    // Use this for initialization
    public void Start() {
        // When a Facebook session is active, the button that opens the password editor is hidden.
        if (FB.IsLoggedIn) {
            ButtonShowUpdatePassword.gameObject.SetActive(false);
        }
        AlertDialog.Hide();
        ProgressDialog.Hide();
        EditProfileObject.SetActive(false);
        UpdateNameDialog.SetActive(false);
        // UpdatePasswordPanel may be unassigned, so it is hidden only when present.
        if(this.UpdatePasswordPanel!=null){
            this.UpdatePasswordPanel.SetActive(false);
        }
        CloseButtonName.onClick.AddListener(
                    () => {
                        UpdateNameDialog.SetActive(false);
                    });
        CloseButtonPassword.onClick.AddListener(
                    () => {
                        UpdatePasswordPanel.SetActive(false);
                    });

        BackButton.onClick.AddListener(
            () => {
                // Closing unloads only the profile scene, so any scene loaded beneath it remains.
                SceneManager.UnloadSceneAsync(Scenes.PROFILE);
            });

        // Both fields are cleared before the editor opens, so earlier entries do not reappear.
        ButtonShowUpdatePassword.onClick.AddListener(
            () => {
                InputPassword.text = string.Empty;
                InputConfirmPassword.text = string.Empty;
                PasswordObject.SetActive(true);
            });

        ButtonLogout.onClick.AddListener(
            () => {
                // The user id for logout comes from the cached login model, not from the server.
                LoginResponse.LoginModel loginModel = Config.GetLoginData();
                int userId = loginModel.response.data.id;
                ProgressDialog.Show();
                RestClient.LogoutUser(userId.ToString(), response => {
                    ProgressDialog.Hide();

                    // FB.LogOut is called only when the Facebook SDK has been initialised;
                    // otherwise the Facebook step is skipped.
                    if(FB.IsInitialized) {
                        FB.LogOut();
                    }

                    // Every PlayerPrefs key is wiped before the register scene loads, so nothing
                    // saved there carries over to the next user.
                    PlayerPrefs.DeleteAll();

                    SceneManager.LoadScene("RegisterScene");

                }, message => {
                    ProgressDialog.Hide();
                    AlertDialog.Show(message, false);
                }); 
            });

        ButtonUpdatePassword.onClick.AddListener(
            () => {
                // Checks run in order: empty password, empty confirmation, mismatch, then length
                // under 8. The first failure alerts and stops. For example, "abc" typed twice
                // passes the match check but fails the length check.
                string Password = InputPassword.text;
                string ConfirmPassword = InputConfirmPassword.text;
                if(string.IsNullOrEmpty(Password)) {
                    AlertDialog.Show("Password field is empty", false);
                    return;
                }
                if(string.IsNullOrEmpty(ConfirmPassword)) {
                    AlertDialog.Show("Confirm password field is empty", false);
                    return;
                }
                if(!string.Equals(Password, ConfirmPassword)) {
                    AlertDialog.Show("Password don't match", false);
                    return;
                }
                if(Password.Length < 8) {
                    AlertDialog.Show("Password should be greater than or equal to 8 characters", false);
                    return;
                }
                LoginResponse.LoginModel LoginModel = Config.GetLoginData();
                int Userid = LoginModel.response.data.id;
                // The current password sent as the old one is the copy cached in the login model.
                // Registration stores it there, and a successful change here updates it.
                string OldPassword = LoginModel.response.data.password;

                // The editor closes before the request, so on failure the user must reopen it.
                PasswordObject.SetActive(false);
                ProgressDialog.Show();
                RestClient.ChangePassword(Userid.ToString(), OldPassword, Password, (response) => {
                    ProgressDialog.Hide();
                    InputPassword.text = string.Empty;
                    InputConfirmPassword.text = string.Empty;

                    // A null parse shows nothing. Status 1 stores the new password in the cached
                    // model and saves it, so the next change sends the correct old password. Any
                    // other status shows a generic error.
                    RestResponse.UpdatePasswordResponse updatePasswordResponse = JsonUtility.FromJson<RestResponse.UpdatePasswordResponse>(response);
                    if(updatePasswordResponse != null) {
                        if(updatePasswordResponse.response.status == 1) {
                            LoginModel.response.data.password = Password;
                            Config.SaveLoginData(LoginModel);
                            AlertDialog.Show(updatePasswordResponse.response.message, false);
                        }
                        else {
                            AlertDialog.Show("An Error occurred during update password, please try again later", false);
                        }
                    }

                }, (message) => {
                    InputPassword.text = string.Empty;
                    InputConfirmPassword.text = string.Empty;
                    ProgressDialog.Hide();
                    AlertDialog.Show(message, false);
                });
            });
        SetData();
        ButtonShowUpdatePasswordDialog.onClick.AddListener(() => {
            // Prefills the name inputs from the cached model before the dialog opens.
            LoginResponse.LoginModel loginModel = Config.GetLoginData();
            String firstName = loginModel.response.data.first_name;
            String lastName = loginModel.response.data.last_name;
            if(!string.IsNullOrEmpty(firstName)) {
                InputFirstName.text = firstName;
            }
            if(!string.IsNullOrEmpty(lastName)) {
                InputLastName.text = lastName;
            }
            InputFirstName.text = firstName;
            InputLastName.text = lastName;
            UpdateNameDialog.SetActive(true);
        });
        ButtonUpdateName.onClick.AddListener(() => {
            LoginResponse.LoginModel loginModel = Config.GetLoginData();
            string userId = loginModel.response.data.id.ToString();
            string fName = InputFirstName.text;
            string lName = InputLastName.text;

            // Checks run in order: both names non-empty, each at most 10 characters, then each
            // holding at least one letter. For example, "Christopher" (11 characters) is rejected.
            if(string.IsNullOrEmpty(fName)) {
                AlertDialog.Show("First Name is empty", false);
                return;
            }
            if(string.IsNullOrEmpty(lName)) {
                AlertDialog.Show("Last Name is empty", false);
                return;
            }
            if(fName.Length > 10) {
                AlertDialog.Show("First Name should not be greater than 10 characters", false);
                return;
            }
            if(lName.Length > 10) {
                AlertDialog.Show("LastName should not be greater than 10 characters", false);
                return;
            }
            //check for domain ==fname
            bool isFirstNameAlphabet = false;
            // Stops at the first Unicode letter, so "12ab" passes and "1234" fails. Digits alone
            // are refused despite the wording of the alert.
            foreach(var ch in fName.ToCharArray()) {
                if(Char.IsLetter(ch)) {
                    isFirstNameAlphabet = true;
                    break;
                }
            }
            if(!isFirstNameAlphabet) {
                AlertDialog.Show("First Name should be alphanumeric", false);
                return;
            }

            //check for domain ==lname
            bool isLastAlphabet = false;
            foreach(var ch in lName.ToCharArray()) {
                if(Char.IsLetter(ch)) {
                    isLastAlphabet = true;
                    break;
                }
            }

            if(!isLastAlphabet) {
                AlertDialog.Show("Last name should be alphanumeric", false);
                return;
            }

            ProgressDialog.Show();
            // On success the dialog closes and the reply is parsed as a full login model. Only its
            // status and names are used.
            RestClient.UpdateUserProfile(userId, fName, lName, response => {
                ProgressDialog.Hide();
                UpdateNameDialog.SetActive(false);

                // The saved model is read again inside the callback, and only the name fields are
                // overwritten. The other cached fields, such as the password and satoshi, keep
                // their saved values.
                LoginResponse.LoginModel loginModelSaved = Config.GetLoginData();
                LoginResponse.LoginModel updateNameResponse = JsonUtility.FromJson<LoginResponse.LoginModel>(response);
                if(updateNameResponse.response.status == 1) {
                    AlertDialog.Show("Profile updated successfully.", false);
                    string firstName = updateNameResponse.response.data.first_name;
                    string lastName = updateNameResponse.response.data.last_name;

                    loginModelSaved.response.data.first_name = firstName;
                    loginModelSaved.response.data.last_name = lastName;

                    Config.SaveLoginData(loginModelSaved);
                    // Builds the display name as the first name plus a space and the last name.
                    // With an empty first name the result has a leading space, e.g. " Lee".
                    string name = string.Empty;
                    if(!string.IsNullOrEmpty(firstName)) {
                        name = firstName;
                    }
                    if(!string.IsNullOrEmpty(lastName)) {
                        name = name + " " + lastName;
                    }
                    TextName.text = name;
                }
                else {
                    AlertDialog.Show("An Error occurred during update profile, please try again later", false);
                }
            }, message => {
                ProgressDialog.Hide();
                UpdateNameDialog.SetActive(false);
                AlertDialog.Show("An Error occurred during update profile, please try again later", false);
            });
        });
    }

    /// <summary>
    /// Copies the cached login data into the labels. With no saved login it does nothing and the
    /// labels keep their scene text.
    /// </summary>
    private void SetData() {
        LoginResponse.LoginModel loginData = Config.GetLoginData();

        if(loginData != null) {
            string firstName = loginData.response.data.first_name;
            string lastName = loginData.response.data.last_name;
            string email = loginData.response.data.email;
            string phoneNumber = loginData.response.data.phone_number;
            string password = loginData.response.data.password;
            string loginType = loginData.response.data.user_type;

            string name = string.Empty;

            if(!string.IsNullOrEmpty(firstName)) {
                name = firstName;
            }
            if(!string.IsNullOrEmpty(lastName)) {
                name = name + " " + lastName;
            }
            TextName.text = name;

            if(string.IsNullOrEmpty(email)) {

                TextEmail.text = string.Empty;
            }
            else {
                TextEmail.text = email;
            }

            // The phone label is set only for a non-empty number; otherwise it keeps whatever text
            // the scene gave it.
            if(!string.IsNullOrEmpty(phoneNumber)) {
                TextPhoneNumber.text = phoneNumber;
            }
            Debug.Log("LoginType: " + loginType);
            // Accounts whose user_type is "social" have the password row hidden.
            if(loginType != null) {
                if(loginType.Equals("social")) {
                    PasswordObject.SetActive(false);
                }
            }
            // Masks the password with one asterisk per character, so an 8-character password shows
            // "********".
            TextPassword.text = new string('*', password.Length);
            // Concatenating with an empty string turns the satoshi value into label text.
            TextTotalCarring.text = string.Empty + loginData.response.data.satoshi;
        }
    }


    // Update is called once per frame
    void Update() {

        // Escape, which Unity also reports for the Android back button, closes the profile just
        // like BackButton does.
        if(Input.GetKeyDown(KeyCode.Escape)) {
            SceneManager.UnloadSceneAsync(Scenes.PROFILE);
        }
    }

}
