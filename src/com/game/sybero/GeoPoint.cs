using System;

namespace com.game.sybero
{
    /// <summary>
    /// A point on the earth, kept in degrees and in radians.
    /// </summary>
    public class GeoPoint
    {
        public double lat_d;
        public double lon_d;
        public double lat_r;
        public double lon_r;

        public GeoPoint()
        {
        }

        public GeoPoint(double lat, double lon)
        {
            setLatLon_deg(lat, lon);
        }

        public void setLatLon_deg(double lat, double lon)
        {
            lat_d = lat;
            lon_d = lon;
            lat_r = lat * Math.PI / 180.0;
            lon_r = lon * Math.PI / 180.0;
        }
    }
}
