namespace TORMETO.Acc.DataAccess.Calculation
{
    /// <summary>
    /// 未適用データの検証結果です。
    /// </summary>
    public class UnappliedDataValidatedResult
    {
        /// <summary>検証に通ったか</summary>
        public bool IsSuccess { get; set; }

        /// <summary>通らなかったときのメッセージ</summary>
        public string ErrorMessage { get; set; }
    }
}
