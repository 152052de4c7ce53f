// Stand-in for Photon's cloud: an in-process server for one local player; other players are records in it (stand-in only, for tests and the example).
using System;
using System.Collections.Generic;
using Photon.Realtime;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Photon.Pun
{
    public static class PhotonServer
    {
        internal enum St { Off, Connecting, Master, Lobby, Joining, Room, Leaving, Closing }

        /// Rooms on the server, the local player's and the others'.
        public static readonly List<Room> Rooms = new List<Room>();
        /// RPCs sent to the other players, in order.
        public static readonly List<(string Method, RpcTarget Target, object[] Args)> Rpcs = new List<(string, RpcTarget, object[])>();

        internal static St state, back;
        internal static Player Local = new Player();
        internal static Room Current, lastRoom;
        internal static bool everConnected;
        internal static readonly List<object> targets = new List<object>();
        static readonly Queue<Action> queue = new Queue<Action>();

        static PhotonServer()
        {
            EngineHost.BeforeFrame += Deliver;
            EngineHost.ResetHooks += Reset;
            EngineHost.Pending.Add(() => queue.Count > 0);
        }

        public static void Reset()
        {
            queue.Clear();
            targets.Clear();
            Rooms.Clear();
            Rpcs.Clear();
            state = St.Off;
            Local = new Player();
            Current = lastRoom = null;
            everConnected = false;
            PhotonNetwork.GameVersion = null;
        }

        /// Another player's room: open, visible, for 2, with that player in it. Lobby members hear of it.
        public static Room AddRoom(string name, Hashtable roomProps, string[] lobbyProps, string nick, Hashtable playerProps)
        {
            var room = new Room { Name = name, IsOpen = true, IsVisible = true, MaxPlayers = 2, LobbyKeys = lobbyProps ?? new string[0] };
            if (roomProps != null) room.CustomProperties.Merge(roomProps);
            room.Players.Add(NewPlayer(nick, playerProps));
            Rooms.Add(room);
            if (state == St.Lobby)
            {
                var list = new List<RoomInfo> { room.Listing() };
                Post(() => { if (state == St.Lobby) Call<ILobbyCallbacks>(t => t.OnRoomListUpdate(list)); });
            }
            return room;
        }

        /// Another player joins the local player's room (OnPlayerEnteredRoom on a later frame).
        public static Player JoinOther(string nick, Hashtable playerProps)
        {
            Room room = Current;
            if (room == null || !room.IsOpen || Full(room)) throw new InvalidOperationException("No open room with a free place to join");
            Player p = NewPlayer(nick, playerProps);
            Post(() =>
            {
                room.Players.Add(p);
                if (Current == room) Call<MonoBehaviourPunCallbacks>(t => t.OnPlayerEnteredRoom(p));
            });
            return p;
        }

        static Player NewPlayer(string nick, Hashtable props)
        {
            var p = new Player { NickName = nick };
            if (props != null) p.CustomProperties.Merge(props);
            return p;
        }

        internal static bool Full(Room r) => r.MaxPlayers > 0 && r.PlayerCount >= r.MaxPlayers;

        internal static void Post(Action a) => queue.Enqueue(a);

        // Delivers what was queued before this frame; what the callbacks queue waits for the next one.
        static void Deliver()
        {
            for (int n = queue.Count; n > 0 && queue.Count > 0; n--) queue.Dequeue()();
        }

        internal static void Call<T>(Action<T> callback) where T : class
        {
            foreach (object o in targets.ToArray())
            {
                if (!(o is T t) || !targets.Contains(o)) continue;
                try { callback(t); }
                catch (Exception e) { EngineHost.Report(o as Component, typeof(T).Name + " callback", e); }
            }
        }

        // A room operation from the master server or the lobby; work returns the failure callback, or null once it joined.
        internal static bool Operation(Func<Action<MonoBehaviourPunCallbacks>> work)
        {
            if (state != St.Master && state != St.Lobby) return false;
            back = state;
            state = St.Joining;
            Post(() =>
            {
                if (state != St.Joining) return;
                var fail = work();
                if (fail == null) return;
                state = back;
                Call(fail);
            });
            return true;
        }

        internal static void Enter(Room room, bool created)
        {
            if (!room.Players.Contains(Local)) room.Players.Add(Local);
            Current = room;
            lastRoom = null;
            state = St.Room;
            if (created) Call<MonoBehaviourPunCallbacks>(t => t.OnCreatedRoom());
            Call<MonoBehaviourPunCallbacks>(t => t.OnJoinedRoom());
        }
    }
}
