/*
 * Reads and writes rows of the ApprovalCaption table through the DAAccBase helpers: Insert and
 * Update pass the whole entity to InsertEntity and UpdateEntity with no column list, and Select
 * returns every row.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// ApprovalCaption のデータアクセスです。
    /// </summary>
    public class DAApprovalCaption : DAAccBase
    {
        /// <summary>Insert</summary>
        public BEApprovalCaption Insert(BEApprovalCaption approvalCaption)
        {
            return this.InsertEntity("ApprovalCaption", approvalCaption);
        }

        /// <summary>Select</summary>
        public List<BEApprovalCaption> Select(bool forUpdate)
        {
            // Rows come back in Id order; with forUpdate the query ends in FOR UPDATE, which locks
            // the returned rows for the current transaction.
            return this.Query<BEApprovalCaption>("SELECT * FROM \"ApprovalCaption\" ORDER BY \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty));
        }

        /// <summary>Update</summary>
        public BEApprovalCaption Update(BEApprovalCaption approvalCaption, out int affectedCount)
        {
            affectedCount = this.UpdateEntity("ApprovalCaption", approvalCaption);
            // The entity passed in is returned; only affectedCount carries the database result.
            return approvalCaption;
        }
    }
}
