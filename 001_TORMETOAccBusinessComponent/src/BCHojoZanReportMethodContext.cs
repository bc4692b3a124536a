using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 補助科目別残高一覧表の操作コンテキスト
    /// </summary>
    internal class BCHojoZanReportMethodContext : BCReportMethodContext
    {
        #region Constructor
        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public BCHojoZanReportMethodContext() { }

        /// <summary>
        /// 指定した結果を使用して新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="result">実行結果</param>
        public BCHojoZanReportMethodContext(BusinessResult result)
            : base(result) { }
        #endregion

        #region EntityName
        /// <summary>
        /// エンティティの名称を取得します
        /// この値は for each のループで表示するエラーメッセージで使用されます
        /// </summary>
        public override string EntityName
        {
            // This name is shown in per-item error messages; it differs slightly from the type
            // summary, and the returned string is the one users see.
            get { return "補助科目残高一覧表"; }
        }
        #endregion
    }

    /// <summary>
    /// 取引先別総合収支明細の操作コンテキスト
    /// </summary>
    internal class BCCustomerIncomeAndExpenditureAccountsMethodContext : BCReportMethodContext
    {
        #region Constructor
        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public BCCustomerIncomeAndExpenditureAccountsMethodContext() { }

        /// <summary>
        /// 指定した結果を使用して新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="result">実行結果</param>
        public BCCustomerIncomeAndExpenditureAccountsMethodContext(BusinessResult result)
            : base(result) { }
        #endregion

        #region EntityName
        /// <summary>
        /// エンティティの名称を取得します
        /// この値は for each のループで表示するエラーメッセージで使用されます
        /// </summary>
        public override string EntityName
        {
            // This name is shown in per-item error messages raised for the customer income and
            // expenditure detail report.
            get { return "取引先別総合収支明細"; }
        }
        #endregion
    }

    /// <summary>
    /// スタンプ集計表の操作コンテキスト
    /// </summary>
    internal class BCStampReportMethodContext : BCReportMethodContext
    {
        #region Constructor
        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public BCStampReportMethodContext() { }

        /// <summary>
        /// 指定した結果を使用して新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="result">実行結果</param>
        public BCStampReportMethodContext(BusinessResult result)
            : base(result) { }
        #endregion

        #region EntityName
        /// <summary>
        /// エンティティの名称を取得します
        /// この値は for each のループで表示するエラーメッセージで使用されます
        /// </summary>
        public override string EntityName
        {
            // This name is shown in per-item error messages raised for the stamp summary report.
            get { return "スタンプ集計表"; }
        }
        #endregion
    }

    /// <summary>
    /// 勘定分析表の操作コンテキスト
    /// </summary>
    internal class BCAccountAnalysisReportMethodContext : BCReportMethodContext
    {
        #region Constructor
        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public BCAccountAnalysisReportMethodContext() { }

        /// <summary>
        /// 指定した結果を使用して新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="result">実行結果</param>
        public BCAccountAnalysisReportMethodContext(BusinessResult result)
            : base(result) { }
        #endregion

        #region EntityName
        /// <summary>
        /// エンティティの名称を取得します
        /// この値は for each のループで表示するエラーメッセージで使用されます
        /// </summary>
        public override string EntityName
        {
            // This name is shown in per-item error messages raised for the account analysis
            // report.
            get { return "勘定分析表"; }
        }
        #endregion
    }
}
