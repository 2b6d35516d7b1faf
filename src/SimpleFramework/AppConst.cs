namespace SimpleFramework
{
    /// <summary>
    /// 全局常量与状态
    /// </summary>
    public static class AppConst
    {
        /// <summary>
        /// True for the phone layout; the start sets it (false for the desktop layout).
        /// </summary>
        public static bool IsPhoneClient;

        /// <summary>
        /// 拍卖行当前页
        /// </summary>
        public static int PageIndex;

        /// <summary>
        /// 拍卖行分类: -1 all, 1..5 a category, -humDataIdx the character's own listings.
        /// </summary>
        public static int SaleType;
    }
}
