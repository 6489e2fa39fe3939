// The layout of the AR scenes (ARScene, UserARScene, BoxARScene): the controller with its
// RestClient, the Kudan camera (the main camera, holding the tracker), the coin that is flicked,
// the target, the star that sparkles, the coin sound and the dialogs.
//
// Where things stand: the scripts turn a flick's screen velocity (vx, vy) into a launch velocity
// of (-|vy|/2, vx/2, |vy|) in world axes. The camera is held as the device is, in portrait with the
// AR camera's landscape axes: it looks along +z, turned 90 degrees about that axis, so that -x is
// up on the screen and +y is right. A flick up (or down) the screen thus sends the coin up and
// away along a line that rises half a unit for each unit forward; 730 units ahead, where the
// tracker's floor pose puts the target, the line is 315 units above the coin's start, and the
// target waits there, straight above the coin on the screen. Sideways the coin is then
// 315 * vx / vy off, so a flick aimed at the target (half-width 100) hits it, while one aimed well
// to its side, or one along the screen, misses.
using AssemblyCSharp;
using Kudan.AR;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Layouts
    {
        static readonly Vector3 FlickCoinAt = new Vector3(40, 0, 100), TargetAt = new Vector3(-275, 0, 730);

        /// <summary>Seconds the star sparkles before its end event.</summary>
        const float SparkleLength = 1f;

        static void RegisterAR()
        {
            Engine.RegisterScene(Scenes.CATCH_COIN_VR_SCENE, () =>
            {
                var c = ARController<ARSceneController>(out var parts);
                (c._kudanTracker, c._markerlessTracking, c.flickCoin, c.StarImage, c.CoinAudioSource) = parts;
                c.targetCoin = Target("bitcoin-target", "Coin", TargetAt);
                Fill(c);
                HideDialogs(c.AlertDialog, c.ProgressDialog);
            });
            Engine.RegisterScene(Scenes.USER_AR_SCENE, () =>
            {
                // The controller puts the chosen Character (from Resources) at (0, 0, 730) in this parent.
                var c = ARController<UserARSceneController>(out var parts);
                (c._kudanTracker, c._markerlessTracking, c.flickCoin, c.StarImage, c.CoinAudioSource) = parts;
                c.targetParent = new GameObject("targetParent");
                c.targetParent.transform.position = TargetAt - new Vector3(0, 0, 730);
                Fill(c);
                HideDialogs(c.AlertDialog, c.ProgressDialog);
            });
            Engine.RegisterScene(Scenes.BOX_AR_SCENE, () =>
            {
                var c = ARController<BoxARSceneController>(out var parts);
                (c._kudanTracker, c._markerlessTracking, c.flickCoin, c.StarImage, c.CoinAudioSource) = parts;
                c.targetCoin = Target("MysteryBox", "Box", TargetAt);
                Fill(c);
                HideDialogs(c.AlertDialog, c.ProgressDialog);
            });
        }

        /// <summary>
        /// The controller (with the RestClient it gets from its own object) and the parts that the
        /// three scenes share: the Kudan camera with its tracker, the flick coin, the star and the sound.
        /// </summary>
        static T ARController<T>(out (KudanTracker, TrackingMethodMarkerless, GameObject, GameObject, AudioSource) parts) where T : MonoBehaviour
        {
            var controller = new GameObject(typeof(T).Name);
            controller.AddComponent<RestClient>();

            var camera = new GameObject("Kudan Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.transform.rotation = Quaternion.Euler(0, 0, 90);
            var tracker = camera.AddComponent<KudanTracker>();
            var markerless = camera.AddComponent<TrackingMethodMarkerless>();
            markerless._kudanTracker = tracker;
            tracker._defaultTrackingMethod = markerless;
            tracker._trackingMethods = new TrackingMethodBase[] { markerless };

            var coin = new GameObject("flickCoin") { tag = "Coin" };
            coin.transform.position = FlickCoinAt;
            coin.transform.localScale = new Vector3(10, 10, 10);
            coin.AddComponent<BoxCollider>();
            coin.AddComponent<Rigidbody>();
            coin.AddComponent<BitCoin>();
            coin.AddComponent<FlickGesture>();

            var star = new GameObject("StarImage");
            star.AddComponent<Image>();
            star.AddComponent<Animator>().SetEndEvent("sparkle", SparkleLength, "OnAnimEndEvent");
            star.AddComponent<StarImageScript>();

            var audio = new GameObject("CoinAudioSource").AddComponent<AudioSource>();
            audio.clip = new AudioClip { name = "coin" };

            parts = (tracker, markerless, coin, star, audio);
            return controller.AddComponent<T>();
        }

        /// <summary>The target: named and tagged as the scene's script matches it, 200 units across.</summary>
        static GameObject Target(string name, string tag, Vector3 at)
        {
            var target = new GameObject(name) { tag = tag };
            target.transform.position = at;
            target.transform.localScale = new Vector3(20, 20, 20);
            target.AddComponent<BoxCollider>().size = new Vector3(10, 10, 10);
            return target;
        }

        static void HideDialogs(AlertDialogController alert, ProgressDialogController progress)
        {
            alert.gameObject.SetActive(false);
            progress.gameObject.SetActive(false);
        }
    }
}
