/*
 * Fetches the about text from the server and shows it, with a progress dialog during the request
 * and an alert on failure. The back button and the Escape key both unload the about scene.
 */
using JsonFx.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using AssemblyCSharp;

public class AboususController : MonoBehaviour
{
    public Button BackButton;
    public Text TextAbousUs;

    public AlertDialogController AlertDialog;
    public ProgressDialogController ProgressDialog;
    public RestClient RestClient;

    void Start()
    {
        AlertDialog.Hide();
        ProgressDialog.Hide();

        BackButton.onClick.AddListener(() =>
        {
            SceneManager.UnloadSceneAsync(Scenes.ABOUT);
        });

        ProgressDialog.Show();
        // The first callback gets the response body as JSON and the second gets an error message.
        // Both hide the progress dialog shown just before.
        RestClient.GetAbousUs((response) =>
        {
            ProgressDialog.Hide();

            PrivacyResponse.PrivacyResponseModel privacyResponseModel = JsonUtility.FromJson<PrivacyResponse.PrivacyResponseModel>(response);
            // The text is replaced only when a description is present, so a reply without one
            // leaves the existing text.
            if (privacyResponseModel != null && privacyResponseModel.response.data != null 
                && privacyResponseModel.response.data.description != null)
            {
                TextAbousUs.text = privacyResponseModel.response.data.description;
            }
            
        }, (message) =>
        {
            ProgressDialog.Hide();
            AlertDialog.Show(message);
        });

    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.UnloadSceneAsync(Scenes.ABOUT);
        }
    }
}
