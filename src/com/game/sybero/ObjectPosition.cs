using UnityEngine;

namespace com.game.sybero
{
    /// <summary>
    /// Holds a map object's latitude and longitude in degrees and places its transform through
    /// PokemonDemo.
    /// </summary>
    public class ObjectPosition : MonoBehaviour
    {

        public double lat_d;
        public double lon_d;
        private GeoPoint pos;

        /// <summary>
        /// initialised the object's spatial coordinates
        /// </summary>
        void Awake()
        {
            pos = new GeoPoint();

            pos.setLatLon_deg(lat_d, lon_d);
        }

        /// <summary>
        /// updates the object's coordinates from its lat and lon fields
        /// </summary>
        public void setPositionOnMap()
        {
            // Uses lat_d and lon_d, not pos, so edits made to the fields in the inspector take
            // effect.
            transform.position = PokemonDemo.Instance.GetPosition(lat_d, lon_d);

            Debug.Log(transform.position);
        }

        /// <summary>
        /// updates the object's spatial coordinates to the sent position
        /// </summary>
        /// <param name="pos">GeoPoint type object for the new position of the object</param>
        public void setPositionOnMap(GeoPoint pos)
        {
            // The GeoPoint is stored by reference, and the degree fields are copied before
            // repositioning.
            this.pos = pos;

            this.lat_d = pos.lat_d;

            this.lon_d = pos.lon_d;

            setPositionOnMap();
        }
    }
}
