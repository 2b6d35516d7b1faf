// Stands in for the Photon client library (ExitGames.Client.Photon): the client peer, over a TCP
// socket (loopback) with the frames of Protocol.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// A background thread connects and reads; status changes, responses and events wait in a
    /// queue until Service() hands them to the listener on the caller's thread.
    /// </summary>
    public class PhotonPeer
    {
        private readonly IPhotonPeerListener listener;
        private readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        private readonly object sync = new object();
        private TcpClient client;
        private NetworkStream stream;

        public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType)
        {
            this.listener = listener;
        }

        /// <summary>
        /// Starts connecting to "host:port"; false if a link is already open or being opened.
        /// </summary>
        public bool Connect(string serverAddress, string applicationName)
        {
            int colon = serverAddress.LastIndexOf(':');
            string host = serverAddress.Substring(0, colon);
            int port = int.Parse(serverAddress.Substring(colon + 1));
            var c = new TcpClient();
            lock (sync)
            {
                if (client != null)
                {
                    return false;
                }
                client = c;
            }
            new Thread(() => Run(c, host, port)) { IsBackground = true, Name = "PhotonPeer" }.Start();
            return true;
        }

        private void Run(TcpClient c, string host, int port)
        {
            try
            {
                c.Connect(host, port);
            }
            catch (Exception)
            {
                lock (sync)
                {
                    if (client == c)
                    {
                        client = null;
                        queue.Enqueue(() => listener.OnStatusChanged(StatusCode.ExceptionOnConnect));
                    }
                }
                c.Close();
                return;
            }
            NetworkStream s;
            lock (sync)
            {
                if (client != c)
                {
                    c.Close();
                    return;
                }
                s = stream = c.GetStream();
                queue.Enqueue(() => listener.OnStatusChanged(StatusCode.Connect));
            }
            try
            {
                while (Protocol.Read(s, out byte kind, out byte code, out Dictionary<byte, object> parameters))
                {
                    if (kind == Protocol.Response)
                    {
                        var response = new OperationResponse { OperationCode = code, Parameters = parameters };
                        queue.Enqueue(() => listener.OnOperationResponse(response));
                    }
                    else if (kind == Protocol.Event)
                    {
                        var eventData = new EventData { Code = code, Parameters = parameters };
                        queue.Enqueue(() => listener.OnEvent(eventData));
                    }
                }
            }
            catch (Exception)
            {
                // a reset link or a local Disconnect() closing the socket
            }
            lock (sync)
            {
                if (client != c)
                {
                    return;
                }
                client = null;
                stream = null;
                queue.Enqueue(() => listener.OnStatusChanged(StatusCode.DisconnectByServer));
                queue.Enqueue(() => listener.OnStatusChanged(StatusCode.Disconnect));
            }
            c.Close();
        }

        /// <summary>
        /// Closes the link (or the attempt); the listener gets Disconnect.
        /// </summary>
        public void Disconnect()
        {
            TcpClient c;
            lock (sync)
            {
                c = client;
                client = null;
                stream = null;
            }
            if (c != null)
            {
                c.Close();
                queue.Enqueue(() => listener.OnStatusChanged(StatusCode.Disconnect));
            }
        }

        /// <summary>
        /// Hands everything queued so far to the listener.
        /// </summary>
        public void Service()
        {
            while (queue.TryDequeue(out Action deliver))
            {
                deliver();
            }
        }

        /// <summary>
        /// Sends a request; false when not connected.
        /// </summary>
        public bool OpCustom(OperationRequest operationRequest, bool sendReliable, byte channelId, bool encrypt)
        {
            NetworkStream s = stream;
            if (s == null)
            {
                return false;
            }
            try
            {
                Protocol.Write(s, Protocol.Request, operationRequest.OperationCode, operationRequest.Parameters);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
        }
    }
}
