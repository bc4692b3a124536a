/*
 * Serves as the report-method context for the funding results monthly report. It adds no state and
 * overrides only the entity name of BCReportMethodContext.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 資金繰実績推移表メソッドのフレームワーク用処理クラスで使用するコンテキスト
    /// </summary>
    internal class BCFinancingMonthlysMethodContext : BCReportMethodContext
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCFinancingMonthlysMethodContext()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">処理結果</param>
        public BCFinancingMonthlysMethodContext(BusinessResult result)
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
            // Returns a constant literal, so all instances report the same entity name.
            get { return "資金繰実績推移表"; }
        }
        #endregion
    }
}
