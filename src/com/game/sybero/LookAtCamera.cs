/*
 * Turns this object each frame, after Update, to face the target object.
 */
using UnityEngine;

namespace com.game.sybero
{
    public class LookAtCamera : MonoBehaviour
    {

        public GameObject target;

        void LateUpdate()
        {
            transform.LookAt(target.transform);
        }
    }
}
