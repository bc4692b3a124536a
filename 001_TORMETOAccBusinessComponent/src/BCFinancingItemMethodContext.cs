/*
 * Supplies the per-call context for financing-item master operations. It loads one item by id into
 * the inherited Source, records the update script path once a lookup returns one, and carries the
 * Targets list and the account context used with them. UpdateScriptPath stays empty until
 * RetrieveUpdateScript has succeeded.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.Expansion;
using TORMETO.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    ///     資金繰計算項目のメソッドコンテキスト
    /// </summary>
    class BCFinancingItemMethodContext : BCMasterMethodContext, ICollectionMethodContext<BEFinancingItem>
    {
        /// <summary>
        ///     科目[使用するBC]
        /// </summary>
        public BCKmkMethodContext KmkContext { get; set; }

        /// <summary>
        ///     更新スクリプトのパス
        /// </summary>
        public string UpdateScriptPath
        {
            get;
            // Only RetrieveUpdateScript assigns this, and only with a non-empty path, so once set
            // it stays set for this instance.
            private set;
        }

        /// <summary>
        ///     生成者
        /// </summary>
        public BCFinancingItemMethodContext()
        {
        }

        /// <summary>
        ///     生成者
        /// </summary>
        public BCFinancingItemMethodContext(BusinessResult result)
            : base(result)
        {
        }

        /// <summary>
        ///     名前
        /// </summary>
        public override string MasterName { get { return "資金繰計算項目"; } }

        /// <summary>
        ///     ロックネーム
        /// </summary>
        public override string LockName { get { return "FinancingItem"; } }

        /// <summary>
        ///     取得
        /// </summary>
        /// <param name="id"></param>
        /// <param name="forUpdate">データを更新する場合はTrue,データを参照するだけの場合はFalse</param>
        /// <returns>存在する場合はTrue,存在しない場合はFalse</returns>
        public override bool Retrieve(int id, bool forUpdate)
        {
            DAFinancingItem dao = DAFactory.Instance.CreateDAFinancingItem();
            BEFinancingItemCondition cond = new BEFinancingItemCondition { Id = id };
            // The forUpdate flag is passed straight to Select, and the condition filters on Id
            // alone.
            List<BEFinancingItem> sources = dao.Select(cond, forUpdate);
            // If several rows match, only the first is kept; with none, Source is left unchanged
            // and false is returned.
            if (0 < sources.Count)
            {
                Source = sources[0];
                return true;
            }
            return false;
        }

        /// <summary>
        ///     更新にて使用するスクリプトの取得
        /// </summary>
        public bool RetrieveUpdateScript()
        {
            // After one successful lookup, later calls return true without building the path
            // again.
            if (!string.IsNullOrEmpty(UpdateScriptPath))
            {
                return true;
            }
            string path = BusinessEntity.PathCreator.CreateScriptFilePath("FinancingItem.Update.sql");
            // A null or empty path leaves UpdateScriptPath untouched and reports failure, so a
            // later call tries again.
            if( string.IsNullOrEmpty(path))
            {
                return false;
            }
            UpdateScriptPath = path;
            return true;
        }

        /// <summary>
        ///     更新対象の取得/設定
        /// </summary>
        public List<BEFinancingItem> Targets { get; set; }
    }
}
