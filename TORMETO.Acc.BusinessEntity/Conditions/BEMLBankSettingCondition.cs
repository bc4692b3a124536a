using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMLBankSettingCondition です。</summary>
    [Serializable]
    public class BEMLBankSettingCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEMLBankSettingCondition()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }
        public List<int> IdCollection { get; set; } = new List<int>();
        public WhereQueryOperator IdOperator { get; set; }
        public int SystemId { get; set; }
        public List<int> SystemIdCollection { get; set; } = new List<int>();
        public WhereQueryOperator SystemIdOperator { get; set; }

        #endregion

        #region メソッド

        public BEExternalMasterRelationalSettingCondition ConvertToExternalMasterRelationalSettingCondition()
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
