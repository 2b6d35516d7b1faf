// Stands in for the Photon client library (ExitGames.Client.Photon): requests, responses and events.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// 客户端发出的请求
    /// </summary>
    public class OperationRequest
    {
        public byte OperationCode;

        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();
    }

    /// <summary>
    /// 服务器对请求的回复
    /// </summary>
    public class OperationResponse
    {
        public byte OperationCode;

        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();
    }

    /// <summary>
    /// 服务器推送的事件
    /// </summary>
    public class EventData
    {
        public byte Code;

        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();
    }
}
