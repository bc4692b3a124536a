using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// TaxClassModify のデータアクセスです。
    /// </summary>
    public class DATaxClassModify : DAAccBase
    {
        /// <summary>SelectIdList</summary>
        public List<BEJournalBookId> SelectIdList(BETaxClassModifyJournalBookIdCondition taxClassModifyJournalBookIdCondition)
        {
            // 消費税区分の一括変更の対象は、同じ条件（仕訳帳の伝票 ID の条件）で仕訳帳が選ぶ伝票
            return DAFactory.Instance.CreateDaJournalBook().SelectIdList(taxClassModifyJournalBookIdCondition, JournalNumberMode.NonCheck);
        }
    }
}
