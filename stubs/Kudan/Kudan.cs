// Stand-in for Kudan AR (Kudan.AR), the AR tracker: plain. The components hold what is set
// (whether ArbiTrack is tracking) and answer neutral values; no camera is read.
using UnityEngine;

namespace Kudan.AR
{
    public class KudanTracker : MonoBehaviour
    {
        public TrackingMethodBase _defaultTrackingMethod;
        public TrackingMethodBase[] _trackingMethods = new TrackingMethodBase[0];

        bool arbiTracking;

        /// <summary>The floor is found at once, straight ahead of the camera at its origin.</summary>
        public bool FloorPlaceGetPose(out Vector3 position, out Quaternion orientation)
        {
            position = Vector3.zero;
            orientation = Quaternion.identity;
            return true;
        }

        public void ArbiTrackStart(Vector3 position, Quaternion orientation) => arbiTracking = true;

        public void ArbiTrackStop() => arbiTracking = false;

        public bool ArbiTrackIsTracking() => arbiTracking;
    }

    public abstract class TrackingMethodBase : MonoBehaviour
    {
        public KudanTracker _kudanTracker;
    }

    public class TrackingMethodMarkerless : TrackingMethodBase
    {
    }
}
