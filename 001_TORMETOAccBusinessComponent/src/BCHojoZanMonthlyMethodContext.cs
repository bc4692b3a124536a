using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 補助科目残高月次推移表の操作コンテキスト
    /// </summary>
    internal class BCHojoZanMonthlyMethodContext : BCReportMethodContext
    {
        #region Constructor
        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public BCHojoZanMonthlyMethodContext() { }

        /// <summary>
        /// 指定した結果を使用して新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="result">実行結果</param>
        public BCHojoZanMonthlyMethodContext(BusinessResult result)
            : base(result) { }
        #endregion

        #region EntityName
        /// <summary>
        /// エンティティの名称を取得します
        /// この値は for each のループで表示するエラーメッセージで使用されます
        /// </summary>
        public override string EntityName
        {
            // This name appears in error messages raised while looping over items, so changing it
            // changes what users see for the monthly sub-account balance report.
            get { return "補助科目残高月次推移表"; }
        }
        #endregion
    }
}
