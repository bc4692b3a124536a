using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 日計表の操作コンテキスト
    /// </summary>
    internal class BCDailyAccountMethodContext : BCReportMethodContext
    {
        #region Constructor
        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public BCDailyAccountMethodContext() { }

        /// <summary>
        /// 指定した結果を使用して新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="result">実行結果</param>
        public BCDailyAccountMethodContext(BusinessResult result)
            : base(result) { }
        #endregion

        #region EntityName
        /// <summary>
        /// エンティティの名称を取得します
        /// この値は for each のループで表示するエラーメッセージで使用されます
        /// </summary>
        public override string EntityName
        {
            // This name appears in the error messages raised while looping over items, so changing
            // it changes what users see when a daily account report item fails.
            get { return "日計表"; }
        }
        #endregion
    }
}
