/*
 * Collects static helpers for saving and reading the login JSON in PlayerPrefs, naming the device
 * platform and id, clearing a transform's children and loading a remote image into a UI Image.
 * SaveLoginData stores the raw text unchanged, and GetLoginData parses it again on every call, so
 * the stored text must stay valid LoginModel JSON.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;

public class Utils
{
    private static readonly string KEY_LOGIN_DATA = "key_login";
    
    public static void SaveLoginData(string LoginJson)
    {
        PlayerPrefs.SetString(KEY_LOGIN_DATA, LoginJson); 
    }

    public static LoginResponse.LoginModel ToLoginModel(string LoginJson)
    {
        return JsonUtility.FromJson<LoginResponse.LoginModel>(LoginJson);
    }

    public static LoginResponse.LoginModel GetLoginData()
    {
        string loginData = PlayerPrefs.GetString(KEY_LOGIN_DATA);
        return JsonUtility.FromJson<LoginResponse.LoginModel>(loginData);
    }

    public static string GetDeviceType()
    {
        // Every platform other than iPhone, including the editor, yields A.
        string DeviceType = "A";

        if (Application.platform == RuntimePlatform.Android)
        {
            DeviceType = "A";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            DeviceType = "I";
        }

        return DeviceType;
    }

    public static string GetDeviceUniqueIdentifier()
    {
        // Only Android replaces this initial value; every other platform returns it unchanged.
        string UniqueID = "123456";

        if (Application.platform == RuntimePlatform.Android)
        {
            UniqueID = SystemInfo.deviceUniqueIdentifier;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }

        return UniqueID;
    }

    public static void DestroyChilds(Transform transform)
    {
        // Destroy takes effect at the end of the frame, so destroying while iterating the children
        // is allowed, but they still count as children until then.
        foreach (Transform child in transform)
        {
            UnityEngine.Object.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Must run as a coroutine. The sprite covers the whole downloaded texture, and its pivot is
    /// (0,0), the bottom-left corner.
    /// </summary>
    public static IEnumerator setImage(UnityEngine.UI.Image image, string url)
    {
        WWW www = new WWW(url);
        yield return www;
        image.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
        www.Dispose();
    }
}
