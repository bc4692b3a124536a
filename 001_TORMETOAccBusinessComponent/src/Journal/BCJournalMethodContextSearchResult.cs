/*
 * Abstract base for journal contexts that work on search-result rows instead of full journals. Its
 * overrides tell the base class which master IDs to fetch: non-zero subsidiary-account and account
 * IDs, and no tax classes, because result rows carry none. RetrieveMasters reloads company and
 * common department data on each call, loads master locks only when missing, then loads accounts
 * for the rows. AdjustMasterLockInfo then stamps department and account lock types onto each row
 * from MasterContainer.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 仕訳　メソッドコンテキスト　検索結果
    /// </summary>
    internal abstract class BCJournalMethodContextSearchResult : BCJournalMethodContextBase<BEJournalSearchResult>
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCJournalMethodContextSearchResult()
            : base()
        {

        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result"></param>
        public BCJournalMethodContextSearchResult(BusinessResult result)
            :base(result)
        {

        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result"></param>
        /// <param name="masterContainer"></param>
        public BCJournalMethodContextSearchResult(BusinessResult result, JournalMasterContainer masterContainer)
            :base(result, masterContainer)
        {

        }

        #endregion


        #region メソッド

        /// <summary>
        /// 補助科目参照　対象補助科目ID取得
        /// </summary>
        /// <param name="entities">比較対象</param>
        /// <returns></returns>
        protected override IEnumerable<int> CreateRetrieveTargetHojoIds(IEnumerable<BEJournalSearchResult> entities)
        {
            // Zero means no subsidiary account. The query is deferred and keeps duplicates, so
            // three rows with HojoId 5 yield 5 three times.
            return
                from target in entities
                where target.HojoId != 0
                select target.HojoId;
        }

        /// <summary>
        /// 科目参照　対象科目ID取得
        /// </summary>
        /// <param name="entities">比較対象</param>
        /// <returns></returns>
        protected override IEnumerable<int> CreateRetrieveTargetKmkIds(IEnumerable<BEJournalSearchResult> entities)
        {
            // This works the same way as the subsidiary-account filter, skipping KmkId 0 and
            // keeping repeated IDs.
            return
                from target in entities
                where target.KmkId != 0
                select target.KmkId;
        }

        /// <summary>
        /// 消費税区分参照　対象消費税区分ID取得（検索結果は消費税区分を持たないので取得しない）
        /// </summary>
        /// <param name="entities">比較対象</param>
        /// <returns></returns>
        protected override IEnumerable<int> CreateRetrieveTargetTaxClassIds(IEnumerable<BEJournalSearchResult> entities)
        {
            // An empty sequence means no tax-class lookup is made for search results.
            return Enumerable.Empty<int>();
        }

        /// <summary>
        /// マスタ参照
        /// </summary>
        /// <param name="searchResults">検索結果</param>
        /// <returns></returns>
        public bool RetrieveMasters(IEnumerable<BEJournalSearchResult> searchResults)
        {
            // Unlike the Get context, XComp is fetched on every call, not only when null, and
            // CommonBu is not tried if XComp fails because of short-circuit evaluation.
            if (!RetrieveXComp() || !RetrieveCommonBu())
            {
                return false;
            }

            if (MasterLocks == null)
            {
                if (!RetrieveMasterLocks())
                {
                    return false;
                }
            }

            if (!this.RetrieveKmk(searchResults))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// マスタロック情報設定
        /// </summary>
        /// <param name="searchResults"></param>
        /// <returns></returns>
        public List<BEJournalSearchResult> AdjustMasterLockInfo(IEnumerable<BEJournalSearchResult> searchResults)
        {
            // The new list copies only references, so the rows updated below are the caller's own
            // objects.
            List<BEJournalSearchResult> adjustedResults = new List<BEJournalSearchResult>(searchResults);

            foreach (var searchResult in adjustedResults)
            {
                // The department lock type depends on both the row's KmkId and its BuId, while the
                // account lock type depends on KmkId alone.
                searchResult.BuLockType = JournalMasterLockChecker.GetBuLockType(searchResult.KmkId, searchResult.BuId, this.MasterContainer);
                searchResult.KmkLockType = JournalMasterLockChecker.GetKmkLockType(searchResult.KmkId, this.MasterContainer);
            }

            return adjustedResults;
        }

        #endregion
    }
}
