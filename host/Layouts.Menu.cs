// The layout of the game menu and its screens: profile, score (with its tabs and the box row
// prefab), redeem, settings, about us and top ten (with the row prefab). Each is loaded on top of
// the scenes beneath it; the dialogs that a screen does not hide itself are laid out hidden.
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Layouts
    {
        static void RegisterMenu()
        {
            Engine.RegisterScene(Scenes.GAME_MENU_SCENE, () => Controller<GameMenuController>().StoreAlert.SetActive(false));
            Engine.RegisterScene(Scenes.PROFILE, Profile);
            Engine.RegisterScene(Scenes.SCORE, Score);
            Engine.RegisterScene(Scenes.REDEEM, () => Controller<RedeemController>());
            Engine.RegisterScene(Scenes.SETTING, () => Controller<SettingsController>());
            Engine.RegisterScene(Scenes.ABOUT, () => Controller<AboususController>());
            Engine.RegisterScene(Scenes.TOP_TEN_USERS, TopTen);
        }

        /// <summary>
        /// The details, the edit-name dialog and the change-password panel. The panel is the one
        /// object that ButtonShowUpdatePassword shows (PasswordObject) and its close button hides
        /// (UpdatePasswordPanel).
        /// </summary>
        static void Profile()
        {
            var profile = new GameObject(nameof(ProfileController)).AddComponent<ProfileController>();
            profile.PasswordObject = profile.UpdatePasswordPanel = (GameObject)Make(typeof(GameObject), nameof(profile.PasswordObject), profile.transform);
            Fill(profile);
            Under(profile.PasswordObject, profile.InputPassword, profile.InputConfirmPassword, profile.ButtonUpdatePassword, profile.CloseButtonPassword);
            Under(profile.UpdateNameDialog, profile.InputFirstName, profile.InputLastName, profile.ButtonUpdateName, profile.CloseButtonName);
            profile.PasswordObject.SetActive(false);
        }

        /// <summary>The score tab is laid out selected (TabManager starts on it); the box list is in the mystery tab.</summary>
        static void Score()
        {
            var score = new GameObject(nameof(ScoreController)).AddComponent<ScoreController>();
            score.gameObject.AddComponent<RestClient>();
            score.BoxListPrefab = Engine.BuildAsset(() =>
            {
                var item = new GameObject(nameof(BoxItem)).AddComponent<BoxItem>();
                Fill(item);
                return item.gameObject;
            });
            Fill(score);
            Under(score.ScorePanel, score.TextScore);
            Under(score.MysteryPanel, score.ListParent.transform);
            score.MysteryPanel.SetActive(false);
            score.tabManager.ScoreButton.image.sprite = score.tabManager.ActiveSprite;
            score.tabManager.MysteryBoxButton.image.sprite = score.tabManager.DeActiveSprite;
            score.alertDialog.gameObject.SetActive(false);
            score.progressDialog.gameObject.SetActive(false);
        }

        /// <summary>The list and the row prefab, whose follow image is also its button.</summary>
        static void TopTen()
        {
            var top = new GameObject(nameof(TopTenUsers)).AddComponent<TopTenUsers>();
            top.AlertDialog = ((Component)Make(typeof(AlertDialogController), nameof(top.AlertDialog), top.transform)).gameObject;
            top.rowItemPrefab = Engine.BuildAsset(() =>
            {
                var row = new GameObject(nameof(RowItem)).AddComponent<RowItem>();
                Fill(row);
                row.FollowUnFollowImage.gameObject.AddComponent<Button>();
                return row.gameObject;
            });
            Fill(top);
        }
    }
}
