// Stand-in for the Mapbox Unity SDK. The map renderer (AbstractMap) and MapboxAccess are plain:
// they hold what is set and load no tiles. Conversions.GeoToWorldPosition and ToVector3xz are the
// SDK's small maths, written for real (Web Mercator metres). Mapbox.Unity.Utilities also holds
// files in src/ (Singleton, TelemetryConfigurationButton, ...).
using System;
using Mapbox.Unity.Utilities;
using Mapbox.Utils;
using UnityEngine;

namespace Mapbox.Utils
{
    /// <summary>A pair of doubles: metres (x east, y north) or, as Mapbox uses it, latitude and longitude.</summary>
    [Serializable]
    public struct Vector2d
    {
        public double x;
        public double y;

        public Vector2d(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2d zero => new Vector2d(0, 0);
        public double magnitude => Math.Sqrt(x * x + y * y);

        public static Vector2d operator +(Vector2d a, Vector2d b) => new Vector2d(a.x + b.x, a.y + b.y);
        public static Vector2d operator -(Vector2d a, Vector2d b) => new Vector2d(a.x - b.x, a.y - b.y);
        public static Vector2d operator *(Vector2d a, double d) => new Vector2d(a.x * d, a.y * d);
        public static Vector2d operator *(double d, Vector2d a) => a * d;
        public static Vector2d operator /(Vector2d a, double d) => new Vector2d(a.x / d, a.y / d);
        public static bool operator ==(Vector2d a, Vector2d b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2d a, Vector2d b) => !(a == b);
        public override bool Equals(object obj) => obj is Vector2d v && v == this;
        public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2);
        public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}, {1}", x, y);
    }
}

namespace Mapbox.Unity.Utilities
{
    public static class Conversions
    {
        public const double EarthRadius = 6378137;

        /// <summary>Latitude and longitude in degrees to Web Mercator metres.</summary>
        public static Vector2d LatLonToMeters(double lat, double lon)
            => new Vector2d(lon * EarthRadius * Math.PI / 180, EarthRadius * Math.Log(Math.Tan(Math.PI / 4 + lat * Math.PI / 360)));

        public static Vector2d LatLonToMeters(Vector2d latLon) => LatLonToMeters(latLon.x, latLon.y);

        /// <summary>Web Mercator metres back to latitude (x) and longitude (y) in degrees.</summary>
        public static Vector2d MetersToLatLon(Vector2d m)
            => new Vector2d((2 * Math.Atan(Math.Exp(m.y / EarthRadius)) - Math.PI / 2) * 180 / Math.PI, m.x / EarthRadius * 180 / Math.PI);

        /// <summary>The point's Mercator metres relative to refPoint (metres), times scale.</summary>
        public static Vector2d GeoToWorldPosition(double lat, double lon, Vector2d refPoint, float scale = 1)
            => (LatLonToMeters(lat, lon) - refPoint) * scale;

        public static Vector2d GeoToWorldPosition(Vector2d latLong, Vector2d refPoint, float scale = 1)
            => GeoToWorldPosition(latLong.x, latLong.y, refPoint, scale);
    }

    public static class VectorExtensions
    {
        public static Vector3 ToVector3xz(this Vector2d v) => new Vector3((float)v.x, 0, (float)v.y);

        public static Vector3 ToVector3xz(this Vector2 v) => new Vector3(v.x, 0, v.y);
    }
}

namespace Mapbox.Unity.Map
{
    /// <summary>The map: holds its centre, zoom and scale; loads and draws no tiles.</summary>
    public class AbstractMap : MonoBehaviour
    {
        public Vector2d CenterLatitudeLongitude { get; set; }
        public float Zoom { get; set; } = 16;
        public int AbsoluteZoom => (int)Math.Floor(Zoom);
        /// <summary>The Mercator metres that the world origin stands for.</summary>
        public Vector2d CenterMercator { get; set; }
        /// <summary>World units per Mercator metre.</summary>
        public float WorldRelativeScale { get; set; } = 1;

        public void Initialize(Vector2d latLon, int zoom) => UpdateMap(latLon, zoom);

        public void UpdateMap(Vector2d latLon, float zoom)
        {
            CenterLatitudeLongitude = latLon;
            Zoom = zoom;
            CenterMercator = Conversions.LatLonToMeters(latLon);
        }

        public void UpdateMap() => UpdateMap(CenterLatitudeLongitude, Zoom);

        public Vector3 GeoToWorldPosition(Vector2d latitudeLongitude, bool queryHeight = true)
            => Conversions.GeoToWorldPosition(latitudeLongitude, CenterMercator, WorldRelativeScale).ToVector3xz();

        public Vector2d WorldToGeoPosition(Vector3 realworldPoint)
            => Conversions.MetersToLatLon(new Vector2d(realworldPoint.x, realworldPoint.z) / WorldRelativeScale + CenterMercator);
    }
}

namespace Mapbox.Unity
{
    /// <summary>The SDK's access point (token, telemetry): holds the telemetry choice only.</summary>
    public class MapboxAccess
    {
        static MapboxAccess instance;
        public static MapboxAccess Instance => instance ?? (instance = new MapboxAccess());

        public bool LocationCollectionEnabled { get; private set; } = true;

        public void SetLocationCollectionState(bool enable) => LocationCollectionEnabled = enable;
    }
}
