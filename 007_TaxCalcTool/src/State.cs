namespace TaxCalcTool
{
    /// <summary>
    /// 状態判定テスト列挙型
    /// </summary>
    internal enum State
    {
        /// <summary>値を持っているかどうか</summary>
        HasValue ,

        /// <summary>0かどうか</summary>
        IsZero ,

        /// <summary>マイナスかどうか</summary>
        IsMinus ,

        /// <summary>0以上かどうか</summary>
        IsGreaterOrEqualZero ,

        /// <summary>0より大きいかどうか</summary>
        IsGreaterThanZero ,
    }
}
