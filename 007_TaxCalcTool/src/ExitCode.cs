namespace TaxCalcTool
{
    /// <summary>
    /// 終了コード定義クラス
    /// </summary>
    internal enum ExitCode
    {
        /// <summary>成功</summary>
        Success = 0 ,

        /// <summary>制約違反エラー</summary>
        ConstraintFailure ,

        /// <summary>いろんなエラー</summary>
        BeyondExpectations ,
    }
}
