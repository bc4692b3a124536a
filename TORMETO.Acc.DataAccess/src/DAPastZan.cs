using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// PastZan のデータアクセスです。
    /// </summary>
    public class DAPastZan : DAAccBase
    {
        /// <summary>BatchDelete</summary>
        public void BatchDelete(BEPastZanReportCondition pastZanReportCondition, int value, int value2) => throw NotFilled(nameof(BatchDelete));

        /// <summary>BatchDelete</summary>
        public void BatchDelete(int buId, int kmkId, int hojoId, BEPastCompTerm pastCompTerm, List<ManageClass> manageClassList) => throw NotFilled(nameof(BatchDelete));

        /// <summary>BatchDeleteReflectMoneyTarget</summary>
        public void BatchDeleteReflectMoneyTarget(BEPastZanReportCondition pastZanReportCondition, int kmkId, bool forUpdate, int targetBuId, BuManageMode buManageMode) => throw NotFilled(nameof(BatchDeleteReflectMoneyTarget));

        /// <summary>BatchInsert</summary>
        public void BatchInsert(List<BEPastZanCore> pastZanCoreList, out int affectedCount) => throw NotFilled(nameof(BatchInsert));

        /// <summary>BatchUpdate</summary>
        public void BatchUpdate(List<BEPastZanCore> pastZanCoreList) => throw NotFilled(nameof(BatchUpdate));

        /// <summary>Delete</summary>
        public void Delete(int valueId) => throw NotFilled(nameof(Delete));

        /// <summary>ExistsCRKmkPastZan</summary>
        public bool ExistsCRKmkPastZan() => throw NotFilled(nameof(ExistsCRKmkPastZan));

        /// <summary>GetPastZanReportList</summary>
        public List<BEPastZanReport> GetPastZanReportList(BEPastZanReportCondition pastZanReportCondition, List<BEPastMonthRange> pastMonthRangeList, bool forUpdate, int targetBuId, TaxCalcMode taxCalcMode) => throw NotFilled(nameof(GetPastZanReportList));

        /// <summary>Insert</summary>
        public BEPastZanCore Insert(BEPastZanCore pastZanCore) => throw NotFilled(nameof(Insert));

        /// <summary>Select</summary>
        public List<BEPastZanCore> Select(BEPastZanCondition pastZanCondition) => throw NotFilled(nameof(Select));

        /// <summary>Select</summary>
        public List<BEPastZanCore> Select(BEPastZanReportCondition pastZanReportCondition, int kmkId, int hojoId, bool forUpdate = false) => throw NotFilled(nameof(Select));

        /// <summary>SelectCount</summary>
        public int SelectCount(BEPastZanCondition pastZanCondition) => throw NotFilled(nameof(SelectCount));

        /// <summary>SelectDataCount</summary>
        public int SelectDataCount() => throw NotFilled(nameof(SelectDataCount));

        /// <summary>SelectReflectKmkFromMoneyData</summary>
        public List<BEPastZanCore> SelectReflectKmkFromMoneyData(BEPastZanReportCondition pastZanReportCondition, int kmkId, bool forUpdate, int targetBuId, TaxCalcMode taxCalcMode, BuManageMode buManageMode) => throw NotFilled(nameof(SelectReflectKmkFromMoneyData));

        /// <summary>Update</summary>
        public BEPastZanCore Update(BEPastZanCore pastZanCore, out int affectedCount) => throw NotFilled(nameof(Update));
    }
}
