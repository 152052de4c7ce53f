// Stand-in for Photon Realtime's types (Player, Room, RoomInfo, RoomOptions, ...) and ExitGames' Hashtable: only what the scripts call.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    /// A dictionary whose indexer gives null for a missing key.
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { return TryGetValue(key, out object v) ? v : null; }
            set { base[key] = value; }
        }

        internal void Merge(Hashtable changes)
        {
            foreach (var kv in new List<KeyValuePair<object, object>>(changes))
            {
                if (kv.Value == null) Remove(kv.Key); else base[kv.Key] = kv.Value;
            }
        }
    }
}

namespace Photon.Realtime
{
    using Hashtable = ExitGames.Client.Photon.Hashtable;

    public enum DisconnectCause { DisconnectByClientLogic, ClientTimeout }
    public enum MatchmakingMode { RandomMatching }
    public class TypedLobby { }

    public interface ILobbyCallbacks
    {
        void OnJoinedLobby();
        void OnRoomListUpdate(List<RoomInfo> roomList);
    }

    public class Player
    {
        public string NickName;
        public Hashtable CustomProperties = new Hashtable();

        public bool SetCustomProperties(Hashtable changes)
        {
            CustomProperties.Merge(changes);
            return true;
        }
    }

    public class RoomInfo
    {
        public string Name;
        public bool IsOpen, IsVisible, RemovedFromList;
        public Hashtable CustomProperties = new Hashtable();
    }

    public class Room : RoomInfo
    {
        internal int MaxPlayers;
        internal string[] LobbyKeys = new string[0];
        internal readonly List<Player> Players = new List<Player>();

        public int PlayerCount => Players.Count;

        public bool SetCustomProperties(Hashtable changes)
        {
            CustomProperties.Merge(changes);
            return true;
        }

        // What the lobby lists of this room: only the properties named for the lobby.
        internal RoomInfo Listing()
        {
            var info = new RoomInfo { Name = Name, IsOpen = IsOpen, IsVisible = IsVisible, };
            foreach (string k in LobbyKeys)
            {
                if (CustomProperties.ContainsKey(k)) info.CustomProperties[k] = CustomProperties[k];
            }
            return info;
        }
    }

    public class RoomOptions
    {
        public bool IsOpen = true, IsVisible = true;
        public Hashtable CustomRoomProperties;
        public string[] CustomRoomPropertiesForLobby;
        public int MaxPlayers, PlayerTtl, EmptyRoomTtl;
    }
}
