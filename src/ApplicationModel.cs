/*
 * Holds one static flag, IsWarningAlertShown, shared across scenes and starting false; Start and
 * Update do nothing.
 */
using UnityEngine;

public class ApplicationModel : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
	public static bool IsWarningAlertShown=false;
}
