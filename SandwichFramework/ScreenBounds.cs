/*
 * Holds a fixed screen size with its centre point and an integer rectangle. The rectangle
 * truncates fractions, so a width of 1280.7 gives 1280.
 */
using Microsoft.Xna.Framework;

namespace LorlaZa.SandwichFramework
{
    internal sealed class ScreenBounds
    {
        internal readonly Vector2 Centre;
        internal readonly float Height;
        internal readonly Rectangle ScreenRectangle;
        internal readonly float Width;

        internal ScreenBounds(float width, float height)
        {
            Width = width;
            Height = height;
            Centre = new Vector2(width / 2, height / 2);
            ScreenRectangle = new Rectangle(0, 0, (int)width, (int)height);
        }
    }
}
