// Stands in for the Photon client library (ExitGames.Client.Photon): the wire format of this stand-in
// (not Photon's). Used by PhotonPeer and by the server stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// A frame: int length, then kind byte, code byte, entry count (ushort) and the entries
    /// (key byte, type tag byte, value). Values: null, bool, byte, int, long, string, byte[].
    /// </summary>
    public static class Protocol
    {
        public const byte Request = 0, Response = 1, Event = 2;

        private const byte TNull = 0, TBool = 1, TByte = 2, TInt = 3, TLong = 4, TString = 5, TBytes = 6;

        /// <summary>
        /// Writes one frame in a single write (locking per stream is the caller's job).
        /// </summary>
        public static void Write(Stream s, byte kind, byte code, Dictionary<byte, object> parameters)
        {
            var body = new MemoryStream();
            var w = new BinaryWriter(body, Encoding.UTF8);
            w.Write(0);
            w.Write(kind);
            w.Write(code);
            w.Write((ushort)(parameters == null ? 0 : parameters.Count));
            if (parameters != null)
            {
                foreach (var p in parameters)
                {
                    w.Write(p.Key);
                    switch (p.Value)
                    {
                        case null: w.Write(TNull); break;
                        case bool b: w.Write(TBool); w.Write(b); break;
                        case byte b: w.Write(TByte); w.Write(b); break;
                        case int i: w.Write(TInt); w.Write(i); break;
                        case long l: w.Write(TLong); w.Write(l); break;
                        case string str: w.Write(TString); w.Write(str); break;
                        case byte[] bytes: w.Write(TBytes); w.Write(bytes.Length); w.Write(bytes); break;
                        default: throw new NotSupportedException("parameter type " + p.Value.GetType());
                    }
                }
            }
            w.Flush();
            byte[] frame = body.ToArray();
            BitConverter.TryWriteBytes(new Span<byte>(frame, 0, 4), frame.Length - 4);
            s.Write(frame, 0, frame.Length);
            s.Flush();
        }

        /// <summary>
        /// Reads one frame; false at the end of the stream.
        /// </summary>
        public static bool Read(Stream s, out byte kind, out byte code, out Dictionary<byte, object> parameters)
        {
            kind = code = 0;
            parameters = null;
            byte[] head = new byte[4];
            if (s.ReadAtLeast(head, 4, false) < 4)
            {
                return false;
            }
            byte[] body = new byte[BitConverter.ToInt32(head, 0)];
            if (s.ReadAtLeast(body, body.Length, false) < body.Length)
            {
                return false;
            }
            var r = new BinaryReader(new MemoryStream(body), Encoding.UTF8);
            kind = r.ReadByte();
            code = r.ReadByte();
            int count = r.ReadUInt16();
            parameters = new Dictionary<byte, object>();
            for (int i = 0; i < count; i++)
            {
                byte key = r.ReadByte();
                switch (r.ReadByte())
                {
                    case TBool: parameters[key] = r.ReadBoolean(); break;
                    case TByte: parameters[key] = r.ReadByte(); break;
                    case TInt: parameters[key] = r.ReadInt32(); break;
                    case TLong: parameters[key] = r.ReadInt64(); break;
                    case TString: parameters[key] = r.ReadString(); break;
                    case TBytes: parameters[key] = r.ReadBytes(r.ReadInt32()); break;
                    default: parameters[key] = null; break;
                }
            }
            return true;
        }
    }
}
