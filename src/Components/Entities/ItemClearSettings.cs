using ProtoBuf;

namespace Components.Entities
{
    /// <summary>
    /// 自动卖出设置
    /// </summary>
    [ProtoContract]
    public class ItemClearSettings
    {
        [ProtoMember(1)]
        public string sChrName { get; set; }

        /// <summary>
        /// Codes of the kinds to sell, e.g. "0,1,LV30"; "" when auto-sell is off.
        /// </summary>
        [ProtoMember(2)]
        public string Settings { get; set; }
    }
}
