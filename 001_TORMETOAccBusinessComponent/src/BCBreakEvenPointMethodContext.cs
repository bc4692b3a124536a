/*
 * Serves as the report-method context for the break-even point statement. It only fixes the entity
 * name and takes all retrieval and checking behaviour from BCReportMethodContext.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 損益分岐点計算書メソッドのフレームワーク用処理クラスで使用するコンテキスト
    /// </summary>
    internal class BCBreakEvenPointMethodContext : BCReportMethodContext
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCBreakEvenPointMethodContext()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">処理結果</param>
        public BCBreakEvenPointMethodContext(BusinessResult result)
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
            // A constant literal with no backing field or setter, so every instance reports the
            // same entity name.
            get { return "損益分岐点計算書"; }
        }
        #endregion
    }
}
