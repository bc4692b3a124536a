/*
 * Method context for total items that adds only the master name and the lock record name to
 * BCMasterMethodContext. The result passed to the second constructor goes straight to the base.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.BaseFramework.BusinessComponent;
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;
    using TORMETO.Acc.DataAccess;

    /// <summary>
    /// 経営分析表集計項目のメソッドコンテキストクラスです。
    /// </summary>
    /// <remarks>
    /// 経営分析表集計項目に関するメソッドコンテキストクラスです。
    /// </remarks>
    internal class BCMcaBusinessAnalysisTotalItemMethodContext : BCMasterMethodContext
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCMcaBusinessAnalysisTotalItemMethodContext()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">経営分析表集計項目・操作結果</param>
        public BCMcaBusinessAnalysisTotalItemMethodContext(BusinessResult result)
            : base(result)
        {
        }

        #endregion

        /// <summary>
        /// マスターの名称を表わす文字列
        /// </summary>
        public override string MasterName
        {
            get { return "経営分析表集計項目"; }
        }

        /// <summary>
        /// ビジネスエンティティロック名取得
        /// </summary>
        public override string LockName
        {
            // Lock record name for total items; it differs from the layout context's
            // "McaBusinessAnalysisLayout".
            get { return "McaBusinessAnalysisTotalItem"; }
        }
    }
}
