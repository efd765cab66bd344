/*
 * Stores 2D position records, each holding current, previous and smoothing positions, and also
 * keeps a list of the ids created through AddPlayer. StorePreviousPosition copies every record's
 * current position into its previous one. InitialiseSmoothingPositions sets both smoothing
 * positions of every record to its current position. Initialise resets the base data and also
 * empties the player list.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.SandwichComponents.Position2D
{
    /// <summary>
    /// Handles an entity's 2D position.
    /// Handles a list of the indexes of entities who are players.
    /// </summary>
    internal sealed class Position2DComponent : Component<Position2DData>
    {
        /// <summary>
        /// Ids returned by AddComponentData, in the order AddPlayer was called.
        /// </summary>
        private readonly List<int> players;

        /// <summary>
        /// Initialises a new instance of the Position2DComponent class.
        /// </summary>
        internal Position2DComponent()
        {
            this.players = new List<int>();
        }

        internal int Add(Vector2 position)
        {
            return this.AddComponentData(new Position2DData(position));
        }

        internal int AddPlayer(Vector2 position)
        {
            var id = this.AddComponentData(new Position2DData(position));
            this.players.Add(id);
            return id;
        }

        internal override void Initialise()
        {
            base.Initialise();

            // Without clearing, ids from before the reset would remain listed as players.
            this.players.Clear();
        }

        internal void InitialiseSmoothingPositions()
        {
            var data = this.Data;
            var amount = this.NumberOfItems;
            // Walks only the first NumberOfItems records.
            for (var z = 0; z < amount; z++)
            {
                // Both smoothing positions become the current one, so smoothing starts from a
                // state with no movement.
                data[z].SmoothingNewPosition = data[z].SmoothingOldPosition = data[z].CurrentPosition;
            }
        }

        internal void SetPosition(int id, Vector2 value)
        {
            this.Data[id].CurrentPosition = value;
        }

        internal void SetPreviousPosition(int id, Vector2 value)
        {
            this.Data[id].PreviousPosition = value;
        }

        internal void SetSmoothingFlag(int id, bool value)
        {
            this.Data[id].SmoothingFlag = value;
        }

        internal void SetSmoothingNewPosition(int id, Vector2 value)
        {
            this.Data[id].SmoothingNewPosition = value;
        }

        internal void SetSmoothingOldPosition(int id, Vector2 value)
        {
            this.Data[id].SmoothingOldPosition = value;
        }

        internal void StorePreviousPosition()
        {
            var data = this.Data;
            var amount = this.NumberOfItems;
            for (var z = 0; z < amount; z++)
            {
                // Must run before current positions change in a step, so that previous holds the
                // value from before that step.
                data[z].PreviousPosition = data[z].CurrentPosition;
            }
        }
    }
}
