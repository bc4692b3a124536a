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
        public BEApprovalCaption Insert(BEApprovalCaption approvalCaption) => throw NotFilled(nameof(Insert));

        /// <summary>Select</summary>
        public List<BEApprovalCaption> Select(bool forUpdate) => throw NotFilled(nameof(Select));

        /// <summary>Update</summary>
        public BEApprovalCaption Update(BEApprovalCaption approvalCaption, out int affectedCount) => throw NotFilled(nameof(Update));
    }
}
