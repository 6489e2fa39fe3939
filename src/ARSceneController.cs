/*
 * Runs an AR coin-flick minigame. When the object is enabled, tracking starts after a delay. The
 * player flicks one coin at a spinning target coin, and a hit plays a sound and a star animation.
 * When the star animation ends, a server call spends the selected coin and stores the returned
 * point and satoshi totals in the saved login data. An alert then leads back to the map scene. The
 * isFlicking and IsCoinHit flags gate the flick handler, the flight timeout and the collision
 * callback, so only one throw is live at a time and only one hit counts per enable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Kudan.AR;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
 
using AssemblyCSharp;
public class ARSceneController : MonoBehaviour
{
	public KudanTracker _kudanTracker;
	public TrackingMethodMarkerless _markerlessTracking;
    public GameObject flickCoin;
	public GameObject targetCoin;
	/// <summary>
	/// Taken from flickCoin on each reset, where flickedHandler is subscribed again.
	/// </summary>
	FlickGesture flickGesture;

	/// <summary>
	/// Captured in Start and all zero until then; resetFlickCoin relies on that to skip restoring
	/// the transform.
	/// </summary>
	Vector3 flickCoinInitialScale;
	Vector3 flickCoinInitialPosition;
	Quaternion flickCoinInitialRotation;
	/// <summary>
	/// True from a flick until a hit, the 3 second timeout or a reset.
	/// </summary>
	bool isFlicking = false;

	/// <summary>
	/// Latches after the first hit so that later collisions are ignored; it is cleared only in
	/// OnEnable.
	/// </summary>
	bool IsCoinHit = false;

	RestClient restClient;
 
	public Button BackButton;
	public GameObject StarImage;
	public AudioSource CoinAudioSource;
	public AlertDialogController AlertDialog;
	public ProgressDialogController ProgressDialog;
	public SceneProgress SceneProgress;

	/// <summary>
	/// Seconds of the current flight, added up in FixedUpdate and zeroed on timeout.
	/// </summary>
	float elapsedTime;


	/// <summary>
	/// Sets the starting state: progress overlay hidden, no sound and star hidden. Registering
	/// StarAnimEnd makes the end of the star animation lead to UpdatePoints.
	/// </summary>
	void Awake()
	{
        SceneProgress.Hide(false);
		CoinAudioSource.Stop();
		StopAnimation();

		restClient = GetComponent<RestClient>();
		StarImageScript animScript = StarImage.GetComponent<StarImageScript>();
		animScript.SetAnimEndDelegate(StarAnimEnd);
        BackButton.onClick.AddListener(() =>{
			StartCoroutine(LoadMapScene());
        });
	}

	// Use this for initialization
	void Start()
	{
		// Stores the flick coin's starting local pose so resetFlickCoin can put it back after each
		// throw.
		flickCoinInitialPosition = flickCoin.transform.localPosition;
		flickCoinInitialScale = flickCoin.transform.localScale;
		flickCoinInitialRotation = flickCoin.transform.localRotation;
		resetFlickCoin();
	}

	public void StartClicked()
	{
		_kudanTracker.ArbiTrackStop();
		if (!_kudanTracker.ArbiTrackIsTracking())
		{
			Vector3 floorPosition;
			Quaternion floorOrientation;
			_kudanTracker.FloorPlaceGetPose(out floorPosition, out floorOrientation);
			Debug.Log("floorPosition :--- " + floorPosition.x + "," + floorPosition.y + "," + floorPosition.z + 
			"---------floorOrientation :--- " + floorOrientation.x + "," + floorOrientation.y + "," + floorOrientation.z + "," + floorOrientation.w);
			floorPosition = new Vector3(0.8257251f, 7.405449f, 729.3947f);
			floorOrientation = new Quaternion(0.6992981f, 0.696882f, 0.04165348f, 0.1536313f);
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

	/// <summary>
	/// Inside FixedUpdate, Time.deltaTime returns the fixed step, so the target turns 100 degrees
	/// per second.
	/// </summary>
	void FixedUpdate()
    {
		targetCoin.transform.Rotate(0f, 100f * Time.deltaTime, 0f);

		if(isFlicking){
			elapsedTime = elapsedTime + Time.deltaTime; 
			// A throw that hits nothing ends after 3 seconds. The coin is then left to physics for
			// one more second before it is put back.
			if(elapsedTime > 3f){
				elapsedTime = 0f;
				isFlicking = false;
				flickCoin.GetComponent<Rigidbody>().isKinematic = false;
				Invoke("resetFlickCoin",1.0f);
			}
			// Adds one degree of roll to the coin on each fixed step while it is in flight.
			flickCoin.transform.eulerAngles = new Vector3(flickCoin.transform.rotation.eulerAngles.x,
													flickCoin.transform.rotation.eulerAngles.y,
													flickCoin.transform.rotation.eulerAngles.z + 1);
		}
	}
	/// <summary>
	/// On first enable, OnEnable runs before Start, so this reset sees a zero initial scale and
	/// leaves the transform alone. Tracking starts 3 seconds later.
	/// </summary>
	void OnEnable()
	{
		IsCoinHit = false;
		resetFlickCoin();
		Invoke("StartClicked", 3.0f);
	}

	void OnDisable()
	{
		 
	}
 


	/// <summary>
	/// Ignored while a throw is in flight. setFlickCoin first enables the target's collider and
	/// makes the coin dynamic so the force below takes effect.
	/// </summary>
	void flickedHandler(System.Object sender, EventArgs e)
	{
		if(!isFlicking)
		{
			setFlickCoin();
			FlickGesture gesture = sender as FlickGesture;
			float zDistance = Vector3.Distance(flickCoin.transform.position, Camera.main.transform.position);
			// Both points share zDistance, so their difference has zero z and only the screen x
			// and y speeds carry through.
			Vector3 previousPos = new Vector3(gesture.PreviousScreenPosition.x,gesture.PreviousScreenPosition.y,zDistance);
			Vector3 currentPos = new Vector3(gesture.ScreenPosition.x,gesture.ScreenPosition.y,zDistance);
			Vector3 velocity = (currentPos - previousPos)/gesture.FlickTime;
       
			float x = velocity.x;
			float y = velocity.y;
			if(Mathf.Abs(x)>1000){
				if(x < 0){
				x = -1000;
				}else{
				x = 1000;
				}
			}
			if(y>0){
				y = -y;//look up is minus y , look down is plus y
			}

			// Screen y drives world x and z, and screen x drives world y. Example: x 1500 and y
			// 800 become 1000 and -800, giving (-400, 500, 800), applied as an instant velocity
			// change regardless of mass.
			velocity = new Vector3(y/2,x/2,Mathf.Abs(y));
			Debug.Log("x,y,z :--"+velocity.x+","+velocity.y+","+velocity.z);
			Rigidbody rbody = flickCoin.GetComponent<Rigidbody>();
			rbody.AddForce(velocity,ForceMode.VelocityChange);
		}
	}
 
	void resetFlickCoin()
	{
		isFlicking = false;
		 
		// Skipped while the initial pose has not been captured yet.
		if(flickCoinInitialScale[0]!=0&&flickCoinInitialScale[1]!=0&&flickCoinInitialScale[2]!=0){
			flickCoin.transform.localRotation = flickCoinInitialRotation;
			flickCoin.transform.localScale = flickCoinInitialScale;
			flickCoin.transform.localPosition = flickCoinInitialPosition;
		}
		flickCoin.GetComponent<BitCoin>().setBitCoinDelegate(OnCollisionEnter_BitCoin);
        // While the coin waits, the target can't be hit, and a kinematic coin doesn't fall.
        targetCoin.GetComponent<BoxCollider>().enabled = false;
        flickCoin.GetComponent<Rigidbody>().isKinematic = true;
		flickGesture = flickCoin.GetComponent<FlickGesture>();
        // Removing the handler before adding it keeps exactly one subscription, however many times
        // this runs.
        flickGesture.Flicked -= flickedHandler;
        flickGesture.Flicked += flickedHandler;
		
 
	}
 
	void setFlickCoin()
	{
		isFlicking = true;
		targetCoin.GetComponent<BoxCollider>().enabled = true;
		flickCoin.GetComponent<Rigidbody>().isKinematic = false;
 
 
	}
	void OnCollisionEnter_BitCoin(Collision collision)
	{
		Debug.Log("collision :-------   " + collision.gameObject.name);
		// Counts only a flight in progress, a collider on an object named exactly
		// "bitcoin-target", and the first hit since enable.
		if (isFlicking && collision.gameObject.name == "bitcoin-target" && !IsCoinHit)
		{
			 
			PlayAudio();
			isFlicking = false;
			flickCoin.GetComponent<Rigidbody>().isKinematic = false;

			// The target is hidden, and nothing in this class activates it again.
			targetCoin.SetActive(false);
			Invoke("resetFlickCoin", 0.0f);
			PlayAnimation();
			IsCoinHit = true;
		}
	}
 

	void PlayAnimation(){
		StarImage.SetActive(true);
		Animator animator = StarImage.GetComponent<Animator>();
		animator.enabled = true;
		animator.Play("sparkle");
	}
	void StopAnimation(){
		StarImage.SetActive(false);
		Animator animator = StarImage.GetComponent<Animator>();
		animator.enabled = false;
	}
	/// <summary>
	/// Called through StarImageScript when the sparkle finishes; it hides the star and then spends
	/// the coin.
	/// </summary>
	void StarAnimEnd(){
		Debug.Log("Star Anim End");
		StopAnimation();
		UpdatePoints();
	}

	void UpdatePoints() 
	{
		int coinPrice = Config.GetSelectedCoin();

		LoginResponse.LoginModel loginModel = Config.GetLoginData();
		// Concatenation turns the id into a string. If it is empty, no request is sent and no
		// dialog appears.
		var id = string.Empty+loginModel.response.data.id;
		if(string.IsNullOrEmpty(id)) {
			return;
		}

		ProgressDialog.Show();
		restClient.UseCoin(id , coinPrice.ToString() , "1" , 
						   delegate(string response){
								ProgressDialog.Hide();
								Debug.Log("UseCoin response :- "+response);
								UseCoinNamespace.UseCoinResponse usecoinResponse = JsonUtility.FromJson<UseCoinNamespace.UseCoinResponse> (response);
								// On success, the new point and satoshi totals are written into
								// the cached login model and saved. Closing the alert returns to
								// the map.
								if(usecoinResponse != null) {
									int updatedPoints = usecoinResponse.response.point;
									int updatedSatoshi = usecoinResponse.response.satoshi;
									loginModel.response.data.point = updatedPoints;
									loginModel.response.data.satoshi = updatedSatoshi;
									Config.SaveLoginData(loginModel);

									string msg = "You have earned " + usecoinResponse.response.value_of_coin + " satoshi";
									AlertDialog.Show(msg , delegate(){
                                        StartCoroutine(LoadMapScene());
									} , false);

								}
						   } , 
						   delegate(string message){
								ProgressDialog.Hide();
								AlertDialog.Show(message , false);
							}
			);
	}

	/// <summary>
	/// Disconnects from Photon, shows the overlay and yields one frame so it can draw. It then
	/// polls the async load each frame, reconnects and hides the overlay.
	/// </summary>
	IEnumerator LoadMapScene()
    {
        PhotonNetwork.Disconnect();

        SceneProgress.Show(false);
        yield return null;
		AsyncOperation ao = SceneManager.LoadSceneAsync(Scenes.MAP_SCENE);
		while (!ao.isDone){yield return null;}
		com.game.sybero.PokemonDemo.Instance.ConnectPhoton();
        SceneProgress.Hide(false);
    }

  
 


	IEnumerator UnloadARScene()
	{
		PhotonNetwork.Disconnect();

		SceneProgress.Show(false);
		yield return null;
		AsyncOperation ao = SceneManager.LoadSceneAsync(Scenes.MAP_SCENE);
		while (!ao.isDone) { yield return null; }
		com.game.sybero.PokemonDemo.Instance.ConnectPhoton();
		SceneProgress.Hide(false);
	}


	/// <summary>
	/// Plays the coin sound only when the sound-effect setting is on.
	/// </summary>
	void PlayAudio() {
		bool isEnable = Config.GetSoundEffectSetting();
		if(!isEnable) {
			return;
		}
		CoinAudioSource.Play();
	}
}
