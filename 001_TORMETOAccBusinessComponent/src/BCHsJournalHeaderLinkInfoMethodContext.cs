/*
 * Method context for the link-info component. It fixes the master name used in error messages and
 * the lock name, and narrows Target and Source to BEHsJournalHeaderLinkInfo by casting the base
 * properties. It also keeps a Targets list for batch creation and fills Source by id in Retrieve.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 分散データ伝票リンク情報の内部で用いるメソッドコンテクストです。
    /// </summary>
    internal class BCHsJournalHeaderLinkInfoMethodContext : BCMasterMethodContext, ICollectionMethodContext<BEHsJournalHeaderLinkInfo>
    {
        #region コンストラクタ
        /// <summary>
        /// 標準コンストラクタです。
        /// </summary>
        public BCHsJournalHeaderLinkInfoMethodContext()
        {
        }
        /// <summary>
        /// 分散データ伝票リンク情報のビジネスリザルトを受け取るコンストラクタです。
        /// </summary>
        public BCHsJournalHeaderLinkInfoMethodContext(BusinessResult result)
            : base(result)
        {
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// マスタ名（分散データ伝票リンク情報）を返します。
        /// </summary>
        public override string MasterName
        {
            // BatchCreate and PrepareHsIntroduction_Internal pass this name to
            // ErrorMessageConstraint when building constraint messages.
            get { return "分散データ伝票リンク情報"; }
        }

        /// <summary>
        /// ロック対象名（分散データ伝票リンク情報）を返します。
        /// </summary>
        public override string LockName
        {
            // Create and ModifyEntry_Internal pass this name to the sync process Lock, and
            // ModifyEntry_Internal and PrepareHsIntroduction_Internal call Unlock on this context.
            get { return "HsJournalHeaderLinkInfo"; }
        }

        /// <summary>
        /// 更新対象の分散データ伝票リンク情報を返します。
        /// </summary>
        public new BEHsJournalHeaderLinkInfo Target
        {
            // The cast throws InvalidCastException if the base holds another entity type; a null
            // base value comes back as null.
            get { return (BEHsJournalHeaderLinkInfo)base.Target; }
            set { base.Target = value; }
        }
        /// <summary>
        ///オリジナルの分散データ伝票リンク情報を返します。
        /// </summary>
        public new BEHsJournalHeaderLinkInfo Source
        {
            get { return (BEHsJournalHeaderLinkInfo)base.Source; }
            set { base.Source = value; }
        }

        #endregion

        #region オーバーライド可能なメソッド

        /// <summary>
        /// 分散データ伝票リンク情報を検索して、Sourceプロパティに格納し、存在するかどうかを返します。
        /// </summary>
        /// <param name="id">検索ID</param>
        /// <param name="forUpdate">排他ロックの有無</param>
        /// <returns>if 存在すればtrue,存在しなければfalse</returns>
        public override bool Retrieve(int id, bool forUpdate)
        {
            DAHsJournalHeaderLinkInfo da = DAFactory.Instance.CreateDAHsJournalHeaderLinkInfo();
            BEHsJournalHeaderLinkInfoCondition condition = new BEHsJournalHeaderLinkInfoCondition();
            condition.Id = id;
            List<BEHsJournalHeaderLinkInfo> parents = da.Select(condition, forUpdate);
            // Only the first matching row becomes Source and true is returned. With no match,
            // Source keeps its previous value and the result is false. forUpdate goes to Select
            // unchanged.
            if (0 < parents.Count)
            {
                this.Source = parents[0];
                return true;
            }
            return false;
        }
        #endregion

        #region 本メソッドで使用するプロパティ
        /// <summary>
        /// 更新対象のコレクションを返します。
        /// </summary>
        public List<BEHsJournalHeaderLinkInfo> Targets { get; set; }

        #endregion

    }
}
