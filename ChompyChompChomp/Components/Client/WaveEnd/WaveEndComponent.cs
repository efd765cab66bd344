/*
 * Shows fading wave-end banners from the shared wave controller state. When the wave-end flag
 * first turns on, it shows "Time Bonus" and "+N Secs" for two seconds, then may show "Bonus Round"
 * for two more. Update reads WaveControllerData from the world entity every frame and acts only on
 * the frame where WaveEndTriggered turns on, tracked by `triggered`. All three texts share one
 * fade timer. The constructor creates the texts hidden and registers them with the
 * UserInterfaceComponent, so Update only changes their visibility, alpha and text.
 */
using LorlaZa.ChompyChompChomp.Framework;
using LorlaZa.ChompyChompChomp.Components.Client.UserInterface;
using LorlaZa.ChompyChompChomp.Components.Client.UserInterface.UserInterfaceWidgets;
using LorlaZa.ChompyChompChomp.Components.Server.WaveController;
using Microsoft.Xna.Framework;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.ChompyChompChomp.Components.Client.WaveEnd
{
    internal sealed class WaveEndComponent
    {
        /// <summary>
        /// Total seconds per banner: 0.5 s fade in, 1 s at full alpha, then 0.5 s fade out (see the
        /// alpha steps in Update).
        /// </summary>
        private const float TimeToShow = 2.0f;
        private readonly Text bonusRound;
        private readonly Text timeAdded;
        private readonly Text waveComplete;
        private readonly World world;
        private float timeRemaining;
        private bool triggered;
        private bool showBonus;
        /// <summary>
        /// Holds the BonusRound value from the previous wave end; when it was true, the next wave
        /// end shows no time-bonus banner.
        /// </summary>
        private bool lastWaveBonus;

        internal WaveEndComponent(World world, ResourcePool resourcePool)
        {
            this.world = world;
            bonusRound = world.Client.Get<UserInterfaceComponent>().Add(new Text(resourcePool.Get<SpriteFontData>("Fonts/WhiteUnderlay").SpriteFont, "Bonus Round", new Vector2(resourcePool.ScreenBounds.Width * 0.5f, resourcePool.ScreenBounds.Height * 0.4f)) { Visible = false, Scale = new Vector2(1.8f) });
            waveComplete = world.Client.Get<UserInterfaceComponent>().Add(new Text(resourcePool.Get<SpriteFontData>("Fonts/WhiteUnderlay").SpriteFont, "Time Bonus", new Vector2(resourcePool.ScreenBounds.Width * 0.5f, resourcePool.ScreenBounds.Height * 0.4f)) { Visible = false, Scale = new Vector2(1.8f) });
            // Starts as eight spaces; Update replaces the text with "+", the bonus and " Secs"
            // before it is shown.
            timeAdded = world.Client.Get<UserInterfaceComponent>().Add(new Text(resourcePool.Get<SpriteFontData>("Fonts/WhiteUnderlay").SpriteFont, new string(' ', 8), new Vector2(resourcePool.ScreenBounds.Width * 0.5f, resourcePool.ScreenBounds.Height * 0.55f )) { Visible = false, Scale = new Vector2(1.5f) });
        }

        internal void Update(float elapsedTime)
        {
            var waveData = world.GameData.Get<WaveControllerData>(world.GameData.WorldEntityId);

            if (waveData.Data.WaveEndTriggered)
            {
                // Runs only once per wave end; `triggered` stays true until WaveEndTriggered
                // clears.
                if (!triggered)
                {
                    // A bonus round reads the time bonus of the wave at NextRound, otherwise the
                    // current wave's; the int cast truncates, e.g. 7.9 becomes 7.
                    var timeBonus = (int) (waveData.Data.BonusRound ? waveData.Data.WaveData[waveData.Data.NextRound].TimeBonus : waveData.Data.CurrentWaveData.TimeBonus);
                    if (!lastWaveBonus && (timeBonus > 0))
                    {
                        // elapsedTime is added because the same frame subtracts it again below, so
                        // the fade begins at exactly 2.0.
                        timeRemaining = TimeToShow + elapsedTime;
                        timeAdded.Visible = true;
                        waveComplete.Visible = true;
                        timeAdded.SetText("+");
                        timeAdded.Append(timeBonus);
                        timeAdded.Append(" Secs");
                    }

                    triggered = true;
                    lastWaveBonus = waveData.Data.BonusRound;
                    showBonus = waveData.Data.BonusRound;
                }
            }
            else
            {
                // Clearing both lets the next wave end trigger again and drops any bonus banner
                // still waiting to be shown.
                triggered = false;
                showBonus = false;
            }

            if (timeRemaining > 0.0f)
            {
                timeRemaining -= elapsedTime;

                float alpha;

                // Example: at 1.75 s left alpha = 1 - (0.25 * 2) = 0.5; at 0.25 s left alpha =
                // 0.5; between 0.5 and 1.5 it stays 1.
                if (timeRemaining > 1.5f)
                {
                    alpha = 1.0f - ((timeRemaining - 1.5f) * 2.0f);
                }
                else if (timeRemaining < 0.5f)
                {
                    alpha = timeRemaining * 2.0f;
                }
                else
                {
                    alpha = 1.0f;
                }

                // All three texts get the same alpha, visible or not, since they share one timer.
                bonusRound.Alpha = alpha;
                waveComplete.Alpha = alpha;
                timeAdded.Alpha = alpha;

                if (timeRemaining <= 0.0f)
                {
                    bonusRound.Visible = false;
                    waveComplete.Visible = false;
                    timeAdded.Visible = false;

                    // Chains the bonus banner onto the same timer once the time-bonus banner ends,
                    // or right away if no time bonus was shown.
                    if (showBonus)
                    {
                        showBonus = false;
                        bonusRound.Visible = true;
                        bonusRound.Alpha = 0.0f;
                        // No elapsedTime is added here because this frame's subtraction has
                        // already happened.
                        timeRemaining = TimeToShow;
                    }
                }
            }
        }
    }
}
