using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 決算書の実行処理で使用するコンテキスト
    /// </summary>
    internal class BCFinancialStatementsMethodContext : BCReportMethodContext
    {
        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public BCFinancialStatementsMethodContext() { }

        /// <summary>
        /// 指定した結果を使用して新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="result">実行結果</param>
        public BCFinancialStatementsMethodContext(BusinessResult result) : base(result) { }

        /// <summary>
        /// エンティティの名称を取得します
        /// この値は for each のループで表示するエラーメッセージで使用されます
        /// </summary>
        public override string EntityName
        {
            // This name appears in error messages raised while looping over items, so changing it
            // changes what users see for the financial statements.
            get { return "決算書"; }
        }
    }
}
