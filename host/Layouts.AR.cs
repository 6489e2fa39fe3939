// The layout of the AR scenes (ARScene, UserARScene, BoxARScene).
using UnityEngine;

namespace Host
{
    public static partial class Layouts
    {
        static void RegisterAR()
        {
        }
    }
}
