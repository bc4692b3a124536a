/*
 * Search condition for month ranges by Id, with a ByCache flag. OrderByType has one member,
 * Code_ASC at 0, so it is always the OrderBy of a new instance.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMonthRangeCondition です。</summary>
    [Serializable]
    public class BEMonthRangeCondition : BusinessEntityBase
    {
        #region 型

        /// <summary>OrderByType</summary>
        public enum OrderByType
        {
            Code_ASC = 0,
        }

        #endregion

        #region コンストラクタ

        public BEMonthRangeCondition()
        {
        }

        #endregion

        #region プロパティ

        public bool ByCache { get; set; }
        public int Id { get; set; }
        public BEMonthRangeCondition.OrderByType OrderBy { get; set; }

        #endregion
    }
}
