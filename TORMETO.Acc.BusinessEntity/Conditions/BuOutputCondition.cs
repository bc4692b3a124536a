/*
 * Pairs a SelectType with a list of BuCondition entries for output selection, and offers Clone
 * through the base class serializer.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BuOutputCondition です。</summary>
    [Serializable]
    public class BuOutputCondition : BusinessEntityBase
    {
        #region プロパティ

        /// <summary>
        /// The elements are BuCondition objects, not int ids as the name might suggest.
        /// </summary>
        public List<BuCondition> BuIdList { get; set; } = new List<BuCondition>();
        public SelectType SelectType { get; set; }

        #endregion

        #region メソッド

        public BuOutputCondition Clone()
        {
            return (BuOutputCondition)CloneBySerializer();
        }

        #endregion
    }
}
