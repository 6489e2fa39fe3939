// The layout of the map (DemoMapScene) and the Resources it loads: the coin and the five
// characters that Photon instantiates (each with its network, movement, camera and name parts).
using System;
using System.Reflection;
using AssemblyCSharp;
using com.game.sybero;
using Mapbox.Unity.Map;
using Mapbox.Unity.Utilities;
using Mapbox.Utils;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static partial class Layouts
    {
        static readonly Type[] Avatars = { typeof(CharacterCustume), typeof(CharacterCustume1), typeof(CharacterCustumeGirl1), typeof(CharacterCustumeGirl2), typeof(CharacterCustumeGirl1) };

        static void RegisterMap()
        {
            Engine.RegisterScene(Scenes.MAP_SCENE, Map);
            Resources.Register("NewBitcoin", Engine.BuildAsset(() => MapObject("NewBitcoin", "Coin", typeof(BitcoinController))));
            for (int i = 0; i < Avatars.Length; i++)
            {
                var avatar = Avatars[i];
                var name = "Character" + i;
                Resources.Register(name, Engine.BuildAsset(() => Character(name, avatar)));
            }
        }

        /// <summary>An object placed on the map by latitude and longitude, tagged and tappable.</summary>
        static GameObject MapObject(string name, string tag, params Type[] components)
        {
            var go = new GameObject(name) { tag = tag };
            go.AddComponent<ObjectPosition>();
            go.AddComponent<BoxCollider>().size = new Vector3(10, 10, 10);
            foreach (var t in components) go.AddComponent(t);
            return go;
        }

        /// <summary>
        /// A character: its network parts (view, map position sync, the owner's registration with
        /// GameManager, voice), arrow-key movement, its dress groups, its own camera behind and above
        /// it that FollowCamera keeps there (a prefab can point only at its own parts), and the name
        /// above it, facing that camera.
        /// </summary>
        static GameObject Character(string prefab, Type avatar)
        {
            var go = MapObject(prefab, "Character");
            go.AddComponent<Animator>();
            go.AddComponent<PhotonView>();
            go.AddComponent<SyncCharacter>();
            go.AddComponent<CharacterPhoton>();
            go.AddComponent<PhotonVoiceRecorder>();
            go.AddComponent<CharacterController>();
            go.AddComponent<SimpleController>();
            Dress(go.transform);
            var cam = new GameObject("CharacterCamera").AddComponent<Camera>();
            cam.transform.SetParent(go.transform, false);
            cam.transform.localPosition = new Vector3(0, 3, -6);
            go.AddComponent<FollowCamera>().Cam = cam;
            var name = new GameObject("PlayerName").AddComponent<TextMesh>();
            name.transform.SetParent(go.transform, false);
            name.transform.localPosition = new Vector3(0, 2, 0);
            name.gameObject.AddComponent<LookAtCamera>().target = cam.gameObject;
            var display = go.AddComponent<DisplayPlayerName>();
            display.txtPlayerName = name;
            Fill(go.AddComponent(avatar));
            var custume = go.GetComponent(avatar);
            avatar.GetField("txtPlayerName")?.SetValue(custume, name);
            return go;
        }

        static void Map()
        {
            var demo = new GameObject("PokemonDemo").AddComponent<PokemonDemo>();
            demo.restClient = demo.gameObject.AddComponent<RestClient>();
            demo.player = MapObject("Player", "Untagged", typeof(SingleFingerRotationGesture));
            demo.player_loc = new GameObject("PlayerLocationService").AddComponent<PlayerLocationService>();

            // The map is centred where the device is, as the map view of the scene is set to.
            demo._map = new GameObject("Map").AddComponent<AbstractMap>();
            var fix = Input.location.lastData;
            demo._map.Initialize(new Vector2d(fix.latitude, fix.longitude), 16);
            demo._map.gameObject.AddComponent<ScreenTransformGesture>();
            demo.mainMap = new GameObject("mainMap", typeof(MeshRenderer), typeof(GoogleStaticMap));
            demo.newMap = new GameObject("newMap", typeof(MeshRenderer), typeof(GoogleStaticMap));

            demo.mapCamera = new GameObject("MapCamera") { tag = "MainCamera" }.AddComponent<Camera>();
            demo.mapCamera.fieldOfView = 90;
            demo.mapCamera.transform.position = new Vector3(0, 120, -120);
            demo.mapCamera.transform.rotation = Quaternion.Euler(45, 0, 0);
            var click = demo.mapCamera.gameObject.AddComponent<ClickController>();
            click.PlayerObject = demo.player;
            click.RestClient = demo.restClient;
            click.BoxPrefab = Engine.BuildAsset(() => MapObject("MysteryBox", "Box", typeof(MeshRenderer), typeof(MysteryBoxController)));
            click.BoxMaterials = new[] { new Material(), new Material(), new Material(), new Material() };
            Fill(click);

            demo.PushTalkButton = Engine.BuildAsset(() =>
            {
                var talk = new GameObject("TalkButton").AddComponent<PlayerTalkButton>();
                Fill(talk);
                return talk.gameObject;
            });
            Fill(demo);
            demo.AlertDialog.gameObject.SetActive(false);
            demo.PlayerListContent.transform.SetParent(demo.PlayersListView.transform, false);
            Make(typeof(Text), "Label", demo.ShowPlayers.transform);
            ((Text)Make(typeof(Text), "BlockMessage", demo.BlockPanel.transform)).text = "Your location jumped too far: play is blocked for five minutes.";
            new GameObject("EventSystem", typeof(EventSystem)) { tag = "EventSystem" };
            Groups(demo);
            MapboxAttribution();
        }

        /// <summary>
        /// The map view's Mapbox attribution: the Mapbox mark opens its page, and the two answers
        /// to sharing location data with Mapbox (keep / stop).
        /// </summary>
        static void MapboxAttribution()
        {
            var attribution = new GameObject("MapboxAttribution").transform;
            var link = ((Button)Make(typeof(Button), "MapboxLink", attribution)).gameObject.AddComponent<OpenUrlOnButtonClick>();
            typeof(OpenUrlOnButtonClick).GetField("_url", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(link, "https://www.mapbox.com/about/maps/");
            var keep = ((Button)Make(typeof(Button), "TelemetryKeepSharing", attribution)).gameObject.AddComponent<TelemetryConfigurationButton>();
            typeof(TelemetryConfigurationButton).GetField("_booleanValue", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(keep, true);
            ((Button)Make(typeof(Button), "TelemetryStopSharing", attribution)).gameObject.AddComponent<TelemetryConfigurationButton>();
        }
    }
}
