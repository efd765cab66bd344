/*
 * Drives rumble on up to four controllers. Each controller slot owns one effect for an enemy
 * coming near and one for being eaten; both are built in the constructor and indexed by
 * PlayerIndex. Per-player data only records which controller a player uses, so EnemyNear and
 * GotEaten look the player up and start that controller's effect. Pause and Resume halt and
 * restart every effect and gate new ones through the running flag, while Update advances all eight
 * effects each frame.
 */
namespace LorlaZa.ChompyChompChomp.OldComponents.ControllerVibration
{
    using Microsoft.Xna.Framework;
    using Settings;
    using LorlaZa.SandwichComponents;

    internal sealed class ControllerVibrationComponent : Component<ControllerVibrationData>
    {
        #region Fields

        private readonly ControllerVibration[] dieVibrations;
        private readonly ControllerVibration[] enemyNearVibrations;
        private readonly ChompyChompChompSettings settings;
        /// <summary>
        /// False between Pause and Resume; while false, EnemyNear and GotEaten start nothing.
        /// </summary>
        private bool running;

        #endregion

        #region Constructors and Destructors

        internal ControllerVibrationComponent(ChompyChompChompSettings settings)
        {
            this.settings = settings;
            this.enemyNearVibrations = new ControllerVibration[4];
            this.dieVibrations = new ControllerVibration[4];

            this.CreateControllerVibration(PlayerIndex.One);
            this.CreateControllerVibration(PlayerIndex.Two);
            this.CreateControllerVibration(PlayerIndex.Three);
            this.CreateControllerVibration(PlayerIndex.Four);
        }

        #endregion

        #region Public Methods

        internal override void Initialise()
        {
            base.Initialise();

            // The flag is set so rumble can start as soon as the component is initialised, and
            // every existing effect is reset rather than recreated.
            this.running = true;
            for (int i = 0; i < 4; i++)
            {
                this.enemyNearVibrations[i].Reset();
                this.dieVibrations[i].Reset();
            }
        }

        internal void Pause()
        {
            this.running = false;

            for (int i = 0; i < 4; i++)
            {
                this.enemyNearVibrations[i].HaltVibration();
                this.dieVibrations[i].HaltVibration();
            }            
        }

        internal void Resume()
        {
            this.running = true;

            for (int i = 0; i < 4; i++)
            {
                this.enemyNearVibrations[i].ResumeVibration();
                this.dieVibrations[i].ResumeVibration();
            }
        }

        internal int Add(PlayerIndex playerIndex)
        {
            return this.AddComponentData(new ControllerVibrationData(playerIndex));
        }

        /// <summary>
        /// id is the per-player data index returned by Add, not a controller number; the stored
        /// PlayerIndex (One is 0, Four is 3) picks the array slot.
        /// </summary>
        internal void EnemyNear(int id)
        {
            if (this.settings.RumbleSetting && this.running)
            {
                this.enemyNearVibrations[(int)this.Data[id].PlayerIndex].StartVibration();
            }
        }

        internal void GotEaten(int id)
        {
            if (this.settings.RumbleSetting && this.running)
            {
                this.dieVibrations[(int)this.Data[id].PlayerIndex].StartVibration();
            }
        }

        internal void Update(float elapsedTime)
        {
            // Advances all eight effects whether or not the component is running.
            for (int i = 0; i < 4; i++)
            {
                this.enemyNearVibrations[i].Update(elapsedTime);
                this.dieVibrations[i].Update(elapsedTime);
            }
        }

        #endregion

        #region Helper Methods

        private void CreateControllerVibration(PlayerIndex playerIndex)
        {
            // The two effects get different constructor values, and the array slot equals the
            // numeric value of playerIndex.
            this.enemyNearVibrations[(int)playerIndex] = new ControllerVibration(playerIndex, 0.2F, 0.8F, 0.25F);
            this.dieVibrations[(int)playerIndex] = new ControllerVibration(playerIndex, 0.8F, 0.2F, 0.5F);
        }

        #endregion
    }
}
