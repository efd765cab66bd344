/*
 * Shows a centred 3, 2, 1, Chomp! countdown with a sound for each step, then fires the resume
 * transition. Initialise hides all four labels and primes the timer. Update adds elapsed time only
 * while the platform menu is hidden, and each full second it uses shows the next label, hides the
 * previous one and plays the matching sound. Once Chomp! has been shown for a further second, the
 * resume transition runs.
 */
#region Using Directives

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Resources;

#endregion

namespace LorlaZa.ChompyChompChomp.Screens
{
    #region Using Directives

    

    #endregion

    internal sealed class CountdownScreen : Screen
    {
        #region Constants

        /// <summary>
        /// Seconds between steps; Update subtracts it rather than zeroing, so leftover time carries
        /// into the next step.
        /// </summary>
        private const float TimeOfNextCount = 1.0f;

        #endregion

        #region Fields

        private readonly int[] countString;

        private readonly ScreenTransition resume;

        private readonly ChompyChompChompSettings settings;

        private readonly SoundComponent sound;

        private readonly int[] sounds;

        private readonly TextComponent text;

        private int countIndex;

        private float timeSinceLastCount = 0.0f;

        #endregion

        #region Constructors

        internal CountdownScreen(ResourcePool resourcePool, ChompyChompChompSettings settings,
                                 ScreenTransition resume)
        {
            this.settings = settings;
            this.resume = resume;

            this.sound = new SoundComponent(this.settings.SoundVolume, resourcePool);
            this.text = new TextComponent(resourcePool);

            // Indexed in step with countString: three tick sounds for the numbers, then a chomp
            // sound for the last label.
            this.sounds = new[]
                              {
                                  this.sound.Add("Audio/ChangeTarget"), this.sound.Add("Audio/ChangeTarget"),
                                  this.sound.Add("Audio/ChangeTarget"), this.sound.Add("Audio/ChompSoundEffect")
                              };

            this.countString = new[]
                                   {
                                       this.text.Add("Fonts/WhiteUnderlay", "3", resourcePool.ScreenBounds.Centre,
                                                     new Vector2(1.5f, 1.5f)),
                                       this.text.Add("Fonts/WhiteUnderlay", "2", resourcePool.ScreenBounds.Centre,
                                                     new Vector2(1.5f, 1.5f)),
                                       this.text.Add("Fonts/WhiteUnderlay", "1", resourcePool.ScreenBounds.Centre,
                                                     new Vector2(1.5f, 1.5f)),
                                       this.text.Add("Fonts/WhiteUnderlay", "Chomp!", resourcePool.ScreenBounds.Centre,
                                                     new Vector2(1.5f, 1.5f))
                                   };
        }

        #endregion

        #region Methods

        protected override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();
            this.text.Draw(spriteBatch);
            spriteBatch.End();
        }

        protected override void Initialise()
        {
            // Starting at 0.75 makes the first label appear once just over 0.25 seconds have
            // passed, not a full second.
            this.timeSinceLastCount = 0.75f;
            this.countIndex = 0;
            foreach (Int32 id in this.countString)
            {
                this.text.SetVisible(id, false);
            }
        }

        protected override void Update(Single elapsedTime)
        {
            if (!SandwichGame.Platform.MenuVisible)
            {
                this.timeSinceLastCount += elapsedTime;
                // A loop instead of a single check lets one long frame advance several steps: 0.75
                // plus an elapsed 1.5 gives 2.25, which shows 3 and then 2 and leaves 0.25.
                while (this.timeSinceLastCount > CountdownScreen.TimeOfNextCount)
                {
                    this.timeSinceLastCount -= CountdownScreen.TimeOfNextCount;
                    // An index equal to the label count means Chomp! has already been shown for a
                    // full step.
                    if (this.countIndex == this.countString.Length)
                    {
                        this.resume.Transition();
                    }
                    else
                    {
                        // The first step has no earlier label to hide.
                        if (this.countIndex > 0)
                        {
                            this.text.SetVisible(this.countString[this.countIndex - 1], false);
                        }

                        this.text.SetVisible(this.countString[this.countIndex], true);
                        this.sound.Play(this.sounds[this.countIndex]);

                        // Incremented only after the label and sound for this index are used, so
                        // the index always points at the next label to show.
                        this.countIndex++;
                    }
                }
            }
        }

        #endregion
    }
}
