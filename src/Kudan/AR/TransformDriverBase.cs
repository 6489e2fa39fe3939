using UnityEngine;

namespace Kudan.AR
{
	/// <summary>
	///  Abstract base class for objects that are driven by a tracker.
	/// </summary>
	public abstract class TransformDriverBase : MonoBehaviour
	{
		/// Method used to find the tracker by the subclass
		protected abstract void FindTracker();

		/// <summary>
		/// Set by FindTracker; while it stays null, Update keeps retrying FindTracker each frame
		/// until a tracker appears.
		/// </summary>
		protected TrackingMethodBase _trackerBase;

		/// Called on start
		public virtual void Start()
		{			
			// Register runs at most once per found tracker, either here or later from Update.
			FindTracker ();
			
			if(_trackerBase != null) 
			{
				Register();
			}
		}

		/// Called on destruction
		public virtual void OnDestroy()
		{
			// Runs even if no tracker was ever found, so Unregister overrides must handle a null
			// _trackerBase.
			Unregister ();
		}

		/// Called once per frame
		public virtual void Update()
		{
			if(_trackerBase == null) 
			{
				FindTracker ();

				if(_trackerBase != null) 
				{
					Register();
				}
			}
		}
		/// Called to register this object to receive tracking updates.
		protected virtual void Register()
		{

		}
        /// Called to unregister this object from receiving tracking updates.
        protected virtual void Unregister()
        {

        }
	}
}
