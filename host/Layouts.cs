// The scene layouts: what the engine's scene files would hold for each scene that the scripts
// load: the controller, the objects its inspector fields point at, the prefabs and Resources it
// uses, and the wiring the scene itself does. Missing art is a blank placeholder.
using System;
using System.Linq;
using System.Reflection;
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Layouts
    {
        public static void Register()
        {
            Engine.RegisterScene("SplashScene", Splash);
            Engine.RegisterScene("RegisterScene", () => Controller<RegisterController>());
            Engine.RegisterScene(Scenes.LOGIN_SCENE, Login);
            Engine.RegisterScene(Scenes.TERMS_OF_USE_SCENE, () => Controller<TermsOfUseController>());
            RegisterSelection();
            RegisterMap();
            RegisterAR();
            RegisterMenu();
            RegisterStore();
        }

        static void Splash()
        {
            Controller<SplashScene>().AlertDialog.gameObject.SetActive(false);
            var music = new GameObject("BackgroundMusicManager");
            music.AddComponent<AudioSource>();
            music.AddComponent<BackgroundMusicManager>();
            var notifications = new GameObject("OSNotificationManager");
            notifications.AddComponent<RestClient>();
            notifications.AddComponent<OSNotificationManager>();
        }

        static void Login()
        {
            var login = Controller<LoginController>();
            var popup = login.popUpForgotPassword.transform;
            foreach (Component c in new Component[] { login.InputForgotPassword, login.SubmitForgotButton, login.ButtonCloseForgotPassword })
                c.transform.SetParent(popup, false);
        }

        /// <summary>The dress groups that the avatar scripts look up, each with a few items.</summary>
        static void Dress(Transform avatar)
        {
            foreach (var group in new[] { "hairGroup", "upbodyGroup", "downBodyGroup", "glassGroup", "eyesGroup", "shoeGroup" })
            {
                var g = new GameObject(group).transform;
                g.SetParent(avatar, false);
                for (int i = 0; i < 3; i++) new GameObject(group + i).transform.SetParent(g, false);
            }
        }

        /// <summary>A root object named after the script, holding it, with every inspector field filled.</summary>
        static T Controller<T>() where T : MonoBehaviour
        {
            var c = new GameObject(typeof(T).Name).AddComponent<T>();
            Fill(c);
            return c;
        }

        /// <summary>
        /// Creates a child named after each unset inspector field of an object, UI or other component
        /// type (a button with its image; a game script filled the same way), and a blank asset for
        /// each sprite, material or texture field (three for an array of them).
        /// </summary>
        public static void Fill(Component owner)
        {
            for (var type = owner.GetType(); type.Assembly.GetName().Name == "Assembly-CSharp"; type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(HideInInspector)) || f.GetValue(owner) != null) continue;
                    var value = Make(f.FieldType, f.Name, owner.transform);
                    if (value != null) f.SetValue(owner, value);
                }
        }

        static object Make(Type type, string name, Transform parent)
        {
            if (type == typeof(Sprite) || type == typeof(Material) || type == typeof(AudioClip))
            {
                var asset = (UnityEngine.Object)Activator.CreateInstance(type);
                asset.name = name;
                return asset;
            }
            if (type == typeof(Texture2D)) return new Texture2D(1, 1) { name = name };
            if (type.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(type.GetElementType()) && !typeof(Component).IsAssignableFrom(type.GetElementType()))
            {
                var items = Array.CreateInstance(type.GetElementType(), 3);
                for (int i = 0; i < items.Length; i++) items.SetValue(Make(type.GetElementType(), name + i, parent), i);
                return items;
            }
            if (type != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)) return null;
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            if (type == typeof(GameObject)) return go;
            if (type == typeof(Transform)) return go.transform;
            if (typeof(Selectable).IsAssignableFrom(type)) go.AddComponent<Image>();
            var c = go.AddComponent(type);
            if (type.Assembly.GetName().Name == "Assembly-CSharp") Fill(c);
            return c;
        }
    }
}
