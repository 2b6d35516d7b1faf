// Stands in for the Photon client library (ExitGames.Client.Photon): its enums.
namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol : byte { Tcp = 1 }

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
