using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using LorlaZa.SandwichFramework.Input;
using LorlaZa.SandwichFramework.Input.XBox;

namespace LorlaZa.ChompyChompChomp.Settings
{
    internal sealed class NetworkManager
    {
        // Our system for sening data between machines.
        internal readonly PacketReader PacketReader;
        internal readonly PacketWriter PacketWriter;

        // An event which is triggered when a gamer joins our session.
        internal EventHandler<GamerJoinedEventArgs> GamerJoined;

        private readonly List<AvailableNetworkSession> availableSessions;
        private readonly AsyncCallback createNetworkSessionCallback;
        private readonly SignedInGamer[] gamerEnumerable;
        private readonly AsyncCallback joinCallback;
        private readonly PacketWriter localPacketWriter;
        private readonly Dictionary<byte, bool> players;
        private readonly AsyncCallback searchCallback;
        private readonly List<AvailableNetworkSession> sessionsToRemove;
        private bool attemptingJoin;
        private bool searchingFinished;
        private AvailableNetworkSessionCollection sessions;

        // Gets the current network session object.
        internal NetworkSession Session { get; private set; }

        // Search properties for finding a network session.
        internal NetworkSessionProperties SearchProperties { get; private set; }

        // Returns a value indicating whether this network manager is in a session.
        internal bool InSession
        {
            get { return this.Session != null; }
        }

        // Returns a value indicating whether a session is being created.
        internal bool CreatingSession { get; private set; }

        // Returns a value indicating whether we are currently searching for a session.
        internal bool SearchingForSession { get; private set; }

        // Gets the chomp chomp session properties
        internal NetworkSessionProperties SessionProperties
        {
            get { return this.Session.SessionProperties; }
        }

        internal NetworkManager()
        {
            this.PacketWriter = new PacketWriter(1024);
            this.PacketReader = new PacketReader(1024);
            this.localPacketWriter = new PacketWriter(1024);

            // A single-slot array reused by every call that passes gamers, so only one local gamer
            // is ever sent in.
            this.gamerEnumerable = new SignedInGamer[1];

            this.createNetworkSessionCallback = CreateNetworkSessionCallback;
            this.searchCallback = SearchCallback;
            this.joinCallback = JoinCallback;

            this.SearchProperties = new NetworkSessionProperties();
            this.availableSessions = new List<AvailableNetworkSession>();
            this.sessionsToRemove = new List<AvailableNetworkSession>();
            this.players = new Dictionary<byte, bool>(3);
        }

        // Attempts to join a session that the player has recieved an invitation to.
        internal void AcceptInvite(SignedInGamer gamer)
        {
            this.gamerEnumerable[0] = gamer;

            // Any failure is swallowed and leaves Session as it was; callers find out through
            // InSession.
            try
            {
                this.Session = NetworkSession.JoinInvited(this.gamerEnumerable);
            }
            catch (GamerPrivilegeException) { }
            catch (InvalidOperationException) { }
            catch (NetworkException) { }
        }

        // Adds a local gamer to the session.
        internal void AddLocalGamer(SignedInGamer gamer)
        {
            if (this.Session != null && gamer != null)
            {
                try
                {
                    // A gamer without online privileges is skipped without notice.
                    if (gamer.Privileges.AllowOnlineSessions)
                        this.Session.AddLocalGamer(gamer);
                }
                catch (GamerPrivilegeException) { }
                catch (InvalidOperationException) { }
                catch (NetworkException) { }
            }
        }

        // Attempts to join the best of the sessions found by the search.
        internal void ContinueSearch()
        {
            // Meant to be called repeatedly. It does nothing until SearchCallback has finished and
            // any join started here has reached JoinCallback.
            if (this.searchingFinished && !this.attemptingJoin)
            {
                // No candidates left: the search ends and its results are disposed, so
                // SearchingForSession turns false.
                if (this.availableSessions.Count == 0)
                {
                    if (this.sessions != null)
                        this.sessions.Dispose();
                    this.SearchingForSession = false;
                    this.searchingFinished = false;
                }
                else
                {
                    this.sessionsToRemove.Clear();
                    TimeSpan minTime = TimeSpan.MaxValue;
                    AvailableNetworkSession best = null;
                    foreach (AvailableNetworkSession session in this.availableSessions)
                    {
                        if (session.QualityOfService.IsAvailable)
                        {
                            // Sessions averaging 200 ms or more are dropped for good. Sessions
                            // whose quality data is not yet available are kept for a later call.
                            // Of the rest, the lowest round trip wins.
                            if (session.QualityOfService.AverageRoundtripTime >= TimeSpan.FromMilliseconds(200))
                                this.sessionsToRemove.Add(session);
                            else if (session.QualityOfService.AverageRoundtripTime < minTime)
                            {
                                best = session;
                                minTime = session.QualityOfService.AverageRoundtripTime;
                            }
                        }
                    }

                    foreach (AvailableNetworkSession session in this.sessionsToRemove)
                        this.availableSessions.Remove(session);

                    if (best != null)
                    {
                        this.attemptingJoin = true;

                        // Removed before joining, so if the join fails the next call tries the
                        // next best session instead of this one again.
                        this.availableSessions.Remove(best);
                        NetworkSession.BeginJoin(best, this.joinCallback, null);
                    }
                }
            }
        }

        // Starts hosting a new session as the network session host.
        internal void Create(InputDevice controllingPlayer)
        {
            var player = controllingPlayer as XBoxGamePad;
            if (player != null)
            {
                this.CreatingSession = true;
                this.gamerEnumerable[0] = Gamer.SignedInGamers[player.PlayerIndex];
                // At most 4 gamers, with no private slots.
                NetworkSession.BeginCreate(NetworkSessionType.PlayerMatch, this.gamerEnumerable, 4, 0, this.SearchProperties, this.createNetworkSessionCallback, null);
            }
        }

        // Ends the game for everyone in the game session (can only be done by the host).
        internal void EndGame()
        {
            // Does nothing unless a game is being played.
            if (this.Session != null && this.Session.SessionState == NetworkSessionState.Playing)
                this.Session.EndGame();
        }

        // Leaves the session.
        internal void LeaveSession()
        {
            if (this.Session != null)
            {
                // Dispose first, then null, so InSession turns false. All flags are reset so a new
                // Create or Search can start.
                this.Session.Dispose();
                this.Session = null;
            }

            this.CreatingSession = false;
            this.SearchingForSession = false;
            this.searchingFinished = false;
            this.attemptingJoin = false;
        }

        // Resets the network session property properties.
        internal void ResetSearchProperties()
        {
            // Clears every search property by setting it to null.
            for (int i=0; i<this.SearchProperties.Count; i++)
                this.SearchProperties[i] = null;
        }

        // Searches for any available network sessions to join.
        internal void Search(InputDevice controllingPlayer)
        {
            var player = controllingPlayer as XBoxGamePad;
            if (player != null)
            {
                this.SearchingForSession = true;
                this.gamerEnumerable[0] = Gamer.SignedInGamers[player.PlayerIndex];
                NetworkSession.BeginFind(NetworkSessionType.PlayerMatch, this.gamerEnumerable, this.SearchProperties, this.searchCallback, null);
            }
        }

        // Sends the packed data to all gamers in the session.
        internal void SendToAll(SendDataOptions sendDataOptions)
        {
            this.players.Clear();

            // GetBuffer returns the whole internal buffer, which can be longer than what was
            // written, so only PacketWriter.Length bytes are copied out of it.
            byte[] packet = ((MemoryStream) this.PacketWriter.BaseStream).GetBuffer();
            foreach (NetworkGamer gamer in this.Session.AllGamers)
            {
                // Sends once per machine, keyed on the Id of that machine's first gamer, so a
                // machine with several gamers gets one copy. The dictionary is cleared at the
                // start of each send.
                if (!players.ContainsKey(gamer.Machine.Gamers[0].Id))
                {
                    players.Add(gamer.Machine.Gamers[0].Id, true);
                    // The copy goes into localPacketWriter again for each target, because SendData
                    // empties the writer it sends from.
                    this.localPacketWriter.BaseStream.Write(packet, 0, this.PacketWriter.Length);
                    this.Session.LocalGamers[0].SendData(this.localPacketWriter, sendDataOptions, gamer.Machine.Gamers[0]);
                }
            }

            // Runs after the loop because the loop still reads the buffer; it empties PacketWriter
            // so the next message starts at zero.
            this.ClearPacketWriter();
        }

        // Sends the packed data to all remote clients in the session.
        internal void SendToClients(SendDataOptions sendDataOptions)
        {
            this.players.Clear();

            byte[] packet = ((MemoryStream) this.PacketWriter.BaseStream).GetBuffer();
            foreach (NetworkGamer gamer in this.Session.RemoteGamers)
            {
                if (!players.ContainsKey(gamer.Machine.Gamers[0].Id))
                {
                    players.Add(gamer.Machine.Gamers[0].Id, true);
                    this.localPacketWriter.BaseStream.Write(packet, 0, this.PacketWriter.Length);
                    this.Session.LocalGamers[0].SendData(this.localPacketWriter, sendDataOptions, gamer.Machine.Gamers[0]);
                }
            }

            this.ClearPacketWriter();
        }

        // Sends the packed data to the host of the session.
        internal void SendToHost(SendDataOptions sendDataOptions)
        {
            byte[] packet = ((MemoryStream) this.PacketWriter.BaseStream).GetBuffer();
            this.localPacketWriter.BaseStream.Write(packet, 0, this.PacketWriter.Length);            
            this.Session.LocalGamers[0].SendData(this.localPacketWriter, sendDataOptions, this.Session.Host);

            this.ClearPacketWriter();
        }

        // Starts the game (can only be done by the host...game will start when all players are ready).
        internal void StartGame()
        {
            // Does nothing outside the lobby or until everyone is ready, so it can be called every
            // frame.
            if (this.Session != null && this.Session.SessionState == NetworkSessionState.Lobby && this.Session.IsEveryoneReady)
                this.Session.StartGame();
        }

        // Returns true if there is a gamer signed in that meets the Chomp Chomp account preferences.
        internal bool SuitableAccountSignedIn(InputDevice controllingPlayer)
        {
            // controllingPlayer must be an XBoxGamePad, or the cast throws. Create and Search
            // instead ignore other devices.
            SignedInGamer gamer = Gamer.SignedInGamers[((XBoxGamePad) controllingPlayer).PlayerIndex];
            return (gamer != null && gamer.IsSignedInToLive && !gamer.IsGuest && gamer.Privileges.AllowOnlineSessions);
        }

        // Updates the session and reacts to any change in state.
        internal void Update()
        {
            // Session.Update has to run every frame. An ended session is left in the same call, so
            // InSession is false afterwards.
            if (this.Session != null)
            {
                // Update the network session.
                this.Session.Update();

                // If the session has ended, leave it.
                if (this.Session.SessionState == NetworkSessionState.Ended)
                    this.LeaveSession();
            }
        }

        // Clears the packet writer.
        private void ClearPacketWriter()
        {
            MemoryStream writerStream = (MemoryStream) this.PacketWriter.BaseStream;
            // Both steps are needed: SetLength drops the old bytes and Position makes the next
            // write start at the front.
            writerStream.SetLength(0);
            writerStream.Position = 0;
        }

        // Completes the creating of a new session when successful.
        // Callback function called when BeginCreate() finishes.
        private void CreateNetworkSessionCallback(IAsyncResult result)
        {
            // Cleared before EndCreate, so a failed create still ends the creating state.
            this.CreatingSession = false;

            try
            {
                this.Session = NetworkSession.EndCreate(result);
                // No host migration, and no joining once the game has started.
                this.Session.AllowHostMigration = false;
                this.Session.AllowJoinInProgress = false;
                // This adds whatever handler GamerJoined holds at this moment; assigning
                // GamerJoined later does not reach the session. Joined sessions never subscribe.
                this.Session.GamerJoined += this.GamerJoined;
            }
            catch (GamerPrivilegeException) { }
            catch (InvalidOperationException) { }
            catch (NetworkException) { }
        }

        // Completes joining a session when successful.
        private void JoinCallback(IAsyncResult result)
        {
            try
            {
                try
                {
                    this.Session = NetworkSession.EndJoin(result);
                    // The search results are disposed only on success. On failure they stay, and
                    // ContinueSearch can try the next candidate.
                    this.sessions.Dispose();
                    this.SearchingForSession = false;
                    this.searchingFinished = false;
                }
                catch (GamerPrivilegeException) { }
                catch (InvalidOperationException) { }
                catch (NetworkException) { }
            }
            finally
            {
                // Always cleared, even on an exception that is not caught here, so ContinueSearch
                // is never blocked for good.
                this.attemptingJoin = false;
            }
        }

        // Records any available network sessions to search through.
        // Callback function called when BeginFind() finishes.
        private void SearchCallback(IAsyncResult result)
        {
            // Cleared before EndFind, so a failed find leaves an empty list. searchingFinished is
            // still set, and ContinueSearch then ends the search.
            this.availableSessions.Clear();

            try
            {
                this.sessions = NetworkSession.EndFind(result);
                foreach (AvailableNetworkSession session in this.sessions)
                {
                    // Sessions with no open public slot are never candidates.
                    if (session.OpenPublicGamerSlots > 0)
                        this.availableSessions.Add(session);
                }
            }
            catch (GamerPrivilegeException) { }
            catch (InvalidOperationException) { }
            catch (NetworkException) { }

            this.searchingFinished = true;
        }
    }
}
