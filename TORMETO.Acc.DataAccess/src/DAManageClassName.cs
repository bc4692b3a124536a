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
        public List<BEManageClassName> Select(BEManageClassNameCondition manageClassNameCondition, bool forUpdate) => throw NotFilled(nameof(Select));

        /// <summary>Update</summary>
        public BEManageClassName Update(BEManageClassName manageClassName, out int affectedCount) => throw NotFilled(nameof(Update));
    }
}
