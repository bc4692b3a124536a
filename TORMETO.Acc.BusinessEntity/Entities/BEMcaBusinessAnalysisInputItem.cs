using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMcaBusinessAnalysisInputItem です。</summary>
    [Serializable]
    public class BEMcaBusinessAnalysisInputItem : BusinessEntityBase, IEntityId, IMasterIntId, IMasterCode, IMasterCodeAndName
    {
        #region コンストラクタ

        public BEMcaBusinessAnalysisInputItem()
        {
        }

        #endregion

        #region プロパティ

        public string Code { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public int Unit { get; set; }
        public decimal Value { get; set; }

        #endregion

        #region メソッド

        public static int GetDecimalDigit(object value)
        {
            throw new NotImplementedException();
        }

        public static int GetIntegerDigit(int value)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
