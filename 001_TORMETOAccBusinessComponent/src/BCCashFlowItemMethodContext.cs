/*
 * Loads and holds cash flow item data for the save process, on top of the base master method
 * context. Retrieve fetches rows by ID through the data access object and keeps the first one in
 * Source. RetrieveUpdateScript builds the update SQL file path once and caches it in
 * UpdateScriptPath, so later calls reuse it. Targets carries the list of records being processed.
 */
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using System.Collections.Generic;
using TORMETO.Acc.DataAccess;


namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 「キャッシュ・フロー項目」の振舞いを定義した局面メソッドコンテキストクラスです。
    /// </summary>
    /// <remarks>
    /// キャッシュ・フロー項目登録時の保存プロセスで使用します。
    /// </remarks>
    internal class BCCashFlowItemMethodContext : BCMasterMethodContext, ICollectionMethodContext<BECashFlowItem>
    {
        #region プロパティ

        /// <summary>
        /// 科目ハンドラコンテキスト
        /// </summary>
        public BCKmkMethodContext KmkContext { get; set; }

        /// <summary>
        /// 補助ハンドラコンテキスト
        /// </summary>
        public BCHojoMethodContext HojoContext { get; set; }

        /// <summary>
        /// キャッシュ・フロー項目更新用SQLのパス
        /// </summary>
        public string UpdateScriptPath { get; private set; }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// デフォルトのコンストラクタ。
        /// </summary>
        public BCCashFlowItemMethodContext()
            : base()
        {
        }

        /// <summary>
        /// マスタシステムコンポーネントよりインスタンスが生成される場合のコンストラクタ。
        /// </summary>
        /// <param name="result">利用結果クラス</param>
        public BCCashFlowItemMethodContext(BaseFramework.BusinessResult result)
            : base(result)
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// マスタ名称
        /// </summary>
        public override string MasterName
        {
            get { return "キャッシュ・フロー項目"; }
        }

        /// <summary>
        /// ロック用キーとして利用します。
        /// </summary>
        public override string LockName
        {
            // The value is constant, so every instance returns the same lock key.
            get { return "CashFlowItem"; }
        }
        #endregion

        #region レコード取得

        /// <summary>
        /// ID指定でキャッシュ・フロー項目を取得します。
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="forUpdate">更新用に取得するかどうか</param>
        /// <returns>取得できた場合True</returns>
        public override bool Retrieve(int id, bool forUpdate)
        {
            DACashFlowItem Dac = DAFactory.Instance.CreateDACashFlowItem();

            BECashFlowItemCondition condition = new BECashFlowItemCondition();
            // Only Id is set on the condition; forUpdate is passed straight through to Select.
            condition.Id = id;

            List<BECashFlowItem> entityList = Dac.Select(condition, forUpdate);
            // No matching row gives false and leaves Source as it was.
            if (1 > entityList.Count)
            {
                return false;
            }

            // If more than one row comes back, only the first is kept.
            this.Source = entityList[0];

            return true;
        }

        /// <summary>
        /// キャッシュ・フロー項目更新用SQLのパスを取得します。
        /// </summary>
        /// <returns>キャッシュ・フロー項目更新用SQLのパスの取得に成功した場合True</returns>
        public bool RetrieveUpdateScript()
        {
            // 取得済みならスキップ
            if (!string.IsNullOrEmpty(this.UpdateScriptPath))
            {
                // Once a non-empty path is cached, no new path is built.
                return true;
            }
            else
            {
                // キャッシュ・フロー項目更新用SQLのパス取得
                string path = PathCreator.CreateScriptFilePath("CashFlowItem.Update.sql");

                if (string.IsNullOrEmpty(path))
                {
                    // UpdateScriptPath stays empty on failure, so the next call tries to build the
                    // path again.
                    return false;
                }

                // Cached here so that later calls take the early return above.
                this.UpdateScriptPath = path;
            }
            return true;
        }
        #endregion

        #region 対象レコード

        /// <summary>
        /// 対象レコード
        /// </summary>
        public List<BECashFlowItem> Targets { get; set; }

        #endregion
    }
}
