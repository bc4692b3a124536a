/*
 * Stores TaxInfo rows, an item name with numeric, money, text and overwrite values, through the
 * base class's InsertEntity and UpdateEntity with the Columns list. Select filters by Id and item
 * name and orders by Id.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// TaxInfo のデータアクセスです。
    /// </summary>
    public class DATaxInfo : DAAccBase
    {
        /// <summary>
        /// TaxInfo のテーブルの列（Id と UpdateTime はデータアクセスの基底クラスが扱う。? は 0 を NULL にする参照 ID）
        /// </summary>
        private static readonly string[] Columns = { "ItemName", "DataType", "Numeric", "Money", "Text", "Overwrite" };

        /// <summary>BatchInsert</summary>
        public List<BETaxInfo> BatchInsert(List<BETaxInfo> taxInfoList, ref int affectedCount)
        {
            // Each item is inserted on its own.
            taxInfoList.ForEach(item => this.InsertEntity("TaxInfo", item, Columns));
            // affectedCount is overwritten with the list length; it is not summed from what the
            // inserts report.
            affectedCount = taxInfoList.Count;
            return taxInfoList;
        }

        /// <summary>BatchUpdate</summary>
        public List<BETaxInfo> BatchUpdate(List<BETaxInfo> taxInfoList, ref int affectedCount)
        {
            foreach (var item in taxInfoList)
            {
                // Unlike BatchInsert and Update, this adds to the incoming ref value instead of
                // resetting it, so a caller wanting a plain count must pass 0. For example,
                // starting at 2 and updating three matched rows ends at 5.
                affectedCount += this.UpdateEntity("TaxInfo", item, Columns);
            }
            return taxInfoList;
        }

        /// <summary>Select</summary>
        public List<BETaxInfo> Select(BETaxInfoCondition taxInfoCondition, bool forUpdate = false)
        {
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            if (taxInfoCondition != null)
            {
                AddIdFilter(where, values, "Id", taxInfoCondition.IdOperator, taxInfoCondition.Id, taxInfoCondition.IdCollection);
                // A null or empty ItemName adds no filter; otherwise the name must match exactly.
                if (!string.IsNullOrEmpty(taxInfoCondition.ItemName))
                {
                    where.Add("\"ItemName\" = " + Param(values, taxInfoCondition.ItemName));
                }
            }
            return this.Query<BETaxInfo>("SELECT * FROM \"TaxInfo\"" + Where(where) + " ORDER BY \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }

        /// <summary>Update</summary>
        public BETaxInfo Update(BETaxInfo taxInfo, ref int affectedCount)
        {
            // Here the ref value is overwritten, not added to as in BatchUpdate.
            affectedCount = this.UpdateEntity("TaxInfo", taxInfo, Columns);
            return taxInfo;
        }
    }
}
