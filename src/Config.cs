/*
 * Keeps the app's local settings and session state in Unity PlayerPrefs: the login flag and saved
 * login JSON, sound and music toggles, selected coin and box ids, device token, a timed block and
 * the current group. Booleans are stored as the ints TRUE and FALSE, and each getter supplies its
 * own default when the key was never written. Blocking stores the Unix time it began, and
 * IsBlocked runs CheckBlockStats first so an expired block is cleared before it is read. Login
 * data goes through JsonUtility, while the group goes through JsonFx.
 */
using UnityEngine;
using System;
using JsonFx.Json;
using LoginResponse;
using MyRoomResponse;

public class Config
{
	private static readonly string KEY_LOGGED_IN="logged_in";
	private static readonly string KEY_LOGIN_DATA="key_login";
	private static readonly string KEY_SOUND_EFFECT="key_sound_effect";
	private static readonly string KEY_BACKGROUND_MUSIC="key_background_music";
	private static readonly string KEY_SELECTED_COIN="key_selected_coin";
	private static readonly string KEY_BLOCKED="key_blocked";
	private static readonly string KEY_MY_GROUP = "key_my_group";
	private static readonly string KEY_DEVICE_TOKEN="KEY_DEVICE_TOKEN";
    private static readonly string KEY_BOX_ID = "key_box_id";
	/// <summary>
	/// PlayerPrefs has no bool setter, so flags are written as these ints.
	/// </summary>
	private static readonly int TRUE=1;
	private static readonly int FALSE=0;

	public static void SetLoggedIn(bool value)
	{
		if(value)
		{
			PlayerPrefs.SetInt(KEY_LOGGED_IN,TRUE);
		}else
		{
			PlayerPrefs.SetInt(KEY_LOGGED_IN,FALSE);
		}
		// PlayerPrefs.Save writes to disk now, not only when the app quits.
		PlayerPrefs.Save ();
	}


	public static bool GetLoggedIn()
	{
		int value=PlayerPrefs.GetInt(KEY_LOGGED_IN,FALSE);
		if(value==TRUE)
		{
			return true;
		}	
		return false;
	}

	public static void SaveLoginData(String LoginJson)
	{
		PlayerPrefs.SetString (KEY_LOGIN_DATA, LoginJson);
		PlayerPrefs.Save ();
	}



	/// <summary>
	/// JsonUtility reads the public fields of the [Serializable] classes in LoginResponse; the
	/// resulting text is stored through the string overload.
	/// </summary>
	public static void SaveLoginData(LoginModel LoginModel)
	{

		string JsonString = JsonUtility.ToJson (LoginModel);
		SaveLoginData (JsonString);
	}

	public static LoginModel ToLoginModel(String LoginJson)
	{
		return JsonUtility.FromJson<LoginModel>(LoginJson);
	}

	public static LoginModel GetLoginData()
	{
		string LoginJson=PlayerPrefs.GetString (KEY_LOGIN_DATA);
		return JsonUtility.FromJson<LoginModel>(LoginJson);
	}

	public static void SetSoundEffectSetting(bool SoundEffectValue)
	{
		int value = FALSE;
		if (SoundEffectValue) {
			value = TRUE;
		}
		PlayerPrefs.SetInt (KEY_SOUND_EFFECT,value );
	}

	public static bool GetSoundEffectSetting()
	{
		// Defaults to on when the setting was never saved.
		int value = PlayerPrefs.GetInt (KEY_SOUND_EFFECT, TRUE);
		if (value == TRUE) {
			return true;
		}
		return false;
	}

	public static void SetBackgroundMusicSetting(bool BackgroundMusicValue)
	{
		int value = FALSE;
		if (BackgroundMusicValue) {
			value = TRUE;
		}

		PlayerPrefs.SetInt (KEY_BACKGROUND_MUSIC,value );
	}

	public static bool GetBackGroundMusicSetting()
	{
		int value = PlayerPrefs.GetInt (KEY_BACKGROUND_MUSIC, TRUE);
		if (value == TRUE) {
			return true;
		}
		return false;
	}

	public static void SetSelectedCoin(int CoinID)
	{
		PlayerPrefs.SetInt (KEY_SELECTED_COIN, CoinID);
	}

	public static int GetSelectedCoin()
	{
		// Gives -1 when no coin was ever chosen.
		return PlayerPrefs.GetInt (KEY_SELECTED_COIN, -1);
	}

    public static void SetSelectedBox(int ID)
    {
        PlayerPrefs.SetInt(KEY_BOX_ID, ID);
    }

    public static int getSelectedBox()
    {
        return PlayerPrefs.GetInt(KEY_BOX_ID, -1);
    }

    public static void SetDeviceToken(string DeviceToken)
	{
		PlayerPrefs.SetString (KEY_DEVICE_TOKEN,DeviceToken );
		PlayerPrefs.Save ();
	}

    public static string GetDeviceToken()
	{
		return PlayerPrefs.GetString (KEY_DEVICE_TOKEN, "123456");
	}

	public static bool IsBlocked()
	{
		CheckBlockStats ();
		return PlayerPrefs.GetInt (KEY_BLOCKED, 0) == 0 ? false : true;
	}

	public static void CheckBlockStats()
	{
		// Current time as whole seconds since the Unix epoch, the same unit that BlockUser stores.
		var origin = new System.DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		int currentTime = (int) (DateTime.UtcNow - origin).TotalSeconds;
		int blockedTime = PlayerPrefs.GetInt (KEY_BLOCKED);
		if (blockedTime != 0) {
			int timeDifference = currentTime - blockedTime;
			// Clears the block once at least 300 seconds have passed: if the block began at 1000,
			// a check at 1299 keeps it and a check at 1300 lifts it.
			if (timeDifference >= 300) {
				UnBlockUser ();
			}
		}
	}

	public static void BlockUser()
	{
		var origin = new System.DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		int currentTime = (int) (DateTime.UtcNow - origin).TotalSeconds;
		PlayerPrefs.SetInt (KEY_BLOCKED, currentTime);
	}

	public static void UnBlockUser()
	{
		// Zero means not blocked, and both IsBlocked and CheckBlockStats read it that way.
		PlayerPrefs.SetInt (KEY_BLOCKED, 0);
	}

	public static void SaveMyGroup(MyRoomResponse.MyRoomModel myRoom)
	{
		string myRoomString = JsonWriter.Serialize (myRoom);
		PlayerPrefs.SetString (KEY_MY_GROUP, myRoomString);
	}

	public static MyRoomModel GetMyGroup()
	{
		string myRoomString = PlayerPrefs.GetString (KEY_MY_GROUP);
		// An empty string, as ResetMyGroup writes or an unset key returns, yields null without a
		// parse.
		if (!string.IsNullOrEmpty (myRoomString)) {
			return JsonReader.Deserialize<MyRoomModel> (myRoomString);
		} else {
			return null;
		}
	}

	public static void ResetMyGroup()
	{
		PlayerPrefs.SetString (KEY_MY_GROUP, string.Empty);
	}
}
