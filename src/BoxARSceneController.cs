/*
 * Runs the AR coin-flick game. Tracking starts on a fixed floor pose, and the player flicks a coin
 * toward a spinning target box. A hit plays a sound and a sparkle animation, and the animation's
 * end callback claims the box through the REST client, with an alert that leads back to the map
 * scene. isFlicking allows one throw at a time, IsCoinHit allows one successful hit per enable,
 * and resetFlickCoin returns the coin to its starting transform.
 */
using Kudan.AR;
using System.Collections;
using System.Collections.Generic;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;
using AssemblyCSharp;
using com.sybero.mysterybox.usebox;
using UnityEngine.SceneManagement;


public class BoxARSceneController : MonoBehaviour
{
    /// <summary>
    /// Limits the absolute horizontal screen velocity of a flick before it becomes a force.
    /// </summary>
    private const float FLICK_VELOCITY_MAX = 1000f;

    public KudanTracker _kudanTracker;
    public TrackingMethodMarkerless _markerlessTracking;
    public GameObject flickCoin;
    public GameObject targetCoin;
    private FlickGesture flickGesture;
    private Vector3 flickCoinInitialScale;
    private Vector3 flickCoinInitialPosition;
    private Quaternion flickCoinInitialRotation;
    private bool isFlicking;
    private bool IsCoinHit;

    RestClient RestClient;

    public Button BackButton;
    public GameObject StarImage;
    public AudioSource CoinAudioSource;
    public AlertDialogController AlertDialog;
    public ProgressDialogController ProgressDialog;
    public SceneProgress SceneProgress;

    private float elapsedTime;

    void Awake()
    {
        SceneProgress.Hide();
        CoinAudioSource.Stop();
        StopAnimation();
        RestClient = GetComponent<RestClient>();
        StarImageScript starImg = StarImage.GetComponent<StarImageScript>();
        // The star animation reports its end here, and that triggers the server call in
        // UpdatePoints.
        starImg.SetAnimEndDelegate(StarAnimEnd);

        BackButton.onClick.AddListener(() =>
        {
            StartCoroutine(LoadMapScene());
        });
    }

    void Start()
    {
        // These are captured once, here in Start. OnEnable runs earlier and calls resetFlickCoin
        // while they are still zero.
        flickCoinInitialPosition = flickCoin.transform.localPosition;
        flickCoinInitialScale = flickCoin.transform.localScale;
        flickCoinInitialRotation = flickCoin.transform.localRotation;

        resetFlickCoin();
    }

    IEnumerator Test()
    {
        yield return new WaitForSeconds(5);
        UpdatePoints();
    }

    public void StartClicked()
    {
        // Tracking is stopped first and then started with a fixed pose. The pose read from the
        // floor placer is only logged before it is replaced.
        _kudanTracker.ArbiTrackStop();
        if (!_kudanTracker.ArbiTrackIsTracking())
        {
            Vector3 floorPosition;
            Quaternion floorOrientation;
            _kudanTracker.FloorPlaceGetPose(out floorPosition, out floorOrientation);
            Debug.Log("floorPosition :--- " + floorPosition.x + "," + floorPosition.y + "," + floorPosition.z
                + "---------floorOrientation :--- " + floorOrientation.x + "," + floorOrientation.y + "," + floorOrientation.z + "," + floorOrientation.w);
            floorPosition = new Vector3(0.8257251f, 7.405449f, 729.3947f);
            floorOrientation = new Quaternion(0.6992981f,0.696882f, 0.04165348f, 0.1536313f);
            _kudanTracker.ArbiTrackStart(floorPosition, floorOrientation);
        }
        else
        {
            _kudanTracker.ArbiTrackStop();
        }

    }

    // Update is called once per frame
    void Update()
    {
    }

    private void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime gives the fixed step, so the target turns 100 degrees
        // per second around its y axis.
        targetCoin.transform.Rotate(0.0f, 100.0f * Time.deltaTime, 0.0f);
        if (isFlicking)
        {
            elapsedTime += Time.deltaTime;
            // A throw that hits nothing ends after three seconds. Physics stays on, and the coin
            // is put back one second later.
            if (elapsedTime > 3.0f)
            {
                elapsedTime = 0;
                isFlicking = false;
                Rigidbody rbCoin = flickCoin.GetComponent<Rigidbody>();
                rbCoin.isKinematic = false;

                Invoke("resetFlickCoin", 1.0f);
            }
            // Adds one degree of z rotation on each physics step while the coin is in flight.
            flickCoin.transform.eulerAngles = new Vector3(flickCoin.transform.rotation.eulerAngles.x,
             flickCoin.transform.rotation.eulerAngles.y, flickCoin.transform.rotation.eulerAngles.z + 1);
        }
    }
    private void OnEnable()
    {
        IsCoinHit = false;
        resetFlickCoin();
        // Starts AR tracking three seconds after the object is enabled.
        Invoke("StartClicked", 3.0f);
    }
    private void OnDisable()
    {

    }

    void flickedHandler(object sender, System.EventArgs e)
    {
        // Flicks during a throw are ignored until resetFlickCoin clears isFlicking.
        if (!isFlicking)
        {
            setFlickCoin();
            FlickGesture gesture = sender as FlickGesture;
            float dist = Vector3.Distance(flickCoin.transform.position, Camera.main.transform.position);
            Vector3 pos1 = new Vector3(gesture.PreviousScreenPosition.x, gesture.PreviousScreenPosition.y, dist);
            Vector3 pos2 = new Vector3(gesture.ScreenPosition.x, gesture.ScreenPosition.y, dist);
            // Both points share the same z, so only the x and y of this screen-space velocity can
            // be nonzero.
            Vector3 velocity = (pos2 - pos1) / gesture.FlickTime;
            float x = velocity.x;
            float y = velocity.y;
            if (Mathf.Abs(x) > FLICK_VELOCITY_MAX)
            {
                x = ((x < 0) ? -1 : 1) * FLICK_VELOCITY_MAX;
            }
            if (y > 0)
            {
                y = -y;
            }
            // Screen motion becomes world force: half the vertical speed on x, half the horizontal
            // speed on y, and the vertical speed as a forward push on z. For example, x = 1500 and
            // y = 400 become 1000 and -400, which gives a force of (-200, 500, 400).
            velocity = new Vector3(y / 2, x / 2, Mathf.Abs(y));
            Debug.Log("x,y,z :--" + velocity.x + "," + velocity.y + "," + velocity.z);

            Rigidbody rb = flickCoin.GetComponent<Rigidbody>();
            rb.AddForce(velocity, ForceMode.VelocityChange);
        }
    }

    void resetFlickCoin()
    {
        isFlicking = false;
        // A zero scale means Start has not yet captured the initial transform, so the restore is
        // skipped.
        if (flickCoinInitialScale.x != 0 && flickCoinInitialScale.y != 0 && flickCoinInitialScale.z != 0)
        {
            flickCoin.transform.localRotation = flickCoinInitialRotation;
            flickCoin.transform.localScale = flickCoinInitialScale;
            flickCoin.transform.localPosition = flickCoinInitialPosition;
        }

        BitCoin bitCoin = flickCoin.GetComponent<BitCoin>();
        bitCoin.setBitCoinDelegate(OnCollisionEnter_BitCoin);
        // The target collider is enabled only during a throw, by setFlickCoin.
        targetCoin.GetComponent<BoxCollider>().enabled = false;
        Rigidbody rbCoin = flickCoin.GetComponent<Rigidbody>();
        rbCoin.isKinematic = true;
        flickGesture = flickCoin.GetComponent<FlickGesture>();
        // Removing the handler before adding it keeps exactly one subscription, however many times
        // the coin is reset.
        flickGesture.Flicked -= flickedHandler;
        flickGesture.Flicked += flickedHandler;
    }

    void setFlickCoin()
    {
        isFlicking = true;
        targetCoin.GetComponent<BoxCollider>().enabled = true;
        Rigidbody rbCoin = flickCoin.GetComponent<Rigidbody>();
        rbCoin.isKinematic = false;
    }

    private void OnCollisionEnter_BitCoin(Collision collision)
    {
        Debug.Log("collision :-------   " + collision.gameObject.name);
        // Only a collision with an object tagged Box during a throw counts. IsCoinHit limits this
        // to one hit until the next OnEnable.
        if (isFlicking && (collision.gameObject.tag == "Box") && !IsCoinHit)
        {
            PlayAudio();
            isFlicking = false;
            Rigidbody rbCoin = flickCoin.GetComponent<Rigidbody>();
            rbCoin.isKinematic = false;
            // The target stays hidden for the rest of this enable. resetFlickCoin is deferred
            // through Invoke with no delay.
            targetCoin.SetActive(false);
            Invoke("resetFlickCoin", 0.0f);
            PlayAnimation();
            IsCoinHit = true;
        }
    }

    private void PlayAnimation()
    {
        StarImage.SetActive(true);
        Animator animator = StarImage.GetComponent<Animator>();
        animator.enabled = true;
        animator.Play("sparkle");
    }

    private void StopAnimation()
    {
        StarImage.SetActive(false);
        Animator animator = StarImage.GetComponent<Animator>();
        animator.enabled = false;
    }

    void StarAnimEnd()
    {
        Debug.Log("Star Anim End");
        StopAnimation();
        UpdatePoints();
    }

    void UpdatePoints()
    {
        int boxid = Config.getSelectedBox();
        LoginResponse.LoginModel loginModel = Config.GetLoginData();
        // The user id comes from the stored login data and the selected box from Config. Both are
        // sent as strings.
        string UserId = "" + loginModel.response.data.id;
        if (string.IsNullOrEmpty(UserId))
        {
            return;
        }
        ProgressDialog.Show();
        RestClient.useMysteryBox(UserId, boxid.ToString(), (response) =>
        {
            ProgressDialog.Hide();
            Debug.Log("UseCoin response :- " + response);

            UserMysteryBoxResponse mysteryBoxResponse = JsonFx.Json.JsonReader.Deserialize<UserMysteryBoxResponse>(response);

            // Any response that deserializes counts as success. Closing the alert returns to the
            // map.
            if (mysteryBoxResponse != null)
            {
                string message = "You have captured a mystery box";
                AlertDialog.Show(message, () => {
                    StartCoroutine(LoadMapScene());
                });
            }

        }, (message) =>
        {
            ProgressDialog.Hide();
            AlertDialog.Show(message);
        });
    }

    IEnumerator LoadMapScene()
    {
        // Disconnects from Photon before the scene change and reconnects through the map scene's
        // singleton once loading finishes.
        PhotonNetwork.Disconnect();
        SceneProgress.Show();
        // One frame is yielded so the progress overlay can appear before loading starts.
        yield return null;
        AsyncOperation ao = SceneManager.LoadSceneAsync(Scenes.MAP_SCENE);
        while (!ao.isDone)
        {
            yield return null;
        }
        com.game.sybero.PokemonDemo.Instance.ConnectPhoton();
        SceneProgress.Hide();
    }

    IEnumerator UnloadARScene()
    {
        PhotonNetwork.Disconnect();
        SceneProgress.Show();
        yield return null;
        AsyncOperation ao = SceneManager.LoadSceneAsync(Scenes.MAP_SCENE);
        while (!ao.isDone)
        {
            yield return null;
        }
        com.game.sybero.PokemonDemo.Instance.ConnectPhoton();
        SceneProgress.Hide();
    }

    private void PlayAudio()
    {
        bool isPlaySound = Config.GetSoundEffectSetting();
        if(!isPlaySound)
        {
            return;
        }
        CoinAudioSource.Play();
    }
}
