/*
 * Fetches the Animator component on this GameObject once it wakes.
 */
using UnityEngine;

public class AnimController : MonoBehaviour {

	public Animator Animator;
	// Use this for initialization
	void Awake () {

		// Run in Awake, so the field holds this GameObject's Animator before any Start method
		// reads it.
		Animator=GetComponent<Animator>();
		
	}
	
}
