/*
 * Carries a single integer Id as a serializable condition object with no logic of its own. The
 * default constructor leaves Id at 0.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEForeignKmkSettingCondition です。</summary>
    [Serializable]
    public class BEForeignKmkSettingCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEForeignKmkSettingCondition()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }

        #endregion
    }
}
