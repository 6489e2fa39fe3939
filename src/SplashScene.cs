/*
 * Runs the launch sequence. After a three-second pause, it waits until the device reports location
 * enabled, then routes by the saved login state. Logged-in users get their stored character number
 * restored and the map scene loaded in the background behind the progress indicator. Everyone else
 * goes straight to the register scene.
 */
using System.Collections;
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScene : MonoBehaviour
{

    public SceneProgress SceneProgress;

    public AlertDialogController AlertDialog;

	void Start()
	{
        SceneProgress.Hide();
        StartCoroutine(Initialize());
    }

    IEnumerator Initialize()
    {
        yield return new WaitForSeconds(3f);

        // Yielding the nested coroutine holds the login check until the location loop ends.
        yield return StartCoroutine(IsLocationSettingsOn());

        //check if user loggedin or not
		bool IsLoggedIn = Config.GetLoggedIn();
		
		if (IsLoggedIn)
		{
            UiManagerCharacterSelection.CharNo = PlayerPrefs.GetInt("CharNO");
            //load map scene
            StartCoroutine(LoadScene(Scenes.MAP_SCENE));
        }
		else
		{
            //goto login screens
            StartLogin();
        }
    }

    IEnumerator IsLocationSettingsOn()
    {
        // In the editor the check is skipped and the coroutine finishes after one frame.
        if (!Application.isEditor)
        {
            // Re-checks once per second while the prompt stays up, so the flow resumes once
            // location is switched on.
            while (true)
            {
                if (Input.location.isEnabledByUser == false)
                {
                    AlertDialog.ShowWithoutOkButton("Please turn on location on your device", false);
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    AlertDialog.Hide();
                    yield break;
                }
            }
        }

        yield return null;
    }

    void StartLogin()
    {
        SceneManager.LoadScene("RegisterScene");
    }

    IEnumerator LoadScene(string scene)
    {
        yield return new WaitForSeconds(3f);

        SceneProgress.Show();

        AsyncOperation ao = SceneManager.LoadSceneAsync(scene);

        while (!ao.isDone)
        {
            yield return null;
        }
    }

}
