/*
 * Reads and writes FeeClass rows by Id through the base class's entity helpers, with Columns
 * naming the fields that Insert and Update write.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// FeeClass のデータアクセスです。
    /// </summary>
    public class DAFeeClass : DAAccBase
    {
        /// <summary>
        /// FeeClass のテーブルの列（Id と UpdateTime はデータアクセスの基底クラスが扱う。? は 0 を NULL にする参照 ID）
        /// </summary>
        private static readonly string[] Columns = { "Name", "FeeRange2", "FeeRange1" };

        /// <summary>Delete</summary>
        public void Delete(BEFeeClass feeClass)
        {
            // Removes only the row with this Id; no related rows are deleted here.
            this.ExecuteNonQuery("DELETE FROM \"FeeClass\" WHERE \"Id\" = @p0", feeClass.Id);
        }

        /// <summary>Insert</summary>
        public BEFeeClass Insert(BEFeeClass feeClass)
        {
            return this.InsertEntity("FeeClass", feeClass, Columns);
        }

        /// <summary>Select</summary>
        public List<BEFeeClass> Select(BEFeeClassCondition feeClassCondition, bool forUpdate = false)
        {
            // AddIdFilter fills where and values together, so each clause and the value it needs
            // are added as a pair.
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            if (feeClassCondition != null)
            {
                AddIdFilter(where, values, "Id", feeClassCondition.IdOperator, feeClassCondition.Id, feeClassCondition.IdCollection);
            }
            // With a null condition no filter is added and every row is returned, ordered by Id;
            // forUpdate appends FOR UPDATE to lock the rows read.
            return this.Query<BEFeeClass>("SELECT * FROM \"FeeClass\"" + Where(where) + " ORDER BY \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }

        /// <summary>Update</summary>
        public BEFeeClass Update(BEFeeClass feeClass, out int affectedCount)
        {
            // affectedCount comes straight from UpdateEntity, and the entity is returned as it was
            // passed in.
            affectedCount = this.UpdateEntity("FeeClass", feeClass, Columns);
            return feeClass;
        }
    }
}
