/*
 * Supplies the player's position as a GeoPoint in loc. StartLocationService runs a coroutine that
 * either falls back to fixed test coordinates when device location is disabled, or starts Unity's
 * location service, waits up to maxWait seconds, and records the first fix. locServiceIsRunning
 * becomes true only on those two success paths. RunLocationService is a separate endless
 * coroutine. On a device it updates loc, the static listener and trueHeading whenever a fix with a
 * new timestamp arrives. In the editor it reports the test coordinates and can walk loc back and
 * forth through DummyPositions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.game.sybero
{
    public class PlayerLocationService : MonoBehaviour
    {
        private const double TEST_LAT= 26.7864244;
        private const double TEST_LANG= 75.8205338;

        [HideInInspector]
        public float trueHeading;
		public bool locServiceIsRunning;
		private double lastLocUpdate;
		/// <summary>
		/// Static, so it is shared by every instance, and RunLocationService calls it without a
		/// null check, so it must be assigned before that coroutine starts.
		/// </summary>
		public static LocationUpdated listener;

		public bool ThrowDummyPosition;

		private List<DummyPos> DummyPositions;

        /// <summary>
        /// Seconds between RunLocationService ticks; the dummy walk raises it to 1.
        /// </summary>
        private float locationUpdateInterval = 0.2f;
		public GeoPoint loc = new GeoPoint();
		/// <summary>
		/// Seconds to wait for the service to leave Initializing.
		/// </summary>
		public int maxWait = 30;

        void Start()
        {
			DummyPositions = new List<DummyPos> ();

			DummyPositions.Add (new DummyPos (26.913034f, 75.78986f));
			DummyPositions.Add (new DummyPos (26.913023f, 75.78987f));
			DummyPositions.Add (new DummyPos (26.913015f, 75.79008f));
			DummyPositions.Add (new DummyPos (26.913015f, 75.79008f));
			DummyPositions.Add (new DummyPos (26.913004f, 75.79014f));
			DummyPositions.Add (new DummyPos (26.91302f, 75.790184f));
			DummyPositions.Add (new DummyPos (26.91317f, 75.79018f));
			DummyPositions.Add (new DummyPos (26.913027f, 75.79026f));
			DummyPositions.Add (new DummyPos (26.913118f, 75.79032f));
			DummyPositions.Add (new DummyPos (26.91302f, 75.79033f));
        }

        public void StartLocationService()
		{
			Debug.Log ("Player Loc started.");

			StartCoroutine(_StartLocationService());
		}

        public IEnumerator _StartLocationService()
        {
			if(!Input.location.isEnabledByUser)
			{
				Debug.Log("Locations is not enabled.");

                loc.setLatLon_deg(TEST_LAT, TEST_LANG);

                // With location disabled, the player is tied to the device only in the editor with
                // dummy positions on; otherwise the player is freed from it.
                if (ThrowDummyPosition && Application.isEditor)
                {
                    PokemonDemo.Instance.playerStatus = PokemonDemo.PlayerStatus.TiedToDevice;
                }
                else
                {
                    PokemonDemo.Instance.playerStatus = PokemonDemo.PlayerStatus.FreeFromDevice;
                }

                locServiceIsRunning = true;

				yield break;
			}

            Input.location.Start();

			// Polls once per second for at most maxWait seconds, each call with the whole wait.
			int wait = maxWait;
			while( Input.location.status == LocationServiceStatus.Initializing
				&& wait > 0 )
			{
				yield return new WaitForSeconds(1);
				wait--;
			}

			// Only a service still initializing after the wait has timed out.
			if( Input.location.status == LocationServiceStatus.Initializing )
			{
				print( "Locations services timed out" );
				// On timeout or failure, loc keeps its previous value and locServiceIsRunning
				// stays false.
				yield break;
			}

			if( Input.location.status == LocationServiceStatus.Failed)
			{
				print( "Location services failed" );
				yield break;
			}
			if( Input.location.status == LocationServiceStatus.Running)
			{
				PokemonDemo.Instance.playerStatus = PokemonDemo.PlayerStatus.TiedToDevice;
				loc.setLatLon_deg(Input.location.lastData.latitude, Input.location.lastData.longitude);
				Debug.Log("Location: " +
					Input.location.lastData.latitude.ToString ("R") +
					" " + Input.location.lastData.longitude.ToString ("R") +
					" " + Input.location.lastData.altitude +
					" " + Input.location.lastData.horizontalAccuracy +
					" " + Input.location.lastData.timestamp);
					
				locServiceIsRunning = true;

				// Kept only in this field; RunLocationService uses its own local copy, which
				// starts at 0.
				lastLocUpdate = Input.location.lastData.timestamp;
			}
			else 
			{
				print( "Unknown Error!" );
			}

			Debug.Log(loc.ToString());
		}

		public IEnumerator RunLocationService()
		{
			double lastLocUpdate = 0;
			GeoPoint point = null;
			int i = 0;
			int direction = 1;
			while (true)
			{
				if (!Application.isEditor)
				{
					// Only a fix with a new timestamp is processed, so repeated ticks on the same
					// fix do nothing.
					if (lastLocUpdate != Input.location.lastData.timestamp)
					{
                        loc.setLatLon_deg(Input.location.lastData.latitude, Input.location.lastData.longitude);
                        listener(Input.location.lastData.latitude,Input.location.lastData.longitude);
                        trueHeading = Input.compass.trueHeading;
						Debug.Log ("Location: " +
							Input.location.lastData.latitude.ToString ("R") +
							" " + Input.location.lastData.longitude.ToString ("R") +
							" " + Input.location.lastData.altitude +
							" " + Input.location.lastData.horizontalAccuracy +
							" " + Input.location.lastData.timestamp);

						// The first fix only seeds point; each later fix is measured against the
						// previous one.
						if (point == null) {
							point = new GeoPoint ();
							point.setLatLon_deg(Input.location.lastData.latitude,Input.location.lastData.longitude);
						} else {
							float lat_1 = Input.location.lastData.latitude;;
							float lon_1 = Input.location.lastData.longitude;;
							float lat_2 = (float)point.lat_d;
							float lon_2 = (float)point.lon_d;

							float distance = ClickController.calculate_Distance_Between_Two_Latlong (lat_1, lon_1, lat_2, lon_2);
							// The distance is in whatever unit
							// ClickController.calculate_Distance_Between_Two_Latlong returns, and
							// any step between consecutive fixes above 15000 calls
							// Config.BlockUser.
							if(distance>15000)
							{
								Config.BlockUser ();
							}

							point.setLatLon_deg (Input.location.lastData.latitude, Input.location.lastData.longitude);
						}

							lastLocUpdate = Input.location.lastData.timestamp;
					}
				}
				else 
				{
                    // In the editor the listener always gets the fixed test coordinates, while loc
                    // follows the dummy walk.
                    listener((float)TEST_LAT, (float)TEST_LANG);

					if (ThrowDummyPosition) {
						locationUpdateInterval = 1;

						// The walk ping-pongs over the list: with 10 entries, i runs 0,1,…,9, then
						// 8,…,0, then 1 again, so each end is visited once per turn.
						if (i == DummyPositions.Count - 1) {
							direction = -1;
						}
						if (i == 0 && direction == -1) {
							direction = 1;
						}
						DummyPos dummyPosition = DummyPositions [i];
						loc.setLatLon_deg (dummyPosition.lat, dummyPosition.lng);
						i = i + direction;
					}
				}

				yield return new WaitForSeconds(locationUpdateInterval);
			}
		}

        public delegate void LocationUpdated(float latitude, float longitude);
    }

	/// <summary>
	/// A plain latitude and longitude pair used for the editor walk.
	/// </summary>
	public class DummyPos
	{
		public float lat;
		public float lng;

		public DummyPos (float lat,float lng)
		{
			this.lat = lat;
			this.lng = lng;
		}
	}
}
