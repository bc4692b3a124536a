/*
 * Inserts, reads and updates Label rows without passing a column list.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// Label のデータアクセスです。
    /// </summary>
    public class DALabel : DAAccBase
    {
        /// <summary>Insert</summary>
        public BELabel Insert(BELabel label)
        {
            return this.InsertEntity("Label", label);
        }

        /// <summary>Select</summary>
        public List<BELabel> Select(BELabelCondition labelCondition, bool forUpdate = false)
        {
            // A null condition becomes Id 0. With the single parameter, @p0 = 0 OR Id = @p0
            // returns every label for 0, and for any other Id only the rows with that Id.
            int id = labelCondition == null ? 0 : labelCondition.Id;
            return this.Query<BELabel>("SELECT * FROM \"Label\" WHERE @p0 = 0 OR \"Id\" = @p0 ORDER BY \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), id);
        }

        /// <summary>Update</summary>
        public BELabel Update(BELabel label, ref int affectedCount)
        {
            // affectedCount is overwritten with UpdateEntity's result, not added to.
            affectedCount = this.UpdateEntity("Label", label);
            return label;
        }
    }
}
