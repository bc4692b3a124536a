/*
 * Filters by Bu, Hojo and Kmk ID lists, which all start empty. Only the Kmk list has its own
 * operator. Clone returns the base CloneBySerializer result cast to this type.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEPastZanCondition です。</summary>
    [Serializable]
    public class BEPastZanCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEPastZanCondition()
        {
        }

        #endregion

        #region プロパティ

        public List<int> BuIdCollection { get; set; } = new List<int>();
        public List<int> HojoIdCollection { get; set; } = new List<int>();
        public List<int> KmkIdCollection { get; set; } = new List<int>();
        public WhereQueryOperator KmkIdOperator { get; set; }

        #endregion

        #region メソッド

        public BEPastZanCondition Clone()
        {
            // This is a direct cast, so a result of any other type would throw
            // InvalidCastException.
            return (BEPastZanCondition)CloneBySerializer();
        }

        #endregion
    }
}
