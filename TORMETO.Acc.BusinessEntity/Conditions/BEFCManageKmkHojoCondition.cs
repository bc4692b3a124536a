/*
 * Serializable condition type that declares no members itself, so all it holds comes from
 * BusinessEntityBase.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFCManageKmkHojoCondition です。</summary>
    [Serializable]
    public class BEFCManageKmkHojoCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFCManageKmkHojoCondition()
        {
        }

        #endregion
    }
}
