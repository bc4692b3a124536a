/*
 * Inserts, updates and selects ValuationOut rows, writing the six columns in Columns besides Id.
 * Select filters by Id and BookType, orders by BookType, and can lock the rows it reads.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// ValuationOut のデータアクセスです。
    /// </summary>
    public class DAValuationOut : DAAccBase
    {
        /// <summary>Insert</summary>
        public BEValuationOut Insert(BEValuationOut valuationOut)
        {
            // The returned entity comes from InsertEntity, not from the argument.
            return this.InsertEntity("ValuationOut", valuationOut, Columns);
        }

        /// <summary>Select</summary>
        public List<BEValuationOut> Select(BEValuationOutCondition valuationOutCondition, bool forUpdate = false)
        {
            List<object> values = new List<object>();
            // "1 = 1" lets each filter start with AND; a null condition returns all rows.
            string where = " WHERE 1 = 1";
            // An Id of 0 counts as no filter.
            if (valuationOutCondition != null && valuationOutCondition.Id != 0)
            {
                where += " AND \"Id\" = " + Param(values, valuationOutCondition.Id);
            }
            // 帳簿区分は 1 行ずつ登録される（UK_ValuationOut_BookType）ので、演算子の指定がなくても帳簿区分を指定すればその帳簿区分の行を返す
            if (valuationOutCondition != null && (valuationOutCondition.BookTypeOperator != WhereQueryOperator.None || valuationOutCondition.BookType != default(BookType)))
            {
                where += " AND " + Compare("BookType", valuationOutCondition.BookTypeOperator, values, valuationOutCondition.BookType);
            }
            // With forUpdate, FOR UPDATE locks the returned rows until the transaction ends.
            return this.Query<BEValuationOut>("SELECT * FROM \"ValuationOut\"" + where + " ORDER BY \"BookType\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }

        /// <summary>Update</summary>
        public BEValuationOut Update(BEValuationOut valuationOut, ref int affectedCount)
        {
            // The count is overwritten, not added to; 0 means no row with that Id was updated. The
            // same object is returned.
            affectedCount = this.UpdateEntity("ValuationOut", valuationOut, Columns);
            return valuationOut;
        }

        #region private methods

        /// <summary>
        /// 書き込む列（Id 以外）
        /// </summary>
        private static readonly string[] Columns = new string[] { "BookType", "Kasidaore", "Genka", "Genson", "MGenka", "MGenson" };

        #endregion
    }
}
