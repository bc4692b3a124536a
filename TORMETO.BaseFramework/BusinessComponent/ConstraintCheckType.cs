using System;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 制約チェックの種類を表します。
    /// </summary>
    public enum ConstraintCheckType
    {
        #region 値

        /// <summary>Register</summary>
        Register = 0,

        /// <summary>Erase</summary>
        Erase = 1,

        /// <summary>CombinationAreaKmk</summary>
        CombinationAreaKmk = 2,

        /// <summary>CombinationAreaBu</summary>
        CombinationAreaBu = 3,

        /// <summary>Update</summary>
        Update = 4,

        /// <summary>NotApprove</summary>
        NotApprove = 5,

        /// <summary>Modify</summary>
        Modify = 6,

        /// <summary>Create</summary>
        Create = 7,

        /// <summary>Approve</summary>
        Approve = 8,

        /// <summary>ApprovalJournalInputLockEntity</summary>
        ApprovalJournalInputLockEntity = 9,

        /// <summary>ApprovalCancelJournalInputLockEntity</summary>
        ApprovalCancelJournalInputLockEntity = 10,

        #endregion
    }
}
