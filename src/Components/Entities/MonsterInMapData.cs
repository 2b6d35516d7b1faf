/*
 * Protobuf contract bundling a list of Monster records with a list of Items records.
 */
using ProtoBuf;
using System.Collections.Generic;
namespace Components.Entities
{
    [ProtoContract]
    public class MonsterInMapData
    {
        [ProtoMember(1)]
        public List<Monster> MonsterList { get; set; }

        [ProtoMember(2)]
        public List<Items> MonsterItemList { get; set; }
    }
}
