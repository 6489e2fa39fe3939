/*
 * Animates and syncs a networked character placed under a map object. The owner faces its parent's
 * direction of travel and alternates 3-second walk loops with 2-second idle waits. Photon
 * serialization sends the parent ObjectPosition's latitude, longitude and player ID, and remote
 * copies place themselves on the map from those values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AssemblyCSharp;

namespace com.game.sybero
{
	public class SyncCharacter : Photon.MonoBehaviour, IPunObservable
	{
		[HideInInspector]
		public int PhotonID = -1;
		bool isMine;
		Vector3 prePos;

		void Start()
		{
			PhotonView view = GetComponent<PhotonView> ();
			PhotonID = view.ownerId;
			isMine = view.isMine;
			// Only the owner animates; prePos starts at the parent's position, so the first check
			// sees no movement.
			if (isMine) {
				prePos = this.transform.parent.position;
				StartCoroutine (AnimatePlayer());
			}

		}

		//Animate player
		private IEnumerator AnimatePlayer() 
		{
			while (true) {
				Vector3 curPos = this.transform.parent.position;
				this.transform.LookAt (new Vector3 (curPos.x, this.transform.position.y, curPos.z));
				if (prePos != curPos) {
					VLog.d("Move Condition");
					//Look at where our object movers
					Vector3 lookPos = curPos - prePos;
					lookPos.y = 0;
					var rotation = Quaternion.LookRotation(lookPos);
					// Slerp with t = 1 returns the target rotation, so the turn is immediate.
					this.transform.rotation =  Quaternion.Slerp(this.transform.rotation, rotation, 1f);

					yield return StartCoroutine (LoopWalking());
				} else {
					VLog.d("Wait Condition");
					this.GetComponent<Animator> ().Play ("WAIT00");
					yield return new WaitForSeconds (2f);
				}
				prePos = curPos;
			}
		}
		private IEnumerator LoopWalking() {
			//Loop through the walking animation for 3 seconds
			float elapsedTime = 0;
			while (elapsedTime < 3f) {
				VLog.d("Inside Loop Walking");
				this.GetComponent<Animator> ().Play ("WALK00_F");
				elapsedTime += Time.deltaTime;
				yield return null;
			}
		}

		void IPunObservable.OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
		{

			if (stream.isWriting) {

				// The owner writes latitude, longitude and its player ID from the parent
				// ObjectPosition; nothing is written when the parent has none.
				ObjectPosition parent = this.transform.parent.GetComponent<ObjectPosition> ();
				int photonId = PhotonNetwork.player.ID;
				if (parent != null) {
					stream.SendNext (parent.lat_d);
					stream.SendNext (parent.lon_d);
					stream.SendNext (photonId);
				}
				return;
			}

			// Reads in the write order; the doubles are narrowed to float before the GeoPoint is
			// built.
			float latitude = (float)(double)stream.ReceiveNext ();
			float longitude = (float)(double)stream.ReceiveNext ();
			PhotonID = (int)stream.ReceiveNext ();
			ObjectPosition myAvatar = GetComponent<ObjectPosition> ();
			GeoPoint loc = new GeoPoint (latitude, longitude);
			myAvatar.setPositionOnMap (loc);

		}
	} 
}
