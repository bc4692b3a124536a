/*
 * Describes one company database record: code, name, kana, database and identity names, data
 * version, a chain GUID, start and end dates stored as ints, numbered slots of generic int and
 * string company values, and a list of backup add-in conditions. It holds values only, and the
 * condition list starts empty rather than null.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BELegacyDatabaseInformation です。</summary>
    [Serializable]
    public class BELegacyDatabaseInformation : BusinessEntityBase, IMasterCode, IMasterCodeAndName
    {
        #region コンストラクタ

        public BELegacyDatabaseInformation()
        {
        }

        #endregion

        #region プロパティ

        public List<BEBackupAddinCondition> BackupAddinConditionList { get; set; } = new List<BEBackupAddinCondition>();
        public string Code { get; set; }
        public Guid CompanyChainId { get; set; }
        public int CompanyInt1 { get; set; }
        public int CompanyInt2 { get; set; }
        public int CompanyInt3 { get; set; }
        public int CompanyInt4 { get; set; }
        public int CompanyInt5 { get; set; }
        public string CompanyString1 { get; set; }
        public string CompanyString2 { get; set; }
        public string CompanyString3 { get; set; }
        public string CompanyString4 { get; set; }
        public string CompanyString5 { get; set; }
        public short CompanyType { get; set; }
        public string DataVersion { get; set; }
        public string DatabaseName { get; set; }
        public string Description { get; set; }
        public int EndDate { get; set; }
        public string IdentityName { get; set; }
        public string IntegrationId { get; set; }
        public string Kana { get; set; }
        public int Koyomi { get; set; }
        public string Name { get; set; }
        public int Number { get; set; }
        public int StartDate { get; set; }

        #endregion
    }
}
