/*
 * Turns each registered human player's input into movement and pickup actions. Entries are created
 * through Add, each holding a player id, an input device and indexes into the position, movement
 * and pickup components supplied at construction. Every Update passes each device's stick axes to
 * the movement component as input acceleration. When A is pressed while a pickup is stored, the
 * pickup is either reported to the network host or activated locally. NoInput sets every entry's
 * input acceleration to zero.
 */
using LorlaZa.ChompyChompChomp.OldComponents.Movement;
using LorlaZa.ChompyChompChomp.OldComponents.PickUps;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichComponents;
using LorlaZa.SandwichComponents.Position2D;
using LorlaZa.SandwichFramework.Input;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;

namespace LorlaZa.ChompyChompChomp.OldComponents.HumanController
{
    internal sealed class HumanControllerComponent : Component<HumanControllerData>
    {
        private readonly MovementComponent movement;
        private readonly PickUpsComponent pickUps;
        private readonly Position2DComponent position;
        private readonly ChompyChompChompSettings settings;

        internal HumanControllerComponent(ChompyChompChompSettings settings, Position2DComponent position, MovementComponent movement, PickUpsComponent pickUps)
        {
            this.settings = settings;
            this.position = position;
            this.movement = movement;
            this.pickUps = pickUps;
        }

        internal void Update(float elapsedTime)
        {
            var myData = Data;
            int numberOfItems = NumberOfItems;

            for (var i = 0; i < numberOfItems; i++)
            {
                // The vertical axis is negated before it becomes acceleration, so the sign of
                // AxisY is reversed.
                movement.SetInputAcceleration(myData[i].MovementId,
                                              new Vector2(myData[i].InputDevice.AxisX, -myData[i].InputDevice.AxisY));

                // A negative StoredPickUp means nothing is held, so the button is ignored until a
                // pickup index of zero or more is stored.
                if (pickUps[myData[i].PickUpId].StoredPickUp >= 0 && myData[i].InputDevice.ButtonPressed(Buttons.A))
                {
                    if (settings.NetworkManager.InSession)
                    {
                        // send a pickup event to the host with the pickup data
                        settings.NetworkManager.PacketWriter.Write((byte)PacketDataFlag.PickUp);
                        // The pickup id is cast to a byte, so only its low 8 bits are sent.
                        settings.NetworkManager.PacketWriter.Write((byte)myData[i].PickUpId);
                        // HalfVector2 packs both position coordinates at half precision into one
                        // 32-bit value.
                        settings.NetworkManager.PacketWriter.Write(new HalfVector2(position[myData[i].PositionId].CurrentPosition).PackedValue);

                        settings.NetworkManager.SendToHost(SendDataOptions.Reliable);
                    }
                    else
                    {
                        // With no session running, the pickup takes effect at once on this
                        // machine.
                        pickUps.ActivateStoredPickUp(myData[i].PickUpId);
                    }
                }
            }
        }

        internal int Add(int playerId, int positionId, int movementId, int pickUpId, InputDevice inputDevice)
        {
            // The player id is stored as a byte, and the call returns whatever AddComponentData
            // returns for the new entry.
            return AddComponentData(new HumanControllerData((byte)playerId, positionId, movementId, pickUpId, inputDevice));
        }

        internal void NoInput()
        {
            var numberOfItems = NumberOfItems;

            for (var i = 0; i < numberOfItems; i++)
            {
                movement.SetInputAcceleration(Data[i].MovementId, Vector2.Zero);
            }
        }
    }
}
