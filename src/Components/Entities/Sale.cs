/*
 * Protobuf contract for a sale listing: a Gold and a Diamond price, the time it was added, the
 * nested HumItems object with an HIId value, the seller as both name (Saler) and ID (SalerId), and
 * a Buyer value.
 */
using ProtoBuf;
using System;

namespace Components.Entities
{
    /// <summary>
    /// 数据库表对应  T_Sale
    /// </summary>
    [ProtoContract]
    public class Sale
    {
        [ProtoMember(1)]
        public int Id { get; set; }

        [ProtoMember(2)]
        public int HIId { get; set; }

        [ProtoMember(3)]
        public int Gold { get; set; }

        [ProtoMember(4)]
        public int Diamond { get; set; }

        [ProtoMember(5)]
        public DateTime AddTime { get; set; }

        [ProtoMember(6)]
        public HumItems HumItems { get; set; }

        [ProtoMember(7)]
        public string Saler { get; set; }

        [ProtoMember(8)]
        public int Buyer { get; set; }

        [ProtoMember(9)]
        public int SalerId { get; set; }
    }
}
