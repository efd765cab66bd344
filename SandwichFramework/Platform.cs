/*
 * Offers platform services such as guide visibility, trial mode, message boxes, messaging,
 * friends, marketplace and sign-in, each implemented as a no-op. Both properties report false, the
 * message-box begin and end methods return null, and the Show methods return without doing
 * anything, so callers get no dialog and no chosen button.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;
using LorlaZa.SandwichFramework.Input;

namespace LorlaZa.SandwichFramework
{
    internal sealed class Platform
    {
        internal bool MenuVisible
        {
            get
            {
                return false;
            }
        }

        internal bool TrialMode
        {
            get
            {
                return false;
            }
        }

        internal IAsyncResult BeginShowMessageBox(InputDevice controllingPlayer, string title, string text,
            IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            return null;
        }

        internal IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons,
            int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            return null;
        }

        /// <summary>
        /// Returns null for any result passed in, so no button index is ever reported.
        /// </summary>
        internal int? EndShowMessageBox(IAsyncResult result)
        {
            return null;
        }

        internal void ShowComposeMessage(InputDevice controllingPlayer, string text,
            IEnumerable<Gamer> recipients)
        {

        }

        internal void ShowFriends(InputDevice controllingPlayer)
        {

        }

        internal void ShowMarketplace(InputDevice controllingPlayer)
        {

        }

        internal void ShowSignIn(int paneCount, bool onlineOnly)
        {

        }
    }
}
