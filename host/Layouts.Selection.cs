// The layout of the character selection (CharacterSelection).
using UnityEngine;

namespace Host
{
    public static partial class Layouts
    {
        static void RegisterSelection()
        {
        }
    }
}
