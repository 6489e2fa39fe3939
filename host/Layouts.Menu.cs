// The layout of the game menu and its screens.
using UnityEngine;

namespace Host
{
    public static partial class Layouts
    {
        static void RegisterMenu()
        {
        }
    }
}
