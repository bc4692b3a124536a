/*
 * Serves as the report-method context for this ABC analysis report. It adds nothing to
 * BCReportMethodContext except a fixed entity name, so every other behaviour comes from the base
 * class.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 補助科目別ABC分析メソッドのフレームワーク用処理クラスで使用するコンテキスト
    /// </summary>
    internal class BCABCAnalysisMethodContext : BCReportMethodContext
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCABCAnalysisMethodContext()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">処理結果</param>
        public BCABCAnalysisMethodContext(BusinessResult result)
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
            // The getter returns the same literal on every call. No setter exists, so the name
            // cannot be changed per instance.
            get { return "補助科目別ABC分析"; }
        }
        #endregion
    }
}
