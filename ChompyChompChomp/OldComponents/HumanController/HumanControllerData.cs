using LorlaZa.ChompyChompChomp.Components.Server.Movement;
using LorlaZa.ChompyChompChomp.Components.Server.Position;
using LorlaZa.SandwichFramework.Input;

namespace LorlaZa.ChompyChompChomp.OldComponents.HumanController
{
    /// <summary>
    /// The data for which human is controlling which snail
    /// </summary>
    internal struct HumanControllerData
    {
        /// <summary>
        /// The movement id
        /// </summary>
        internal readonly int MovementId;

        /// <summary>
        /// The pick up id
        /// </summary>
        internal readonly int PickUpId;

        /// <summary>
        /// The player id
        /// </summary>
        internal readonly byte PlayerId;

        /// <summary>
        /// Input Device will either be a Keyboard Object or a Gamepad Object
        /// </summary>
        internal readonly InputDevice InputDevice;

        /// <summary>
        /// The position id
        /// </summary>
        internal readonly int PositionId;

        /// <summary>
        /// Initialises a new instance of the HumanControllerData struct.
        /// </summary>
        /// <param name="playerId">The player id</param>
        /// <param name="positionId">The position id</param>
        /// <param name="movementId">The movement id</param>
        /// <param name="pickUpId">The pickup id</param>
        /// <param name="inputDevice">The input device</param>
        internal HumanControllerData(byte playerId, int positionId, int movementId, int pickUpId, InputDevice inputDevice)
        {
            // Every field is readonly, so changing any value means building a new struct.
            this.PlayerId = playerId;
            // These ids are stored as given. Nothing here checks that they refer to existing
            // position, movement or pick up data.
            this.PositionId = positionId;
            this.MovementId = movementId;
            this.PickUpId = pickUpId;
            // Only the reference is fixed. The input device object itself can still change state.
            this.InputDevice = inputDevice;
        }
    }
}
