/*
 * Keeps the map player on the device's GPS position, connects to Photon on the first location fix,
 * joins a room, spawns the networked character and builds push-to-talk buttons for voice chat.
 * Pressing a button points the voice recorder at one player's ID or at the shared group 100, and
 * raises an event so the receiver can show a talking icon on the sender's button. Photon callbacks
 * chain the steps: OnConnectedToMaster joins, a failed random join creates a room, OnJoinedRoom
 * spawns and lists players, and a disconnect clears the list and retries. Two-finger pinches tilt
 * and zoom the map camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mapbox.Unity.Utilities;
using Mapbox.Unity.Map;
using UnityEngine;
using AssemblyCSharp;
using TouchScript.Gestures;
using System.Linq;
using LoginResponse;
using MyCoinsModel;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon;
using UnityEngine.UI;
using MyRoomResponse;

namespace com.game.sybero
{
    public class PokemonDemo : Photon.PunBehaviour
    {

		/// <summary>
		/// Shared voice group, and also the key and target ID of the "All" talk button; each client
		/// subscribes to it alongside its own player ID.
		/// </summary>
		private const byte GLOBAL_AUDIO_GROUP = 100;
		/// <summary>
		/// Event code raised when a talk button is pressed or released; its payload is {target ID,
		/// is talking}.
		/// </summary>
		private const int USER_TALKING_EVENT = 0;
		private const int USER_TALKING_ALL_EVENT = 1;
		public enum PlayerStatus{TiedToDevice, FreeFromDevice}



		[HideInInspector]
 		public bool locationServicesIsRunning;


		public GameObject mainMap;


		public GameObject newMap;

		public AbstractMap _map;

		public GameObject player;
		public GeoPoint playerGeoPosition;
		public PlayerLocationService player_loc;
		public GameObject PushTalkButton;
		GameObject SpawnedPlayer;
		bool PlayerListShowing = false;
		public GameObject PlayerListContent;
		public Button ShowPlayers;
		public GameObject PlayersListView;
		public Camera mapCamera;
		Transform cam;
		public Button GameMenuButton;
		public GameObject Compass;
		public Button BackButton;
		public GameObject BlockPanel;
		public RestClient restClient;

		float elasedTime = 0f;

		/// <summary>
		/// Talk buttons keyed by remote Photon player ID, plus GLOBAL_AUDIO_GROUP for the "All"
		/// button; incoming talking events look up the sender's button here.
		/// </summary>
		Dictionary<int,GameObject> TalkButtonMap;
		public GameObject WarningAlert;
		public AlertDialogController AlertDialog;
		/// <summary>
		/// Static, so the warning and dialog appear only on the first map scene load of the app
		/// run.
		/// </summary>
		static bool DialogShown = false;

		float latitude;
		float longitude;
		/// <summary>
		/// Set by the first location callback so ConnectPhoton runs only once, however many fixes
		/// arrive.
		/// </summary>
		bool locSet;
		public static PokemonDemo Instance;
		PlayerStatus _playerStatus;
		/// <summary>
		/// These handlers are kept in fields so OnDestroy can unsubscribe the same delegate
		/// instances from the static events.
		/// </summary>
		PhotonNetwork.EventCallback onEventCall;
		PlayerLocationService.LocationUpdated locationListener;
		Action<ExitGames.Client.Photon.LoadBalancing.ClientState> onVoiceStateChange;

		public PlayerStatus playerStatus {
			get {return _playerStatus;}
			set {_playerStatus = value;}
		}

		/// <summary>
		/// Removes the handlers stored by init and SpawnMyCharacter, so the static events stop
		/// calling into this object once the scene is gone.
		/// </summary>
		void OnDestroy() {
			PhotonNetwork.OnEventCall -= onEventCall;
			PlayerLocationService.listener -= locationListener;
			PhotonVoiceNetwork.Client.OnStateChangeAction -= onVoiceStateChange;
		}

		/// <summary>
		/// Runs before Start: keeps the screen awake, publishes this instance through Instance,
		/// hides the secondary map, stops background music and creates the talk button map.
		/// </summary>
		void Awake() {
			Time.timeScale = 1;
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			Instance = this;
			playerStatus = PlayerStatus.TiedToDevice;
			newMap.GetComponent<MeshRenderer> ().enabled = false;
			newMap.SetActive(false);
			if (BackgroundMusicManager.Instance != null) {
				BackgroundMusicManager.Instance.StopMusic ();
			}
			TalkButtonMap = new Dictionary<int, GameObject>();


		}

		public GoogleStaticMap getMainMapMap()
		{
			return mainMap.GetComponent<GoogleStaticMap>();
		}

		public GoogleStaticMap getNewMapMap()
		{
			return newMap.GetComponent<GoogleStaticMap>();
		}


		// Use this for initialization
		IEnumerator Start () {

			// init wires the location listener before the location service starts, so the first
			// fix can trigger ConnectPhoton.
			init();
			cam = mapCamera.GetComponent<Transform> ();

			// Joining or leaving a group leaves the current Photon room; JoinRoom uses the group's
			// room_id whenever Config returns a group.
			GroupManager.groupJoinEvent += delegate {if(PhotonNetwork.connected) {PhotonNetwork.LeaveRoom();}};
			GroupManager.groupLeftEvent += delegate {if(PhotonNetwork.connected) {PhotonNetwork.LeaveRoom();}};
			// Group audio chat turns transmission on to the shared group 100, and its end turns
			// transmission off.
			GroupManager.groupAudioChatStartEvent += delegate {if(SpawnedPlayer != null) {SpawnedPlayer.GetComponent<PhotonVoiceRecorder>().Transmit = true;SpawnedPlayer.GetComponent<PhotonVoiceRecorder>().AudioGroup = GLOBAL_AUDIO_GROUP;}};
			GroupManager.groupAudioChatEndEvent += delegate {if(SpawnedPlayer != null) {SpawnedPlayer.GetComponent<PhotonVoiceRecorder>().Transmit = false;}}; 

			// Waits for the service to start before running its update loop;
			// locationServicesIsRunning is copied once here, and Update does nothing while it is
			// false.
			yield return StartCoroutine (player_loc._StartLocationService());
			StartCoroutine (player_loc.RunLocationService());


			locationServicesIsRunning = player_loc.locServiceIsRunning;

			Debug.Log("Player loc from GameManager: "+player_loc.loc);

			if (player != null) {
				player.GetComponent<ObjectPosition>().setPositionOnMap(player_loc.loc);
			}

			// Two-finger gestures on the map are handled by manipulationTransformedHandler.
			_map.GetComponent<ScreenTransformGesture> ().Transformed += manipulationTransformedHandler;
			UpdateLocalScore ();
			StartCoroutine (ShowInitialDialogs());
		}

		/// <summary>
		/// Polls Config.IsBlocked every half second and shows or hides the block panel to match.
		/// </summary>
		IEnumerator CheckForBlock()
		{
			
			while (true) {
				if (Config.IsBlocked ()) {
					BlockPanel.SetActive(true);
				}
				else
				{
					BlockPanel.SetActive(false);
				}
				yield return new WaitForSeconds (0.5f);
			}
		}

		/// <summary>
		/// After a 10 s delay, copies the device location to the player once a second; in
		/// FreeFromDevice with a player present it places the player once and ends.
		/// </summary>
		IEnumerator UpdatePosition() {
			yield return new WaitForSeconds (10f);
			while (true) {
				if (locationServicesIsRunning) {

					playerGeoPosition = new GeoPoint ();
					if (playerStatus == PlayerStatus.TiedToDevice) {
						playerGeoPosition = player_loc.loc;
						if (player != null) {
							player.GetComponent<ObjectPosition>().setPositionOnMap(playerGeoPosition);
						}
					} else if (playerStatus == PlayerStatus.FreeFromDevice) {

						if (player != null) {

							playerGeoPosition = player_loc.loc;
							player.GetComponent<ObjectPosition>().setPositionOnMap(playerGeoPosition);
							yield break;
						} else {
							playerGeoPosition = player_loc.loc;

						}
					}
				}

				yield return new WaitForSeconds (1);

			}
		}

		// Update is called once per frame
		void Update ()
		{

			if (!locationServicesIsRunning) {
				return;
			}

			// In both statuses the position comes from player_loc.loc and is applied only when
			// player exists.
			playerGeoPosition = new GeoPoint ();
			if (playerStatus == PlayerStatus.TiedToDevice) {
				playerGeoPosition = player_loc.loc;
				if (player != null) {
					player.GetComponent<ObjectPosition>().setPositionOnMap(playerGeoPosition);
				}
			} else if (playerStatus == PlayerStatus.FreeFromDevice) {

				if (player != null) {

					playerGeoPosition = player_loc.loc;
					player.GetComponent<ObjectPosition>().setPositionOnMap(playerGeoPosition);
				} else {
					playerGeoPosition = player_loc.loc;

				}
			}

			// Once more than 300 s (five minutes) have accumulated, the timer resets to zero and
			// coins are refreshed; any overshoot, such as 300.02 s, is dropped.
			elasedTime += Time.deltaTime;


			if (elasedTime > 300.0F) {
				elasedTime = 0.0F;
				UpdateLocalScore ();
			}

			// Counter-rotates the compass by the player's yaw: a yaw of 90° gives the compass a z
			// rotation of -90°.
			Vector3 v = new Vector3(0,0,-player.transform.localEulerAngles.y);
			Compass.transform.localEulerAngles = v;

		}

		/// <summary>
		/// Casts from the main camera through a screen point onto the plane y = 0; returns null
		/// when the ray is parallel to the plane or points away from it, else the hit point.
		/// </summary>
		public Vector3? ScreenPointToMapPosition(Vector2 point)
		{
			Ray ray = Camera.main.ScreenPointToRay(point);
			Plane p = new Plane(Vector3.up, new Vector3(0,0,0));
			float dist = 0;

			if (!p.Raycast(ray, out dist)) return null;

			return ray.GetPoint(dist);
		}

		private void init()
		{
			// The talk controls stay hidden until a room is joined and ShowTalkUI runs.
			HideTalkUI ();
			StartCoroutine (CheckForBlock ());
			GameMenuButton.onClick.AddListener (() => {
				SceneManager.LoadScene(Scenes.GAME_MENU_SCENE, LoadSceneMode.Additive);
			});

			// Back disconnects from Photon and replaces the whole scene, while the menu button
			// loads its scene additively on top.
			BackButton.onClick.AddListener (() => {
				PhotonNetwork.Disconnect();
				SceneManager.LoadScene(Scenes.CHARACTER_SELECTION, LoadSceneMode.Single);
			});
			ShowPlayers.onClick.AddListener (() => {
				if (!PlayerListShowing) {
					ShowPlayers.GetComponentInChildren<Text> ().text = "Hide Players";
					PlayersListView.SetActive (true);
				} else {
					ShowPlayers.GetComponentInChildren<Text> ().text = "Show Players";
					PlayersListView.SetActive (false);
				}
				PlayerListShowing = !PlayerListShowing;
			});

			// Stores every fix; only the first one calls ConnectPhoton.
			PlayerLocationService.listener += locationListener = (latitude,longitude) =>
			{
				this.latitude = latitude;
				this.longitude = longitude;
				if(!locSet)
				{
					locSet = true;
					ConnectPhoton();
				}
			};

			PhotonNetwork.OnEventCall += onEventCall = delegate(byte eventCode, object content, int senderId) {

				if(eventCode == USER_TALKING_EVENT)
				{
					int photonId = PhotonNetwork.player.ID;
					object[] datas = content as object[];

					int TargetId = (int)datas[0];
					bool IsTalking = (bool)datas[1];

					// Example: player 3 presses the button for player 7 and sends {7, true};
					// player 7 passes this check and lights the icon on the button keyed 3, while
					// player 5 returns here. Senders without a button are ignored.
					if(TargetId != photonId && TargetId != GLOBAL_AUDIO_GROUP) return;
					if(IsTalking)
					{
						if(TalkButtonMap.ContainsKey(senderId))
						{
							TalkButtonMap[senderId].GetComponent<PlayerTalkButton>().IsTalkingImage.gameObject.SetActive(true);
						}
					}
					else
					{
						if(TalkButtonMap.ContainsKey(senderId))
						{
							TalkButtonMap[senderId].GetComponent<PlayerTalkButton>().IsTalkingImage.gameObject.SetActive(false);
						}
					}
				}
			};
		}

		private void HideTalkUI()
		{
			ShowPlayers.gameObject.SetActive (false);
			PlayersListView.SetActive (false);
			PlayerListShowing = false;
		}

		private void ShowTalkUI()
		{
			ShowPlayers.gameObject.SetActive (true);
			ShowPlayers.GetComponentInChildren<Text> ().text = "Show Players";
			PlayersListView.SetActive (false);
			PlayerListShowing = false;
		}

		private void SpawnMyCharacter()
		{
			// Maps the stored choice 0–4 to the prefab names Character0 to Character4; any other
			// value leaves the name empty.
			int charId = PlayerPrefs.GetInt ("CharNO");
			string CharacterName = string.Empty;
			switch (charId) {
			case 0:
				CharacterName = "Character0";
				break;
			
			case 1:
				CharacterName = "Character1";
				break;

			case 2:
				CharacterName = "Character2";
				break;

			case 3:
				CharacterName = "Character3";
				break;

			case 4:
				CharacterName = "Character4";
				break;
			}
			// Created through Photon so other clients get a copy; parented with worldPositionStays
			// false so it sits at the player's local origin and follows it.
			GameObject Character = PhotonNetwork.Instantiate(CharacterName, Vector3.zero, Quaternion.identity, 0);
			Character.transform.SetParent (player.transform, false);
			SpawnedPlayer = Character;
			// The old handler is removed before a new one is added, so repeated room joins do not
			// stack subscriptions.
			PhotonVoiceNetwork.Client.OnStateChangeAction -= onVoiceStateChange;
			PhotonVoiceNetwork.Client.OnStateChangeAction += onVoiceStateChange = delegate(ExitGames.Client.Photon.LoadBalancing.ClientState obj) {
				if (obj == ExitGames.Client.Photon.LoadBalancing.ClientState.Joined) {
					// Once the voice client joins, it listens to its own player ID as a group and
					// to group 100; (byte) keeps only the low 8 bits, so ID 300 becomes group 44.
					PhotonVoiceNetwork.Client.ChangeAudioGroups (null, new byte[] {
						(byte)PhotonNetwork.player.ID,
						GLOBAL_AUDIO_GROUP
					});
				}
			};
		}

		/// <summary>
		/// Adds one talk button for a newly connected player, named from first_name in their "User"
		/// JSON property, or "Player&lt;ID&gt;" when that is empty; Dictionary.Add throws if the ID
		/// already has a button.
		/// </summary>
		private void AddPlayer(int Id)
		{
			PhotonPlayer remote_player = PhotonPlayer.Find(Id);
			string JsonString = (string)remote_player.CustomProperties ["User"];
			string DisplayName = string.Empty;
			if (!string.IsNullOrEmpty (JsonString)) {
				LoginModel JsonInfo = JsonUtility.FromJson<LoginModel> (JsonString);
				DisplayName = JsonInfo.response.data.first_name;
			} else {
				DisplayName = "Player" + remote_player.ID;
			}

			GameObject TalkButton = Instantiate (PushTalkButton);
			TalkButton.SetActive (true);
			TalkButton.transform.SetParent (PlayerListContent.transform,false);

			PlayerTalkButton Ptb = TalkButton.GetComponent<PlayerTalkButton> ();
			Ptb.SetId (remote_player.ID);
			Ptb.SetName (DisplayName);
			TalkButtonMap.Add (remote_player.ID, TalkButton);

			// Pressing transmits to the audio group equal to the target ID and announces it with a
			// reliable event; releasing stops transmitting and sends the matching false event,
			// leaving AudioGroup unchanged.
			Ptb.SetPressChanged ((int PhotonID,bool Status) => {
				if(Status)
				{
					if(SpawnedPlayer != null)
					{
						SpawnedPlayer.GetComponent<PhotonVoiceRecorder>().Transmit = true;
						SpawnedPlayer.GetComponent<PhotonVoiceRecorder>().AudioGroup = (byte)PhotonID;
						object[] datas = new object[]{PhotonID,true};
						PhotonNetwork.RaiseEvent(USER_TALKING_EVENT,datas,true,null);
					}
				}
				else
				{
					if(SpawnedPlayer != null)
					{
						SpawnedPlayer.GetComponent<PhotonVoiceRecorder>().Transmit = false;
						object[] datas = new object[]{PhotonID,false};
						PhotonNetwork.RaiseEvent(USER_TALKING_EVENT,datas,true,null);
					}
				}
			});
		}

		/// <summary>
		/// IDs without a button are ignored.
		/// </summary>
		private void RemovePlayer(int Id)
		{
			if (TalkButtonMap.ContainsKey (Id)) {
				Destroy (TalkButtonMap [Id]);
				TalkButtonMap.Remove (Id);
			}

		}

		/// <summary>
		/// Rebuilds the whole list: clears the old buttons, adds the "All" button keyed 100, then
		/// adds one per other player in the room, each with the same press handler as AddPlayer.
		/// </summary>
		private void ShowPlayerList()
		{
			DestroyAllTalkButton ();
			GameObject TalkButton = Instantiate (PushTalkButton);
			TalkButton.SetActive (true);
			TalkButton.transform.SetParent (PlayerListContent.transform,false);

			PlayerTalkButton Ptb = TalkButton.GetComponent<PlayerTalkButton> ();
			Ptb.SetId (GLOBAL_AUDIO_GROUP);
			Ptb.SetName ("All");
			TalkButtonMap.Add (GLOBAL_AUDIO_GROUP, TalkButton);

			Ptb.SetPressChanged ((int PhotonID,bool Status) => {
				if(Status)
				{
					if(SpawnedPlayer != null)
					{
						SpawnedPlayer.GetComponent<PhotonVoiceRecorder>().Transmit = true;
						SpawnedPlayer.GetComponent<PhotonVoiceRecorder>().AudioGroup = (byte)PhotonID;
						object[] datas = new object[]{PhotonID,true};
						PhotonNetwork.RaiseEvent(USER_TALKING_EVENT,datas,true,null);
					}
				}
				else
				{
					if(SpawnedPlayer != null)
					{
						SpawnedPlayer.GetComponent<PhotonVoiceRecorder>().Transmit = false;
						object[] datas = new object[]{PhotonID,false};
						PhotonNetwork.RaiseEvent(USER_TALKING_EVENT,datas,true,null);
					}
				}
			});

			for (int x = 0; x < PhotonNetwork.otherPlayers.Length; x++) {

				string JsonString = (string)PhotonNetwork.otherPlayers [x].CustomProperties ["User"];
				string DisplayName = string.Empty;
				if (!string.IsNullOrEmpty (JsonString)) {
					LoginModel JsonInfo = JsonUtility.FromJson<LoginModel> (JsonString);
					DisplayName = JsonInfo.response.data.first_name;
				} else {
					DisplayName = "Player" + PhotonNetwork.otherPlayers[x].ID;
				}

				GameObject TalkButtons = Instantiate (PushTalkButton);
				TalkButtons.SetActive (true);
				TalkButtons.transform.SetParent (PlayerListContent.transform,false);

				PlayerTalkButton Ptbs = TalkButtons.GetComponent<PlayerTalkButton> ();
				Ptbs.SetId (PhotonNetwork.otherPlayers[x].ID);
				Ptbs.SetName (DisplayName);
				TalkButtonMap.Add (PhotonNetwork.otherPlayers[x].ID, TalkButtons);
		
				Ptbs.SetPressChanged ((int PhotonID,bool Status) => {
					if(Status)
					{
						if(SpawnedPlayer != null)
						{
							SpawnedPlayer.GetComponent<PhotonVoiceRecorder>().Transmit = true;
							SpawnedPlayer.GetComponent<PhotonVoiceRecorder>().AudioGroup = (byte)PhotonID;
							object[] datas = new object[]{PhotonID,true};
							PhotonNetwork.RaiseEvent(USER_TALKING_EVENT,datas,true,null);
						}
					}
					else
					{
						if(SpawnedPlayer != null)
						{
							SpawnedPlayer.GetComponent<PhotonVoiceRecorder>().Transmit = false;
							object[] datas = new object[]{PhotonID,false};
							PhotonNetwork.RaiseEvent(USER_TALKING_EVENT,datas,true,null);
						}
					}
				});
			}
		}

		private void DestroyAllTalkButton()
		{
			// Every button is destroyed first and the map is cleared afterwards, because removing
			// keys while enumerating Keys would throw.
			foreach (int key in TalkButtonMap.Keys)
			{
				GameObject pb = TalkButtonMap[key];
				Destroy (pb);
			}
			TalkButtonMap.Clear ();
		}

		/// <summary>
		/// Shows the warning for 2 s, then the instructions dialog, once per run through
		/// DialogShown.
		/// </summary>
		IEnumerator ShowInitialDialogs()
		{
			if (DialogShown) {
				yield break;
			}
			WarningAlert.SetActive (true);
			yield return new WaitForSeconds(2f);
			WarningAlert.SetActive (false);
			AlertDialog.Show ("Please Press Talk-to-All For Voice Chat , To Chat With Particular Player Use Talk-To-Player-XXXXX", false);
			DialogShown = true;
		}

		/// <summary>
		/// Waits 1 s, then calls Reconnect every 5 s until PhotonNetwork.connected is true.
		/// </summary>
		IEnumerator ReconnectPhoton()
		{
			yield return new WaitForSeconds(1f);
			while (true) {
				if (PhotonNetwork.connected) {
					yield break;
				}
				PhotonNetwork.Reconnect ();
				yield return new WaitForSeconds (5f);
			}
		}

		/// <summary>
		/// Stores the login JSON under "User" and the character index under "CharNO" on the local
		/// player before connecting; AddPlayer and ShowPlayerList read "User" from remote players.
		/// </summary>
		public void ConnectPhoton()
		{
			int CharId = PlayerPrefs.GetInt ("CharNO");
			LoginModel IdentityModel = Config.GetLoginData();

			string JsonString = JsonUtility.ToJson (IdentityModel);
			ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable {
				{"User",JsonString},
				{"CharNO",CharId}
			};
			PhotonNetwork.player.SetCustomProperties(props);
			PhotonNetwork.ConnectUsingSettings ("v3");
		}

		/// <summary>
		/// With a group from Config, joins or creates a hidden 25-player room named by room_id,
		/// which random joins cannot match. Without one, false tries a random room and true joins
		/// or creates "&lt;user id&gt;public_room". The talk button is shown at once.
		/// </summary>
		public void JoinRoom(bool CreateRoom)
		{
			string RoomId = string.Empty;

			MyRoomModel RoomResponse = Config.GetMyGroup();
			if (RoomResponse != null) {
				RoomId = RoomResponse.response.data.room_id.ToString ();
				RoomOptions roomOptions = new RoomOptions() { MaxPlayers = 25,IsVisible = false};
				PhotonNetwork.JoinOrCreateRoom (RoomId, roomOptions, TypedLobby.Default);
			} else {
				if (CreateRoom) {
					RoomOptions roomOptions = new RoomOptions () { MaxPlayers = 25};
					string RoomName = Config.GetLoginData ().response.data.id.ToString () + "public_room";
					PhotonNetwork.JoinOrCreateRoom (RoomName, roomOptions, TypedLobby.Default);
				} else {
					PhotonNetwork.JoinRandomRoom ();
				}
			}
			ShowTalkUI ();
		}

		public override void OnConnectedToMaster ()
		{
			base.OnConnectedToMaster ();
			// Start of the join chain; a failed random join reaches OnPhotonRandomJoinFailed,
			// which retries with CreateRoom true.
			JoinRoom (false);
			
		}

		public override void OnJoinedLobby ()
		{
			base.OnJoinedLobby ();
		}

		public override void OnReceivedRoomListUpdate ()
		{
			base.OnReceivedRoomListUpdate ();
		}

		public override void OnConnectedToPhoton ()
		{
			base.OnConnectedToPhoton ();
		}

		public override void OnDisconnectedFromPhoton ()
		{
			
			base.OnDisconnectedFromPhoton ();
			// Empties the talk list and hides its controls, then starts the reconnect loop.
			HideTalkUI ();
			DestroyAllTalkButton ();
			PlayersListView.SetActive (false);
			ShowPlayers.gameObject.SetActive (false);
			StartCoroutine (ReconnectPhoton());
		}

		public override void OnPhotonRandomJoinFailed (object[] codeAndMsg)
		{
			base.OnPhotonRandomJoinFailed (codeAndMsg);
			JoinRoom (true);
		}


		public override void OnJoinedRoom ()
		{
			base.OnJoinedRoom ();
			// The character is spawned, which also installs the voice state handler, before the
			// talk list is built.
			ShowTalkUI ();
			SpawnMyCharacter ();
			ShowPlayerList ();
		}

		public override void OnPhotonPlayerConnected (PhotonPlayer newPlayer)
		{
			base.OnPhotonPlayerConnected (newPlayer);
			AddPlayer (newPlayer.ID);
		}

		public override void OnPhotonPlayerDisconnected (PhotonPlayer otherPlayer)
		{
			base.OnPhotonPlayerDisconnected (otherPlayer);
			RemovePlayer (otherPlayer.ID);
		}
		float lastScale;
		private void manipulationTransformedHandler(object sender, System.EventArgs e) {
			ScreenTransformGesture manipulation = sender as ScreenTransformGesture;
			if (manipulation.NumTouches == 2) {
				// A new gesture sets lastScale to 1, so the lastScale != 1 check skips its first
				// frame and later frames apply a step.
				if (manipulation.State == TouchScript.Gestures.Gesture.GestureState.Began){
					lastScale = 1f; 

				}
				if(lastScale != 1f){
					float rotX = cam.transform.localRotation.x;
					// Spreading fingers (DeltaScale > 1) lowers and tilts the camera while
					// rotation x stays above 0.14 and narrows the field of view by 2 while it is
					// above 60; pinching reverses this up to 0.6 and 120. rotX is the quaternion x
					// component, not an angle. Example: FOV 64 steps to 62, then 60, then stops.
					if(manipulation.DeltaScale > 1f) {
						if(rotX > 0.14F){
							cam.transform.localPosition = new Vector3(cam.transform.localPosition.x,cam.transform.localPosition.y - 2f,cam.transform.localPosition.z );
							cam.transform.Rotate(new Vector3(-2f,0,0));
						}
						if(mapCamera.fieldOfView > 60){
							mapCamera.fieldOfView = mapCamera.fieldOfView - 2;
						}
					} else {
						if(rotX < 0.6f){
							cam.transform.localPosition = new Vector3(cam.transform.localPosition.x,cam.transform.localPosition.y + 2f,cam.transform.localPosition.z );
							cam.transform.Rotate(new Vector3(2f,0,0));
						}
						if(mapCamera.fieldOfView < 120){
							mapCamera.fieldOfView = mapCamera.fieldOfView + 2;
						}
					}
				}
				lastScale = manipulation.DeltaScale;
			}
		}

		private void UpdateLocalScore()
		{
			LoginModel LoginModel = Config.GetLoginData ();
			// Writes the fetched point and satoshi into the cached login data and saves it; the
			// error callback does nothing, so the cached values stay as they were.
			restClient.GetMyTotalCoins (LoginModel.response.data.id.ToString (), response => {
				MyCoinsModel.MyCoinsModel Coins = JsonUtility.FromJson<MyCoinsModel.MyCoinsModel>(response);
				MyCoinsModel.Data CoinsData = Coins.response.data;
				int point = CoinsData.point;
				int satoshi = CoinsData.satoshi;
				LoginModel.response.data.point = point;
				LoginModel.response.data.satoshi = satoshi;
				Config.SaveLoginData (LoginModel);
			}, message => {
			});
		}

		public Vector3 GetPosition(double lat, double lng)
		{
			// Converts latitude and longitude to world space relative to the map's center and
			// scale, flattened onto the XZ plane.
			return Conversions.GeoToWorldPosition (lat, lng, _map.CenterMercator, _map.WorldRelativeScale).ToVector3xz ();
		}

		/// <summary>
		/// After 2 s, loads the game menu additively and waits until it is done, then deactivates
		/// every map scene root except those tagged EventSystem or Capsule, then every object
		/// tagged Disable.
		/// </summary>
		private IEnumerator LoadGameMenu() {
			yield return new WaitForSeconds(2);
			AsyncOperation ao = SceneManager.LoadSceneAsync (Scenes.GAME_MENU_SCENE,LoadSceneMode.Additive);
			while (!ao.isDone) {
				yield return null;
			}

			GameObject[] roots = SceneManager.GetSceneByName (Scenes.MAP_SCENE).GetRootGameObjects ();
			foreach(GameObject go in roots) {
				if (!go.transform.tag.Equals ("EventSystem") && !go.transform.tag.Equals ("Capsule")) {
					go.SetActive (false);
				} else {
					Debug.Log ("find one");
				}

			}
			GameObject[] disables = GameObject.FindGameObjectsWithTag ("Disable");
			foreach(GameObject go in disables) {
				go.SetActive (false);


			}
		}
    }
}
