// Stand-in for Kudan AR (Kudan.AR), the AR tracker: plain. The components hold what is set (the
// ArbiTrack pose and whether it is tracking) and answer neutral values; no camera is read.
using UnityEngine;

namespace Kudan.AR
{
    public class KudanTracker : MonoBehaviour
    {
        public TrackingMethodBase _defaultTrackingMethod;
        public TrackingMethodBase[] _trackingMethods = new TrackingMethodBase[0];

        bool arbiTracking;
        Vector3 arbiPosition;
        Quaternion arbiOrientation = Quaternion.identity;

        /// <summary>The floor is found at once, straight ahead of the camera at its origin.</summary>
        public bool FloorPlaceGetPose(out Vector3 position, out Quaternion orientation)
        {
            position = Vector3.zero;
            orientation = Quaternion.identity;
            return true;
        }

        public void ArbiTrackStart(Vector3 position, Quaternion orientation)
        {
            arbiPosition = position;
            arbiOrientation = orientation;
            arbiTracking = true;
        }

        public void ArbiTrackStop() => arbiTracking = false;

        public bool ArbiTrackIsTracking() => arbiTracking;

        public void ArbiTrackGetPose(out Vector3 position, out Quaternion orientation)
        {
            position = arbiPosition;
            orientation = arbiOrientation;
        }
    }

    public abstract class TrackingMethodBase : MonoBehaviour
    {
        public KudanTracker _kudanTracker;

        public abstract string Name { get; }
        public bool TrackingEnabled { get; protected set; }

        public virtual void StartTracking() => TrackingEnabled = true;
        public virtual void StopTracking() => TrackingEnabled = false;
    }

    public class TrackingMethodMarkerless : TrackingMethodBase
    {
        public override string Name => "Markerless";
    }
}
