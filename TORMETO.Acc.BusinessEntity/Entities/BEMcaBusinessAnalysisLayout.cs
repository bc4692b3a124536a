using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMcaBusinessAnalysisLayout です。</summary>
    [Serializable]
    public class BEMcaBusinessAnalysisLayout : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEMcaBusinessAnalysisLayout()
        {
        }

        #endregion

        #region プロパティ

        public string Expression { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public McaBusinessAnalysisLayoutType Type { get; set; }
        public int Unit { get; set; }
        public decimal Value { get; set; }

        #endregion

        #region メソッド

        public static int GetDecimalDigit(object value)
        {
            throw new NotImplementedException();
        }

        public static McaBusinessAnalysisDigit GetDigitType(int value)
        {
            throw new NotImplementedException();
        }

        public static int GetIntegerDigit(object value)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
