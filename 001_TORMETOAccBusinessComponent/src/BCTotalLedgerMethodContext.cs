using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;

    /// <summary>
    /// 合計元帳の処理のコンテキストです
    /// </summary>
    internal class BCTotalLedgerMethodContext : BCReportMethodContext
    {
        #region Constructor

        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public BCTotalLedgerMethodContext() { }

        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="result"></param>
        public BCTotalLedgerMethodContext(BusinessResult result)
            : base(result) { }

        #endregion Constructor

        /// <summary>
        /// エンティティの名称を取得します
        /// この値は for each のループで表示するエラーメッセージで使用されます
        /// </summary>
        public override string EntityName
        {
            // This name appears in error messages raised while looping over items, so changing it
            // changes what users see for the total ledger.
            get { return "合計元帳"; }
        }
    }
}
