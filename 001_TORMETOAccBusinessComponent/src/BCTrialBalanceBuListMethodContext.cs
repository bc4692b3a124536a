/*
 * Context for totalling the trial balance by department and by balance item. It adds only the
 * report name to BCReportMethodContext.
 */
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 部門別・残高項目別の試算表を集計するためのコンテキスト
    /// </summary>
    internal class BCTrialBalanceBuListMethodContext : BCReportMethodContext
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCTrialBalanceBuListMethodContext()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">結果情報</param>
        public BCTrialBalanceBuListMethodContext(BusinessResult result)
            : base(result)
        {
        }

        #endregion

        #region 派生メンバー

        /// <summary>
        /// 集計名称を返します。
        /// </summary>
        public override string EntityName
        {
            // Same name as in the candidate context base, so both steps of the department list
            // report carry one label.
            get { return "部門別一覧表"; }
        }

        #endregion
    }
}
