using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// FinancingPattern のデータアクセスです。
    /// </summary>
    public class DAFinancingPattern : DAAccBase
    {
        /// <summary>DeleteEdit</summary>
        public int DeleteEdit(BEFinancingEdit financingEdit) => throw NotFilled(nameof(DeleteEdit));

        /// <summary>InsertEdit</summary>
        public BEFinancingEdit InsertEdit(BEFinancingEdit financingEdit) => throw NotFilled(nameof(InsertEdit));

        /// <summary>SelectCount</summary>
        public int SelectCount(BEFinancingPatternCondition financingPatternCondition) => throw NotFilled(nameof(SelectCount));

        /// <summary>SelectEdit</summary>
        public List<BEFinancingEdit> SelectEdit(BEFinancingLayoutAndEditCondition financingLayoutAndEditCondition) => throw NotFilled(nameof(SelectEdit));

        /// <summary>SelectHeader</summary>
        public List<BEFinancingHeader> SelectHeader(BEFinancingPatternCondition financingPatternCondition, bool forUpdate = false) => throw NotFilled(nameof(SelectHeader));

        /// <summary>SelectLayout</summary>
        public List<BEFinancingLayout> SelectLayout(BEFinancingLayoutAndEditCondition financingLayoutAndEditCondition) => throw NotFilled(nameof(SelectLayout));

        /// <summary>UpdateEdit</summary>
        public BEFinancingEdit UpdateEdit(BEFinancingEdit financingEdit, ref int affectedCount) => throw NotFilled(nameof(UpdateEdit));

        /// <summary>UpdateHeader</summary>
        public BEFinancingHeader UpdateHeader(BEFinancingHeader financingHeader, out int affectedCount) => throw NotFilled(nameof(UpdateHeader));
    }
}
