/*
 * Drives a slide-out group panel with two tabs: a searchable list of existing groups, and the
 * user's own group with text chat and push-to-talk voice. REST calls through RestClient, plus one
 * direct WWW request, fetch the room list, the user's room and the chat history. Results are
 * cached through Config and rendered as prefab instances. Photon custom events carry chat, voice
 * start and end, room refreshes and kicks to every player, the sender included, and one handler
 * registered in Start reacts to them. The current speaker is shared through the room's
 * "speaker_id" custom property, where -1 means nobody is speaking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JsonFx.Json;
using ChatMessageNamespace;
using System;
using AssemblyCSharp;

public class GroupManager : Photon.PunBehaviour
{
	/// <summary>
	/// Custom event codes passed to PhotonNetwork.RaiseEvent and matched in the OnEventCall switch
	/// registered in Start; every client must use the same values for events to be understood.
	/// </summary>
	private const int VOICE_CALL_START = 23;
	private const int VOICE_CALL_END = 24;
	private const int CHAT_MESSAGE = 25;
	private const int REFRESH_MY_ROOM = 26;
	private const int KICK_USER = 27;

	/// <summary>
	/// Room custom property holding the Photon player ID of the current speaker; -1 means the voice
	/// slot is free.
	/// </summary>
	private const string SPEAKER_ID = "speaker_id";

	public Button ExistingTabButton;
	public Button MyTabButton;

	public Sprite SelectedTabSprite;
	public Sprite UnSelectedSprite;

	public GameObject MyRoomHeader;
	public GameObject SpeakingPerson;
	public Text SpeakingPersonName;

	public GameObject MyRoomMessages;
	public GameObject MyRoomFooter;

	public GameObject ChatMessagesScrollView;
	public GameObject ChatMessagesContentPanel;
	public GameObject ChatMessagePrefab;

	public Text MyGroupName;
	public Text GroupMemberCount;

	public Button GroupCreateButton;
	public Button OverFlowMenuButton;

	public SubmitInputField InputMessage;
	public Button SendMessageButton;
	public Button SendAudioButton;

	public GameObject OverFlowMenu;
	public Button GroupDetailsButton;
	public Button LeaveGroupButton;
	public Button KickUserButton;

	public GameObject SearchBar;

	public GameObject RoomsList;
	public GameObject RoomListContentPanel;
	public GameObject RoomListItemPrefab;
	public InputField searchField;
	public Button seachSubmit;

	/// <summary>
	/// Filled in Start; AddMessageToChatList compares its id with each message's Id to mark the
	/// user's own messages.
	/// </summary>
	private LoginResponse.LoginModel loginData;
	/// <summary>
	/// Unfiltered result of the last successful GetRoomList, kept so the search button can refilter
	/// locally without a new request.
	/// </summary>
	private List<GroupListResponse.GroupItem> groupItemsList = new List<GroupListResponse.GroupItem>();

	public GameObject ConnectServerView;

	/// <summary>
	/// Static events let other components react when the user leaves or joins a group or starts or
	/// stops speaking, without holding a reference to this instance.
	/// </summary>
	public delegate void GroupLeftDelegate();
	public static event GroupLeftDelegate groupLeftEvent;

	public delegate void GroupJoinDelegate();
	public static event GroupJoinDelegate groupJoinEvent;

	public delegate void GroupAudioChatStart();
	public static event GroupAudioChatStart groupAudioChatStartEvent;

	public delegate void GroupAudioChatEnd();
	public static event GroupAudioChatEnd groupAudioChatEndEvent;

	public Button ToggleButtonOutPanel;
	public Button ToggleButtonInPanel;

	private GroupListResponse.GroupListModel groupListModel;
	public SceneProgress ProgressDialog;
	private RestClient restClient;
	public AlertDialogController alertDialog;
	public GroupDetailsDialog groupDetailDialog;
	public ConfirmJoinDialog confirmJoinDialog;
	public CreateGroupDialog createGroupDialog;

	/// <summary>
	/// True while the panel is slid open; the Photon callbacks check it so losing the room doesn't
	/// hide the toggle buttons under an open panel.
	/// </summary>
	[HideInInspector]
	public bool Showing;

	/// <summary>
	/// Active tab, read by the Photon event handler and OnJoinedRoom to decide which data to
	/// reload.
	/// </summary>
	private TAB_NAME tabName;
	private Animator animator;
	private Sprite downSprite;
	private Sprite upSprite;
	/// <summary>
	/// The anonymous handler is stored here because OnDestroy can only unsubscribe the same
	/// delegate instance that Start added.
	/// </summary>
	private PhotonNetwork.EventCallback onEventCall;

	void OnDestroy()
	{
		PhotonNetwork.OnEventCall -= onEventCall;
	}

	void Awake()
	{
		animator = GetComponent<Animator>();
		restClient = GetComponent<RestClient>();
	}

	// Use this for initialization
	void Start()
	{
		VLog.d("position", gameObject.transform.position);
		loginData = Config.GetLoginData();

		RectTransform rectTransform = GetComponent<RectTransform>();
		float height = rectTransform.rect.height;
		VLog.d("height", height);

		// Raises the panel by 95% of its rect height as its starting position, so a 400-high rect
		// moves up 380.
		Vector3 temp = gameObject.transform.position;
		temp.y = temp.y + height * 0.95f;
		gameObject.transform.position = temp;

		SpeakingPerson.SetActive(false);

		ExistingTabButton.onClick.AddListener(() =>
		{
			ExistingButtonClick();
		});

		MyTabButton.onClick.AddListener(() =>
		{
			MyButtonClick();
		});


		ToggleButtonInPanel.onClick.AddListener(() =>
		{
			// Plays the slide clip backwards by setting the Direction parameter to -1, closing the
			// panel.
			animator.SetFloat("Direction", -1);
			animator.Play("ReverseSlide", -1, float.NegativeInfinity);

			// When connected, only the outer toggle is shown afterwards. If this player holds the
			// speaker slot, closing the panel also ends the voice call and frees the slot, so the
			// room isn't left marked with an active speaker.
			if (PhotonNetwork.connectedAndReady)
			{
				ToggleButtonOutPanel.gameObject.SetActive(true);
				ToggleButtonInPanel.gameObject.SetActive(false);

				if (PhotonNetwork.room != null)
				{
					int myPlayerId = PhotonNetwork.player.ID;
					ExitGames.Client.Photon.Hashtable roomProps = PhotonNetwork.room.CustomProperties;
					if (roomProps.ContainsKey(SPEAKER_ID))
					{
						int speakerId = (int)roomProps[SPEAKER_ID];

						if (speakerId == myPlayerId)
						{
							groupAudioChatEndEvent();

							RaiseEventOptions raiseEventOptions = new RaiseEventOptions();
							raiseEventOptions.Receivers = ReceiverGroup.All;
							PhotonNetwork.RaiseEvent(VOICE_CALL_END, null, true, raiseEventOptions);

							if (roomProps.ContainsKey(SPEAKER_ID))
							{
								// The whole property table is written back with
								// SetCustomProperties, so other clients see -1 and their audio
								// buttons become usable again.
								roomProps[SPEAKER_ID] = -1;
							}
							else
							{
								roomProps.Add(SPEAKER_ID, -1);
							}
							PhotonNetwork.room.SetCustomProperties(roomProps, null, false);
						}
					}
				}
			}
			else
			{
				// With no connection both toggles are hidden, and the panel can't be reopened
				// until OnJoinedRoom shows them again.
				ToggleButtonOutPanel.gameObject.SetActive(false);
				ToggleButtonInPanel.gameObject.SetActive(false);
			}
			Showing = false;
		});

		ToggleButtonOutPanel.onClick.AddListener(() =>
		{
			animator.SetFloat("Direction", 1);
			animator.Play("Slide", -1, float.NegativeInfinity);
			ToggleButtonOutPanel.gameObject.SetActive(false);
			ToggleButtonInPanel.gameObject.SetActive(true);
			Showing = true;
		});

		// Filters the cached list only; a blank or whitespace-only term is trimmed to empty and
		// shows every group.
		seachSubmit.onClick.AddListener(() =>
		{
			string filterTerm = searchField.text.Trim();
			SetRoomListUi(groupItemsList, filterTerm);
		});

		GroupCreateButton.onClick.AddListener(() =>
		{
			createGroupDialog.Show((string title) =>
			{
				CreateGroup(title);
			});
		});

		// The kick option appears only when the logged-in user's id equals the room's user_id;
		// everyone else sees only details and leave.
		OverFlowMenuButton.onClick.AddListener(() =>
		{
			OverFlowMenu.SetActive(true);
			MyRoomResponse.MyRoomModel myRoomModel = Config.GetMyGroup();
			LoginResponse.LoginModel loginData = Config.GetLoginData();
			int loggedInUserID = loginData.response.data.id;
			if (myRoomModel.response.data.user_id == loggedInUserID)
			{
				KickUserButton.gameObject.SetActive(true);
			}
			else
			{
				KickUserButton.gameObject.SetActive(false);
			}
		});

		// The overflow menu's own background acts as a button, so tapping outside the options
		// closes it.
		OverFlowMenu.GetComponent<Button>().onClick.AddListener(() =>
		{
			OverFlowMenu.gameObject.SetActive(false);
		});

		GroupDetailsButton.onClick.AddListener(() =>
		{
			OverFlowMenu.SetActive(false);
			ShowMyGroupWithFollowDetails();
		});

		LeaveGroupButton.onClick.AddListener(() =>
		{
			OverFlowMenu.SetActive(false);
			LeaveGroup();
		});

		KickUserButton.onClick.AddListener(() =>
		{
			OverFlowMenu.SetActive(false);
			ShowMyGroupWithKickDetails();
		});

		// The keyboard Done action and the send button share one rule: nothing is sent while
		// Photon isn't ready, and empty text is ignored. Whitespace-only text still passes,
		// because only null and empty are checked.
		InputMessage.setKeyboardDoneListener(delegate ()
		{
			string chatMessage = InputMessage.text;
			if (!PhotonNetwork.connectedAndReady)
			{
				alertDialog.Show("Connecting to server", true);
				return;
			}
			if (!string.IsNullOrEmpty(chatMessage))
			{
				SendChatMessage(chatMessage);
				InputMessage.text = string.Empty;
			}
		});

		SendMessageButton.onClick.AddListener(() =>
		{
			string chatMessage = InputMessage.text;
			if (!PhotonNetwork.connectedAndReady)
			{
				alertDialog.Show("Connecting to server", true);
				return;
			}
			if (!string.IsNullOrEmpty(chatMessage))
			{
				SendChatMessage(chatMessage);
				InputMessage.text = string.Empty;
			}
		});

		// The button's current mode decides whether a tap starts a call, ends one, or does nothing
		// while someone else speaks.
		SendAudioButton.onClick.AddListener(() =>
		{
			ChatAudioButton chatAudioButton = SendAudioButton.GetComponent<ChatAudioButton>();
			SendAudio(chatAudioButton.getButtonMode());
		});

		// Opens on the existing-groups tab with both toggles hidden; OnJoinedRoom shows them once
		// a Photon room is joined.
		ExistingButtonClick();
		HideToggleButtons();

		StartCoroutine(CheckServerStatus());

		// All events below are raised with ReceiverGroup.All, so the sender receives its own event
		// too, and its UI changes here rather than at the send site.
		PhotonNetwork.OnEventCall += onEventCall = delegate (byte eventCode, object content, int senderId)
		{
			switch (eventCode)
			{
				// The sender switches to SENDING_MY_AUDIO_MESSAGE and everyone else to
				// SENDING_OTHER_AUDIO_MESSAGE. The speaker's name comes from the JSON login model
				// stored in that player's "User" custom property.
				case VOICE_CALL_START:
					int myPlayerId = PhotonNetwork.player.ID;

					if (myPlayerId == senderId)
					{
						SendAudioButton.GetComponent<ChatAudioButton>().SetButtonMode(ChatAudioButtonMode.SENDING_MY_AUDIO_MESSAGE);
					}
					else
					{
						SendAudioButton.GetComponent<ChatAudioButton>().SetButtonMode(ChatAudioButtonMode.SENDING_OTHER_AUDIO_MESSAGE);
					}

					PhotonPlayer photonPlayer = PhotonPlayer.Find(senderId);

					if (photonPlayer != null)
					{
						string json = (string)photonPlayer.CustomProperties["User"];
						LoginResponse.LoginModel player = JsonUtility.FromJson<LoginResponse.LoginModel>(json);
						if (player != null)
						{
							SpeakingPersonName.text = player.response.data.first_name;
							SpeakingPerson.SetActive(true);
						}
					}
					break;

				case VOICE_CALL_END:
					SpeakingPerson.SetActive(false);
					SendAudioButton.GetComponent<ChatAudioButton>().SetButtonMode(ChatAudioButtonMode.SEND_MY_AUDIO_MESSAGE);
					break;

				// The content is the JSON written by SendChatMessage. It is appended at the
				// bottom, and this echo is also how the sender sees its own message.
				case CHAT_MESSAGE:
					string chatMessageJson = (string)content;
					ChatTextMessage chatTextMessage = JsonFx.Json.JsonReader.Deserialize<ChatTextMessage>(chatMessageJson);
					if (chatTextMessage != null)
					{
						AddMessageToChatList(chatTextMessage, false);
					}
					break;

				// Only the My Group tab shows room data, so other tabs skip the reload.
				case REFRESH_MY_ROOM:
					if (tabName == TAB_NAME.MY_GROUP)
					{
						GetMyGroup();
					}
					break;

				// The content is the kicked user's id as a string, compared as text with the local
				// id. The kicked client raises groupLeftEvent, and every client on the My Group
				// tab reloads the member list.
				case KICK_USER:
					string kickedUserId = (string)content;
					LoginResponse.LoginModel loginModel = Config.GetLoginData();
					if (loginModel.response.data.id.ToString().Equals(kickedUserId))
					{
						groupLeftEvent();
					}
					if (tabName == TAB_NAME.MY_GROUP)
					{
						GetMyGroup();
					}

					break;
			}
		};
	}

	/// <summary>
	/// Polls the connection once a second for as long as the coroutine runs, showing the connect
	/// overlay whenever Photon isn't ready.
	/// </summary>
	IEnumerator CheckServerStatus()
	{
		while (true)
		{
			if (!PhotonNetwork.connectedAndReady)
			{
				ConnectServerView.SetActive(true);
			}
			else
			{
				ConnectServerView.SetActive(false);
			}
			yield return new WaitForSeconds(1);
		}
	}

	public void HideToggleButtons()
	{
		ToggleButtonInPanel.gameObject.SetActive(false);
		ToggleButtonOutPanel.gameObject.SetActive(false);
	}

	public void ShowToggleButtons()
	{
		ToggleButtonInPanel.gameObject.SetActive(true);
		ToggleButtonOutPanel.gameObject.SetActive(true);
	}


	/// <summary>
	/// Moves the panel down 25 units per frame until its y falls below minus its rect height; a
	/// 300-high rect stops once y passes -300.
	/// </summary>
	IEnumerator ShowLayout()
	{
		// get the RectTransform component of the menu.
		RectTransform myTransform = GetComponent<RectTransform>();

		// use transform to move down the menu with a 25 pixels/frame.
		// Stop only when the menu is entirely off screen.
		while (true)
		{
			myTransform.Translate(0, -25, 0);

			if (myTransform.position.y < -(myTransform.rect.height))
			{
				yield break;
			}
			yield return null;
		}
	}

	IEnumerator HideLayout()
	{
		yield return null;
	}

	/// <summary>
	/// Each tab switch refetches its data from the server rather than reusing what was shown
	/// before.
	/// </summary>
	private void ExistingButtonClick()
	{
		tabName = TAB_NAME.EXISTING_GROUP;
		SelectExistingTab();
		UnSelectMyTab();
		GetRoomList();
	}

	private void MyButtonClick()
	{
		tabName = TAB_NAME.MY_GROUP;
		SelectMyTab();
		UnSelectExistingTab();
		GetMyGroup();
	}

	private void SelectExistingTab()
	{
		ExistingTabButton.GetComponent<Image>().sprite = SelectedTabSprite;
		SearchBar.SetActive(true);
		RoomsList.SetActive(true);
	}

	private void UnSelectExistingTab()
	{
		ExistingTabButton.GetComponent<Image>().sprite = UnSelectedSprite;
		SearchBar.SetActive(false);
		RoomsList.SetActive(false);
	}

	private void SelectMyTab()
	{
		MyTabButton.GetComponent<Image>().sprite = SelectedTabSprite;
		MyRoomHeader.SetActive(true);
		MyRoomMessages.SetActive(true);
		MyRoomFooter.SetActive(true);

	}

	/// <summary>
	/// Also hides the speaking indicator, which lives in the My Group area.
	/// </summary>
	private void UnSelectMyTab()
	{
		MyTabButton.GetComponent<Image>().sprite = UnSelectedSprite;
		MyRoomHeader.SetActive(false);
		SpeakingPerson.SetActive(false);
		MyRoomMessages.SetActive(false);
		MyRoomFooter.SetActive(false);
	}

	/// <summary>
	/// Reads the group cached by Config, so it must run after Config.SaveMyGroup. The member count
	/// is the number of Room_users; for example, three entries show "3".
	/// </summary>
	void SetMyTabUi(bool RoomJoined)
	{
		if (RoomJoined)
		{
			MyRoomResponse.MyRoomModel room = Config.GetMyGroup();
			MyGroupName.text = room.response.data.room_title;
			GroupMemberCount.text = room.response.data.Room_users.Count.ToString();
			MyGroupName.gameObject.SetActive(true);
			GroupMemberCount.gameObject.SetActive(true);
			GroupCreateButton.gameObject.SetActive(false);
			OverFlowMenuButton.gameObject.SetActive(true);
			ChatMessagesScrollView.gameObject.SetActive(true);
			MyRoomFooter.gameObject.SetActive(true);
			InputMessage.gameObject.SetActive(true);
			SendMessageButton.gameObject.SetActive(true);
		}
		else
		{
			MyGroupName.gameObject.SetActive(false);
			GroupMemberCount.gameObject.SetActive(false);
			GroupCreateButton.gameObject.SetActive(true);
			OverFlowMenuButton.gameObject.SetActive(false);
			ChatMessagesScrollView.gameObject.SetActive(false);
			MyRoomFooter.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Rebuilds the voice UI from a speaker ID instead of from an event. GetChatHistory calls it so
	/// a client opening the tab mid-call sees who is speaking. -1 resets to the idle send mode.
	/// </summary>
	void SetAudioUi(int senderId)
	{
		if (senderId == -1)
		{
			SpeakingPerson.SetActive(false);
			SendAudioButton.GetComponent<ChatAudioButton>().SetButtonMode(ChatAudioButtonMode.SEND_MY_AUDIO_MESSAGE);
		}
		else
		{
			int myPlayerId = PhotonNetwork.player.ID;

			if (myPlayerId == senderId)
			{
				SendAudioButton.GetComponent<ChatAudioButton>().SetButtonMode(ChatAudioButtonMode.SENDING_MY_AUDIO_MESSAGE);
			}
			else
			{
				SendAudioButton.GetComponent<ChatAudioButton>().SetButtonMode(ChatAudioButtonMode.SENDING_OTHER_AUDIO_MESSAGE);
			}

			PhotonPlayer photonPlayer = PhotonPlayer.Find(senderId);

			if (photonPlayer != null)
			{
				string json = (string)photonPlayer.CustomProperties["User"];
				LoginResponse.LoginModel player = JsonUtility.FromJson<LoginResponse.LoginModel>(json);
				if (player != null)
				{
					SpeakingPersonName.text = player.response.data.first_name;
					SpeakingPerson.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the list from scratch using a case-insensitive substring match. Index counts only
	/// the items shown, so numbering stays contiguous: with three groups where the second doesn't
	/// match, the rows are numbered 1 and 2.
	/// </summary>
	private void SetRoomListUi(List<GroupListResponse.GroupItem> groupItems, string filterTerm)
	{
		Clear(RoomListContentPanel.transform);
		InputMessage.text = string.Empty;
		int Index = 1;
		foreach (GroupListResponse.GroupItem groupItem in groupItems)
		{
			if (!string.IsNullOrEmpty(filterTerm))
			{
				if (!groupItem.room_title.ToLower().Contains(filterTerm.ToLower()))
				{
					// Hide item
					continue;
				}
			}

			GameObject item = Instantiate(RoomListItemPrefab);
			item.GetComponent<ItemRoomList>().SetGroupItem(groupItem);
			item.GetComponent<ItemRoomList>().SetIndex(Index.ToString());
			item.GetComponent<ItemRoomList>().SetDetailsButtonClick(delegate (GroupListResponse.GroupItem selectedGroupItem)
			{
				groupDetailDialog.Show(selectedGroupItem, false);
			});

			// Joining is allowed only when Config has no cached group; otherwise the user is told
			// to leave first. The confirm listener is replaced on every click, so it always
			// targets the last chosen group.
			item.GetComponent<ItemRoomList>().SetJoinButtonClick(delegate (GroupListResponse.GroupItem selectedGroupItem)
			{
				MyRoomResponse.MyRoomModel room = Config.GetMyGroup();
				if (room == null)
				{
					confirmJoinDialog.setConfirmJoinListener(delegate ()
					{
						JoinRoom(selectedGroupItem.id.ToString());
					});
					confirmJoinDialog.Show();
				}
				else
				{
					alertDialog.Show("Please unjoin current room before joining.", true);
				}
			});
			item.transform.SetParent(RoomListContentPanel.transform, false);

			Index++;
		}
	}

	/// <summary>
	/// On success the cached list is replaced and shown unfiltered. On failure or a non-success
	/// status only the progress dialog closes, and the old list stays on screen.
	/// </summary>
	private void GetRoomList()
	{
		LoginResponse.LoginModel loginResponse = Config.GetLoginData();
		string UserId = loginResponse.response.data.id.ToString();

		ProgressDialog.Show(true);

		restClient.GetRoomLists(UserId, (string response) =>
		{
			ProgressDialog.Hide(true);
			GroupListResponse.GroupListModel groupListModel = JsonReader.Deserialize<GroupListResponse.GroupListModel>(response);

			if (groupListModel.response.status == (int)RESPONSE.SUCESS)
			{
				groupItemsList.Clear();
				groupItemsList.AddRange(groupListModel.response.data);
				SetRoomListUi(groupItemsList, null);
			}
		}, (string message) =>
		{
			ProgressDialog.Hide(true);
		});
	}

	/// <summary>
	/// API 8, Joing a Room
	/// </summary>
	/// <param name="roomId"></param>
	public void JoinRoom(string roomId)
	{
		LoginResponse.LoginModel loginResponse = Config.GetLoginData();
		string UserId = loginResponse.response.data.id.ToString();

		ProgressDialog.Show(true);

		restClient.JoinRoom(UserId, roomId, (string response) =>
		{
			ProgressDialog.Hide(false);
			JoinRoomResponse.JoinRoomModel joinRoomResponse = JsonReader.Deserialize<JoinRoomResponse.JoinRoomModel>(response);

			if (joinRoomResponse.response.status == (int)RESPONSE.SUCESS)
			{
				StartCoroutine(getMyGroupJoinRoom(true));
			}
			else
			{
				alertDialog.Show(joinRoomResponse.response.message, true);
			}
		}, (string message) =>
		{
			ProgressDialog.Hide(false);
			alertDialog.Show(message, true);
		});
	}


	/// <summary>
	/// Success caches the room, shows it and loads its chat. Failure clears the cached group, which
	/// makes joining another group possible, and shows the server's message.
	/// </summary>
	public void GetMyGroup()
	{
		LoginResponse.LoginModel loginResponse = Config.GetLoginData();
		string UserId = loginResponse.response.data.id.ToString();

		ProgressDialog.Show(true);

		restClient.GetMyRoom(UserId, (string response) =>
		{
			ProgressDialog.Hide(true);
			MyRoomResponse.MyRoomModel myRoomModel = JsonReader.Deserialize<MyRoomResponse.MyRoomModel>(response);

			if (myRoomModel.response.status == (int)RESPONSE.SUCESS)
			{
				Config.SaveMyGroup(myRoomModel);
				SetMyTabUi(true);
				GetChatHistory();
			}
			else
			{
				Config.ResetMyGroup();
				SetMyTabUi(false);
				alertDialog.Show(myRoomModel.response.message, true);
			}
		}, (string message) =>
		{
			ProgressDialog.Hide(true);
			alertDialog.Show(message, true);
		});
	}

	/// <summary>
	/// Needs a cached group for the room id. The message list is cleared before the status is
	/// checked, so a failed history call leaves the chat empty.
	/// </summary>
	public void GetChatHistory()
	{
		LoginResponse.LoginModel loginResponse = Config.GetLoginData();
		string UserId = loginResponse.response.data.id.ToString();
		MyRoomResponse.MyRoomModel room = Config.GetMyGroup();
		string RoomId = room.response.data.room_id.ToString();

		ProgressDialog.Show(true);

		restClient.GetChatHistory(UserId, RoomId, (string response) =>
		{
			ProgressDialog.Hide(true);
			ChatHistoryResponse.ChatHistoryModel model = JsonReader.Deserialize<ChatHistoryResponse.ChatHistoryModel>(response);

			Utils.DestroyChilds(ChatMessagesContentPanel.transform);

			if (model.response.status == (int)RESPONSE.SUCESS)
			{
				List<ChatHistoryResponse.ChatModel> messages = model.response.data;
				// Every entry is inserted at the top, which reverses the server's order: data A,
				// B, C displays as C, B, A. Entries that fail to deserialize are skipped silently.
				foreach (ChatHistoryResponse.ChatModel chatModel in messages)
				{
					try
					{
						ChatTextMessage chatTextMessage = JsonReader.Deserialize<ChatTextMessage>(chatModel.message);
						if (chatTextMessage != null)
						{
							AddMessageToChatList(chatTextMessage, true);
						}
					}
					catch (Exception)
					{

					}
				}
			}

			// After history loads, the voice UI is restored from the room's speaker property, or
			// reset when the property is absent.
			if (PhotonNetwork.room != null)
			{
				ExitGames.Client.Photon.Hashtable roomProps = PhotonNetwork.room.CustomProperties;
				if (roomProps.ContainsKey(SPEAKER_ID))
				{
					int speakerId = (int)roomProps[SPEAKER_ID];
					SetAudioUi(speakerId);
				}
				else
				{
					SetAudioUi(-1);
				}
			}

		}, (string message) =>
		{
			ProgressDialog.Hide(true);
			alertDialog.Show(message, true);
		});
	}

	/// <summary>
	/// Stores the same JSON string that was broadcast, so GetChatHistory can deserialize stored
	/// entries exactly like live ones. A success response triggers nothing.
	/// </summary>
	public void SaveChatHistory(string chatMessage)
	{
		LoginResponse.LoginModel loginResponse = Config.GetLoginData();
		string UserId = loginResponse.response.data.id.ToString();
		MyRoomResponse.MyRoomModel room = Config.GetMyGroup();
		string RoomId = room.response.data.room_id.ToString();

		restClient.AddToChatHistory(UserId, RoomId, chatMessage, (string response) =>
		{
			ChatHistoryResponse.ChatHistoryModel model = JsonReader.Deserialize<ChatHistoryResponse.ChatHistoryModel>(response);

			if (model.response.status == (int)RESPONSE.SUCESS)
			{
			}
		}, (string message) =>
		{
			alertDialog.Show(message, true);
		});
	}

	/// <summary>
	/// A created group is fetched with joiningRoom false, so the My Group tab switches to the new
	/// room and loads its chat.
	/// </summary>
	public void CreateGroup(string groupName)
	{
		LoginResponse.LoginModel loginResponse = Config.GetLoginData();
		string UserId = loginResponse.response.data.id.ToString();

		ProgressDialog.Show(true);

		restClient.CreateRoom(UserId, groupName, (string response) =>
		{
			ProgressDialog.Hide(true);
			CreateGroupResponse.CreateGroupModel createGroupModel = JsonReader.Deserialize<CreateGroupResponse.CreateGroupModel>(response);

			if (createGroupModel.response.status == (int)RESPONSE.SUCESS)
			{
				StartCoroutine(getMyGroupJoinRoom(false));
			}
			else
			{
				alertDialog.Show(createGroupModel.response.message, true);
			}

		}, (string message) =>
		{
			ProgressDialog.Hide(true);
			alertDialog.Show(message, true);
		});
	}

	/// <summary>
	/// Posts user_id straight to RestURL.GET_MY_ROOM instead of going through RestClient. With
	/// joiningRoom true the tab widgets aren't touched; groupJoinEvent fires on success either way.
	/// The request is disposed on every path once it finishes.
	/// </summary>
	IEnumerator getMyGroupJoinRoom(bool joiningRoom)
	{
		LoginResponse.LoginModel loginResponse = Config.GetLoginData();
		string UserId = loginResponse.response.data.id.ToString();
		WWWForm form = new WWWForm();
		form.AddField("user_id", UserId);
		ProgressDialog.Show(true);
		WWW www = new WWW(RestURL.GET_MY_ROOM, form);
		yield return www;
		if (www.error == null)
		{
			ProgressDialog.Hide(true);
			var Response = www.text;
			MyRoomResponse.MyRoomModel model = JsonReader.Deserialize<MyRoomResponse.MyRoomModel>(Response);
			if (model.response.status == (int)RESPONSE.SUCESS)
			{
				Config.SaveMyGroup(model);
				if (!joiningRoom)
				{
					SetMyTabUi(true);
					GetChatHistory();
				}
				groupJoinEvent();
			}
			else
			{
				if (!joiningRoom)
				{
					SetMyTabUi(false);
				}
				alertDialog.Show(model.response.message, true);
			}

			Debug.Log("Response" + Response);
		}
		else
		{
			ProgressDialog.Hide(true);
			alertDialog.Show(www.error, true);
			Debug.Log("WWW Error: " + www.error);
		}
		www.Dispose();
	}

	/// <summary>
	/// The cached group is cleared before groupLeftEvent fires, so listeners and the join button
	/// already see the user as having no group.
	/// </summary>
	public void LeaveGroup()
	{
		LoginResponse.LoginModel loginResponse = Config.GetLoginData();
		string UserId = loginResponse.response.data.id.ToString();
		MyRoomResponse.MyRoomModel room = Config.GetMyGroup();
		string RoomId = room.response.data.room_id.ToString();

		ProgressDialog.Show(true);

		restClient.UnJoin(UserId, RoomId, (string response) =>
		{
			ProgressDialog.Hide(true);
			UnJoinRoomResponse.UnJoinRoomModel model = JsonReader.Deserialize<UnJoinRoomResponse.UnJoinRoomModel>(response);

			if (model.response.status == (int)RESPONSE.SUCESS)
			{
				Config.ResetMyGroup();
				groupLeftEvent();
				SetMyTabUi(false);
				alertDialog.Show(model.response.message, true);
			}
			else
			{
				alertDialog.Show(model.response.message, true);
			}
		}, (string message) =>
		{
			ProgressDialog.Hide(true);
			alertDialog.Show(message, true);
		});
	}

	/// <summary>
	/// Only after the server confirms the kick is KICK_USER broadcast, letting the kicked client
	/// and every My Group view react.
	/// </summary>
	private void KickUser(string kickUserId)
	{
		MyRoomResponse.MyRoomModel myRoomModel = Config.GetMyGroup();
		LoginResponse.LoginModel loginData = Config.GetLoginData();
		int loggedInUserId = loginData.response.data.id;

		ProgressDialog.Show(true);

		restClient.KickUser(loggedInUserId.ToString(), kickUserId,
			myRoomModel.response.data.room_id.ToString(), (string response) =>
		{
			ProgressDialog.Hide(true);
			CommonResponse.ResponseModel model = JsonReader.Deserialize<CommonResponse.ResponseModel>(response);

			if (model.response.status == (int)RESPONSE.SUCESS)
			{
				userKickedEvent(kickUserId);
			}
			else
			{
				alertDialog.Show(model.response.message, true);
			}
		}, (string message) =>
		{
			ProgressDialog.Hide(true);
			alertDialog.Show(message, true);
		});
	}

	/// <summary>
	/// A successful follow or unfollow broadcasts REFRESH_MY_ROOM, so every client on the My Group
	/// tab reloads the room data.
	/// </summary>
	private void FollowUnFollowUser(string followUserId)
	{
		MyRoomResponse.MyRoomModel myRoomModel = Config.GetMyGroup();
		LoginResponse.LoginModel loginData = Config.GetLoginData();
		int loggedInUserId = loginData.response.data.id;

		ProgressDialog.Show(true);

		restClient.FollowUnFollowUser(loggedInUserId.ToString(), followUserId,
			myRoomModel.response.data.room_id.ToString(), (string response) =>
		{
			ProgressDialog.Hide(true);
			CommonResponse.ResponseModel model = JsonReader.Deserialize<CommonResponse.ResponseModel>(response);

			if (model.response.status == (int)RESPONSE.SUCESS)
			{
				sendRefreshMyRoomEvent();
			}
			else
			{
				alertDialog.Show(model.response.message, true);
			}
		}, (string message) =>
		{
			ProgressDialog.Hide(true);
			alertDialog.Show(message, true);
		});
	}

	/// <summary>
	/// Sends audio message 
	/// </summary>
	/// <param name="buttonMode"></param>
	private void SendAudio(ChatAudioButtonMode buttonMode)
	{
		if (!PhotonNetwork.connectedAndReady || PhotonNetwork.room == null)
		{
			alertDialog.Show("Server not connected yet", true);
			return;
		}

		switch (buttonMode)
		{
			case ChatAudioButtonMode.SEND_MY_AUDIO_MESSAGE:
				groupAudioChatStartEvent();

				RaiseEventOptions raiseEventOptions = new RaiseEventOptions();
				raiseEventOptions.Receivers = ReceiverGroup.All;
				PhotonNetwork.RaiseEvent(VOICE_CALL_START, null, true, raiseEventOptions);

				int myPlayerId = PhotonNetwork.player.ID;
				ExitGames.Client.Photon.Hashtable roomProps = PhotonNetwork.room.CustomProperties;
				if (roomProps.ContainsKey(SPEAKER_ID))
				{
					roomProps[SPEAKER_ID] = myPlayerId;
				}
				else
				{
					roomProps.Add(SPEAKER_ID, myPlayerId);
				}
				PhotonNetwork.room.SetCustomProperties(roomProps, null, false);
				break;

			case ChatAudioButtonMode.SENDING_MY_AUDIO_MESSAGE:
				groupAudioChatEndEvent();

				RaiseEventOptions raiseEventOptions1 = new RaiseEventOptions();
				raiseEventOptions1.Receivers = ReceiverGroup.All;
				PhotonNetwork.RaiseEvent(VOICE_CALL_END, null, true, raiseEventOptions1);

				ExitGames.Client.Photon.Hashtable roomProps1 = PhotonNetwork.room.CustomProperties;
				if (roomProps1.ContainsKey(SPEAKER_ID))
				{
					roomProps1[SPEAKER_ID] = -1;
				}
				else
				{
					roomProps1.Add(SPEAKER_ID, -1);
				}
				PhotonNetwork.room.SetCustomProperties(roomProps1, null, false);
				break;
			case ChatAudioButtonMode.SENDING_OTHER_AUDIO_MESSAGE:
				break;
		}
	}

	/// <summary>
	/// Live messages are appended at the bottom; history passes AtTop so entries go above the
	/// existing ones.
	/// </summary>
	public void AddMessageToChatList(ChatTextMessage chatMessage, bool AtTop)
	{
		int myId = loginData.response.data.id;
		bool IsMine = false;
		if (chatMessage.Id == myId)
		{
			IsMine = true;
		}
		GameObject item = Instantiate(ChatMessagePrefab);
		item.GetComponent<ItemChatMessage>().SetTextMessage(chatMessage, IsMine);
		item.transform.SetParent(ChatMessagesContentPanel.transform, false);
		if (AtTop)
		{
			item.transform.SetAsFirstSibling();
		}
	}

	/// <summary>
	///  Broadcast chat message 
	/// </summary>
	/// <param name="messageText">message text</param>
	public void SendChatMessage(string messageText)
	{
		LoginResponse.LoginModel login = Config.GetLoginData();
		string username = login.response.data.first_name;
		long timestamp = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;

		ChatTextMessage chatTextMessage = new ChatTextMessage(username, messageText,
			timestamp.ToString(), login.response.data.id);

		string json = JsonWriter.Serialize(chatTextMessage);

		RaiseEventOptions raiseEventOptions = new RaiseEventOptions();
		raiseEventOptions.Receivers = ReceiverGroup.All;
		PhotonNetwork.RaiseEvent(CHAT_MESSAGE, json, true, raiseEventOptions);

		SaveChatHistory(json);
	}

	/// <summary>
	/// Asks every client, this one included, to reload its room data if the My Group tab is open.
	/// </summary>
	public void sendRefreshMyRoomEvent()
	{
		RaiseEventOptions raiseEventOptions = new RaiseEventOptions();
		raiseEventOptions.Receivers = ReceiverGroup.All;
		PhotonNetwork.RaiseEvent(REFRESH_MY_ROOM, null, true, raiseEventOptions);
	}

	/// <summary>
	/// Sends the kicked user's id as a string, matching the string cast in the KICK_USER handler.
	/// </summary>
	public void userKickedEvent(string kickedUserId)
	{
		RaiseEventOptions raiseEventOptions = new RaiseEventOptions();
		raiseEventOptions.Receivers = ReceiverGroup.All;
		PhotonNetwork.RaiseEvent(KICK_USER, kickedUserId, true, raiseEventOptions);
	}

	/// <summary>
	/// Opens the member list in follow mode; choosing a member closes the dialog, then follows or
	/// unfollows that member.
	/// </summary>
	private void ShowMyGroupWithFollowDetails()
	{
		MyRoomResponse.MyRoomModel myRoomModel = Config.GetMyGroup();

		groupDetailDialog.ShowFollowUserDetails(myRoomModel, delegate (String userId)
		{
			groupDetailDialog.Hide();
			FollowUnFollowUser(userId);
		});
	}

	/// <summary>
	/// Same dialog in kick mode; the chosen member id is passed to KickUser.
	/// </summary>
	private void ShowMyGroupWithKickDetails()
	{
		MyRoomResponse.MyRoomModel myRoomModel = Config.GetMyGroup();

		groupDetailDialog.ShowAsKickDialog(myRoomModel, delegate (String userId)
		{
			groupDetailDialog.Hide();
			KickUser(userId);
		});
	}

	public override void OnConnectedToPhoton()
	{
	}

	/// <summary>
	/// When the current speaker leaves, every client resets its audio UI, but only the master
	/// client writes -1, so a single client updates the shared property.
	/// </summary>
	public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
	{
		ExitGames.Client.Photon.Hashtable roomProps = PhotonNetwork.room.CustomProperties;
		if (roomProps.ContainsKey(SPEAKER_ID))
		{
			int speakerId = (int)roomProps[SPEAKER_ID];

			if (otherPlayer.ID == speakerId)
			{
				SendAudioButton.GetComponent<ChatAudioButton>().SetButtonMode(ChatAudioButtonMode.SEND_MY_AUDIO_MESSAGE);
				SpeakingPerson.SetActive(false);

				if (PhotonNetwork.isMasterClient)
				{
					roomProps[SPEAKER_ID] = -1;
					PhotonNetwork.room.SetCustomProperties(roomProps, null, false);
				}
			}
		}
	}

	/// <summary>
	/// Resets the voice UI to idle, and hides the toggles unless the panel is open.
	/// </summary>
	public override void OnDisconnectedFromPhoton()
	{
		SendAudioButton.GetComponent<ChatAudioButton>().SetButtonMode(ChatAudioButtonMode.SEND_MY_AUDIO_MESSAGE);
		SpeakingPerson.SetActive(false);

		if (!Showing)
		{
			HideToggleButtons();
		}
	}

	/// <summary>
	/// Shows the toggles when the panel is closed, then reloads the active tab, since room state
	/// may have changed while disconnected.
	/// </summary>
	public override void OnJoinedRoom()
	{
		if (!Showing)
		{
			ShowToggleButtons();
		}
		if (tabName == TAB_NAME.MY_GROUP)
		{
			GetMyGroup();
		}
		else if (tabName == TAB_NAME.EXISTING_GROUP)
		{
			GetRoomList();
		}
	}

	/// <summary>
	/// Same reset as a disconnect, because leaving the Photon room ends any voice call this client
	/// was showing.
	/// </summary>
	public override void OnLeftRoom()
	{
		SendAudioButton.GetComponent<ChatAudioButton>().SetButtonMode(ChatAudioButtonMode.SEND_MY_AUDIO_MESSAGE);
		SpeakingPerson.SetActive(false);

		if (!Showing)
		{
			HideToggleButtons();
		}
	}

	/// <summary>
	/// Unity's Destroy is deferred to the end of the frame, so children can be destroyed while
	/// iterating the transform; callers must not count on the children being gone immediately.
	/// </summary>
	public void Clear(Transform transform)
	{
		foreach (Transform child in transform)
		{
			Destroy(child.gameObject);
		}
	}
}
