namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 領域ユーザーの状態を表します。
    /// </summary>
    public enum AreaUserStatus
    {
        /// <summary>利用できる</summary>
        Available = 0,

        /// <summary>利用停止</summary>
        Disabled = 1,

        /// <summary>削除</summary>
        Deleted = 2,

        /// <summary>システムユーザーが無い仮の利用者</summary>
        Skelton = 3,
    }
}
