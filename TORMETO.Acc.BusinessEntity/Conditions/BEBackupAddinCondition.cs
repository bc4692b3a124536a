/*
 * Holds two strings, AddinId and DataVersion, both null until set, as a serializable data holder
 * without logic.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBackupAddinCondition です。</summary>
    [Serializable]
    public class BEBackupAddinCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBackupAddinCondition()
        {
        }

        #endregion

        #region プロパティ

        public string AddinId { get; set; }
        public string DataVersion { get; set; }

        #endregion
    }
}
