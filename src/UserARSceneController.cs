/*
 * Runs the AR attack scene, where the player flicks a coin at the opponent's character. Awake
 * spawns the selected character as the target and wires the back button and the star animation.
 * OnEnable resets the coin and starts tracking three seconds later, and Start records the coin's
 * resting transform. A flick launches the coin, and FixedUpdate spins it and gives up after three
 * seconds. A hit plays a sound and a star animation whose end leads to the attack request. Every
 * exit disconnects Photon, loads the map scene and reconnects there.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Kudan.AR;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using TouchScript.Gestures;

using AssemblyCSharp;

public class UserARSceneController : MonoBehaviour {

    public KudanTracker _kudanTracker;
    public TrackingMethodMarkerless _markerlessTracking;
    public GameObject flickCoin;
    /// <summary>
    /// The character spawned in Awake. Its BoxCollider is enabled only while a flick is in flight.
    /// </summary>
    private GameObject targetCoin;
    public GameObject targetParent;
    FlickGesture flickGesture;

    /// <summary>
    /// Captured once in Start. resetFlickCoin treats a zero scale component as not yet captured.
    /// </summary>
    private Vector3 flickCoinInitialScale;
    private Vector3 flickCoinInitialPosition;
    private Quaternion flickCoinInitialRotation;
    /// <summary>
    /// True from a flick until a hit, the three-second timeout or a reset. It stops a second flick
    /// from relaunching the coin mid-flight.
    /// </summary>
    private bool isFlicking = false;
    /// <summary>
    /// Set by the first hit and cleared only in OnEnable, so at most one hit counts per activation.
    /// </summary>
    private bool IsCoinHit = false;

    RestClient RestClient;

    public Button BackButton;

    public GameObject StarImage;

    public AudioSource CoinAudioSource;

    public AlertDialogController AlertDialog;
    public ProgressDialogController ProgressDialog;
    public SceneProgress SceneProgress;

    void Awake() {

        SceneProgress.Hide(false);

        CoinAudioSource.Stop();

        StopAnimation();

        RestClient = GetComponent<RestClient>();

        StarImageScript starAnim = StarImage.GetComponent<StarImageScript>();

        // The star animation reports its end here, which continues the hit sequence in
        // StarAnimEnd.
        starAnim.SetAnimEndDelegate(StarAnimEnd);

        BackButton.onClick.AddListener(()=> {
            StartCoroutine(LoadMapScene());
        });

        // GetInt returns 0 when the key is absent, so with no saved choice the first character is
        // used. Only values 0 to 4 map to a resource name.
        int SelectedChar = PlayerPrefs.GetInt("SelectedChar");

        string charPath = string.Empty ;

        switch(SelectedChar){
        
            case 0:
                charPath = "Character0";
                break;

            case 1:
                charPath = "Character1";
                break;

            case 2:
                charPath = "Character2";
                break;

            case 3:
                charPath = "Character3";
                break;
                
            case 4:
                charPath = "Character4";
                break; 

        }

        GameObject TargetCoinInstantiate = Instantiate(Resources.Load(charPath) as GameObject);
        TargetCoinInstantiate.SetActive(true);
        TargetCoinInstantiate.transform.SetParent(this.targetParent.transform, false);

        TargetCoinInstantiate.transform.localPosition = new Vector3(0, 0, 730);
        TargetCoinInstantiate.transform.localScale = new Vector3(20, 20, 20);
        TargetCoinInstantiate.transform.localEulerAngles = new Vector3(0, 205, 0);
        targetCoin = TargetCoinInstantiate;
      

    }

    // Use this for initialization
    void Start () {
        // OnEnable has already called resetFlickCoin before this runs, so the resting transform is
        // captured only here.
        flickCoinInitialPosition = flickCoin.transform.localPosition;
        flickCoinInitialScale = flickCoin.transform.localScale;
        flickCoinInitialRotation = flickCoin.transform.localRotation;
        resetFlickCoin();
    }

    /// <summary>
    /// Sends the attack request three seconds after it is started, with no flick or hit involved.
    /// </summary>
    IEnumerator TestHit(){
        yield return new WaitForSeconds(3);
        AttackCoinsUpdate();
    }
	
    public void StartClicked(){

        _kudanTracker.ArbiTrackStop();

        if (!_kudanTracker.ArbiTrackIsTracking())
        {
            Vector3 floorPosition;
            Quaternion floorOrientation;

            _kudanTracker.FloorPlaceGetPose(out floorPosition, out floorOrientation);

            Debug.Log("floorPosition :--- " + floorPosition.x + "," + floorPosition.y + "," + floorPosition.z + "---------floorOrientation :--- " + floorOrientation.x + "," + floorOrientation.y + "," + floorOrientation.z + "," + floorOrientation.w);

            // The floor pose just read and logged is replaced by fixed values, so tracking always
            // starts from the same position and orientation.
            floorPosition = new Vector3(0.8257251f, 7.405449f, 729.3947f);
            floorOrientation = new Quaternion(0.6992981f, 0.696882f, 0.04165348f, 0.1536313f);

            _kudanTracker.ArbiTrackStart(floorPosition, floorOrientation);
        }
        else {
            _kudanTracker.ArbiTrackStop();
        }

    }

	// Update is called once per frame
	void Update () {

	}
    /// <summary>
    /// Grows only while isFlicking and is zeroed when it passes 3.
    /// </summary>
    float elapsedTime;

    void FixedUpdate(){
        if(isFlicking){
            // Inside FixedUpdate, Time.deltaTime returns the fixed step. At a 0.02 s step, the
            // limit of 3 is reached after about 150 steps.
            elapsedTime += Time.deltaTime;
            if(elapsedTime>3){
                elapsedTime = 0;
                isFlicking = false;
                flickCoin.GetComponent<Rigidbody>().isKinematic = false;
                // The coin stays under physics for one more second before it is put back at rest.
                Invoke("resetFlickCoin", 1);
            }
            // Spins the coin one degree about z on every fixed step in flight, about 50 degrees
            // per second at a 0.02 s step.
            flickCoin. transform.eulerAngles = new Vector3(flickCoin.transform.rotation.eulerAngles.x, flickCoin.transform.rotation.eulerAngles.y, flickCoin.transform.rotation.eulerAngles.z + 1);
        }
    }

    void OnEnable() {
        // Cleared on every activation so a coin can score again.
        IsCoinHit = false;
        // Awake has already spawned targetCoin, which this needs. OnEnable runs before Start, so
        // this first call skips restoring the transform.
        resetFlickCoin();
        // Starts markerless tracking three seconds after activation.
        Invoke("StartClicked",3);
        
    }

    void OnDisable() {

    }

    void flickedHandler(object sender, EventArgs e)
    {
        // Flicks while a coin is already in flight are ignored.
        if(!isFlicking){
            // Physics and the target collider are switched on before the force is added, so the
            // impulse can move the body.
            setFlickCoin();
            FlickGesture gesture = sender as FlickGesture;     
            float distance = Vector3.Distance(flickCoin.transform.position, Camera.main.transform.position); 
            Vector3 PreviousScreenPosition = new Vector3(gesture.PreviousScreenPosition.x,gesture.PreviousScreenPosition.y, distance);
            Vector3 ScreenPosition = new Vector3(gesture.ScreenPosition.x,gesture.ScreenPosition.y , distance);
            // Both points carry the same z, so the difference has z 0. Only the screen-space x and
            // y speed over the flick time remain.
            Vector3 flickVelocity = (ScreenPosition - PreviousScreenPosition) / gesture.FlickTime;
            float x = flickVelocity.x;
            float y = flickVelocity.y;
            // Horizontal speed is clamped to ±1000, and vertical speed is then forced to zero or
            // below.
            if(Mathf.Abs(x)>1000){
                 if(x<0){
                     x = -1000 ;
                 }else{
                     x = 1000f;
                 }
              }
              if(y>0){
                  y = -y;
              }

            // Remaps the screen axes. Vertical speed becomes world x (halved) and forward z (its
            // absolute value), and horizontal speed becomes world y (halved). For example, x 1500
            // and y 800 become 1000 and -800, giving (-400, 500, 800).
            flickVelocity = new Vector3(y / 2f, x / 2f, Mathf.Abs(y));
            Debug.Log("x,y,z :--" + flickVelocity.x + "," + flickVelocity.y + "," + flickVelocity.z);
            Rigidbody rigidBody = flickCoin.GetComponent<Rigidbody>();
            // VelocityChange applies the vector directly as a change in velocity, ignoring the
            // coin's mass.
            rigidBody.AddForce(flickVelocity, ForceMode.VelocityChange);
        }
    }

    void resetFlickCoin(){
        isFlicking = false;
        // A zero scale means Start has not captured the resting transform yet, so restoring is
        // skipped rather than shrinking the coin to nothing.
        if(flickCoinInitialScale.x != 0 && flickCoinInitialScale.y != 0 &&flickCoinInitialScale.z != 0) {
        flickCoin.transform.localRotation = flickCoinInitialRotation;
        flickCoin.transform.localScale = flickCoinInitialScale;
        flickCoin.transform.localPosition = flickCoinInitialPosition;
        }
        flickCoin.GetComponent<BitCoin>().setBitCoinDelegate(OnCollisionEnter_BitCoin);

        // The target cannot be hit while the coin is at rest.
        targetCoin.GetComponent<BoxCollider>().enabled = false;
        // Kinematic keeps physics from moving the resting coin until the next flick.
        flickCoin.GetComponent<Rigidbody>().isKinematic = true;
        flickGesture = flickCoin.GetComponent<FlickGesture>();
        // Removing before adding keeps exactly one subscription, however often the coin is reset.
        flickGesture.Flicked -= flickedHandler;
        flickGesture.Flicked += flickedHandler;
    }

    void setFlickCoin(){
        isFlicking = true;
        targetCoin.GetComponent<BoxCollider>().enabled = true;
        flickCoin.GetComponent<Rigidbody>().isKinematic = false;
    }

    private void OnCollisionEnter_BitCoin(Collision collision)
    {
        Debug.Log("collision :-------   " + collision.gameObject.name);
        // A hit counts only during a flick, only against an object tagged Character, and only once
        // per activation.
        if(isFlicking && collision.gameObject.transform.tag.Equals("Character") && !IsCoinHit )
        {
            PlayAudio();
            isFlicking = false;
            flickCoin.GetComponent<Rigidbody>().isKinematic = false;
            // Hides the character so it cannot be hit again.
            targetCoin.SetActive(false);
            // Invoke with zero delay runs the reset later rather than inside this collision
            // callback.
            Invoke("resetFlickCoin", 0);
            // The animation's end calls StarAnimEnd, which carries on to the attack request.
            PlayAnimation();
            IsCoinHit = true;
        }
    }

    void PlayAnimation(){

        StarImage.SetActive(true);
        Animator anim = StarImage.GetComponent<Animator>();
        anim.enabled = true;
        anim.Play("sparkle");

    }

    void StopAnimation(){

        StarImage.SetActive(false);

        Animator anim = StarImage.GetComponent<Animator>();
        anim.enabled = false;

    }

    // Called Form Star anim 
    void StarAnimEnd(){

        Debug.Log("Star Anim End");
        StopAnimation();

        // The attack is sent only after the player dismisses this alert.
        AlertDialog.Show("You have successfully attacked other player", () => {

            AttackCoinsUpdate();

        });

    }

    void AttackCoinsUpdate()
    {

        LoginResponse.LoginModel data = Config.GetLoginData();

        string UserID = "" + data.response.data.id;
        // The opponent ID comes from the PlayerPrefs key SelectedID and is 0 when none is stored.
        string OtherUserID = "" + PlayerPrefs.GetInt("SelectedID");

        AssemblyCSharp.VLog.d("UserID", UserID, "OtherUserID", OtherUserID);

        ProgressDialog.Show();

        // On success the map scene loads. On failure an alert shows and the player stays in the AR
        // scene.
        RestClient.AttackUser(UserID, OtherUserID, (string response) => {

            ProgressDialog.Hide();
            UserAttackResponse userAttackResponse = JsonUtility.FromJson<UserAttackResponse>(response);

            AssemblyCSharp.VLog.d("response", response);

            StartCoroutine(LoadMapScene());

        }, (string message) =>
        {

            ProgressDialog.Hide();
            AlertDialog.Show(message);

        });



    }

    /// <summary>
    /// Spends one of the selected coin and stores the returned point and satoshi totals before
    /// returning to the map.
    /// </summary>
    void UpdatePoints()
    {

        int selectedCoin = Config.GetSelectedCoin();

        LoginResponse.LoginModel LoginModel = Config.GetLoginData();
        string UserID =  ""+LoginModel.response.data.id;

        if(string.IsNullOrEmpty(UserID)){
            return;
        }

        ProgressDialog.Show();

        RestClient.UseCoin(UserID, "" + selectedCoin,"1", (string response) =>
        {

            ProgressDialog.Hide();

            Debug.Log("UseCoin response :- " + response);

            UseCoinNamespace.UseCoinResponse useCoinResponse = JsonUtility.FromJson<UseCoinNamespace.UseCoinResponse>(response);

            if (useCoinResponse != null)
            {
                int Points = useCoinResponse.response.point;
                int Satoshi = useCoinResponse.response.satoshi;
                // Writes the new totals into the cached login model and saves it, so later reads
                // of the login data see them.
                LoginModel.response.data.point = Points;
                LoginModel.response.data.satoshi = Satoshi;
                Config.SaveLoginData(LoginModel);
                StartCoroutine(LoadMapScene());
            }
        }, (string message) => {
            ProgressDialog.Hide();
            AlertDialog.Show(message);
        });

    }

    IEnumerator LoadMapScene()
    {

       // Photon is disconnected before the scene change and reconnected through PokemonDemo once
       // loading finishes.
       PhotonNetwork.Disconnect();

        SceneProgress.Show(false);
        // Yields one frame so the progress overlay is drawn before loading starts.
        yield return null;

        AsyncOperation ao = SceneManager.LoadSceneAsync(Scenes.MAP_SCENE);

        // Waits until the map scene has fully loaded before reconnecting.
        while (!ao.isDone)
        {
            yield return null;
        }

        com.game.sybero.PokemonDemo.Instance.ConnectPhoton();
        SceneProgress.Hide(false);

    }

    /// <summary>
    /// Performs the same steps as LoadMapScene and ends in the map scene.
    /// </summary>
    IEnumerator UnloadARScene() {

        PhotonNetwork.Disconnect();

        SceneProgress.Show(false);
        yield return null;

        AsyncOperation ao = SceneManager.LoadSceneAsync(Scenes.MAP_SCENE);

        while (!ao.isDone)
        {
            yield return null;
        }

        com.game.sybero.PokemonDemo.Instance.ConnectPhoton();
        SceneProgress.Hide(false);

    }

    void PlayAudio(){

        // The coin sound plays only when the sound effect setting is on.
        bool isSoundEffect = Config.GetSoundEffectSetting() ;

        if(!isSoundEffect){
            return;
        }

        CoinAudioSource.Play();
    }
}
