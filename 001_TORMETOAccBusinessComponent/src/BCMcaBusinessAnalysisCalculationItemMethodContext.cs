/*
 * Holds the per-call state for work on business analysis calculation items: a single item read by
 * id into Source, all rows read into a dictionary keyed by Id, the master lock list and the total
 * axis list. Each loader returns true at once when its field is already set, so callers can ask
 * for the same data many times and only the first successful call reads the database, the cache or
 * another component. A failure from another component is recorded on the context through
 * SetAccConstraintError and reported as false. The field stays null after a failure, so a later
 * call tries again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 経営分析表計算項目の処理のためのメソッド コンテキスト
    /// </summary>
    internal class BCMcaBusinessAnalysisCalculationItemMethodContext :
        BCMasterMethodContext, ICollectionMethodContext<BEMcaBusinessAnalysisCalculationItem>
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public BCMcaBusinessAnalysisCalculationItemMethodContext()
        {
        }

        /// <summary>
        /// 実行結果を指定するコンストラクタです。
        /// </summary>
        /// <param name="result">実行結果</param>
        public BCMcaBusinessAnalysisCalculationItemMethodContext(BusinessResult result)
            : base(result)
        {
        }

        #endregion

        #region マスタ名

        /// <summary>
        /// マスタ名を取得します。
        /// </summary>
        public override string MasterName
        {
            get { return "経営分析表計算項目"; }
        }

        #endregion

        #region Lock名

        /// <summary>
        /// システム名を取得します。
        /// </summary>
        public override string LockName
        {
            get { return "McaBusinessAnalysisCalculationItem"; }
        }

        #endregion
        #region 行Dictionary

        /// <summary>
        /// 経営分析表計算項目行Dictionaryを取得または設定します。
        /// </summary>
        public Dictionary<int, BEMcaBusinessAnalysisCalculationItem> ItemDictionary { get; set; }

        #endregion

        #region ロックリスト

        /// <summary>
        /// システムロック情報リストを取得または設定します。
        /// </summary>
        public List<BEMasterLock> MasterLockList { get; set; }

        #endregion

        #region ターゲットリスト

        /// <summary>
        /// 経営分析表計算項目リストを取得または設定します。
        /// </summary>
        public List<BEMcaBusinessAnalysisCalculationItem> Targets { get; set; }

        #endregion
        #region 合計軸リスト

        /// <summary>
        /// 合計軸行リストを取得または設定します。
        /// </summary>
        public List<BEMcaBusinessAnalysisTotalAxis> ToTalAxisItem { get; private set; }

        #endregion

        #region Get

        /// <summary>
        /// 経営分析表計算項目の取得処理の本体を提供します。
        /// </summary>
        /// <param name="id">経営分析表計算項目ID</param>
        /// <param name="forUpdate">更新の準備のために取得するかどうか</param>
        public override bool Retrieve(int id, bool forUpdate)
        {
            // The condition filters on Id only, so the query should match at most one row for an
            // existing item.
            var condition = new BEMcaBusinessAnalysisCalculationItemCondition {Id = id};

            var dao = DAFactory.Instance.CreateDAMcaBusinessAnalysisCalculationItem();

            // forUpdate is passed straight through to SelectWrapper; this method adds no locking
            // of its own.
            var list = dao.SelectWrapper(condition, forUpdate);

            // Only the first row is kept when more than one comes back. With no rows the method
            // returns false and leaves Source unchanged.
            if (1 <= list.Count)
            {
                Source = list[0];
                return true;
            }

            return false;
        }

        #endregion

        #region GetItemAll

        /// <summary>
        /// 経営分析表計算項目行リストの取得処理の本体を提供します。
        /// </summary>
        /// <param name="forUpdate">更新の準備のために取得するかどうか</param>
        public bool RetrieveItemAll(bool forUpdate)
        {
            // 取得済みの場合は処理しない

            if (ItemDictionary != null) return true;

            // A null condition is passed here instead of the Id filter that Retrieve uses, and
            // every row returned goes into the dictionary.
            var list = DAFactory.Instance.CreateDAMcaBusinessAnalysisCalculationItem().SelectWrapper(null, forUpdate);

            if (1 <= list.Count)
            {
                // ToDictionary throws if two rows share an Id. An empty result skips this line and
                // leaves ItemDictionary null, so the next call queries again.
                ItemDictionary = list.ToDictionary(item => item.Id);

                return true;
            }

            return false;
        }
        #endregion

        #region RetrieveMasterLock

        /// <summary>
        /// システムロック情報リストを取得します。
        /// </summary>
        /// <returns>true：検証成功、false：検証失敗</returns>
        public bool RetrieveMasterLock()
        {
            //現在、すでに取得済みならば、処理しません
            if (MasterLockList != null) return true;

            // The current business process context is needed as the key for the master lock cache
            // lookup below.
            BPContext context = CallContextAccessor.GetBPContext();
            //システムロック情報リストの取得（キャシュ読込）
            this.MasterLockList = CacheToolFactory.CreateMasterLocksCacheTool().Get(context);
            // A cache hit ends the method here. A null from the cache falls through to ask the
            // area user component for Title-type locks.
            if (this.MasterLockList != null) return true;

            BusinessEntityResult<List<BEMasterLock>> result
                = BCFactory.Instance.CreateBCAreaUserInternal().GetMasterLock_Internal(MasterLockItemType.Title);
            // On error the field is still null from the cache miss, so a retry will go back to the
            // cache first.
            if (result.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(result);
                return false;
            }
            //システムロック情報リストに返却値を設定します
            this.MasterLockList = result.Target;
            return true;
        }
        #endregion

        #region RetrieveAxis

        /// <summary>
        /// 集計軸項目リストを取得します。
        /// </summary>
        /// <returns>処理結果</returns>
        public bool RetrieveAxis()
        {
            // 取得済みならば、処理しません
            if (ToTalAxisItem != null) return true;

            // 合計軸リストの取得
            var result = BCFactory.Instance.CreateBCMcaBusinessAnalysisTotalItem().GetAxis();

            // An error from the total item component is copied onto this context's result, and
            // ToTalAxisItem stays null.
            if (result.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(result);

                return false;
            }

            // 取得した合計軸項目リストをBusinessMethodContextにセットします。
            this.ToTalAxisItem = result.Target;
            return true;
        }
        #endregion
    }
}
