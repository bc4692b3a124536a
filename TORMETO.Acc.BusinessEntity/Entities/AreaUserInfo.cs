/*
 * Pairs a BEAreaUser with an OrgId; AreaUser stays null until assigned.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>AreaUserInfo です。</summary>
    [Serializable]
    public class AreaUserInfo : BusinessEntityBase
    {
        #region プロパティ

        public BEAreaUser AreaUser { get; set; }
        public int OrgId { get; set; }

        #endregion
    }
}
