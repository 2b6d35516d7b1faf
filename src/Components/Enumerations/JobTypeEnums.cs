namespace Components.Enumerations
{
    /// <summary>
    /// 职业 (the values of HumData.btJob)
    /// </summary>
    public enum JobTypeEnums
    {
        /// <summary>战士</summary>
        Warrior = 0,
        /// <summary>法师</summary>
        Wizard = 1,
        /// <summary>道士</summary>
        Taos = 2
    }
}
