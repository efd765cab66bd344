// Stand-in for XNA 4.0 Microsoft.Xna.Framework.GamerServices, which MonoGame DesktopGL lacks. Xbox LIVE sign-in is
// not rebuilt: nobody is ever signed in (Gamer.SignedInGamers[i] is null), no SignedInGamer can be made, and the
// SignedIn and SignedOut events never fire. Only the members the game's code uses are here.

namespace Microsoft.Xna.Framework.GamerServices
{
    using System;

    internal abstract class Gamer
    {
        private static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        internal static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        internal string Gamertag { get; }
    }

    internal sealed class SignedInGamer : Gamer
    {
        private SignedInGamer()
        {
        }

        /// <summary>Never raised: nobody signs in. Handlers are not kept.</summary>
        internal static event EventHandler<SignedInEventArgs> SignedIn
        {
            add { }
            remove { }
        }

        /// <summary>Never raised: nobody is signed in. Handlers are not kept.</summary>
        internal static event EventHandler<SignedOutEventArgs> SignedOut
        {
            add { }
            remove { }
        }

        internal bool IsGuest { get; }

        internal bool IsSignedInToLive { get; }

        internal PlayerIndex PlayerIndex { get; }

        internal GamerPrivileges Privileges { get; }
    }

    internal sealed class SignedInGamerCollection
    {
        /// <summary>The gamer signed in on a controller: always null.</summary>
        internal SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }
    }

    internal sealed class GamerPrivileges
    {
        private GamerPrivileges()
        {
        }

        internal bool AllowOnlineSessions { get; }

        internal bool AllowPurchaseContent { get; }
    }

    internal sealed class SignedInEventArgs : EventArgs
    {
        internal SignedInGamer Gamer { get; }
    }

    internal sealed class SignedOutEventArgs : EventArgs
    {
        internal SignedInGamer Gamer { get; }
    }

    internal sealed class GamerPrivilegeException : Exception
    {
        internal GamerPrivilegeException(string message) : base(message)
        {
        }
    }

    internal enum MessageBoxIcon
    {
        Warning
    }
}
