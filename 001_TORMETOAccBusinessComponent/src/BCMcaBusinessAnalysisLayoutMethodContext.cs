/*
 * Method context for layout maintenance that carries the incoming rows in Targets and caches the
 * stored rows in SourceDict, keyed by Id. Retrieve fills the cache on its first call only. The
 * constraints and the update loop of BCMcaBusinessAnalysisLayout therefore all work against a
 * single read.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using System.Linq;
    using System.Collections.Generic;
    using TORMETO.BaseFramework.BusinessComponent;
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;
    using TORMETO.Acc.DataAccess;

    /// <summary>
    /// 経営分析表レイアウトのメソッドコンテキストクラスです。
    /// </summary>
    /// <remarks>
    /// 経営分析表レイアウトに関するメソッドコンテキストクラスです。
    /// </remarks>
    internal class BCMcaBusinessAnalysisLayoutMethodContext : BCMasterMethodContext, ICollectionMethodContext<BEMcaBusinessAnalysisLayout>
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCMcaBusinessAnalysisLayoutMethodContext()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">経営分析表レイアウト操作結果</param>
        public BCMcaBusinessAnalysisLayoutMethodContext(BusinessResult result)
            : base(result)
        {
        }

        #endregion

        /// <summary>
        /// ビジネスエンティティ名取得
        /// </summary>
        public override string MasterName
        {
            get { return "経営分析表レイアウト"; }
        }

        /// <summary>
        /// ビジネスエンティティロック名取得
        /// </summary>
        public override string LockName
        {
            // Matches the record name used by the lock check in BCMcaBusinessAnalysisLayout.
            get { return "McaBusinessAnalysisLayout"; }
        }

        /// <summary>
        /// 修正対象
        /// </summary>
        public List<BEMcaBusinessAnalysisLayout> Targets { get; set; }

        /// <summary>
        /// 修正対象登録済み検索結果
        /// </summary>
        public IReadOnlyDictionary<int, BEMcaBusinessAnalysisLayout> SourceDict { get; set; }

        /// <summary>
        /// 修正対象登録済データの読み込み
        /// </summary>
        /// <param name="forUpdate">更新アクセスによる排他処理の利用可否</param>
        public void Retrieve(bool forUpdate)
        {
            // すでに読み込み済みなら何もしない
            if (this.SourceDict != null)
            {
                // Once SourceDict is set, later calls return here even with a different forUpdate
                // value, so the lock mode of the first call stands.
                return;
            }
            // ToDictionary throws ArgumentException if the read returns two rows with the same Id.
            this.SourceDict = DAFactory.Instance.CreateDAMcaBusinessAnalysisLayout().Select(forUpdate)
                .ToDictionary(target => target.Id);
        }
    }
}
