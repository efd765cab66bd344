/*
 * Pairs a level position index with an array of distances. The constructor keeps a reference to
 * the caller's array instead of copying it, so later changes to that array show through.
 */
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.OldComponents.ArtificialIntelligence
{
    internal struct NavigationNode
    {
        internal readonly float[] DistanceToNode;
        internal readonly int LevelPositionIndex;

        internal NavigationNode(int levelPositionIndex, float[] distanceToNode)
        {
            LevelPositionIndex = levelPositionIndex;
            DistanceToNode = distanceToNode;
        }
    }
}
