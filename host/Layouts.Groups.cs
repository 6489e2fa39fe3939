// The layout of the group panel (GroupManager) in the map scene: the sliding panel with its two
// tabs (existing rooms with the search bar; my room with its header, chat and footer), the
// overflow menu, the dialogs (each under a parent of its own, which it shows and hides with
// itself), and the prefabs of a room row, a chat line and a member row.
using AssemblyCSharp;
using com.game.sybero;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Layouts
    {
        static void Groups(PokemonDemo demo)
        {
            var panel = new GameObject(nameof(GroupManager));
            // Start moves the panel up by 95% of its height: out of sight but for its handle.
            panel.AddComponent<RectTransform>().sizeDelta = new Vector2(1080, 1600);
            panel.AddComponent<Animator>();
            panel.AddComponent<RestClient>();
            var groups = panel.AddComponent<GroupManager>();
            var at = panel.transform;

            groups.RoomListItemPrefab = Engine.BuildAsset(RoomRow);
            groups.ChatMessagePrefab = Engine.BuildAsset(ChatLine);
            groups.ProgressDialog = Dialog<SceneProgress>(at, nameof(groups.ProgressDialog));
            groups.alertDialog = Dialog<AlertDialogController>(at, nameof(groups.alertDialog));
            groups.groupDetailDialog = Dialog<GroupDetailsDialog>(at, nameof(groups.groupDetailDialog), d => d.UserItemPrefab = Engine.BuildAsset(MemberRow));
            groups.confirmJoinDialog = Dialog<ConfirmJoinDialog>(at, nameof(groups.confirmJoinDialog));
            groups.createGroupDialog = Dialog<CreateGroupDialog>(at, nameof(groups.createGroupDialog));
            // The map has an alert of its own (ButtonOk) and the dialogs each a CloseButton.
            groups.alertDialog.ButtonOk.name = "GroupButtonOk";
            groups.alertDialog.TextMessage.name = "GroupTextMessage";
            groups.groupDetailDialog.CloseButton.name = "DetailsCloseButton";
            groups.confirmJoinDialog.CloseButton.name = "ConfirmCloseButton";
            groups.createGroupDialog.CloseButton.name = "CreateCloseButton";
            Label(groups.confirmJoinDialog.transform, "ConfirmJoinText", "Do you want to join this group?");

            // The overflow menu is a full-panel backdrop button holding its three items; closed.
            groups.OverFlowMenu = (GameObject)Make(typeof(GameObject), nameof(groups.OverFlowMenu), at);
            groups.OverFlowMenu.AddComponent<Image>();
            groups.OverFlowMenu.AddComponent<Button>();
            groups.SendAudioButton = (Button)Make(typeof(Button), nameof(groups.SendAudioButton), at);
            Fill(groups.SendAudioButton.gameObject.AddComponent<ChatAudioButton>());
            Fill(groups);

            Under(groups.OverFlowMenu, groups.GroupDetailsButton, groups.LeaveGroupButton, groups.KickUserButton);
            groups.OverFlowMenu.SetActive(false);
            Under(groups.SpeakingPerson, groups.SpeakingPersonName);
            Under(groups.MyRoomHeader, groups.MyGroupName, groups.GroupMemberCount, groups.GroupCreateButton, groups.OverFlowMenuButton, groups.SpeakingPerson.transform);
            Under(groups.ChatMessagesScrollView, groups.ChatMessagesContentPanel.transform);
            Under(groups.MyRoomMessages, groups.ChatMessagesScrollView.transform);
            Under(groups.MyRoomFooter, groups.InputMessage, groups.SendMessageButton, groups.SendAudioButton);
            Under(groups.SearchBar, groups.searchField, groups.seachSubmit);
            Under(groups.RoomsList, groups.RoomListContentPanel.transform);
            Label(groups.ConnectServerView.transform, "ConnectServerText", "Connecting to server...");
        }

        static void Under(GameObject parent, params Component[] parts)
        {
            foreach (var part in parts) part.transform.SetParent(parent.transform, false);
        }

        static void Label(Transform parent, string name, string text)
            => ((Text)Make(typeof(Text), name, parent)).text = text;

        /// <summary>A dialog named after its field, filled, under a hidden parent of its own.</summary>
        static T Dialog<T>(Transform panel, string name, System.Action<T> set = null) where T : MonoBehaviour
        {
            var parent = new GameObject(name + "Panel");
            parent.transform.SetParent(panel, false);
            var dialog = new GameObject(name).AddComponent<T>();
            dialog.transform.SetParent(parent.transform, false);
            set?.Invoke(dialog);
            Fill(dialog);
            parent.SetActive(false);
            return dialog;
        }

        /// <summary>A room of the existing tab: its number and title, details and join.</summary>
        static GameObject RoomRow()
        {
            var row = new GameObject(nameof(ItemRoomList)).AddComponent<ItemRoomList>();
            Fill(row);
            return row.gameObject;
        }

        /// <summary>A chat line: own messages keep the prefab's right alignment, others' are set left.</summary>
        static GameObject ChatLine()
        {
            var line = new GameObject(nameof(ItemChatMessage)).AddComponent<ItemChatMessage>();
            Fill(line);
            line.SenderName.alignment = line.Message.alignment = TextAnchor.MiddleRight;
            return line.gameObject;
        }

        /// <summary>A member of a room: number, name, score, follow (with its two pictures) and kick.</summary>
        static GameObject MemberRow()
        {
            var row = new GameObject(nameof(GroupUserItem)).AddComponent<GroupUserItem>();
            Fill(row);
            return row.gameObject;
        }
    }
}
