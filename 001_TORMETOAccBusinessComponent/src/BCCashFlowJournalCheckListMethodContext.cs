/*
 * Serves as the report-method context for the cash-flow journal check list. It overrides only the
 * entity name and takes everything else from BCReportMethodContext.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// キャッシュ・フロー仕訳チェックリストメソッドのフレームワーク用処理クラスで使用するコンテキスト
    /// </summary>
    internal class BCCashFlowJournalCheckListMethodContext : BCReportMethodContext
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCCashFlowJournalCheckListMethodContext()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">処理結果</param>
        public BCCashFlowJournalCheckListMethodContext(BusinessResult result)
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
            // A fixed literal returned by every instance. No setter exists, unlike the funds
            // journal book context.
            get { return "キャッシュ・フロー仕訳チェックリスト"; }
        }
        #endregion
    }
}
