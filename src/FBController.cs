/*
 * Wraps the Facebook SDK for sign-in: init starts the SDK or reactivates it, and
 * StartFacebookLogin stores a success callback and a failure callback, then requests read
 * permissions. After login, AuthCallback queries the Graph API for the user's id and names, and
 * FBAPICallback passes them to the stored success callback. A cancelled login or a Graph error
 * calls the failure callback instead. The callbacks are held in fields, so a new login replaces
 * the ones from an earlier call.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using System;

public class FBController
{
	private FacebookSuccessDelegate FBSuccessDelegate;
	private FacebookFailureDelegate FBFailureDelegate;

	public FBController()
	{
		
	}

	public void init()
	{
		if (!FB.IsInitialized)
		{
			FB.Init(this.InitCallback, this.OnHideUnity);
		}
		else
		{
			FB.ActivateApp();
		}
	}

	private void InitCallback()
	{
		if (FB.IsInitialized)
		{
			FB.ActivateApp();
		}
		else
		{
			Debug.Log("Failed to Initialize the Facebook SDK");
		}
	}

	private void OnHideUnity(bool isGameShown)
	{
		if (!isGameShown)
		{
			// Stops game time while the SDK hides the game, and resumes it when the game is shown
			// again.
			Time.timeScale = 0;
		}
		else
		{
			Time.timeScale = 1;
		}
	}

	//facebook Call back
	private void AuthCallback(ILoginResult result) {
		if (FB.IsLoggedIn) {
			FB.API("/me?fields=id,first_name,last_name,email", HttpMethod.GET, this.FBAPICallback);
		} else {
			Debug.Log("User cancelled login");
			if (FBFailureDelegate != null) {
				FBFailureDelegate ();
			}
		}
	}

	private void FBAPICallback(IGraphResult result)
	{
		if (String.IsNullOrEmpty (result.Error)) {
			// A missing key gives null, and that null goes on to the success callback unchanged.
			string id=Facebook.Unity.Utilities.GetValueOrDefault<string> (result.ResultDictionary, "id", false);
			string FirstName=Facebook.Unity.Utilities.GetValueOrDefault<string> (result.ResultDictionary, "first_name", false);
			string LastName=Facebook.Unity.Utilities.GetValueOrDefault<string> (result.ResultDictionary, "last_name", false);
			string Email=Facebook.Unity.Utilities.GetValueOrDefault<string> (result.ResultDictionary, "email", false);
			String pictureURL = String.Empty;
			if(!String.IsNullOrEmpty(id))
			{
				pictureURL="https://graph.facebook.com/"+id+"/picture?type=large&return_ssl_resources=1";
			}

			if (FBSuccessDelegate != null) {
				FBSuccessDelegate (id, FirstName, LastName);
			} 
		} else {
			if (FBFailureDelegate != null) {
				FBFailureDelegate ();
			}
		}
	}

	public delegate void FacebookSuccessDelegate(string facebookID,string FirstName,string LastName);

	public delegate void FacebookFailureDelegate ();

	private void FacebookLogin() {
		var perms = new List<string>() { "public_profile", "email", "user_friends"};

		FB.LogInWithReadPermissions(perms, this.AuthCallback);
	}

	/// <summary>
	/// Either delegate may be null, because each call site checks before invoking it.
	/// </summary>
	public void StartFacebookLogin(FacebookSuccessDelegate SuccessDelegate, FacebookFailureDelegate FailureDelegate)
	{
		FBSuccessDelegate = SuccessDelegate;
		FBFailureDelegate = FailureDelegate;
		this.FacebookLogin ();
	}
}
