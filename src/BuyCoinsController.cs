/*
 * Shows the coin plans fetched from the server and links each one to a store purchase. Start
 * registers this object as the purchaser's callback target, then GetIAPPlans fetches the plans,
 * initializes purchasing with them and builds one list item per plan. Clicking an item remembers
 * the plan in ClickedPlan and starts the store purchase. When the purchaser reports success,
 * IAPSuccess sends that plan's points to the server through UpdateScore.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using com.sybero.updatescore;
using JsonFx.Json;
using AssemblyCSharp;

public class BuyCoinsController : MonoBehaviour , IAPPurchaser.IAPCallbacks
{
    public Button BackButton;
    public GameObject IAPPreab;
    public GameObject IAPListParent;
    public ProgressDialogController ProgressDialog;
    public AlertDialogController AlertDialog;

    private RestClient RestClient;

    private IAPPurchaser IAPPurchaser;

    /// <summary>
    /// Set by an item click just before BuyProduct and read in IAPSuccess. It stays null until the
    /// first click, so a success report before any click credits nothing.
    /// </summary>
    private IAPPlan ClickedPlan;

    // Use this for initialization
    void Start()
    {
        RestClient = GetComponent<RestClient>();

        IAPPurchaser = GetComponent<IAPPurchaser>();
        // The purchaser null-checks its callbacks, so without this registration its success and
        // failure reports would be silently dropped.
        IAPPurchaser.SetIAPCallbacks(this);

        BackButton.onClick.AddListener(() =>
        {
            SceneManager.UnloadSceneAsync(Scenes.BUY_COIN);
        });

        GetIAPPlans();

    }

    void GetIAPPlans()
    {
       
        LoginResponse.LoginModel LoginModel = Config.GetLoginData();
        string UserID = LoginModel.response.data.id.ToString();

        // Clears items from any earlier call so the list is not duplicated.
        Utils.DestroyChilds(IAPListParent.transform);
        ProgressDialog.Show();

        RestClient.GetIAPPlans(UserID, (string response) => {

            ProgressDialog.Hide();
            IAPPlansResponse iapResponse = JsonReader.Deserialize<IAPPlansResponse>(response);

            if (iapResponse != null)
            {
                if (iapResponse.response.status == 1)
                {

                    // Configures the store with the same plans before any buy button exists, so
                    // every store_key an item can request is already registered. The purchaser
                    // returns early if it is already initialized.
                    IAPPurchaser.InitializePurchasing(iapResponse.response.data);

                    foreach (IAPPlan plan in iapResponse.response.data)
                    {

                        // Makes a full image path by prefixing base_path. For example, "img/" and
                        // "a.png" give "img/a.png".
                        plan.image = iapResponse.response.base_path + plan.image;

                        GameObject IAPItemInstantiate = Instantiate(IAPPreab);
                        IAPItemInstantiate.SetActive(true);
                        IAPItemInstantiate.transform.SetParent(this.IAPListParent.transform, false);

                        IAPItemInstantiate.GetComponent<IAPItem>().setData(plan, (IAPPlan selectedPlan) =>{
                            ClickedPlan = selectedPlan;
                            IAPPurchaser.BuyProduct(selectedPlan.store_key);
                        });

                    }

                }
                else {
                    // A status other than 1 shows the server's message. A null deserialization
                    // result shows nothing.
                    AlertDialog.Show(iapResponse.response.message);
                }
            }

        }, (string message) => {
            ProgressDialog.Hide();
            AlertDialog.Show(message);
        });

    }

    /// <summary>
    /// Points arrives as a string, built in IAPSuccess from the clicked plan.
    /// </summary>
    void UpdateScore(string Points){

        LoginResponse.LoginModel LoginModel = Config.GetLoginData();
        string UserID = LoginModel.response.data.id.ToString();

        ProgressDialog.Show();

        RestClient.UpdateUserScore(UserID, Points, (string response) => {

            ProgressDialog.Hide();
            UpdateScoreResponse updateScoreResponse = JsonReader.Deserialize<UpdateScoreResponse>(response);

            if (updateScoreResponse != null)
            {
                AlertDialog.Show(updateScoreResponse.response.message);
            }

        }, (string message) => {
            ProgressDialog.Hide();
            AlertDialog.Show(message);
        });

    }

    public void IAPSuccess()
    {

        if(ClickedPlan != null){
            UpdateScore("" + ClickedPlan.points);
        }
    }

    public void IAPFailed()
    {
        AlertDialog.Show("IAP Buy failed");
    }

    public void IAPInitFailed()
    {
        AlertDialog.Show("IAP Initialization failed");
    }

}
