namespace Components.Enumerations
{
    /// <summary>
    /// 战斗者类型
    /// </summary>
    public enum ActorTypeEnums
    {
        Player,
        Monster,
        /// <summary>
        /// A monster a hero summons (the pet).
        /// </summary>
        HumMonster
    }
}
