using System;
using Photon.Realtime;

namespace CaltaTia
{
    /// <summary>
    /// Connection events of the game scene, each raised by its static method.
    /// </summary>
    public static class GameHandler
    {
        public static event Action<DisconnectCause> onPlayerDisconnected;
        public static event Action onReconnect;

        public static void PlayerDisconnected(DisconnectCause cause)
        {
            if (onPlayerDisconnected != null)
            {
                onPlayerDisconnected(cause);
            }
        }

        public static void Reconnect()
        {
            if (onReconnect != null)
            {
                onReconnect();
            }
        }
    }
}
