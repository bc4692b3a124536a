using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// TrialBalancePattern のデータアクセスです。
    /// </summary>
    public class DATrialBalancePattern : DAAccBase
    {
        /// <summary>AdjustCodeLengthFillZero</summary>
        public void AdjustCodeLengthFillZero(int codeLength) => throw NotFilled(nameof(AdjustCodeLengthFillZero));

        /// <summary>BatchInsertLayout</summary>
        public List<BETrialBalanceLayout> BatchInsertLayout(List<BETrialBalanceLayout> trialBalanceLayoutList, out int affectedCount) => throw NotFilled(nameof(BatchInsertLayout));

        /// <summary>BatchUpdateOrderNumberAndVersion</summary>
        public List<BETrialBalanceLayout> BatchUpdateOrderNumberAndVersion(List<BETrialBalanceLayout> trialBalanceLayoutList, out int affectedCount) => throw NotFilled(nameof(BatchUpdateOrderNumberAndVersion));

        /// <summary>DeleteEditForCombine</summary>
        public void DeleteEditForCombine(int combineForKmkId, int headerId) => throw NotFilled(nameof(DeleteEditForCombine));

        /// <summary>DeleteEditForCombineWrapper</summary>
        public void DeleteEditForCombineWrapper(int kmkId) => throw NotFilled(nameof(DeleteEditForCombineWrapper));

        /// <summary>DeleteEditFromEditId</summary>
        public void DeleteEditFromEditId(int id) => throw NotFilled(nameof(DeleteEditFromEditId));

        /// <summary>DeleteEditFromExpandKmkIdWrapper</summary>
        public void DeleteEditFromExpandKmkIdWrapper(int kmkId) => throw NotFilled(nameof(DeleteEditFromExpandKmkIdWrapper));

        /// <summary>DeleteEditFromHeaderId</summary>
        public void DeleteEditFromHeaderId(int beHeaderId) => throw NotFilled(nameof(DeleteEditFromHeaderId));

        /// <summary>DeleteHeader</summary>
        public void DeleteHeader(int beHeaderId) => throw NotFilled(nameof(DeleteHeader));

        /// <summary>DeleteLayout</summary>
        public void DeleteLayout(int beHeaderId) => throw NotFilled(nameof(DeleteLayout));

        /// <summary>InsertEdit</summary>
        public BETrialBalanceEdit InsertEdit(BETrialBalanceEdit trialBalanceEdit) => throw NotFilled(nameof(InsertEdit));

        /// <summary>InsertHeader</summary>
        public BETrialBalanceHeader InsertHeader(BETrialBalanceHeader trialBalanceHeader) => throw NotFilled(nameof(InsertHeader));

        /// <summary>InsertLayout</summary>
        public void InsertLayout(BETrialBalanceLayout trialBalanceLayout) => throw NotFilled(nameof(InsertLayout));

        /// <summary>SelectCount</summary>
        public int SelectCount(BETrialBalancePatternCondition trialBalancePatternCondition) => throw NotFilled(nameof(SelectCount));

        /// <summary>SelectEdit</summary>
        public List<BETrialBalanceEdit> SelectEdit(BETrialBalanceLayoutAndEditCondition trialBalanceLayoutAndEditCondition) => throw NotFilled(nameof(SelectEdit));

        /// <summary>SelectHeader</summary>
        public List<BETrialBalanceHeader> SelectHeader(BETrialBalancePatternCondition trialBalancePatternCondition, bool forUpdate = false) => throw NotFilled(nameof(SelectHeader));

        /// <summary>SelectLayout</summary>
        public List<BETrialBalanceLayout> SelectLayout(BETrialBalanceLayoutAndEditCondition trialBalanceLayoutAndEditCondition, bool forUpdate = false) => throw NotFilled(nameof(SelectLayout));

        /// <summary>UpdateEdit</summary>
        public BETrialBalanceEdit UpdateEdit(BETrialBalanceEdit trialBalanceEdit, out int affectedCount) => throw NotFilled(nameof(UpdateEdit));

        /// <summary>UpdateHeader</summary>
        public BETrialBalanceHeader UpdateHeader(BETrialBalanceHeader trialBalanceHeader, out int affectedCount) => throw NotFilled(nameof(UpdateHeader));

        /// <summary>レイアウトの物理テーブル名</summary>
        public string PhysicalTableNameLayout => "TrialBalanceLayout";
    }
}
