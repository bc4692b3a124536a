/*
 * Serves as the report-method context for the consumption tax return form. It adds no state and
 * overrides only the entity name of BCReportMethodContext.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 消費税申告書メソッドのフレームワーク用処理クラスで使用するコンテキスト
    /// </summary>
    internal class BCTaxReturnFormMethodContext : BCReportMethodContext
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCTaxReturnFormMethodContext()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">処理結果</param>
        public BCTaxReturnFormMethodContext(BusinessResult result)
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
            // A fixed literal with no setter.
            get { return "消費税申告書"; }
        }
        #endregion
    }
}
