/*
 * Serves as the report-method context for the corporate tax link. It overrides only the entity
 * name and takes all other behaviour from BCReportMethodContext.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 法人税連動メソッドのフレームワーク用処理クラスで使用するコンテキスト
    /// </summary>
    internal class BCLinkHoujinMethodContext : BCReportMethodContext
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCLinkHoujinMethodContext()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">処理結果</param>
        public BCLinkHoujinMethodContext(BusinessResult result)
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
            get { return "法人税連動"; }
        }
        #endregion
    }
}
