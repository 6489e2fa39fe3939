// The layout of the store (BuyCoins).
using UnityEngine;

namespace Host
{
    public static partial class Layouts
    {
        static void RegisterStore()
        {
        }
    }
}
