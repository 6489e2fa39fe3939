/*
 * Spawns coin and mystery-box markers on a location map and turns clicks or first-finger touches
 * on them into scene changes. A location listener set up in init starts the coin and box requests.
 * The flags WebServiceRunning and CoinsRetrived make sure only one round runs at a time and that
 * fetching stops after the first coin reply. Update raycasts each click into ClickOnCoin,
 * ClickOverBox or ClickOverCharacter. Each of these records a selection and then starts one of
 * three coroutines. Each coroutine disconnects from Photon and loads its scene asynchronously
 * behind the SceneProgress overlay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using AssemblyCSharp;
using Facebook.Unity;
using com.game.sybero;

public class ClickController : MonoBehaviour {

	public GameObject PlayerObject;
	public RestClient RestClient;
	public GameObject BoxPrefab;
	public Material[] BoxMaterials;

    private ObjectPosition PlayerPosition;
	/// <summary>
	/// Holds the spawned coin objects so the next GetCoinsList can destroy them before spawning new
	/// ones. BoxList does the same for boxes.
	/// </summary>
	private ArrayList CoinsList = new ArrayList ();
	private ArrayList BoxList = new ArrayList ();
	/// <summary>
	/// Stays true while the coin request is in flight. Only the coin callbacks clear it, so the box
	/// request never affects the gate.
	/// </summary>
	private bool WebServiceRunning;
	/// <summary>
	/// Set on the first successful coin reply and never cleared, so later location updates fetch
	/// nothing more.
	/// </summary>
	private bool CoinsRetrived;
	private int fingerID = -1;
	public bool isTesting=false;
	public SceneProgress SceneProgress;
	public static ClickController Instance;
	/// <summary>
	/// Kept in a field so OnDestroy can remove the same delegate from the static event. Otherwise
	/// the event would keep calling into a destroyed component.
	/// </summary>
	PlayerLocationService.LocationUpdated locationListener;
    public void Awake ()
	{
		// The static Instance points at whichever ClickController ran Awake last.
		Instance = this;	
		fingerID = 0;
	}

	// Use this for initialization
	void Start ()
	{
		init ();
		PlayerPosition = PlayerObject.GetComponent<ObjectPosition>();
	}

	public void init(){
		// Fires on every location update, but starts a fetch only when no request is running and
		// coins have not yet arrived. If the coin request fails, WebServiceRunning is cleared
		// while CoinsRetrived stays false. The next update then refetches both coins and boxes.
		PlayerLocationService.listener += locationListener = (float latitude, float longitude) => 
		{
			if(!CoinsRetrived && !WebServiceRunning){
				WebServiceRunning=true;
				GetCoinsList();
				getMysteryBoxes();
			}	
		};
	}
	
	void OnDestroy ()
	{
		PlayerLocationService.listener -= locationListener;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// fingerID is set to 0 in Awake, the first touch; the mouse is checked as well.
		if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject (fingerID) || UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject ())
			return;
		if (Input.GetMouseButtonDown (0)) {//left button down
			RaycastHit hit;
			Ray ray = gameObject.GetComponent<Camera> ().ScreenPointToRay (Input.mousePosition);
			var triggered = Physics.Raycast (ray, out hit);
			// The topmost loaded scene must be the map scene. Clicks are ignored while another
			// scene is loaded additively on top.
			Scene currentScent = SceneManager.GetSceneAt (SceneManager.sceneCount - 1);
			if (triggered && hit.transform.tag.Equals ("Coin") && currentScent.name == Scenes.MAP_SCENE) 
			{
				ClickOnCoin (hit.transform.gameObject);
				Debug.Log ("Click over coin");
			}
			if (triggered && hit.transform.tag.Equals ("Character") && currentScent.name == Scenes.MAP_SCENE)
			{
				Debug.Log("click over character");
				ClickOverCharacter(hit.transform.gameObject);
			}
			if (triggered && hit.transform.tag.Equals ("Box") && currentScent.name == Scenes.MAP_SCENE)
			{
				Debug.Log("click over Mystery Box");
				ClickOverBox(hit.transform.gameObject);
			}
		}
		// Only finger 0 is handled, and only on the frame its phase is Began. Other fingers are
		// skipped by the fingerId test.
		foreach (Touch touch in Input.touches) {
			Scene currentScent = SceneManager.GetSceneAt (SceneManager.sceneCount - 1);
			Debug.Log ("currentScent.name :--" + currentScent.name);
			if (touch.fingerId == 0 && currentScent.name == Scenes.MAP_SCENE) {
				if (Input.GetTouch (0).phase == TouchPhase.Began) {
					Debug.Log ("first finger touch starting");
					RaycastHit hit;
					Ray ray = gameObject.GetComponent<Camera> ().ScreenPointToRay (Input.GetTouch (0).position);
					var triggered = Physics.Raycast (ray, out hit);
					if (triggered && hit.transform.tag.Equals ("Coin"))
						ClickOnCoin (hit.transform.gameObject);
                    
                    if (triggered && hit.transform.tag.Equals ("Character"))
                    {                     
                        VLog.d("click over character");
                        ClickOverCharacter(hit.transform.gameObject);
                    }
				    if (triggered && hit.transform.tag.Equals ("Box"))
				    {
						VLog.d("click over MysteryBox");
				        ClickOverBox(hit.transform.gameObject);
				    }

				} else if (Input.GetTouch (0).phase == TouchPhase.Ended) {
					Debug.Log ("first finger touch finish");
				}
			}
		}
	}
	/**
	 * The following method is used to show all game objects which are visible in nonAR mode
	 */
	public void ShowGameObjects()
	{
		
		// Looks the map scene up by name and reactivates every root object in it. Children keep
		// their own active state.
		GameObject[] gameobjects = SceneManager.GetSceneByName(Scenes.MAP_SCENE).GetRootGameObjects();
		foreach(GameObject gameobject in gameobjects)
		{
			gameobject.SetActive(true);
		}

	}

	public void GetCoinsList ()
	{
        // Old coins are destroyed before the request is sent, so the map has no coins while the
        // reply is pending, or after it fails.
        foreach (GameObject Bitcoin in CoinsList)
        {
            Destroy(Bitcoin);
        }
        CoinsList.Clear();	
		string userID = Config.GetLoginData().response.data.id.ToString();
		string latitude;
		string longitude;

		// Invariant culture keeps a '.' decimal separator in the query values on any device
		// locale.
		latitude=PokemonDemo.Instance.player_loc.loc.lat_d.ToString(System.Globalization.CultureInfo.InvariantCulture);
		longitude=PokemonDemo.Instance.player_loc.loc.lon_d.ToString(System.Globalization.CultureInfo.InvariantCulture);
		Debug.Log ("latitude: " + latitude + "longitude: " + longitude);
		Debug.Log ("GenerateCoinNew");
		RestClient.GenerateCoinNew (userID, latitude, longitude,
			(string response) =>
			{
				// Clearing the flags here, before parsing, means a reply counts as retrieved even
				// when it parses to null and spawns nothing.
				WebServiceRunning = false;
				CoinsRetrived = true;
				CoinsResponseNamespace.CoinsResponse coinsResponse = JsonUtility.FromJson<CoinsResponseNamespace.CoinsResponse> (response);
				if(coinsResponse != null){
					CoinsResponseNamespace.Data[] coins = coinsResponse.response.data;
					Debug.Log("dataSize: "+ coins.Length);
					for (int i = 0; i < coins.Length; i++) {
						// The server's coordinates use a '.' separator, whatever the device's locale.
						GeoPoint coinGeoPoint = new GeoPoint(float.Parse(coins[i].latitude, System.Globalization.CultureInfo.InvariantCulture), float.Parse(coins[i].longitude, System.Globalization.CultureInfo.InvariantCulture));
						// Each coin comes from the "NewBitcoin" resource. It is given its server
						// id for ClickOnCoin to read back and placed at its parsed coordinates.
						GameObject bitcoin = Instantiate (Resources.Load ("NewBitcoin")) as GameObject;
						ObjectPosition bitcoinPosition = bitcoin.GetComponent<ObjectPosition> ();
						BitcoinController bitcoinController = bitcoin.GetComponent<BitcoinController>();
						bitcoinController.SetCoinId(coins[i].id);	
						bitcoinPosition.setPositionOnMap (coinGeoPoint);
						CoinsList.Add (bitcoin);
					}
				}


			},
			(string message) =>
			{
				WebServiceRunning = false;
			});
	}
	private void getMysteryBoxes()
    {
		// Same clear-then-request pattern as the coins. This request's callbacks leave
		// WebServiceRunning and CoinsRetrived untouched.
		foreach (GameObject boxObect in BoxList)
		{
			Destroy(boxObect);
		}
		BoxList.Clear();
		string userID = Config.GetLoginData().response.data.id.ToString();
		string latitude;
		string longitude;

		latitude=PokemonDemo.Instance.player_loc.loc.lat_d.ToString(System.Globalization.CultureInfo.InvariantCulture);
		longitude=PokemonDemo.Instance.player_loc.loc.lon_d.ToString(System.Globalization.CultureInfo.InvariantCulture);
		Debug.Log ("latitude: " + latitude + "longitude: " + longitude);
		Debug.Log ("GenerateCoinNew");
		RestClient.getAllMysteryBoxes (userID, latitude, longitude,
			(string response) =>
			{
				com.sybero.mysterybox.allboxes.AllMysteryBoxesResponse boxResponse = JsonFx.Json.JsonReader.Deserialize<com.sybero.mysterybox.allboxes.AllMysteryBoxesResponse>(response);
                if (boxResponse != null)
                {
                    // A reply whose status is anything other than 1 spawns no boxes.
                    if(boxResponse.response.status!=1)
                    return;
					System.Collections.Generic.List<com.sybero.mysterybox.allboxes.MysteryBoxData> box = boxResponse.response.data;
					Debug.Log("dataSize: "+ box.Count);
					for (int i = 0; i < box.Count; i++) {
						GeoPoint boxGeoPoint = new GeoPoint(float.Parse(box[i].latitude, System.Globalization.CultureInfo.InvariantCulture), float.Parse(box[i].longitude, System.Globalization.CultureInfo.InvariantCulture));
						// In testing mode the last box is moved onto the player's own position, so
						// it is always within the 50 m tap range.
						if(isTesting&&i==box.Count-1)
						{
							boxGeoPoint=new GeoPoint(PokemonDemo.Instance.player_loc.loc.lat_d, PokemonDemo.Instance.player_loc.loc.lon_d);
						}
						// Random.Range with int bounds excludes the upper bound, giving 0 to 3.
						// BoxMaterials must therefore hold at least four materials.
						int randomNUmber = UnityEngine.Random.Range(0, 4);
						GameObject mysteryBox = Instantiate (BoxPrefab);
						//Assign random material
						mysteryBox.GetComponent<MeshRenderer>().material = BoxMaterials[randomNUmber];
						ObjectPosition boxPosition = mysteryBox.GetComponent<ObjectPosition> ();
						MysteryBoxController boxController = mysteryBox.GetComponent<MysteryBoxController>();
						boxController.boxId=box[i].id;
						boxPosition.setPositionOnMap (boxGeoPoint);
						BoxList.Add (mysteryBox);
					}
                }

			},
			(string message) =>
			{

			});
	}


    void ClickOnCoin(GameObject CoinObject)
    {       
        if (CoinObject==null||Config.IsBlocked())
        return;
		ObjectPosition coinPosition = CoinObject.GetComponent<ObjectPosition> ();
		BitcoinController bitcoinController = CoinObject.GetComponent<BitcoinController>();
		int bitcoinId = bitcoinController.GetCoinId ();
		// The selected coin is stored before the distance check, so tapping a distant coin still
		// changes the selection without loading anything.
		Config.SetSelectedCoin (bitcoinId);
		Debug.Log ("bitcoinId: " + bitcoinId);

		float playerLatitude = (float)this.PlayerPosition.lat_d;
		float playerLongitude = (float)this.PlayerPosition.lon_d;
		float coinLatitude = (float)coinPosition.lat_d;
		float coinLongitude = (float)coinPosition.lon_d;
		VLog.d ("PlayerLat", playerLatitude, "PlayerLng", playerLongitude, "CoinLat", coinLatitude, "CoinLng", coinLongitude);
		float Distance = calculate_Distance_Between_Two_Latlong (playerLatitude, playerLongitude, coinLatitude, coinLongitude);
		VLog.d ("Distance", Distance);
		// Only coins within 50 m of the player open the catch scene. For example, a coin 0.00045
		// degrees of latitude north of the player is about 50.1 m away and is ignored.
		if (Distance <= 50) {
            StartCoroutine(LoadARScene());
		}

		
	}
	void ClickOverBox(GameObject BoxObject)
	{
		if (BoxObject == null || Config.IsBlocked())
			return;
		ObjectPosition boxPosition = BoxObject.GetComponent<ObjectPosition>();
		MysteryBoxController boxController = BoxObject.GetComponent<MysteryBoxController>();
		// Mirrors ClickOnCoin. The box id is stored for the box scene, and the same 50 m rule
		// gates the load.
		int boxId = boxController.boxId;
		Config.SetSelectedBox(boxId);
		Debug.Log("boxI: " + boxId);

		float playerLatitude = (float)this.PlayerPosition.lat_d;
		float playerLongitude = (float)this.PlayerPosition.lon_d;
		float boxLatitude = (float)boxPosition.lat_d;
		float boxLongitude = (float)boxPosition.lon_d;
		VLog.d("PlayerLat", playerLatitude, "PlayerLng", playerLongitude, "CoinLat", boxLatitude, "CoinLng", boxLongitude);
		float Distance = calculate_Distance_Between_Two_Latlong(playerLatitude, playerLongitude, boxLatitude, boxLongitude);
		VLog.d("Distance", Distance);
		if (Distance <= 50)
		{
            StartCoroutine(LoadBoxScene());
        }
	}
    void ClickOverCharacter(GameObject Character)
    {
        if (Config.IsBlocked())
            return;
        int id = PhotonNetwork.player.ID;
        SyncCharacter syncCharacter = Character.GetComponent<SyncCharacter>();
        // The character's Photon owner must carry "CharNO" and a "User" login JSON in its custom
        // properties. Their values are passed to the next scene through the PlayerPrefs keys
        // "SelectedID" and "SelectedChar".
        PhotonPlayer syncPlayer = PhotonPlayer.Find(syncCharacter.PhotonID);
        int characterNO = (int)syncPlayer.CustomProperties["CharNO"];            
        string otherPlayerJson = (string)syncPlayer.CustomProperties["User"];
        VLog.d("otherPlayerJson", otherPlayerJson);
        var loginRes = JsonUtility.FromJson<LoginResponse.LoginModel>(otherPlayerJson);
        int otherPlayerId = loginRes.response.data.id;
        PlayerPrefs.SetInt("SelectedID", otherPlayerId);
        PlayerPrefs.SetInt("SelectedChar", characterNO);
        // Tapping your own character stores the prefs but does not load the user AR scene.
        if (syncCharacter.PhotonID != id)
        {
            StartCoroutine(LoadUserARScene());
        }
    }
   

    IEnumerator LoadARScene()
    {
        // Disconnects from Photon before the scene change. The overlay is then shown and the
        // coroutine yields one frame at a time until the load reports done.
        PhotonNetwork.Disconnect();
        Debug.Log("Load ARScene Function Called..........");
        SceneProgress.Show(false);
        AsyncOperation ao = SceneManager.LoadSceneAsync(Scenes.CATCH_COIN_VR_SCENE);
        while (!ao.isDone)
        {
            yield return null;
        }
        SceneProgress.Hide(false);
    }

    IEnumerator LoadUserARScene()
    {
        PhotonNetwork.Disconnect();
        SceneProgress.Show(false);
        AsyncOperation ao = SceneManager.LoadSceneAsync(Scenes.USER_AR_SCENE);
        while (!ao.isDone)
        {
            yield return null;
        }
        SceneProgress.Hide(false);
    }
    IEnumerator LoadBoxScene()
    {
        PhotonNetwork.Disconnect();
        SceneProgress.Show(false);
        AsyncOperation ao = SceneManager.LoadSceneAsync(Scenes.BOX_AR_SCENE);
        while (!ao.isDone)
        {
            yield return null;
        }
        SceneProgress.Hide(false);
    }
    //This function Give Distance between two points in meters
    public static float calculate_Distance_Between_Two_Latlong(float lat1, float lon1, float lat2, float lon2)
    {
        float R = 6378.137f; //Radius of earth in KM  
        float dLat = lat2 * Mathf.PI / 180f - lat1 * Mathf.PI / 180f;
        float dLon = lon2 * Mathf.PI / 180f - lon1 * Mathf.PI / 180f;
        float a = Mathf.Sin(dLat / 2f) * Mathf.Sin(dLat / 2f) +
            Mathf.Cos(lat1 * Mathf.PI / 180f) * Mathf.Cos(lat2 * Mathf.PI / 180f) *
            Mathf.Sin(dLon / 2f) * Mathf.Sin(dLon / 2f);
        // Atan2 of sqrt(a) and sqrt(1−a) gives half the central angle for a in 0 to 1.
        float c = 2f * Mathf.Atan2(Mathf.Sqrt(a), Mathf.Sqrt(1f - a));
        float d = R * c;
        d = d * 1000f; // meters
        return Mathf.Abs(d);

    }
}
