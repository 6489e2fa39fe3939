// The layout of the character selection (CharacterSelection): the row of five avatars, each with
// its dress groups, the wheel of seven dress categories and the item button prefab.
using System.Linq;
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Layouts
    {
        /// <summary>The categories in the order of the wheel and of the avatars' ChangeData.</summary>
        static readonly string[] DressKinds = { "hair", "upper", "lower", "glasses", "shoes", "eyes", "face" };

        static void RegisterSelection() => Engine.RegisterScene(Scenes.CHARACTER_SELECTION, Selection);

        static void Selection()
        {
            var ui = new GameObject("UiManagerCharacterSelection").AddComponent<UiManagerCharacterSelection>();
            ui.CharacterParent = new GameObject("CharacterParent");
            ui.FaceTexture = Enumerable.Range(0, 3).Select(i => new Texture2D(1, 1) { name = "face" + i }).ToArray();
            ui.Character = new Transform[5];
            ui.c = SelectionAvatar<CharacterCustume>(ui, 0);
            ui.c1 = SelectionAvatar<CharacterCustume1>(ui, 1);
            ui.c2 = SelectionAvatar<CharacterCustumeGirl1>(ui, 2);
            ui.c3 = SelectionAvatar<CharacterCustumeGirl2>(ui, 3);
            ui.c4 = SelectionAvatar<CharacterCustumeGirl3>(ui, 4);
            // Three pictures per category and avatar: glasses item 0 is "none", faces match FaceTexture.
            ui.CharacterCustomImage = Enumerable.Range(0, 5).Select(a => new CharacterCustomImageClass
            {
                data = DressKinds.Select(kind => new DataClass { spObject = Enumerable.Range(0, 3).Select(i => new Sprite { name = kind + i }).ToArray() }).ToArray()
            }).ToArray();
            ui.Prefeb = Engine.BuildAsset(() =>
            {
                var item = new GameObject("ItemButton").AddComponent<PrefebScript>();
                item.ObjImage = item.gameObject.AddComponent<Image>();
                item.btnObject = item.gameObject.AddComponent<Button>();
                return item.gameObject;
            });
            Fill(ui);
            ui.btnNext.onClick.AddPersistentListener(ui, "Action_btnNext");
            ui.btnPRV.onClick.AddPersistentListener(ui, "Action_btnPRV");
            ((Button)Make(typeof(Button), "btnWheel", ui.transform)).onClick.AddPersistentListener(ui, "Action_btnWheel");
            ((Button)Make(typeof(Button), "btnDone", ui.transform)).onClick.AddPersistentListener(ui, "Action_btnDone_CharacterSelection");
        }

        /// <summary>Avatar i of the row, 10 units along, facing the camera, dressed from its groups.</summary>
        static T SelectionAvatar<T>(UiManagerCharacterSelection ui, int i) where T : MonoBehaviour
        {
            var go = new GameObject(typeof(T).Name);
            go.transform.SetParent(ui.CharacterParent.transform, false);
            go.transform.localPosition = new Vector3(10 * i, 0, 0);
            go.transform.rotation = Quaternion.Euler(0, 180, 0);
            go.AddComponent<Animator>();
            Dress(go.transform);
            var avatar = go.AddComponent<T>();
            typeof(T).GetField("FaceTexture").SetValue(avatar, ui.FaceTexture);
            Fill(avatar);
            ui.Character[i] = go.transform;
            return avatar;
        }
    }
}
