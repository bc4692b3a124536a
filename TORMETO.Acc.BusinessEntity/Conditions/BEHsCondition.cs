/*
 * Carries one integer Id as a serializable condition object with no logic; a new instance has Id
 * 0.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEHsCondition です。</summary>
    [Serializable]
    public class BEHsCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEHsCondition()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }

        #endregion
    }
}
