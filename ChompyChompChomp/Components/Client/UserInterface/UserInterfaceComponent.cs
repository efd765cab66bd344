/*
 * Keeps an ordered list of interface widgets and draws them in the order they were added, each
 * with the same sprite batch passed to Draw.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace LorlaZa.ChompyChompChomp.Components.Client.UserInterface
{
    internal sealed class UserInterfaceComponent
    {
        private readonly List<UserInterfaceWidget> data;

        internal UserInterfaceComponent()
        {
            data = new List<UserInterfaceWidget>(128);
        }

        /// <summary>
        /// Returns the same widget it was given, so a caller can add a widget and keep a typed
        /// reference to it in one statement.
        /// </summary>
        internal T Add<T>(T widget) where T : UserInterfaceWidget
        {
            data.Add(widget);
            return widget;
        }

        internal void Draw(SpriteBatch spriteBatch)
        {
            foreach (UserInterfaceWidget datum in data)
            {
                datum.Draw(spriteBatch);
            }
        }

        internal void Remove<T>(T item) where T : UserInterfaceWidget
        {
            data.Remove(item);
        }
    }
}
