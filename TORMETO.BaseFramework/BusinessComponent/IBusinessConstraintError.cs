namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 制約エラー (制約コードとメッセージ) です。
    /// </summary>
    public interface IBusinessConstraintError
    {
        /// <summary>制約コード (3 桁) を取得します。</summary>
        string Code { get; }

        /// <summary>エラーメッセージを取得します。</summary>
        string Message { get; }
    }
}
