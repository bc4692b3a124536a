/*
 * Adds ExclusiveLockUser to the framework's per-entity BusinessEntityResult, so a result can name
 * the user holding a lock.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>AccBusinessEntityResult です。</summary>
    [Serializable]
    public class AccBusinessEntityResult<T> : BusinessEntityResult<T>
    {
        #region プロパティ

        public string ExclusiveLockUser { get; set; }

        #endregion
    }
}
