/*
 * Drives a full-screen red overlay that is built once from the background texture and stays hidden
 * until Activate is called. While it is shown, Update pulses its alpha.
 */
using LorlaZa.ChompyChompChomp.Components.Client.Graphics;
using LorlaZa.ChompyChompChomp.Framework;
using LorlaZa.SandwichFramework.Resources;
using System;
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Client.ScreenFlash
{
    internal sealed class ScreenFlashComponent
    {
        private readonly GraphicsData graphics;
        private bool active;
        private float timer;

        internal ScreenFlashComponent(World world, ResourcePool resourcePool)
        {
            graphics = world.Client.Get<GraphicsComponent>().Add(resourcePool.Get<TextureData>("Textures/Background").Texture, resourcePool.ScreenBounds.Centre, 0f);
            graphics.Active = false;
            graphics.Colour = new Color(1f, 0f, 0f);
        }

        /// <summary>
        /// Calling this again while the overlay is active does nothing, so the pulse keeps running.
        /// Only a fresh activation resets the timer.
        /// </summary>
        internal void Activate()
        {
            if (!active)
            {
                active = true;
                timer = 0f;
                graphics.Active = true;
            }
        }

        internal void Deactivate()
        {
            if (active)
            {
                active = false;
                graphics.Active = false;
            }
        }

        internal void Update(float elapsedTime)
        {
            timer += elapsedTime;
            // Alpha is 0.2 - 0.05·cos(2π·timer), a one-second cycle between 0.15 and 0.25. It is
            // 0.15 at timer 0 and 0.25 at 0.5 s. Update advances the timer even while the overlay
            // is inactive.
            graphics.Alpha = ((-(float)Math.Cos(timer * Math.PI * 2d)) * 0.05f) + 0.2f;
        }
    }
}
