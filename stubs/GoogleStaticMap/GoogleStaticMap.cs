// Stand-in for the GoogleStaticMap component (a map image from Google's static maps): plain, it
// draws nothing.
using UnityEngine;

public class GoogleStaticMap : MonoBehaviour
{
}
