/*
 * Carries an Id and a ByCache flag as a serializable business entity with no logic of its own; the
 * values default to 0 and false.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEAccAreaUserCondition です。</summary>
    [Serializable]
    public class BEAccAreaUserCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEAccAreaUserCondition()
        {
        }

        #endregion

        #region プロパティ

        public bool ByCache { get; set; }
        public int Id { get; set; }

        #endregion
    }
}
