/*
 * Pairs a Type number with its navigation points. The array is stored as passed, not copied.
 */
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.Worlds.Evade
{
    internal sealed class Blobbidy
    {
        internal readonly Vector2[] NavigationPoints;
        internal readonly int Type;
        internal Blobbidy(int type, Vector2[] navigationPoints)
        {
            Type = type;
            NavigationPoints = navigationPoints;
        }
    }
}
