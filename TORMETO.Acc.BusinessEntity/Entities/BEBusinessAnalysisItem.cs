/*
 * Defines an analysis item by Code and Name, with a YearBefore setting and the list of
 * BEBusinessAnalysisItemEntry rows that make it up. Each entry carries a BusinessAnalysisItemId.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBusinessAnalysisItem です。</summary>
    [Serializable]
    public class BEBusinessAnalysisItem : BusinessEntityBase, IEntityId, IMasterIntId, IMasterCode, IMasterCodeAndName
    {
        #region コンストラクタ

        public BEBusinessAnalysisItem()
        {
        }

        #endregion

        #region プロパティ

        public List<BEBusinessAnalysisItemEntry> BusinessAnalysisItemEntryList { get; set; } = new List<BEBusinessAnalysisItemEntry>();
        public string Code { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public YearBefore YearBefore { get; set; }

        #endregion
    }
}
