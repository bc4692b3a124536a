using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// PastCompTerm のデータアクセスです。
    /// </summary>
    public class DAPastCompTerm : DAAccBase
    {
        /// <summary>
        /// PastCompTerm のテーブルの列（Id と UpdateTime はデータアクセスの基底クラスが扱う。? は 0 を NULL にする参照 ID）
        /// </summary>
        private static readonly string[] Columns = { "YearBefore", "StartDate", "EndDate" };

        /// <summary>BatchDelete</summary>
        public void BatchDelete()
        {
            this.ExecuteNonQuery("DELETE FROM \"PastCompTerm\"");
        }

        /// <summary>InsertWrapper</summary>
        public BEPastCompTerm InsertWrapper(BEPastCompTerm pastCompTerm)
        {
            return this.InsertEntity("PastCompTerm", pastCompTerm, Columns);
        }

        /// <summary>SelectWrapper</summary>
        public List<BEPastCompTerm> SelectWrapper(BEPastCompTermCondition pastCompTermCondition, bool forUpdate = false)
        {
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            if (pastCompTermCondition != null)
            {
                AddIdFilter(where, values, "Id", WhereQueryOperator.None, pastCompTermCondition.Id, null);
            }
            return this.Query<BEPastCompTerm>("SELECT * FROM \"PastCompTerm\"" + Where(where) + " ORDER BY \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }

        /// <summary>UpdateWrapper</summary>
        public BEPastCompTerm UpdateWrapper(BEPastCompTerm pastCompTerm, out int affectedCount)
        {
            affectedCount = this.UpdateEntity("PastCompTerm", pastCompTerm, Columns);
            return pastCompTerm;
        }
    }
}
