// Stands in for the Photon client library (ExitGames.Client.Photon): its enums.
namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol : byte { Udp = 0, Tcp = 1 }

    public enum DebugLevel : byte { OFF, ERROR, WARNING, INFO, ALL }

    /// <summary>
    /// Status changes the peer reports through IPhotonPeerListener.OnStatusChanged.
    /// </summary>
    public enum StatusCode
    {
        ExceptionOnConnect = 1023,
        Connect = 1024,
        Disconnect = 1025,
        /// <summary>the other side closed the link (followed by Disconnect)</summary>
        DisconnectByServer = 1041
    }
}
