// Stand-in for the Facebook SDK for Unity (Facebook.Unity), a sign-in service: plain. Init
// succeeds; a login answers cancelled unless a test has set the signed-in profile
// (FB.TestProfile), in which case the user is logged in and FB.API answers that profile.
// Answers come a frame later, as the SDK's do.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
    }

    public static class FB
    {
        /// <summary>Test-only: the profile of the user who signs in (keys as the Graph API gives
        /// them: "id", "first_name", "last_name", "email"); null (the default) makes logins cancelled.</summary>
        public static Dictionary<string, object> TestProfile { get; set; }

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) Engine.NextFrame(() => onInitComplete());
        }

        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            var result = new Result();
            IsLoggedIn = TestProfile != null;
            if (callback != null) Engine.NextFrame(() => callback(result));
        }

        public static void LogOut()
        {
            IsLoggedIn = false;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            var result = new Result();
            if (IsLoggedIn && TestProfile != null)
                result.ResultDictionary = new Dictionary<string, object>(TestProfile);
            else
                result.Error = "An active access token must be used to query information about the current user.";
            if (callback != null) Engine.NextFrame(() => callback(result));
        }
    }

    public static class Utilities
    {
        public static T GetValueOrDefault<T>(this IDictionary<string, object> dictionary, string key, bool logWarning = true)
        {
            if (dictionary != null && dictionary.TryGetValue(key, out var value) && value is T t) return t;
            if (logWarning) Debug.LogWarning("Did not find expected value '" + key + "' in dictionary");
            return default(T);
        }
    }
}
