/*
 * Contract for a pick-up kind whose methods act on a shared PickUpsData array indexed by player.
 * Several also take a count of entries and a pick-up index. The PickUpFlags values are named after
 * the same optional hooks: ModifyAcceleration, ModifyDirection, ModifyMovement and Update.
 */
namespace LorlaZa.ChompyChompChomp.OldComponents.PickUps {
    using Microsoft.Xna.Framework;

    internal interface PickUp {
        string DisplayTexture { get; }

        bool IsPoison { get; }

        PickUpFlags PickUpFlags { get; }

        /// <summary>
        /// Besides the player and pick-up indices, Activate takes a position, a random number, a
        /// short entity id and a uint of activation data. ActivationData returns a value of that
        /// same type.
        /// </summary>
        void Activate(PickUpsData[] data, int totalPickUpsData, int playerId,
            int pickUpId, Vector2 currentPosition, float randomNumber,
            uint activationData, short entityId);

        uint ActivationData(PickUpsData[] data, int playerId);

        void Add(PickUpsData[] data, int playerId);

        void Deactivate(PickUpsData[] data, int playerId);

        void Initialise();

        void ModifyAcceleration(PickUpsData[] data, int totalPickUpsData,
            int playerId, int pickUpId);

        void ModifyDirection(PickUpsData[] data, int totalPickUpsData,
            int playerId, int pickUpId);

        void ModifyMovement(PickUpsData[] data, int totalPickUpsData,
            int playerId, int pickUpId);

        void PickedUp(PickUpsData[] data, int totalPickUpsData, int playerId,
            int pickUpId);

        /// <summary>
        /// Unlike the other hooks, Update takes no player id; it takes elapsed time and a
        /// game-finished flag.
        /// </summary>
        void Update(PickUpsData[] data, int totalPickUpsData,
            int pickUpId, float elapsedTime, bool gameFinished);
    }
}
