using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;

    /// <summary>
    /// 消費税集計表の操作コンテキスト
    /// </summary>
    internal class BCTaxReportMethodContext : BCReportMethodContext
    {
        #region Constructor

        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public BCTaxReportMethodContext() { }

        /// <summary>
        /// 指定した結果を使用して新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="result">実行結果</param>
        public BCTaxReportMethodContext(BusinessResult result)
            : base(result) { }

        #endregion Constructor

        /// <summary>
        /// エンティティの名称を取得します
        /// この値は for each のループで表示するエラーメッセージで使用されます
        /// </summary>
        public override string EntityName
        {
            // This name appears in error messages raised while looping over items, so changing it
            // changes what users see for the consumption tax summary.
            get { return "消費税集計表"; }
        }
    }
}
