/*
 * Protobuf message carrying a gift code, a PWD value and the character name under tags 1 to 3.
 */
using ProtoBuf;

namespace Components.Entities
{
    /// <summary>
    /// 礼包码
    /// </summary>
    [ProtoContract]
    public class CDK
    {
        [ProtoMember(1)]
        public string cdk { get; set; }

        [ProtoMember(2)]
        public string PWD { get; set; }

        [ProtoMember(3)]
        public string sCharName { get; set; }
    }
}
