/*
 * Lists a room's users in a scrolling panel, built in three ways: plain details from a group list
 * entry, a follow list that leaves out the logged-in user, and a kick list that leaves out the
 * room owner. Each variant activates the dialog and its parent, clears the earlier rows, then
 * instantiates one prefab row per shown user, numbered from 1 in list order. Follow or kick
 * callbacks come from the caller and are handed to each row.
 */
using UnityEngine;
using UnityEngine.UI;

public class GroupDetailsDialog : MonoBehaviour {

    public Text GroupName;                                              //방 이름
    public GameObject UserContentPanel;                                 //방의 사용자 목록
    public GameObject UserItemPrefab;                                   //방의 사용자항목
    public Button CloseButton;                                          //단추 - 다이알로그 닫기

    /// <summary>
    /// Set by Show or SetGroupItem; the my-room listing methods leave it unchanged.
    /// </summary>
    GroupListResponse.GroupItem groupItem;                              //현재 표시된 방정보

    // Use this for initialization
    void Start () {
        //닫기 단추클릭시 이벤트 처리
        CloseButton.onClick.AddListener(() =>
        {
            Hide();
        });

    }

    public void SetGroupItem(GroupListResponse.GroupItem groupItem)
    {
        this.groupItem = groupItem;
    }

    //메시지를 지정하여 다이얼로그를 표시한다.
    //이때 parent대상체에도 active속성을 설정하여야 한다.
    public void Show(GroupListResponse.GroupItem groupItem, bool ShowFollowButton)
    {
        this.groupItem = groupItem;
        gameObject.SetActive(true);
        gameObject.transform.parent.gameObject.SetActive(true);

        GroupName.text = groupItem.room_title;

        int index = 1;

        // Clears rows left over from an earlier showing so users from different rooms never mix.
        Utils.DestroyChilds(UserContentPanel.transform);
        foreach (var roomUser in groupItem.room_users)
        {
            //사용자 목록항목 추가
            GameObject obj = Instantiate(UserItemPrefab);
            obj.GetComponent<GroupUserItem>().SetRoomUser(roomUser, ShowFollowButton);
            obj.GetComponent<GroupUserItem>().SetIndex(index.ToString());
            // Passing false lets the row take the panel's layout instead of keeping its spawn
            // position.
            obj.transform.SetParent(UserContentPanel.transform, false);
            index += 1;
        }
    }

    // 추적할 사용자 목록 표시
    public void ShowFollowUserDetails(MyRoomResponse.MyRoomModel myRoom, GroupUserItem.FollowButtonClick followButtonClick)
    {
        gameObject.SetActive(true);
        gameObject.transform.parent.gameObject.SetActive(true);

        LoginResponse.LoginModel loginModel = Config.GetLoginData();
        // The logged-in user's id is used only to filter that user out of the list.
        int login_user_id = loginModel.response.data.id;

        GroupName.text = myRoom.response.data.room_title;

        // Skipped users do not advance the counter, so with users A, me, B the rows read 1 for A
        // and 2 for B.
        int index = 1;

        Utils.DestroyChilds(UserContentPanel.transform);
        foreach (var roomUser in myRoom.response.data.Room_users)
        {
            if (roomUser.user_id == login_user_id)
            {
                continue;
            }

            //사용자 목록항목 추가
            GameObject obj = Instantiate(UserItemPrefab);
            obj.GetComponent<GroupUserItem>().SetRoomUser(roomUser, true);
            obj.GetComponent<GroupUserItem>().SetFollowButtonClick(followButtonClick);
            obj.GetComponent<GroupUserItem>().SetIndex(index.ToString());
            obj.transform.SetParent(UserContentPanel.transform, false);
            index += 1;
        }
    }


    // 추방할 사용자 목록 표시
    public void ShowAsKickDialog(MyRoomResponse.MyRoomModel myRoom, GroupUserItem.KickButtonClick kickButtonClick)
    {
        gameObject.SetActive(true);
        gameObject.transform.parent.gameObject.SetActive(true);

        LoginResponse.LoginModel loginModel = Config.GetLoginData();
        int login_user_id = loginModel.response.data.id;

        GroupName.text = myRoom.response.data.room_title;

        int index = 1;

        Utils.DestroyChilds(UserContentPanel.transform);
        foreach (var roomUser in myRoom.response.data.Room_users)
        {
            // Owners are excluded by comparing is_owner to the exact string Yes, so any other
            // value counts as a non-owner.
            if (roomUser.is_owner.Equals("Yes"))
            {
                continue;
            }

            //사용자 목록항목 추가
            GameObject obj = Instantiate(UserItemPrefab);
            obj.GetComponent<GroupUserItem>().SetKickButtonClick(kickButtonClick);
            obj.GetComponent<GroupUserItem>().SetRoomUserKick(roomUser, true);
            obj.GetComponent<GroupUserItem>().SetKickButtonClick(kickButtonClick);
            obj.GetComponent<GroupUserItem>().SetIndex(index.ToString());
            obj.transform.SetParent(UserContentPanel.transform, false);
            index += 1;
        }
    }

    //다이얼로그를 숨긴다.
    public void Hide()
    {
        // Hides the parent as well, matching the show methods, so the hosting panel goes away with
        // the dialog.
        gameObject.SetActive(false);
        gameObject.transform.parent.gameObject.SetActive(false);
    }
}
