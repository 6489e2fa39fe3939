using System;
using System.Collections;
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TermsOfUseController : MonoBehaviour
{
	//button ui element
	public Button AcceptButton;
	//button ui element
	public Button RejectButton;
	//on sprite
	public Sprite SpriteOn;
	//off sprite
	public Sprite SpriteOff;
	//checkbox button
	public Button CheckBox;
    //checkbox value
    private Boolean CheckBoxValue;
    //text terms and condition
    public Text TextTermsOfUse;

    public AlertDialogController AlertDialog;
    public ProgressDialogController ProgressDialog;
    public RestClient RestClient;
    public SceneProgress SceneProgress;

    /// <summary>
    /// Hidden in Awake so the progress panel is already off before any Start runs.
    /// </summary>
    private void Awake()
    {
        SceneProgress.Hide();
    }

    /// <summary>
    /// The checkbox always starts unticked; its sprite only changes on click, so the first image
    /// comes from the scene.
    /// </summary>
    void Start()
	{
        //initialize checkbox
        CheckBoxValue = false;

        AlertDialog.Hide();
        ProgressDialog.Hide();

        //set on button click event
        AcceptButton.onClick.AddListener(() =>
		{
            // Login state is saved only once the box is ticked; rejecting never sets it.
            if (CheckBoxValue)
			{
                //save login state
                Config.SetLoggedIn(true);

                StartCoroutine(LoadScene(Scenes.CHARACTER_SELECTION));
            }
			else
			{
                AlertDialog.Show("Please accept terms and conditions", false);
            }
		});
        
        //button event on reject button
        RejectButton.onClick.AddListener(() =>
		{
			// Reject goes back to login without saving any state.
			SceneManager.LoadScene(Scenes.LOGIN_SCENE);
		});
        
        //button event on checkbox
        CheckBox.onClick.AddListener(() => 
		{
			//if checkbox is on
			if (CheckBoxValue)
			{
                //change its value
                CheckBoxValue = false;
                //change its ui image also
                CheckBox.image.sprite = SpriteOff;
			}
			else//if checkbox is off
			{
                //change its value
                CheckBoxValue = true;
                //change its ui image also
                CheckBox.image.sprite = SpriteOn;
            }
		});

        //load terms and conditions from data base
        GetTermsConditions();
    }

	//load terms and conditions from database
	public void GetTermsConditions()
	{
        // Both the success and the failure callback hide this, so it never stays up after a reply.
        ProgressDialog.Show();

        RestClient.GetTermsConditions((string response) =>
        {
            ProgressDialog.Hide();
            PrivacyResponse.PrivacyResponseModel PrivacyResponseObj = JsonUtility.FromJson<PrivacyResponse.PrivacyResponseModel>(response);
            // The text is replaced only when a description arrives; otherwise the scene's existing
            // text stays.
            if (PrivacyResponseObj != null && PrivacyResponseObj.response.data != null && PrivacyResponseObj.response.data.description != null)
            {
                TextTermsOfUse.text = PrivacyResponseObj.response.data.description;
            }
        }, (string message) =>
        {
            ProgressDialog.Hide();
            AlertDialog.Show(message, false);
        });
    }

    /// <summary>
    /// Unlike the splash version, this loads at once with no delay.
    /// </summary>
    IEnumerator LoadScene(string scene)
    {
        SceneProgress.Show();

        AsyncOperation ao = SceneManager.LoadSceneAsync(scene);

        while (!ao.isDone)
        {
            yield return null;
        }
    }

}
