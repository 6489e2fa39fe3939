/*
 * Shows a leaderboard of users fetched from the server and lets the player follow or unfollow
 * them. Start calls GetTopTenUserList, and so does every successful follow change; it clears the
 * grid and rebuilds one RowItem per user from the JSON response. Follow taps first compare the
 * player's saved group with the target's room, then send the request. Both the back button and
 * Escape unload this scene.
 */
using System;
using System.Collections.Generic;
using AssemblyCSharp;
using JsonFx.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TopTenUsers : MonoBehaviour
{
	//Rest Client
	public RestClient RClient;
	//button back
	public Button ButtonBack;
	//alert dialog
	public GameObject AlertDialog;
	//progress dialog
	public GameObject ProgressDialog;
	//grid view object
	public GameObject topPlayerList;
	//row item prefab
	public GameObject rowItemPrefab;

	/// <summary>
	/// Set on rows whose follow_status is "No", offering to follow.
	/// </summary>
	public Sprite followSprite;
	/// <summary>
	/// Set on rows for users already followed.
	/// </summary>
	public Sprite unfollowSprite;

	void Start()
	{
		//turn off dialogs
		ProgressDialog.SetActive(false);
		AlertDialog.SetActive(false);
        //button back
        ButtonBack.onClick.AddListener(() =>
		{
			SceneManager.UnloadSceneAsync(Scenes.TOP_TEN_USERS);
		});
		
        GetTopTenUserList();
    }

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
            //back button
            SceneManager.UnloadSceneAsync(Scenes.TOP_TEN_USERS);
        }
	}

	private void GetTopTenUserList()
	{
		ProgressDialog.SetActive(true);
		// The signed-in user's id read from this data is sent with the list request.
		LoginResponse.LoginModel LoginData = Config.GetLoginData ();

        //first destroy existing items from list
        Utils.DestroyChilds(topPlayerList.transform);

		RClient.GetTopTenUserList (LoginData.response.data.id.ToString(),response => 
		{

			// Parsed with JsonFx, then the users list is walked in server order.
			TopTenModelResponse.TopTenModel TopTenResponse = JsonReader.Deserialize <TopTenModelResponse.TopTenModel> (response);
            List<TopTenModelResponse.User> UserList = TopTenResponse.response.data.Users;

            //insert all data again in list
            for (int i = 0; i < UserList.Count; i++)
			{
				GameObject go = Instantiate (rowItemPrefab);
				go.transform.SetParent (topPlayerList.transform, false);
				go.gameObject.SetActive (true);

				RowItem rowItemObj = go.GetComponent<RowItem>();
				rowItemObj.TextName.text = UserList[i].first_name + " " + UserList[i].last_name;
				rowItemObj.TextScore.text = UserList[i].satoshi.ToString ();

				// A room_status of "No" hides the follow control entirely; any other value shows
				// it with a follow or unfollow sprite.
				if (UserList[i].room_status.Equals ("No")) {
					rowItemObj.FollowUnFollowImage.gameObject.SetActive (false);
				} else {
					rowItemObj.FollowUnFollowImage.gameObject.SetActive (true);

					if (UserList [i].follow_status.Equals ("No")) {
						rowItemObj.FollowUnFollowImage.gameObject.GetComponent<Image> ().sprite = followSprite;
					} else {
						rowItemObj.FollowUnFollowImage.gameObject.GetComponent<Image> ().sprite = unfollowSprite;
					}
				}

				// Copying the element into a local gives each click listener its own user, because
				// a lambda capturing i would read the counter's final value.
				TopTenModelResponse.User user = UserList [i];
				VLog.d (new object[]{ user.first_name });
				rowItemObj.FollowUnFollowImage.gameObject.GetComponent<Button> ().onClick.AddListener (
					() => {
						setFollowUnFollowClick (user);
					}
				);

            }
            // Hidden only after every row is built, so the indicator covers the whole rebuild.
            ProgressDialog.SetActive(false);
        }, message =>
		{
			ProgressDialog.SetActive(false);
			AlertDialog.GetComponent<AlertDialogController>().TextMessage.text =  message;
			AlertDialog.SetActive(true);
        });
    }

	private void setFollowUnFollowClick (TopTenModelResponse.User user) {

		// An already-followed user is unfollowed with no room check. Following needs the player's
		// saved group to match the target's room.
		if (user.follow_status.Equals ("Yes")) {
			FollowUnFollowUser (user.id.ToString ());
		} else {
			MyRoomResponse.MyRoomModel mgroup = Config.GetMyGroup ();
			// No saved group means the player has joined none, so they are told which group to
			// join.
			if (mgroup == null) {
				AlertDialog.GetComponent<AlertDialogController>().TextMessage.text = "To follow " + user.first_name + " .Please join " + user.RoomData.room_title + " group and try again.";
				AlertDialog.SetActive (true);
			} else if (mgroup.response.data.room_id != user.RoomData.id) {
				AlertDialog.GetComponent<AlertDialogController>().TextMessage.text = "You don't have joined the same group as " + user.first_name + " .So please join " + user.RoomData.room_title + " group and try again.";
				AlertDialog.SetActive (true);
			} else {
				FollowUnFollowUser (user.id.ToString ());
			}
		}
	}

    void FollowUnFollowUser(string followUserId)
    {
        MyRoomResponse.MyRoomModel mgroup = Config.GetMyGroup();
        LoginResponse.LoginModel LoginData = Config.GetLoginData();
        int UserId = LoginData.response.data.id;
        ProgressDialog.SetActive(true);
		// When no group is saved, an empty string goes as the room id.
		RClient.FollowUnFollowUser(UserId.ToString(), followUserId, (mgroup == null ? "" : mgroup.response.data.room_id.ToString()), (string response) =>
        {
            ProgressDialog.SetActive(false);
			CommonResponse.ResponseModel FollowUnFollowUserResponse = JsonReader.Deserialize <CommonResponse.ResponseModel> (response);
			//If response from the server is success
			if (FollowUnFollowUserResponse.response.status == 1) {
				// On success the whole list is fetched again, so every row shows the new follow
				// state.
				GetTopTenUserList ();
			} else {
				AlertDialog.GetComponent<AlertDialogController>().TextMessage.text = FollowUnFollowUserResponse.response.message;
				AlertDialog.SetActive (true);
			}

        }, message =>
        {
            ProgressDialog.SetActive(false);
			AlertDialog.GetComponent<AlertDialogController>().TextMessage.text = message;
			AlertDialog.SetActive(true);
		});
    }
}
