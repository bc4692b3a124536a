using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// GeneralLedger のデータアクセスです。
    /// </summary>
    public class DAGeneralLedger : DAAccBase
    {
        /// <summary>SelectBreakdownOfSundry</summary>
        public List<BEGeneralLedgerData> SelectBreakdownOfSundry(List<BEGeneralLedgerData> generalLedgerDataList, int sundryKmkId, bool isFDReg) => throw NotFilled(nameof(SelectBreakdownOfSundry));

        /// <summary>SelectData</summary>
        public List<BEGeneralLedgerData> SelectData(List<BEGeneralLedgerId> generalLedgerIdList, bool forUpdate) => throw NotFilled(nameof(SelectData));

        /// <summary>SelectHojoIdList</summary>
        public List<int> SelectHojoIdList(BEGeneralLedgerIdListCondition generalLedgerIdListCondition) => throw NotFilled(nameof(SelectHojoIdList));

        /// <summary>SelectIdList</summary>
        public List<BEGeneralLedgerId> SelectIdList(BEGeneralLedgerIdListCondition generalLedgerIdListCondition) => throw NotFilled(nameof(SelectIdList));

        /// <summary>SelectKmkIdList</summary>
        public List<int> SelectKmkIdList(BEGeneralLedgerIdListCondition generalLedgerIdListCondition) => throw NotFilled(nameof(SelectKmkIdList));

        /// <summary>SelectOutputCandidate</summary>
        public List<BEOutputCandidate> SelectOutputCandidate(GeneralLedgerFindIdType generalLedgerFindIdType, BEGeneralLedgerIdListCondition generalLedgerIdListCondition, BuCondition buCondition) => throw NotFilled(nameof(SelectOutputCandidate));
    }
}
