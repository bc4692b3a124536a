/*
 * Serializable flag pair telling whether a ProgressType needs to be managed.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ProgressManageInfo です。</summary>
    [Serializable]
    public class ProgressManageInfo : BusinessEntityBase
    {
        #region プロパティ

        public ProgressType ProgressType { get; set; }
        public bool RequiresManage { get; set; }

        #endregion
    }
}
