// Stands in for the Photon client library (ExitGames.Client.Photon): the peer's callbacks.
namespace ExitGames.Client.Photon
{
    /// <summary>
    /// Called by PhotonPeer.Service() on the caller's thread.
    /// </summary>
    public interface IPhotonPeerListener
    {
        void OnOperationResponse(OperationResponse operationResponse);

        void OnStatusChanged(StatusCode statusCode);

        void OnEvent(EventData eventData);
    }
}
