/*
 * Fixed screen size together with its centre and an integer rectangle derived from it.
 */
using System;
using Microsoft.Xna.Framework;

namespace LorlaZa.SandwichFramework
{
    public sealed class ScreenBounds
    {
        public readonly Vector2 Centre;
        public readonly Single Height;
        public readonly Rectangle ScreenRectangle;
        public readonly Single Width;

        internal ScreenBounds(Single width, Single height)
        {
            this.Width = width;
            this.Height = height;
            this.Centre = new Vector2(width/2, height/2);
            // Casting truncates, so a width of 1279.6 gives 1279.
            this.ScreenRectangle = new Rectangle(0, 0, (Int32) width, (Int32) height);
        }
    }
}
