/*
 * Holds one player's spawn settings and state: colour, input device, lives, and the arrays of
 * types and targets.
 */
namespace LorlaZa.ChompyChompChomp.Components.Server.ChompySpawning {
    using Framework;

    using SandwichFramework.Input;

    internal struct ChompySpawningData {
        internal EntityId EntityId;
        internal int InitialTargetIndex;
        internal InputDevice InputDevice;
        internal int LivesLeft;
        internal bool NeedsSpawn;
        internal int PlayerColour;
        internal int[] Targets;
        internal int[] Types;

        /// <summary>
        /// Starts with InitialTargetIndex 0 and NeedsSpawn false. The arrays are stored as passed,
        /// so the struct and the caller share them.
        /// </summary>
        internal ChompySpawningData(EntityId entityId, int playerColour, int[] types, int[] targets, InputDevice inputDevice, int livesLeft) {
            this.EntityId = entityId;
            this.PlayerColour = playerColour;
            this.Types = types;
            this.Targets = targets;
            this.InitialTargetIndex = 0;
            this.InputDevice = inputDevice;
            this.NeedsSpawn = false;
            this.LivesLeft = livesLeft;
        }
    }
}
