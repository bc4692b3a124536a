/*
 * Builds operation-log entries for transferred journals. CreateTransferLogs maps each journal, in
 * input order, to one creation log. The summary names the slip by its header date and number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.BCLogger;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.BusinessComponent.Constraints.Journal;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 安全でない仕訳の引継ぎ
    /// </summary>
    internal class BCJournalMethodContextUnsafeTransfer : BCJournalMethodContextBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCJournalMethodContextUnsafeTransfer()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">インナークラス</param>
        public BCJournalMethodContextUnsafeTransfer(BusinessResult result)
            : base(result)
        {
        }

        public BCJournalMethodContextUnsafeTransfer(BusinessResult result, JournalMasterContainer masterContainer)
            : base(result, masterContainer)
        {
        }

        public List<BEOperationLog> CreateTransferLogs(IEnumerable<BEJournal> journals)
        {
            // ToList runs the mapping at once and returns a new list; an empty input gives an
            // empty list.
            return journals.Select(target => this.CreateLog(target)).ToList();
        }

        /// <summary>
        /// ログを取る
        /// </summary>
        /// <returns></returns>
        private BEOperationLog CreateLog(BEJournal target)
        {
            var header = target.JournalHeader;

            // The date is formatted by ToAccSeirekiString and the number by ToString, so the
            // summary text depends on that extension's date format. The entity name and type are
            // the same for every entry.
            return new BEOperationLog()
                         {
                             TargetEntityName = "仕訳",
                             Type = OperationLogType.Create,
                             Summary = string.Format("伝票[{0} {1}]を作成", header.Date.ToAccSeirekiString(), header.Number.ToString())
                         };

        }
    }
}
