// Stand-in for XNA 4.0 Microsoft.Xna.Framework.Net, which MonoGame DesktopGL lacks. Xbox LIVE matchmaking is not
// rebuilt: creating, finding and joining a session fail as they do without LIVE (the End* calls and JoinInvited throw
// NetworkException, which NetworkManager catches), and InviteAccepted never fires. So no NetworkSession, NetworkGamer,
// NetworkMachine or AvailableNetworkSession is ever made; their members are here because the game's code names them,
// and they behave as in a session with nobody else in it. PacketReader and PacketWriter (Packets.cs) work for real.

namespace Microsoft.Xna.Framework.Net
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Microsoft.Xna.Framework.GamerServices;
    using LorlaZa.Stubs;

    internal enum NetworkSessionType
    {
        PlayerMatch
    }

    internal enum NetworkSessionState
    {
        Lobby,
        Playing,
        Ended
    }

    [Flags]
    internal enum SendDataOptions
    {
        Reliable = 1,
        InOrder = 2,
        ReliableInOrder = Reliable | InOrder
    }

    internal sealed class NetworkSession : IDisposable
    {
        private const string NoLive = "Xbox LIVE network sessions are not available in this build.";

        private NetworkSession()
        {
        }

        /// <summary>Never raised: no invitation can arrive. Handlers are not kept.</summary>
        internal static event EventHandler<InviteAcceptedEventArgs> InviteAccepted
        {
            add { }
            remove { }
        }

        /// <summary>Never raised: nobody else is in the session. Handlers are not kept.</summary>
        internal event EventHandler<GamerJoinedEventArgs> GamerJoined
        {
            add { }
            remove { }
        }

        internal GamerCollection<NetworkGamer> AllGamers { get; }

        internal GamerCollection<LocalNetworkGamer> LocalGamers { get; }

        internal GamerCollection<NetworkGamer> RemoteGamers { get; }

        internal NetworkGamer Host { get; }

        internal bool IsHost { get; }

        internal bool IsEveryoneReady { get; }

        internal bool AllowHostMigration { get; set; }

        internal bool AllowJoinInProgress { get; set; }

        internal int MaxGamers { get; set; }

        internal NetworkSessionProperties SessionProperties { get; }

        internal NetworkSessionState SessionState { get; private set; }

        internal static IAsyncResult BeginCreate(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers,
            int maxGamers, int privateGamerSlots, NetworkSessionProperties sessionProperties, AsyncCallback callback,
            object state)
        {
            return CompletedAsyncResult.Complete(null, callback, state);
        }

        internal static NetworkSession EndCreate(IAsyncResult result)
        {
            throw new NetworkException(NoLive);
        }

        internal static IAsyncResult BeginFind(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers,
            NetworkSessionProperties searchProperties, AsyncCallback callback, object state)
        {
            return CompletedAsyncResult.Complete(null, callback, state);
        }

        internal static AvailableNetworkSessionCollection EndFind(IAsyncResult result)
        {
            throw new NetworkException(NoLive);
        }

        internal static IAsyncResult BeginJoin(AvailableNetworkSession availableSession, AsyncCallback callback, object state)
        {
            return CompletedAsyncResult.Complete(null, callback, state);
        }

        internal static NetworkSession EndJoin(IAsyncResult result)
        {
            throw new NetworkException(NoLive);
        }

        internal static NetworkSession JoinInvited(IEnumerable<SignedInGamer> localGamers)
        {
            throw new NetworkException(NoLive);
        }

        internal void AddLocalGamer(SignedInGamer gamer)
        {
            throw new NetworkException(NoLive);
        }

        internal void StartGame()
        {
            this.SessionState = NetworkSessionState.Playing;
        }

        internal void EndGame()
        {
            this.SessionState = NetworkSessionState.Lobby;
        }

        /// <summary>Nothing to pump: no data comes in and nobody joins or leaves.</summary>
        internal void Update()
        {
        }

        public void Dispose()
        {
            this.SessionState = NetworkSessionState.Ended;
        }
    }

    internal sealed class NetworkSessionProperties
    {
        private readonly int?[] values = new int?[8];

        internal int Count
        {
            get { return this.values.Length; }
        }

        internal int? this[int index]
        {
            get { return this.values[index]; }
            set { this.values[index] = value; }
        }
    }

    internal sealed class GamerCollection<T> : ReadOnlyCollection<T> where T : Gamer
    {
        internal GamerCollection(IList<T> gamers) : base(gamers)
        {
        }
    }

    internal class NetworkGamer : Gamer
    {
        protected NetworkGamer()
        {
        }

        internal byte Id { get; }

        internal bool IsLocal { get; }

        internal bool IsHost { get; }

        internal bool IsReady { get; set; }

        internal bool HasLeftSession { get; }

        internal NetworkMachine Machine { get; }

        internal TimeSpan RoundtripTime { get; }
    }

    internal sealed class LocalNetworkGamer : NetworkGamer
    {
        private LocalNetworkGamer()
        {
        }

        internal SignedInGamer SignedInGamer { get; }

        /// <summary>Always false: nobody else is there to send anything.</summary>
        internal bool IsDataAvailable
        {
            get { return false; }
        }

        internal int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            throw new InvalidOperationException("No network data is available.");
        }

        /// <summary>There is nobody to send to: the packet is dropped, and the writer emptied as a send does.</summary>
        internal void SendData(PacketWriter data, SendDataOptions options, NetworkGamer recipient)
        {
            data.BaseStream.SetLength(0);
        }
    }

    internal sealed class NetworkMachine
    {
        private NetworkMachine()
        {
        }

        internal GamerCollection<NetworkGamer> Gamers { get; }

        /// <summary>Nothing to remove: no other machine is ever in a session.</summary>
        internal void RemoveFromSession()
        {
        }
    }

    internal sealed class AvailableNetworkSession
    {
        private AvailableNetworkSession()
        {
        }

        internal int OpenPublicGamerSlots { get; }

        internal QualityOfService QualityOfService { get; }
    }

    internal sealed class QualityOfService
    {
        private QualityOfService()
        {
        }

        internal TimeSpan AverageRoundtripTime { get; }

        internal bool IsAvailable { get; }
    }

    internal sealed class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>, IDisposable
    {
        private AvailableNetworkSessionCollection() : base(new List<AvailableNetworkSession>())
        {
        }

        public void Dispose()
        {
        }
    }

    internal sealed class GamerJoinedEventArgs : EventArgs
    {
        internal NetworkGamer Gamer { get; }
    }

    internal sealed class InviteAcceptedEventArgs : EventArgs
    {
        internal SignedInGamer Gamer { get; }

        internal bool IsCurrentSession { get; }
    }

    internal sealed class NetworkException : Exception
    {
        internal NetworkException(string message) : base(message)
        {
        }
    }
}
