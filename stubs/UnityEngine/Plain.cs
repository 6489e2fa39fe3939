// Stand-ins for the engine's device, platform and renderer parts: textures, sprites, materials,
// renderers, animators, audio, text meshes and the Android bridge. They hold their values and
// draw or play nothing. An animator state that the layout gives an end event sends that message
// when its length has passed, as an animation event at the clip's end does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Reads the size from a PNG header; the pixels are not kept.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
            => new Sprite { texture = texture, rect = rect, name = texture?.name };
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Animator : MonoBehaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, (float length, string message)> endEvents = new Dictionary<string, (float, string)>();
        float stateTime;
        bool endSent;

        /// <summary>The state now playing.</summary>
        public string state { get; private set; }

        /// <summary>The layout gives a state an end event: the message sent to this object when its length has passed.</summary>
        public void SetEndEvent(string stateName, float length, string message) => endEvents[stateName] = (length, message);

        public void Play(string stateName, int layer = -1, float normalizedTime = 0)
        {
            state = stateName;
            stateTime = 0;
            endSent = false;
        }

        public void CrossFade(string stateName, float transitionDuration) => Play(stateName);

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0;

        void Update()
        {
            if (state == null || endSent || !endEvents.TryGetValue(state, out var end)) return;
            stateTime += Time.deltaTime;
            if (stateTime < end.length) return;
            endSent = true;
            gameObject.SendMessage(end.message);
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        /// <summary>No Java here: the call is printed and answers the default.</summary>
        public T CallStatic<T>(string methodName, params object[] args)
        {
            Debug.Log("Android call " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
            return default;
        }

        public void CallStatic(string methodName, params object[] args) => CallStatic<object>(methodName, args);
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

        /// <summary>The host registers the assets that the scripts load by path.</summary>
        public static void Register(string path, Object asset) => Assets[path] = asset;

        public static Object Load(string path) => Assets.TryGetValue(path, out var a) ? a : null;
        public static T Load<T>(string path) where T : Object => Load(path) as T;

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var a in Assets.Values) if (a is T t) list.Add(t);
            return list.ToArray();
        }
    }
}
