/*
 * Moves the object's CharacterController from the Horizontal and Vertical axes, turned into the
 * object's own facing and scaled by speed per second; moves under 0.001 magnitude cause no Move
 * call.
 */
using UnityEngine;

namespace com.game.sybero
{
	
	public class SimpleController : MonoBehaviour
	{
		private CharacterController controller;
		public float speed = 6.0F;
		public float gravity = 20.0F;

		Vector3 moveDirection = Vector3.zero;

		void Start ()
		{
			controller = GetComponent <CharacterController> ();
		}

		void Update ()
		{
			moveDirection = new Vector3 (Input.GetAxis ("Horizontal"), 0, Input.GetAxis ("Vertical"));
			moveDirection = transform.TransformDirection (moveDirection);
			moveDirection *= speed;
			if (moveDirection.magnitude > 0.001) {
				controller.Move (moveDirection * Time.deltaTime);
			}

		}
	}
}
