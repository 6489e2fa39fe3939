/*
 * Runs the score screen, which has two tabs. The score tab shows the cached satoshi total. The
 * mystery tab fetches the user's boxes and builds one row per box, each with a redeem action.
 * Start takes RestClient from the same GameObject, fills the score, registers this object as
 * TabManager's callback target and asks for the score tab. TabManager then calls ScoreActive or
 * MySteryActive when the tab changes, and every switch to the mystery tab clears and refetches the
 * list.
 */
using com.sybero.mysterybox.myboxes;
using com.sybero.mysterybox.redeembox;
using JsonFx.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using AssemblyCSharp;

public class ScoreController : MonoBehaviour, TabManager.TabCallbacks
{

    public Button BackButton;

    public Text TextScore;

    public TabManager tabManager;
    public GameObject ScorePanel;
    public GameObject MysteryPanel;
    public ProgressDialogController progressDialog;
    public AlertDialogController alertDialog;
    public GameObject ListParent;
    public GameObject BoxListPrefab;
    RestClient restClient;

    // Use this for initialization
    void Start()
    {
        // RestClient must sit on the same GameObject, since it is fetched with GetComponent rather
        // than assigned in the inspector.
        restClient = GetComponent<RestClient>();
        BackButton.onClick.AddListener(
            () =>
            {
                SceneManager.UnloadSceneAsync(Scenes.SCORE);
            });
        SetScore();
        // Callbacks are registered before ActiveScoreTab, so any tab change it causes reaches
        // ScoreActive here.
        tabManager.SetTabCallbacks(this);
        tabManager.ActiveScoreTab();

    }

    void SetScore()
    {
        LoginResponse.LoginModel loginData = Config.GetLoginData();
        if (loginData != null)
        {
            string satoshi = string.Empty + loginData.response.data.satoshi;
            TextScore.text = satoshi;
        }
    }

    // Update is called once per frame
    void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.UnloadSceneAsync(Scenes.SCORE);
        }
    }

    public void ScoreActive()
    {
        ScorePanel.SetActive(true);
        MysteryPanel.SetActive(false);
    }

    public void MySteryActive()
    {
        MysteryPanel.SetActive(true);
        ScorePanel.SetActive(false);
        // Each switch to the mystery tab triggers a fresh request; nothing is cached between
        // visits.
        GetMyMysteryBoxes();
    }

    private void GetMyMysteryBoxes()
    {
        LoginResponse.LoginModel loginData = Config.GetLoginData();
        string UserId = loginData.response.data.id.ToString();
        // Old rows are destroyed before the request, so repeated visits do not stack duplicates.
        Utils.DestroyChilds(ListParent.transform);
        progressDialog.Show();
        restClient.getAllMyMysteryBoxes(UserId, response =>
        {
            progressDialog.Hide();
            // These box models use properties, so they are read with JsonFx's JsonReader instead
            // of JsonUtility.
            MyMysteryBoxResponse boxResponse = JsonReader.Deserialize<MyMysteryBoxResponse>(response);
            if (boxResponse != null)
            {
                if (boxResponse.response.status == 1)
                {
                    // For each box: instantiate a row, fill it using the response's base_path for
                    // images, attach a redeem listener for that box, then parent the row under the
                    // list.
                    foreach (MyMysteryBox boxItem in boxResponse.response.data)
                    {
                        GameObject listObj = Instantiate(BoxListPrefab);
                        listObj.GetComponent<BoxItem>().setData(boxResponse.response.base_path, boxItem);
                        listObj.GetComponent<BoxItem>().RedeemButton.onClick.AddListener(() =>
                        {
                            VLog.d("UserID:" + UserId + "BoxItem: " + boxItem.title);
                            progressDialog.Show();
                            // Sends the user id with this row's box id, owner id and redeem code.
                            restClient.redeemMysteryBox(UserId, boxItem.id.ToString(), boxItem.owner_id.ToString(), boxItem.redeem_code, apiResponse =>
                            {
                                progressDialog.Hide();
                                com.sybero.mysterybox.redeembox.RedeemBoxResponse redeemBoxResponse = JsonReader.Deserialize<com.sybero.mysterybox.redeembox.RedeemBoxResponse>(apiResponse);
                                if (redeemBoxResponse != null)
                                {
                                    // Success and failure both show the server's message, and the
                                    // list is not refreshed after a redeem.
                                    if (redeemBoxResponse.response.status == 1)
                                    {
                                        alertDialog.Show(redeemBoxResponse.response.message, false);
                                    }
                                    else
                                    {
                                        alertDialog.Show(redeemBoxResponse.response.message, false);
                                    }
                                }
                            }, message =>
                            {
                                progressDialog.Hide();
                                alertDialog.Show(message, false);
                            });
                        });
                        // Passing false keeps the prefab's local position and scale, so the row
                        // lays out inside the list instead of keeping its world position.
                        listObj.transform.SetParent(ListParent.transform, false);
                    }
                }
                else
                {
                    alertDialog.Show(boxResponse.response.message, false);
                }
            }
        }, message =>
        {
            progressDialog.Hide();
            alertDialog.Show(message, false);
        });
    }
}
