/*
 * Reads ManageClassName rows, either one by id or all of them in id order, optionally locking them
 * for update, and writes back only the Name column of a given row.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// ManageClassName のデータアクセスです。
    /// </summary>
    public class DAManageClassName : DAAccBase
    {
        /// <summary>Select</summary>
        public List<BEManageClassName> Select(BEManageClassNameCondition manageClassNameCondition, bool forUpdate)
        {
            // A null condition or an Id of 0 becomes 0, which the query treats as "every row". Id
            // 3 selects only row 3.
            int id = manageClassNameCondition == null ? 0 : manageClassNameCondition.Id;
            return this.Query<BEManageClassName>("SELECT * FROM \"ManageClassName\" WHERE @p0 = 0 OR \"Id\" = @p0 ORDER BY \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), id);
        }

        /// <summary>Update</summary>
        public BEManageClassName Update(BEManageClassName manageClassName, out int affectedCount)
        {
            // Updates only the Name column. The affected-row count comes back through the out
            // parameter, and the same object is returned.
            affectedCount = this.UpdateEntity("ManageClassName", manageClassName, "Name");
            return manageClassName;
        }
    }
}
