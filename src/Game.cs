using Components.Processors;
using ExitGames.Client.Photon;
using System;
using UnityEngine;

/// <summary>
/// 网络连接: owns the PhotonPeer, services it every frame, reconnects after the server drops the
/// link and hands every response and event to ReplyProcessor.
/// </summary>
public class Game : MonoBehaviour, IPhotonPeerListener
{
    public static Game instance;

    public static PhotonPeer peer;

    public static bool isConnected;

    /// <summary>
    /// Set when the link is back after a drop; the screen clears it.
    /// </summary>
    public static bool hasReConnected;

    /// <summary>
    /// "host:port", set before the component is added.
    /// </summary>
    public static string serverAddress = "127.0.0.1:5055";

    private const string ApplicationName = "GameServer";

    /// <summary>
    /// The server dropped the link; Update tries again at most once a second.
    /// </summary>
    private bool dropped;

    private long nextConnectTick;

    void Awake()
    {
        instance = this;
        isConnected = false;
        hasReConnected = false;
        peer = new PhotonPeer(this, ConnectionProtocol.Tcp);
        peer.Connect(serverAddress, ApplicationName);
    }

    void Update()
    {
        peer.Service();
        if (dropped && Environment.TickCount64 >= nextConnectTick)
        {
            nextConnectTick = Environment.TickCount64 + 1000;
            peer.Connect(serverAddress, ApplicationName);
        }
    }

    /// <summary>
    /// Sends the request when connected, otherwise drops it.
    /// </summary>
    public static void SendMessage(OperationRequest request)
    {
        if (isConnected && peer != null)
        {
            peer.OpCustom(request, true, 0, false);
        }
    }

    public void OnOperationResponse(OperationResponse operationResponse)
    {
        ReplyProcessor.Process(operationResponse.OperationCode, operationResponse.Parameters);
    }

    public void OnStatusChanged(StatusCode statusCode)
    {
        switch (statusCode)
        {
            case StatusCode.Connect:
                isConnected = true;
                if (dropped)
                {
                    dropped = false;
                    hasReConnected = true;
                }
                break;
            case StatusCode.DisconnectByServer:
                isConnected = false;
                dropped = true;
                break;
            case StatusCode.Disconnect:
                isConnected = false;
                break;
        }
    }

    public void OnEvent(EventData eventData)
    {
        ReplyProcessor.Process(eventData.Code, eventData.Parameters);
    }
}
