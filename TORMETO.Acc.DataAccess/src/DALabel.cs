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
        public BELabel Insert(BELabel label) => throw NotFilled(nameof(Insert));

        /// <summary>Select</summary>
        public List<BELabel> Select(BELabelCondition labelCondition, bool forUpdate = false) => throw NotFilled(nameof(Select));

        /// <summary>Update</summary>
        public BELabel Update(BELabel label, ref int affectedCount) => throw NotFilled(nameof(Update));
    }
}
