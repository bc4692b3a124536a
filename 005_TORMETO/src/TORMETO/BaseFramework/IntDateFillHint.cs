namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 日付未入力時の日付埋め方法
    /// </summary>
    public enum IntDateFillHint
    {
        /// <summary>
        /// 何もしない
        /// </summary>
        None = 0,
        /// <summary>
        /// 1日で埋める
        /// </summary>
        FirstDay = 1,
        /// <summary>
        /// 31とかで埋める
        /// </summary>
        LastDay = 2
    }
}
