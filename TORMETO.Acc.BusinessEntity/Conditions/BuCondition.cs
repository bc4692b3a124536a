/*
 * Extends BEBuCondition with only a Clone that casts the base class serializer copy back to
 * BuCondition.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BuCondition です。</summary>
    [Serializable]
    public class BuCondition : BEBuCondition
    {
        #region メソッド

        public BuCondition Clone()
        {
            // The cast throws InvalidCastException if the copy is of another type.
            return (BuCondition)CloneBySerializer();
        }

        #endregion
    }
}
