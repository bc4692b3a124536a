/*
 * Serves as the report-method context for the foreign currency summary report. It has no state of
 * its own and overrides only the entity name of BCReportMethodContext.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 外貨集計表メソッドのフレームワーク用処理クラスで使用するコンテキスト
    /// </summary>
    internal class BCForeignCurrencyReportMethodContext : BCReportMethodContext
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCForeignCurrencyReportMethodContext()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">処理結果</param>
        public BCForeignCurrencyReportMethodContext(BusinessResult result)
            : base(result)
        {
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 業務エンティティ名を取得します。
        /// </summary>
        public override string EntityName
        {
            // Returns a constant literal for every instance.
            get { return "外貨集計表"; }
        }
        #endregion 
    }
}
