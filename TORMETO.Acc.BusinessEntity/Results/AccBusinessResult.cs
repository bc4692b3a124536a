/*
 * Adds ExclusiveLockUser to the framework's BusinessResult. Every result list and BI result below
 * inherits from it.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>AccBusinessResult です。</summary>
    [Serializable]
    public class AccBusinessResult : BusinessResult
    {
        #region プロパティ

        public string ExclusiveLockUser { get; set; }

        #endregion
    }
}
