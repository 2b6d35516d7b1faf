/*
 * Protobuf contract pairing a sale type ID with a page index.
 */
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class SaleType
    {
        [ProtoMember(1)]
        public int TypeId { get; set; }

        [ProtoMember(2)]
        public int PageIndex { get; set; }
    }
}
