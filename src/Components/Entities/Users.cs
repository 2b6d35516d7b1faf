/*
 * Protobuf contract for an account record: user ID, email, password and repeated-password strings,
 * a balance, a creation time, a state code and an IP string. Field numbers 1 to 8 identify values
 * on the wire and must not be renumbered.
 */
using ProtoBuf;
using System;

namespace Components.Entities
{
    [ProtoContract]
    public class Users
    {
        [ProtoMember(1)]
        public int Userid { get; set; }

        [ProtoMember(2)]
        public string Uemail { get; set; }

        [ProtoMember(3)]
        public string Upwd { get; set; }

        [ProtoMember(4)]
        public int Ubalance { get; set; }

        [ProtoMember(5)]
        public DateTime Uaddtime { get; set; }

        [ProtoMember(6)]
        public int Ustate { get; set; }

        [ProtoMember(7)]
        public string RePwd { get; set; }

        [ProtoMember(8)]
        public string IP { get; set; }
    }
}
