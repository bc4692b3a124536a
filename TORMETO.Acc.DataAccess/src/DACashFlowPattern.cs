using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// CashFlowPattern のデータアクセスです。
    /// </summary>
    public class DACashFlowPattern : DAAccBase
    {
        /// <summary>BatchErase</summary>
        public void BatchErase() => throw NotFilled(nameof(BatchErase));

        /// <summary>BatchInsertEdit</summary>
        public void BatchInsertEdit(List<BECashFlowEdit> cashFlowEditList, out int affectedCount) => throw NotFilled(nameof(BatchInsertEdit));

        /// <summary>BatchInsertHeader</summary>
        public void BatchInsertHeader(List<BECashFlowHeader> cashFlowHeaderList, out int affectedCount) => throw NotFilled(nameof(BatchInsertHeader));

        /// <summary>BatchInsertLayout</summary>
        public void BatchInsertLayout(List<BECashFlowLayout> cashFlowLayoutList, out int affectedCount) => throw NotFilled(nameof(BatchInsertLayout));

        /// <summary>ChangePattern</summary>
        public BECashFlowHeader ChangePattern(BECashFlowHeader cashFlowHeader, out int affectedCount) => throw NotFilled(nameof(ChangePattern));

        /// <summary>DeleteEdit</summary>
        public int DeleteEdit(BECashFlowEdit cashFlowEdit) => throw NotFilled(nameof(DeleteEdit));

        /// <summary>DeleteHeadersEdit</summary>
        public void DeleteHeadersEdit(int beCashFlowHeaderId) => throw NotFilled(nameof(DeleteHeadersEdit));

        /// <summary>DeleteHeadersLayout</summary>
        public void DeleteHeadersLayout(int beCashFlowHeaderId) => throw NotFilled(nameof(DeleteHeadersLayout));

        /// <summary>InsertEdit</summary>
        public BECashFlowEdit InsertEdit(BECashFlowEdit cashFlowEdit) => throw NotFilled(nameof(InsertEdit));

        /// <summary>SelectCount</summary>
        public int SelectCount(BECashFlowPatternCondition cashFlowPatternCondition) => throw NotFilled(nameof(SelectCount));

        /// <summary>SelectEdit</summary>
        public List<BECashFlowEdit> SelectEdit(BECashFlowLayoutAndEditCondition cashFlowLayoutAndEditCondition) => throw NotFilled(nameof(SelectEdit));

        /// <summary>SelectHeader</summary>
        public List<BECashFlowHeader> SelectHeader(BECashFlowPatternCondition cashFlowPatternCondition, bool forUpdate = false) => throw NotFilled(nameof(SelectHeader));

        /// <summary>SelectLayout</summary>
        public List<BECashFlowLayout> SelectLayout(BECashFlowLayoutAndEditCondition cashFlowLayoutAndEditCondition) => throw NotFilled(nameof(SelectLayout));

        /// <summary>UpdateEdit</summary>
        public BECashFlowEdit UpdateEdit(BECashFlowEdit cashFlowEdit, out int affectedCount) => throw NotFilled(nameof(UpdateEdit));

        /// <summary>UpdateHeader</summary>
        public BECashFlowHeader UpdateHeader(BECashFlowHeader cashFlowHeader, out int affectedCount) => throw NotFilled(nameof(UpdateHeader));
    }
}
