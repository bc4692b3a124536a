using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// FinancialStatementsPattern のデータアクセスです。
    /// </summary>
    public class DAFinancialStatementsPattern : DAAccBase
    {
        /// <summary>AdjustCodeLengthFillZero</summary>
        public void AdjustCodeLengthFillZero(int codeLength) => throw NotFilled(nameof(AdjustCodeLengthFillZero));

        /// <summary>BatchInsert_Edit</summary>
        public List<BEFinancialStatementsEdit> BatchInsert_Edit(List<BEFinancialStatementsEdit> financialStatementsEditList, out int affectedCount, bool forUpdate = false) => throw NotFilled(nameof(BatchInsert_Edit));

        /// <summary>BatchInsert_Header</summary>
        public void BatchInsert_Header(List<BEFinancialStatementsHeader> financialStatementsHeaderList, ref int affectedCount) => throw NotFilled(nameof(BatchInsert_Header));

        /// <summary>BatchInsert_Layout</summary>
        public List<BEFinancialStatementsLayout> BatchInsert_Layout(List<BEFinancialStatementsLayout> financialStatementsLayoutList, out int affectedCount, bool forUpdate = false) => throw NotFilled(nameof(BatchInsert_Layout));

        /// <summary>BatchInsert_Notes</summary>
        public void BatchInsert_Notes(List<BEFinancialStatementsNotes> financialStatementsNotesList, ref int affectedCount, bool forUpdate = false) => throw NotFilled(nameof(BatchInsert_Notes));

        /// <summary>BatchUpdateOrderNumber</summary>
        public void BatchUpdateOrderNumber(List<BEFinancialStatementsLayout> financialStatementsLayoutList, out int affectedCount) => throw NotFilled(nameof(BatchUpdateOrderNumber));

        /// <summary>BatchUpdateOrderNumberAndVersion</summary>
        public void BatchUpdateOrderNumberAndVersion(List<BEFinancialStatementsLayout> financialStatementsLayoutList, out int affectedCount) => throw NotFilled(nameof(BatchUpdateOrderNumberAndVersion));

        /// <summary>ChangePattern</summary>
        public BEFinancialStatementsHeader ChangePattern(BEFinancialStatementsHeader financialStatementsHeader, ref int affectedCount) => throw NotFilled(nameof(ChangePattern));

        /// <summary>DeleteAllTableData</summary>
        public void DeleteAllTableData() => throw NotFilled(nameof(DeleteAllTableData));

        /// <summary>DeleteEdit</summary>
        public int DeleteEdit(BEFinancialStatementsEdit financialStatementsEdit) => throw NotFilled(nameof(DeleteEdit));

        /// <summary>DeleteEdit</summary>
        public void DeleteEdit(List<int> editIdList) => throw NotFilled(nameof(DeleteEdit));

        /// <summary>DeleteEditByHeaderId</summary>
        public void DeleteEditByHeaderId(int beFinancialStatementsHeaderId) => throw NotFilled(nameof(DeleteEditByHeaderId));

        /// <summary>DeleteLayoutByHeaderId</summary>
        public void DeleteLayoutByHeaderId(int beFinancialStatementsHeaderId) => throw NotFilled(nameof(DeleteLayoutByHeaderId));

        /// <summary>DeleteNotes</summary>
        public void DeleteNotes(int beFinancialStatementsHeaderId) => throw NotFilled(nameof(DeleteNotes));

        /// <summary>FindLayoutHeadItems</summary>
        public List<BEFinancialStatementsLayout> FindLayoutHeadItems(int pattern, int version) => throw NotFilled(nameof(FindLayoutHeadItems));

        /// <summary>FindNotesExist</summary>
        public bool FindNotesExist(int headerId, PaperType paperType) => throw NotFilled(nameof(FindNotesExist));

        /// <summary>InsertEdit</summary>
        public BEFinancialStatementsEdit InsertEdit(BEFinancialStatementsEdit financialStatementsEdit) => throw NotFilled(nameof(InsertEdit));

        /// <summary>InsertHeader</summary>
        public BEFinancialStatementsHeader InsertHeader(BEFinancialStatementsHeader financialStatementsHeader) => throw NotFilled(nameof(InsertHeader));

        /// <summary>InsertNotes</summary>
        public int InsertNotes(BEFinancialStatementsNotes financialStatementsNotes) => throw NotFilled(nameof(InsertNotes));

        /// <summary>SelectCount</summary>
        public int SelectCount(BEFinancialStatementsHeaderCondition financialStatementsHeaderCondition) => throw NotFilled(nameof(SelectCount));

        /// <summary>SelectEdit</summary>
        public List<BEFinancialStatementsEdit> SelectEdit(BEFinancialStatementsLayoutAndEditCondition financialStatementsLayoutAndEditCondition) => throw NotFilled(nameof(SelectEdit));

        /// <summary>SelectHeader</summary>
        public List<BEFinancialStatementsHeader> SelectHeader(BEFinancialStatementsHeaderCondition financialStatementsHeaderCondition, bool forUpdate = false) => throw NotFilled(nameof(SelectHeader));

        /// <summary>SelectLayout</summary>
        public List<BEFinancialStatementsLayout> SelectLayout(BEFinancialStatementsLayoutAndEditCondition financialStatementsLayoutAndEditCondition) => throw NotFilled(nameof(SelectLayout));

        /// <summary>SelectNotes</summary>
        public List<BEFinancialStatementsNotes> SelectNotes(BEFinancialStatementsLayoutAndEditCondition financialStatementsLayoutAndEditCondition) => throw NotFilled(nameof(SelectNotes));

        /// <summary>UpdateEdit</summary>
        public BEFinancialStatementsEdit UpdateEdit(BEFinancialStatementsEdit financialStatementsEdit, out int affectedCount) => throw NotFilled(nameof(UpdateEdit));

        /// <summary>UpdateHeader</summary>
        public BEFinancialStatementsHeader UpdateHeader(BEFinancialStatementsHeader financialStatementsHeader, out int affectedCount) => throw NotFilled(nameof(UpdateHeader));

        /// <summary>DeleteLayout</summary>
        public void DeleteLayout(int financialStatementsHeaderId) => throw NotFilled(nameof(DeleteLayout));

        /// <summary>DeleteHeader</summary>
        public void DeleteHeader(BEFinancialStatementsHeader financialStatementsHeader) => throw NotFilled(nameof(DeleteHeader));
    }
}
