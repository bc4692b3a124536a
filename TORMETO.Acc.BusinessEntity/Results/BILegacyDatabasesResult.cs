/*
 * Lists legacy database information in seven separate groups, one property per group name. Every
 * group uses the same BELegacyDatabaseInformation element type.
 */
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

        /// <summary>
        /// Because all seven lists share one element type, the property an entry is put into is the
        /// only record of its group. The entry itself carries no such marker in this class.
        /// </summary>
        public List<BELegacyDatabaseInformation> Acc10V1 { get; set; } = new List<BELegacyDatabaseInformation>();
        public List<BELegacyDatabaseInformation> Acc8 { get; set; } = new List<BELegacyDatabaseInformation>();
        public List<BELegacyDatabaseInformation> Acc8V2 { get; set; } = new List<BELegacyDatabaseInformation>();
        /// <summary>
        /// Acc8V2AfterCompanyLaw is kept apart from Acc8V2 as its own list, so the two are filled
        /// and read independently.
        /// </summary>
        public List<BELegacyDatabaseInformation> Acc8V2AfterCompanyLaw { get; set; } = new List<BELegacyDatabaseInformation>();
        public List<BELegacyDatabaseInformation> Acc9 { get; set; } = new List<BELegacyDatabaseInformation>();
        public List<BELegacyDatabaseInformation> Acc9V2 { get; set; } = new List<BELegacyDatabaseInformation>();
        public List<BELegacyDatabaseInformation> Mca { get; set; } = new List<BELegacyDatabaseInformation>();

        #endregion
    }
}
