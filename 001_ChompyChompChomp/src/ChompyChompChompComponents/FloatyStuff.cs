/*
 * Defines the per-entity records for floating text and icons. FloatyStuffData links an entity to a
 * position id. FloatyItem tracks one display slot's position, remaining display time and
 * visibility.
 */
using Microsoft.Xna.Framework;
using LorlaZa.SandwichComponents;
using LorlaZa.SandwichComponents.Position2D;
using LorlaZa.SandwichFramework;

namespace LorlaZa.ChompyChompChomp.Components.FloatyStuff
{
    struct FloatyStuffData
    {
        internal FloatyStuffData(int positionId)
        {
            this.PositionId = positionId;
        }

        internal readonly int PositionId;
    }

    struct FloatyItem
    {
        internal FloatyItem(int id)
        {
            this.Id = id;
            // A new item starts hidden, with no display time and a position id of -1.
            this.PositionId = -1;
            this.DisplayTime = 0.0f;
            this.Visible = false;
        }

        internal readonly int Id;
        internal int PositionId;
        internal float DisplayTime;
        internal bool Visible;
    }
}
