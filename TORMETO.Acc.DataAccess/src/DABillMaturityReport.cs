using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// BillMaturityReport のデータアクセスです。
    /// </summary>
    public class DABillMaturityReport : DAAccBase
    {
        /// <summary>SelectData</summary>
        public List<BEJournalData> SelectData(List<int> intList)
        {
            // 摘要（ID）のある伝票・行の仕訳データ（借方・貸方）
            return this.Query<BEJournalData>("SELECT d.* FROM \"JournalData\" d JOIN \"JournalRem\" r ON r.\"JournalHeaderId\" = d.\"JournalHeaderId\" AND r.\"LineNumber\" = d.\"LineNumber\" "
                + "WHERE r.\"Id\" = ANY(@p0) ORDER BY d.\"JournalHeaderId\", d.\"LineNumber\", d.\"DrCrMode\"", intList.ToArray());
        }

        /// <summary>SelectHeader</summary>
        public List<BEJournalHeader> SelectHeader(BEAccCondition accCondition, BEComp comp)
        {
            // 会社の会計期間の登録済みの伝票（手形の期日は摘要の番号 1 で見るため、伝票日付では絞らない）
            return this.Query<BEJournalHeader>("SELECT h.* FROM \"JournalHeader\" h WHERE h.\"State\" = @p0 AND h.\"Date\" BETWEEN @p1 AND @p2 ORDER BY h.\"Date\", h.\"Number\", h.\"Id\"",
                JournalState.Rgt, comp.StartDate, comp.EndDate);
        }

        /// <summary>SelectRem</summary>
        public List<BEJournalRem> SelectRem(BEAccCondition accCondition, List<int> intList, BEComp comp)
        {
            // 伝票の摘要のうち、番号 1（手形期日）が 6 桁のもの（期日への変換と期間の判定は呼び出し側が行う）
            return this.Query<BEJournalRem>("SELECT r.* FROM \"JournalRem\" r WHERE r.\"JournalHeaderId\" = ANY(@p0) AND length(r.\"Number1\") = 6 ORDER BY r.\"JournalHeaderId\", r.\"LineNumber\"",
                intList.ToArray());
        }
    }
}
