// The layout of the group panel (GroupManager) in the map scene.
using com.game.sybero;
using UnityEngine;

namespace Host
{
    public static partial class Layouts
    {
        static void Groups(PokemonDemo demo)
        {
        }
    }
}
