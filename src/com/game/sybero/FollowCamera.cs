/*
 * Keeps a camera behind the locally owned networked object: it records the starting offset once,
 * then each frame after movement rotates that offset by the object's yaw, places the camera there
 * and points it at the object.
 */
using UnityEngine;

namespace com.game.sybero
{
    public class FollowCamera : MonoBehaviour
    {

        public Camera Cam;
        private Vector3 offset;
        private PhotonView photonView;

        // Use this for initialization
        void Start()
        {
            photonView = GetComponent<PhotonView>();
            if (photonView.isMine)
            {
                offset = transform.position - Cam.transform.position;
            }
        }

        private void LateUpdate()
        {
            // Remote copies never move the camera.
            if (photonView != null && photonView.isMine)
            {
                // Update camera to follow the transform.

                float currentAingle = transform.eulerAngles.y;
                Quaternion currentRotation = Quaternion.Euler(0, currentAingle, 0);

                Cam.transform.position = transform.position - (currentRotation * offset);
                Cam.transform.LookAt(transform);
            }
        }
    }



}
