/*
 * Wires the menu's buttons when the component starts. Most buttons load another scene on top of
 * the current ones. The back button unloads the game menu scene itself. The redeem button opens an
 * external page for the logged-in user. Because scenes load additively, the menu stays loaded
 * beneath them until back is pressed.
 */
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using UnityEngine.SceneManagement;

public class GameMenuController : MonoBehaviour
{
	public Button BackButton;

    public Button ProfileButton;

	public Button ScoreDetails;

	public Button RedeemPoints;

	public Button Settings;

	public Button Notifications;

	public Button TopTenUsers;

	public Button Store;

	public Button Aboutus;

	public Button Help;
    
    public Button PrivacyPolicy;

    public Button BuyCoins;

    public GameObject StoreAlert;

    public Button CustomCharacter;

    private void Awake()
	{
		
	}

	private void Start()
    {
		// Each button field must be assigned in the inspector before Start runs, because every
		// listener is added through its field.
		BackButton.onClick.AddListener(delegate
		{
			SceneManager.UnloadSceneAsync(Scenes.GAME_MENU_SCENE);
        });

        ProfileButton.onClick.AddListener(delegate 
        {
            LoadSceneAdditive(Scenes.PROFILE);
		});

		ScoreDetails.onClick.AddListener(delegate
        {
            LoadSceneAdditive(Scenes.SCORE);
        });

        RedeemPoints.onClick.AddListener(delegate
        {
            // Login data is read at click time, not at start, so the email used is whatever is
            // stored when the button is pressed.
            LoginResponse.LoginModel loginModel = Config.GetLoginData();
            // The email is appended directly after the redeem base URL.
            Application.OpenURL(RestURL.BASE_URL_REDEEM + loginModel.response.data.email);
        });

        Settings.onClick.AddListener(delegate
        {
            LoadSceneAdditive(Scenes.SETTING);
        });

        TopTenUsers.onClick.AddListener(delegate
        {
            LoadSceneAdditive(Scenes.TOP_TEN_USERS);
        });

        Notifications.onClick.AddListener(delegate
        {
            LoadSceneAdditive(Scenes.NOTIFICATIONS);
        });

        Store.onClick.AddListener(delegate
        {
            LoadSceneAdditive(Scenes.WebView);
        });

        BuyCoins.onClick.AddListener(delegate
        {
            LoadSceneAdditive(Scenes.BUY_COIN);
        });

        Aboutus.onClick.AddListener(delegate
        {
            LoadSceneAdditive(Scenes.ABOUT);
        });

        Help.onClick.AddListener(delegate
        {
            LoadSceneAdditive(Scenes.HELP);
        });

        PrivacyPolicy.onClick.AddListener(delegate
        {
            LoadSceneAdditive(Scenes.PRIVACY_POLICY);
        });

        CustomCharacter.onClick.AddListener(delegate
        {
            LoadSceneAdditive(Scenes.CHARACTER_SELECTION);
        });
    }

	/// <summary>
	/// Yields one frame, then unloads the game menu scene.
	/// </summary>
	IEnumerator UnloadGameMenu()
	{
		yield return null;

		SceneManager.UnloadSceneAsync(Scenes.GAME_MENU_SCENE);
	}

	void LoadSceneAdditive(string scene)
	{
		// Additive mode keeps already loaded scenes, this menu included; the returned operation is
		// not kept or awaited.
		SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);
	}
}
