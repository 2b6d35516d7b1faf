/*
 * Protobuf contract linking an entry's Idx to a HumItemsIdx value and a UserID.
 */
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class StoreItems
    {
        [ProtoMember(1)]
        public int Idx { get; set; }

        [ProtoMember(2)]
        public int HumItemsIdx { get; set; }

        [ProtoMember(3)]
        public int UserID { get; set; }
    }

}
