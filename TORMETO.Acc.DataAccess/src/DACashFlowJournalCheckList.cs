/*
 * Builds the data for a cash-flow journal check list. SelectIdList finds registered slips in a
 * date range, with optional journal class, number and department filters, that have a line whose
 * account carries a cash-flow item for the chosen calculation method. It gathers the journal data
 * ids of each such slip into one BEJournalBookId, and IsExist only tests whether that list is
 * non-empty. The id lists then go to GetHeaderList for the slip headers and to GetDetailList for
 * debit/credit line pairs. Both sort by date, number and header id, so headers and details come
 * out in the same slip order.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// CashFlowJournalCheckList のデータアクセスです。
    /// </summary>
    public class DACashFlowJournalCheckList : DAAccBase
    {
        /// <summary>GetDetailList</summary>
        public List<BECashFlowJournalCheckListDetail> GetDetailList(List<BEJournalBookId> journalBookIdList)
        {
            // 対象の仕訳データを含む行ごとに、借方・貸方の仕訳データを 1 件の明細にまとめる（伝票・行の順）
            List<int> idList = new List<int>();
            // The DrCrIdList of every slip is flattened into one array for ANY(@p0); an id that
            // appears twice yields no extra row, because the subquery takes DISTINCT (header,
            // line) pairs.
            journalBookIdList.ForEach(journalBookId => idList.AddRange(journalBookId.DrCrIdList));
            return this.Query<BEInputSlipData>("SELECT x.\"JournalHeaderId\", x.\"LineNumber\", "
                + "dr.\"Id\" AS \"DrId\", dr.\"KmkId\" AS \"DrKmkId\", dr.\"HojoId\" AS \"DrHojoId\", dr.\"BuId\" AS \"DrBuId\", dr.\"TaxClassId\" AS \"DrTaxClassId\", dr.\"Money\" AS \"DrMoney\", dr.\"TaxMoney\" AS \"DrTaxMoney\", "
                + "cr.\"Id\" AS \"CrId\", cr.\"KmkId\" AS \"CrKmkId\", cr.\"HojoId\" AS \"CrHojoId\", cr.\"BuId\" AS \"CrBuId\", cr.\"TaxClassId\" AS \"CrTaxClassId\", cr.\"Money\" AS \"CrMoney\", cr.\"TaxMoney\" AS \"CrTaxMoney\" "
                + "FROM (SELECT DISTINCT \"JournalHeaderId\", \"LineNumber\" FROM \"JournalData\" WHERE \"Id\" = ANY(@p0)) x JOIN \"JournalHeader\" h ON h.\"Id\" = x.\"JournalHeaderId\" "
                + "LEFT JOIN \"JournalData\" dr ON dr.\"JournalHeaderId\" = x.\"JournalHeaderId\" AND dr.\"LineNumber\" = x.\"LineNumber\" AND dr.\"DrCrMode\" = @p1 "
                + "LEFT JOIN \"JournalData\" cr ON cr.\"JournalHeaderId\" = x.\"JournalHeaderId\" AND cr.\"LineNumber\" = x.\"LineNumber\" AND cr.\"DrCrMode\" = @p2 "
                + "ORDER BY h.\"Date\", h.\"Number\", h.\"Id\", x.\"LineNumber\"", idList.ToArray(), DrCrMode.Dr, DrCrMode.Cr)
                .ConvertAll(data => new BECashFlowJournalCheckListDetail { SlipData = data });
        }

        /// <summary>GetHeaderList</summary>
        public List<BEJournalBookHeader> GetHeaderList(List<BEJournalBookId> journalBookIdList)
        {
            // Headers are sorted the same way as GetDetailList's details. Selecting Id a second
            // time as JournalHeaderId fills that property of the entity as well.
            return this.Query<BEJournalBookHeader>("SELECT h.*, h.\"Id\" AS \"JournalHeaderId\" FROM \"JournalHeader\" h WHERE h.\"Id\" = ANY(@p0) ORDER BY h.\"Date\", h.\"Number\", h.\"Id\"",
                journalBookIdList.ConvertAll(journalBookId => journalBookId.JournalHeaderId).ToArray());
        }

        /// <summary>IsExist</summary>
        public bool IsExist(BECashFlowJournalCheckListIdListCondition cashFlowJournalCheckListIdListCondition)
        {
            // Runs the full id query and only counts the result, so an empty match gives false.
            return this.SelectIdList(cashFlowJournalCheckListIdListCondition).Count > 0;
        }

        /// <summary>SelectIdList</summary>
        public List<BEJournalBookId> SelectIdList(BECashFlowJournalCheckListIdListCondition cashFlowJournalCheckListIdListCondition)
        {
            // 期間の登録済みの伝票のうち、計算方法（直接法・間接法）のキャッシュ・フロー項目を設定した科目の行のある伝票ごとに、その伝票のすべての仕訳データを返す
            BECashFlowJournalCheckListIdListCondition condition = cashFlowJournalCheckListIdListCondition;
            // Param calls fill this list in the order the placeholders appear in the text, so the
            // whole SQL text is built before values.ToArray() is passed.
            List<object> values = new List<object>();
            // The direct method looks only at the debit and credit direct item columns, while the
            // indirect method also accepts the PL indirect item. COALESCE is non-null when any one
            // of the listed columns is set.
            string cfItem = condition.CalcType == CFCalcType.DirectMethod
                ? "COALESCE(k.\"DrCfDirectId\", k.\"CrCfDirectId\")" : "COALESCE(k.\"DrCfIndirectId\", k.\"CrCfIndirectId\", k.\"PlCfIndirectId\")";
            string where = " WHERE h.\"State\" = " + Param(values, JournalState.Rgt) + " AND h.\"Date\" BETWEEN " + Param(values, condition.CalcDateFrom) + " AND " + Param(values, condition.CalcDateTo);
            // A JournalClassTo left at its default turns off the class range, and JournalClassFrom
            // is then ignored.
            if (condition.JournalClassTo != default(JournalClass))
            {
                where += " AND h.\"JournalClass\" BETWEEN " + Param(values, condition.JournalClassFrom) + " AND " + Param(values, condition.JournalClassTo);
            }
            // An upper slip number of 0 turns off the number range.
            if (condition.JournalNumberTo != 0)
            {
                where += " AND h.\"Number\" BETWEEN " + Param(values, condition.JournalNumberFrom) + " AND " + Param(values, condition.JournalNumberTo);
            }
            // The department filter goes only inside the EXISTS, so it limits which line must
            // carry the cash-flow item, not which lines are returned. An empty list adds no
            // filter.
            string buWhere = condition.BuIdList.Count > 0 ? " AND d.\"BuId\" = ANY(" + Param(values, condition.BuIdList.ToArray()) + ")" : string.Empty;
            List<BEJournalBookId> list = new List<BEJournalBookId>();
            BEJournalBookId current = null;
            // Returns every data row (alias a) of each qualifying slip, not just its cash-flow
            // lines. The row id is read into the DrId property to carry it. Within a slip, rows
            // come in line-number order, then by DrCrMode.
            foreach (BEInputSlipData row in this.Query<BEInputSlipData>("SELECT a.\"JournalHeaderId\", a.\"Id\" AS \"DrId\" FROM \"JournalData\" a JOIN \"JournalHeader\" h ON h.\"Id\" = a.\"JournalHeaderId\"" + where
                + " AND EXISTS (SELECT 1 FROM \"JournalData\" d JOIN \"Kmk\" k ON k.\"Id\" = d.\"KmkId\" WHERE d.\"JournalHeaderId\" = h.\"Id\" AND " + cfItem + " IS NOT NULL" + buWhere + ")"
                + " ORDER BY h.\"Date\", h.\"Number\", h.\"Id\", a.\"LineNumber\", a.\"DrCrMode\"", values.ToArray()))
            {
                // Rows arrive grouped by header because of the ORDER BY, so a change of
                // JournalHeaderId starts a new entry. For example, rows (H5, 1), (H5, 2), (H7, 3)
                // give two entries holding [1, 2] and [3].
                if (current == null || current.JournalHeaderId != row.JournalHeaderId)
                {
                    current = new BEJournalBookId { JournalHeaderId = row.JournalHeaderId };
                    list.Add(current);
                }
                current.DrCrIdList.Add(row.DrId);
            }
            // Empty when no slip matches.
            return list;
        }
    }
}
