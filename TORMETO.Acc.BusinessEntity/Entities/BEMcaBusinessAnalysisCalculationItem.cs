using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMcaBusinessAnalysisCalculationItem です。</summary>
    [Serializable]
    public class BEMcaBusinessAnalysisCalculationItem : BusinessEntityBase, IEntityId, IMasterIntId, IMasterCode, IMasterCodeAndName
    {
        #region コンストラクタ

        public BEMcaBusinessAnalysisCalculationItem()
        {
        }

        #endregion

        #region プロパティ

        public List<BEBusinessAnalysisItemEntry> BusinessAnalysisItemEntryList { get; set; } = new List<BEBusinessAnalysisItemEntry>();
        public string Code { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }

        #endregion

        #region メソッド

        public bool CodeIsStartWithN()
        {
            throw new NotImplementedException();
        }

        public bool IsTargetItem(object value)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
