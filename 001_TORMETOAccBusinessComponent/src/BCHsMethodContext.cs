/*
 * Method context for 本社支社情報 entities, shaped like the link-info context. It has a fixed master
 * name, the lock name "Hs", Target and Source cast to BEHs, and a Targets list. Retrieve loads
 * Source by id through the DAHs data access object.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 本社支社情報の内部で用いるメソッドコンテクストです。
    /// </summary>
    internal class BCHsMethodContext : BCMasterMethodContext, ICollectionMethodContext<BEHs>
    {
        #region コンストラクタ
        /// <summary>
        /// 標準コンストラクタです。
        /// </summary>
        public BCHsMethodContext()
        {
        }
        /// <summary>
        /// 本社支社情報のビジネスリザルトを受け取るコンストラクタです。
        /// </summary>
        public BCHsMethodContext(BusinessResult result)
            : base(result)
        {
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// マスタ名（本社支社情報）を返します。
        /// </summary>
        public override string MasterName
        {
            get { return "本社支社情報"; }
        }

        /// <summary>
        /// ロック対象名（本社支社情報）を返します。
        /// </summary>
        public override string LockName
        {
            // This lock name differs from the link context's "HsJournalHeaderLinkInfo", so the two
            // contexts lock under separate names.
            get { return "Hs"; }
        }

        /// <summary>
        /// 更新対象の本社支社情報を返します。
        /// </summary>
        public new BEHs Target
        {
            // Casting the base value throws InvalidCastException for a non-BEHs entity; null
            // passes through.
            get { return (BEHs)base.Target; }
            set { base.Target = value; }
        }
        /// <summary>
        ///オリジナルの本社支社情報を返します。
        /// </summary>
        public new BEHs Source
        {
            get { return (BEHs)base.Source; }
            set { base.Source = value; }
        }

        #endregion

        #region オーバーライド可能なメソッド

        /// <summary>
        /// 本社支社情報を検索して、Sourceプロパティに格納し、存在するかどうかを返します。
        /// </summary>
        /// <param name="id">検索ID</param>
        /// <param name="forUpdate">排他ロックの有無</param>
        /// <returns>if 存在すればtrue,存在しなければfalse</returns>
        public override bool Retrieve(int id, bool forUpdate)
        {
            DAHs da = DAFactory.Instance.CreateDAHs();
            BEHsCondition condition = new BEHsCondition();
            condition.Id = id;
            List<BEHs> parents = da.Select(condition, forUpdate);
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
        public List<BEHs> Targets { get; set; }

        #endregion
    }
}
