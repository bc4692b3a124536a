/*
 * Serves as the report-method context for the cash-flow monthly report. It has no state of its own
 * and overrides only the entity name of BCReportMethodContext.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// キャッシュ・フロー月次推移表メソッドのフレームワーク用処理クラスで使用するコンテキスト
    /// </summary>
    internal class BCCashFlowMonthlysMethodContext : BCReportMethodContext
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCCashFlowMonthlysMethodContext()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">処理結果</param>
        public BCCashFlowMonthlysMethodContext(BusinessResult result)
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
            // Returns a constant literal, so the name is the same for every instance.
            get { return "キャッシュ・フロー月次推移表"; }
        }
        #endregion
    }
}
