/*
 * Serializable condition with just an Id and a ByCache flag, defaulting to 0 and false; it has no
 * methods.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEAutoCondition です。</summary>
    [Serializable]
    public class BEAutoCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEAutoCondition()
        {
        }

        #endregion

        #region プロパティ

        public bool ByCache { get; set; }
        public int Id { get; set; }

        #endregion
    }
}
