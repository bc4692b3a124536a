/*
 * Carries one integer Id for selecting master log entries. It is serializable with no logic, and
 * Id is 0 on a new instance.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMasterLogCondition です。</summary>
    [Serializable]
    public class BEMasterLogCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEMasterLogCondition()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }

        #endregion
    }
}
