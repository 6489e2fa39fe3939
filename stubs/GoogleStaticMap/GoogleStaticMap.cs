// Stand-in for the GoogleStaticMap component (a map image from Google's static maps): plain, it
// holds what is set and draws nothing.
using UnityEngine;

public class GoogleStaticMap : MonoBehaviour
{
    public float centerLatitude;
    public float centerLongitude;
    public int zoom = 16;
}
