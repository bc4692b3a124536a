using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// BusinessAnalysisExpression のデータアクセスです。
    /// </summary>
    public class DABusinessAnalysisExpression : DAAccBase
    {
        /// <summary>DeleteAllItemEntry</summary>
        public void DeleteAllItemEntry() => throw NotFilled(nameof(DeleteAllItemEntry));

        /// <summary>DeleteItem</summary>
        public void DeleteItem() => throw NotFilled(nameof(DeleteItem));

        /// <summary>DeleteItemEntryTargetKmkId</summary>
        public void DeleteItemEntryTargetKmkId(int id) => throw NotFilled(nameof(DeleteItemEntryTargetKmkId));

        /// <summary>SelectExpression</summary>
        public List<BEBusinessAnalysisExpression> SelectExpression(List<int> intList = null, bool forUpdate = false) => throw NotFilled(nameof(SelectExpression));

        /// <summary>SelectItem</summary>
        public List<BEBusinessAnalysisItem> SelectItem(List<int> intList, bool forUpdate) => throw NotFilled(nameof(SelectItem));

        /// <summary>SelectItemCount</summary>
        public int SelectItemCount(int id) => throw NotFilled(nameof(SelectItemCount));

        /// <summary>SelectItemEntry</summary>
        public List<BEBusinessAnalysisItemEntry> SelectItemEntry(int id, bool forUpdate) => throw NotFilled(nameof(SelectItemEntry));

        /// <summary>SelectItemWrapper</summary>
        public List<BEBusinessAnalysisItem> SelectItemWrapper(bool flag = false) => throw NotFilled(nameof(SelectItemWrapper));

        /// <summary>SelectItemWrapper</summary>
        public List<BEBusinessAnalysisItem> SelectItemWrapper(int value, bool forUpdate) => throw NotFilled(nameof(SelectItemWrapper));

        /// <summary>SelectKmk</summary>
        public List<BEKmk> SelectKmk() => throw NotFilled(nameof(SelectKmk));

        /// <summary>UpdateExpression</summary>
        public BEBusinessAnalysisExpression UpdateExpression(BEBusinessAnalysisExpression businessAnalysisExpression, out int affectedCount) => throw NotFilled(nameof(UpdateExpression));

        /// <summary>UpdateItem</summary>
        public void UpdateItem(BEBusinessAnalysisItem businessAnalysisItem, out int affectedCount) => throw NotFilled(nameof(UpdateItem));

        /// <summary>UpdateItemWrapper</summary>
        public BEBusinessAnalysisItem UpdateItemWrapper(BEBusinessAnalysisItem businessAnalysisItem, out int affectedCount) => throw NotFilled(nameof(UpdateItemWrapper));
    }
}
