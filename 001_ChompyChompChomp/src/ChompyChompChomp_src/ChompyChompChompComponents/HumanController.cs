/*
 * Turns each human player's controller input into movement and pickup use. Every Update writes the
 * stick axes into the player's input acceleration. When a pickup is stored and A is newly pressed,
 * the pickup is activated directly, or, in a network session, a request is sent to the host
 * instead. NoInput zeroes input acceleration for every entry.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using LorlaZa.SandwichComponents;
using LorlaZa.SandwichComponents.Position2D;
using LorlaZa.SandwichFramework;
using LorlaZa.ChompyChompChomp.Components.Movement;
using LorlaZa.ChompyChompChomp.Components.PickUps;
using LorlaZa.ChompyChompChomp.Settings;

namespace LorlaZa.ChompyChompChomp.Components.HumanController
{
    /// <summary>
    /// Links a human player to its position, movement and pickup entries, and to the controller
    /// index whose input it reads.
    /// </summary>
    struct HumanControllerData
    {
        internal HumanControllerData(byte playerId, int positionId, int movementId, int pickUpId, PlayerIndex playerIndex)
        {
            this.PlayerId = playerId;
            this.PositionId = positionId;
            this.MovementId = movementId;
            this.PickUpId = pickUpId;
            this.PlayerIndex = playerIndex;
        }

        internal readonly int PositionId;
        internal readonly int MovementId;
        internal readonly int PickUpId;

        internal readonly byte PlayerId;
        internal readonly PlayerIndex PlayerIndex;
    }


    /// <summary>
    /// Component used for Human players.
    /// </summary>
    sealed class HumanControllerComponent
        : Component<HumanControllerData>
    {
        readonly Input input;
        readonly MovementComponent movement;
        readonly PickUpsComponent pickUps;
        readonly ChompyChompChompSettings settings;
        readonly Position2DComponent position;


        /// <summary>
        /// Default constructor.
        /// </summary>
        internal HumanControllerComponent(ChompyChompChompSettings settings, Input input, Position2DComponent position, 
                                          MovementComponent movement, PickUpsComponent pickUps)
        {
            this.settings = settings;
            this.input = input;
            this.position = position;
            this.movement = movement;
            this.pickUps = pickUps;
        }

        /// <summary>
        /// Add a HumanController component for a player entity.
        /// </summary>
        /// <returns>The id of the new HumanController component.</returns>
        internal int Add(int playerId, int positionId, int movementId, int pickUpId, PlayerIndex playerIndex)
        {
            // playerId is stored as a byte, so values above 255 wrap around.
            return this.AddComponentData(new HumanControllerData((byte)playerId, positionId, movementId, pickUpId, playerIndex));
        }

        /// <summary>
        /// Reset
        /// </summary>
        internal void NoInput()
        {
            // Only input acceleration is cleared; other movement state is left as it is.
            var number = this.NumberOfItems;

            for (var i = 0; i < number; i++)
            {
                this.movement.SetInputAcceleration(this.Data[i].MovementId, Vector2.Zero);
            }
        }

        /// <summary>
        /// Update all HumanController component objects.
        /// </summary>
        public void Update(float elapsedTime)
        {
            var data = this.Data;
            var number = this.NumberOfItems;

            for (var i = 0; i < number; i++)
            {
                // The Y axis is negated, so a positive AxisY reading gives negative Y
                // acceleration, toward smaller screen Y.
                this.movement.SetInputAcceleration(data[i].MovementId, 
                                                   new Vector2(this.input.AxisX(data[i].PlayerIndex), -this.input.AxisY(data[i].PlayerIndex)));

                // Only a StoredPickUp of zero or more lets the button act.
                if (this.pickUps[data[i].PickUpId].StoredPickUp >= 0)
                {
                    // Only a new press counts, so holding A triggers once.
                    if (this.input.IsNewButtonPressed(data[i].PlayerIndex, Buttons.A))
                    {
                        // In a session the pickup is not activated locally; the host is asked to
                        // do it.
                        if (this.settings.NetworkManager.InSession)
                        {
                            // Send and wait for notification to trigger
                            this.settings.NetworkManager.PacketWriter.Write((byte)1);
                            // The message is a type byte of 1, then the pickup id as a byte, then
                            // the position packed as a HalfVector2. Half precision loses detail,
                            // for example steps of 0.5 between 512 and 1024.
                            this.settings.NetworkManager.PacketWriter.Write((byte)data[i].PickUpId);
                            this.settings.NetworkManager.PacketWriter.Write(new HalfVector2(this.position[data[i].PositionId].CurrentPosition).PackedValue);
                            // Sent reliably, so the request is not dropped.
                            this.settings.NetworkManager.SendToHost(SendDataOptions.Reliable);
                        }
                        else
                        {
                            this.pickUps.ActivateStoredPickUp(data[i].PickUpId);
                        }
                    }
                }
            }
        }
    }
}
