namespace Components.Enumerations
{
    /// <summary>
    /// 攻击类型. A skill attack casts the skill's MagicID to this type, so any other value is the
    /// MagicID of the skill being cast.
    /// </summary>
    public enum AttackTypeEnums
    {
        /// <summary>物理攻击</summary>
        Normal = 0,
        /// <summary>雷电术 cast by a monster with MC; GetMagicByName gives it no MagicID, so it
        /// takes a value no skill has</summary>
        Light = -1
    }
}
