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

        public static Vector2d operator -(Vector2d a, Vector2d b) => new Vector2d(a.x - b.x, a.y - b.y);
        public static Vector2d operator *(Vector2d a, double d) => new Vector2d(a.x * d, a.y * d);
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

        /// <summary>The point's Mercator metres relative to refPoint (metres), times scale.</summary>
        public static Vector2d GeoToWorldPosition(double lat, double lon, Vector2d refPoint, float scale = 1)
            => (LatLonToMeters(lat, lon) - refPoint) * scale;
    }

    public static class VectorExtensions
    {
        public static Vector3 ToVector3xz(this Vector2d v) => new Vector3((float)v.x, 0, (float)v.y);
    }
}

namespace Mapbox.Unity.Map
{
    /// <summary>The map: holds its centre and scale; loads and draws no tiles.</summary>
    public class AbstractMap : MonoBehaviour
    {
        /// <summary>The Mercator metres that the world origin stands for.</summary>
        public Vector2d CenterMercator { get; set; }
        /// <summary>World units per Mercator metre.</summary>
        public float WorldRelativeScale { get; set; } = 1;

        public void Initialize(Vector2d latLon, int zoom) => CenterMercator = Conversions.LatLonToMeters(latLon);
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
