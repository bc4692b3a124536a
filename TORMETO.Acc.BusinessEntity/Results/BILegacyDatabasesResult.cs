using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BILegacyDatabasesResult です。</summary>
    [Serializable]
    public class BILegacyDatabasesResult : AccBusinessResult
    {
        #region コンストラクタ

        public BILegacyDatabasesResult()
        {
        }

        #endregion

        #region プロパティ

        public int Acc10V1 { get; set; }
        public int Acc8 { get; set; }
        public int Acc8V2 { get; set; }
        public int Acc8V2AfterCompanyLaw { get; set; }
        public int Acc9 { get; set; }
        public int Acc9V2 { get; set; }
        public int Mca { get; set; }

        #endregion
    }
}
