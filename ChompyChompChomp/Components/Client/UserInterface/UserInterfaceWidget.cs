using Microsoft.Xna.Framework.Graphics;

namespace LorlaZa.ChompyChompChomp.Components.Client.UserInterface
{
    /// <summary>
    /// Base class for user interface widgets.
    /// This is the interface component's container, through this interface to clients can draw various UI elements.
    /// </summary>
    internal abstract class UserInterfaceWidget
    {
        /// <summary>
        /// Protected, so only derived widgets can call it. The class is abstract, so it is never
        /// constructed directly.
        /// </summary>
        protected UserInterfaceWidget()
        {
        }

        /// <summary>
        /// Draws the widget.
        /// This will be called when UI components are drawing, and so should contain appropriate calls to
        /// SpriteBatch.Begin() and SpriteBatch.End(). These are for example, so we can have a spritefont drawn here 
        /// alongside graphics drawn through the Graphics2DComponent
        /// </summary>
        /// <param name="spriteBatch">The sprite batch to draw with.</param>
        internal abstract void Draw(SpriteBatch spriteBatch);
    }
}
