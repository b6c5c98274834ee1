/*
 * Lists the border shapes that WallPrefab pairs with a wall part prefab.
 */
using System;

namespace GalraLio.Shared.Utils
{
    [Flags]
    public enum BorderType
    {
        Back,
        Full,
        InnerCorner,
        OuterCorner,
        GapLeft,
        GapRight
    } 
}
