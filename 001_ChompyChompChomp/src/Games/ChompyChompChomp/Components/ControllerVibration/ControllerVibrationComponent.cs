/*
 * Rumbles controllers on game events, keeping two vibration effects per controller slot, indexed
 * by PlayerIndex: one for a nearby enemy and one for being eaten. Add maps a component id to a
 * PlayerIndex; EnemyNear and GotEaten look it up and start the matching effect only while rumble
 * is enabled and the component is not paused. Update must be called each frame to advance all
 * eight effects. Pause halts them and blocks new starts until Resume.
 */
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichComponents;

namespace LorlaZa.ChompyChompChomp.Components.ControllerVibration
{
    internal sealed class ControllerVibrationComponent : Component<ControllerVibrationData>
    {
        private readonly ControllerVibration[] dieVibrations;
        private readonly ControllerVibration[] enemyNearVibrations;
        private readonly ChompyChompChompSettings settings;
        private bool running;

        internal ControllerVibrationComponent(ChompyChompChompSettings settings)
        {
            this.settings = settings;

            // Four slots, one for each PlayerIndex value from One to Four, filled by
            // CreateControllerVibration.
            enemyNearVibrations = new ControllerVibration[4];
            dieVibrations = new ControllerVibration[4];

            CreateControllerVibration(PlayerIndex.One);
            CreateControllerVibration(PlayerIndex.Two);
            CreateControllerVibration(PlayerIndex.Three);
            CreateControllerVibration(PlayerIndex.Four);
        }

        public override void Initialise()
        {
            base.Initialise();

            running = true;

            // Every effect is reset and starting is re-enabled, so a new game begins without
            // leftover rumble.
            for (int i = 0; i < 4; ++i)
            {
                enemyNearVibrations[i].Reset();
                dieVibrations[i].Reset();
            }
        }

        public void Pause()
        {
            running = false;

            for (int i = 0; i < 4; ++i)
            {
                enemyNearVibrations[i].HaltVibration();
                dieVibrations[i].HaltVibration();
            }
        }

        public void Resume()
        {
            running = true;

            for (int i = 0; i < 4; ++i)
            {
                enemyNearVibrations[i].ResumeVibration();
                dieVibrations[i].ResumeVibration();
            }
        }

        internal int Add(PlayerIndex playerIndex)
        {
            return AddComponentData(new ControllerVibrationData(playerIndex));
        }

        internal void EnemyNear(int id)
        {
            if (settings.RumbleSetting && running)
            {
                // Ids added with the same PlayerIndex drive the same effect object.
                enemyNearVibrations[(int)Data[id].PlayerIndex].StartVibration();
            }
        }

        internal void GotEaten(int id)
        {
            if (settings.RumbleSetting && running)
            {
                dieVibrations[(int)Data[id].PlayerIndex].StartVibration();
            }
        }

        internal void Update(float elapsedTime)
        {
            // Runs whether or not the component is paused.
            for (int i = 0; i < 4; ++i)
            {
                enemyNearVibrations[i].Update(elapsedTime);
                dieVibrations[i].Update(elapsedTime);
            }
        }

        private void CreateControllerVibration(PlayerIndex playerIndex)
        {
            enemyNearVibrations[(int)playerIndex] = new ControllerVibration(playerIndex, 0.2f, 0.8f, 0.25f);
            dieVibrations[(int)playerIndex] = new ControllerVibration(playerIndex, 0.8f, 0.2f, 0.5f);
        }
    }
}
