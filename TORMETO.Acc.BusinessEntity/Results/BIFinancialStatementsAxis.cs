using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIFinancialStatementsAxis です。</summary>
    [Serializable]
    public class BIFinancialStatementsAxis : AccBusinessResult
    {
        #region コンストラクタ

        public BIFinancialStatementsAxis()
        {
        }

        #endregion

        #region プロパティ

        public int CautionGenka { get; set; }
        public int CautionGenson { get; set; }
        public int CautionLong { get; set; }
        public int CautionShort { get; set; }
        public int CautionUraden { get; set; }
        public int CautionUrate { get; set; }
        public int CautionWariden { get; set; }
        public int CautionWarite { get; set; }
        public int Target { get; set; }

        #endregion
    }
}
