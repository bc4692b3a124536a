/*
 * Serves as the report-method context for the account breakdown statement. It adds no state and
 * overrides only the entity name of BCReportMethodContext.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 科目内訳書メソッドのフレームワーク用処理クラスで使用するコンテキスト
    /// </summary>
    internal class BCKmkDetailedStatementMethodContext : BCReportMethodContext
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCKmkDetailedStatementMethodContext()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">処理結果</param>
        public BCKmkDetailedStatementMethodContext(BusinessResult result)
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
            // Returns a constant literal, with no setter.
            get { return "科目内訳書"; }
        }
        #endregion 
    }
}
