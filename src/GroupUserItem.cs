/*
 * A list row that shows one room member's name and score, with follow and kick buttons. The caller
 * fills it through one of the SetRoomUser overloads or SetRoomUserKick, and registers callbacks
 * with SetFollowButtonClick and SetKickButtonClick. Start wires both buttons so that each click
 * passes the stored member's id, as a string, to the matching callback. Which setter ran last
 * decides which buttons are visible and which stored record a click reads.
 */
using UnityEngine;
using UnityEngine.UI;

public class GroupUserItem : MonoBehaviour
{
	public Text Index, Name, Score;

	public delegate void FollowButtonClick (string userId);

	public delegate void KickButtonClick (string userId);

	public Button FollowButton, KickUserButton;

	public Sprite FollowUserSprite, UnFollowUserSprite;

	/// <summary>
	/// Set only by the GroupListResponse overload.
	/// </summary>
	GroupListResponse.RoomUser roomUser;

	/// <summary>
	/// Set by both MyRoomResponse setters and never cleared afterwards.
	/// </summary>
	MyRoomResponse.RoomUser myRoomUser;

	FollowButtonClick followButtonClick;

	KickButtonClick kickButtonClick;
    // Use this for initialization
    void Start()
    {
		// The kick button reads myRoomUser, which only the MyRoomResponse overloads set; the follow
		// button reads roomUser after the GroupListResponse overload.
		FollowButton.onClick.AddListener (delegate {
			if(followButtonClick!=null)
			{
				// Once myRoomUser has been set, its id wins over roomUser, even if the
				// GroupListResponse overload is called later.
				followButtonClick.Invoke(myRoomUser != null ? myRoomUser.user_id.ToString() : roomUser.user.id.ToString());
			}
		});
		KickUserButton.onClick.AddListener (delegate {
			if(kickButtonClick!=null)
			{
				kickButtonClick.Invoke(myRoomUser.user_id.ToString());
			}
		});
    }

	public void SetIndex(string indexNumber)
	{
		Index.text = indexNumber;
	}

	public void SetRoomUser(GroupListResponse.RoomUser roomUser,bool ShowFollowButton)
	{
		this.roomUser = roomUser;
		Name.text = roomUser.user.first_name;
		// The score text is filled but then hidden, so group-list rows show only the name.
		Score.text = "(" + 200 + ")";
		Score.gameObject.SetActive (false);
		if (ShowFollowButton) {
			FollowButton.gameObject.SetActive (true);
		} else {
			FollowButton.gameObject.SetActive (false);
		}
		// List rows never offer kicking, whatever ShowFollowButton is.
		KickUserButton.gameObject.SetActive (false);
	}

	public void SetFollowButtonClick(FollowButtonClick followClickListener)
	{
		followButtonClick = followClickListener;
	}

	public void SetKickButtonClick(KickButtonClick kickButtonListner)
	{
		kickButtonClick = kickButtonListner;
	}

	public void SetRoomUser(MyRoomResponse.RoomUser roomUser,bool ShowFollowButton)
	{
		this.myRoomUser = roomUser;
		Name.text = roomUser.first_name;
		Score.text = "(" + roomUser.total_satosi + ")";
		if (ShowFollowButton) {
			FollowButton.gameObject.SetActive (true);
			// Only the exact string "No" shows the follow sprite; any other value, including "no",
			// shows the unfollow sprite.
			if (roomUser.isuserfollow.Equals ("No")) {
				FollowButton.GetComponent<Image> ().sprite = FollowUserSprite;
			} else {
				FollowButton.GetComponent<Image> ().sprite = UnFollowUserSprite;
			}
		} else {
			FollowButton.gameObject.SetActive (false);
		}
		KickUserButton.gameObject.SetActive (false);
	}


	public void SetRoomUserKick(MyRoomResponse.RoomUser roomUser,bool ShowKickButton)
	{
		this.myRoomUser = roomUser;
		Name.text = roomUser.first_name;
		Score.text = "(" + roomUser.total_satosi + ")";
		// In kick mode the follow button is always hidden, so only kicking is offered.
		FollowButton.gameObject.SetActive (false);
		if (ShowKickButton) {
			KickUserButton.gameObject.SetActive (true);
		} else {
			KickUserButton.gameObject.SetActive (false);
		}
	}
}
