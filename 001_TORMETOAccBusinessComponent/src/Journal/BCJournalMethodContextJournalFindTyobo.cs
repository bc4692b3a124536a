/*
 * Ledger-book variant of the journal search. It reuses the parent's constructors and condition
 * building, but runs SelectJournalTyobo instead of SelectJournal and reports CheckMatchMasterLock
 * as true.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 帳簿用の仕訳検索コンテキスト
    /// </summary>
    class BCJournalMethodContextJournalFindTyobo : BCJournalMethodContextJournalFind
    {
        #region コンストラクタ
        /// <summary>
        /// Chains implicitly to the parent's parameterless constructor, which creates a fresh
        /// result list.
        /// </summary>
        public BCJournalMethodContextJournalFindTyobo()
        {
        }

        public BCJournalMethodContextJournalFindTyobo(BusinessEntityResult<List<BEJournal>> result)
            :base(result)
        {
        }

        public BCJournalMethodContextJournalFindTyobo(BusinessEntityResult<List<BEJournal>> result, JournalMasterContainer masterContainer)
            :base(result, masterContainer)
        {
        }
        #endregion

        /// <summary>
        /// マスタ照合情報
        /// </summary>
        public override bool CheckMatchMasterLock 
        {
            get 
            {
                // Constant, independent of the condition or result.
                return true;
            } 
        }

        /// <summary>
        /// 検索を行います
        /// </summary>
        /// <param name="condition">検索条件</param>
        /// <returns>検索結果</returns>
        public override List<BEJournal> ExecSelect(BEJournalHeaderCondition condition)
        {
            // Takes the same condition and false flag as the parent, but calls the book-specific
            // query.
            return DAFactory.Instance.CreateDAJournal().SelectJournalTyobo(condition, false);
        }
    }
}
