/*
 * Past-period month range that adds nothing to BEMonthRange, so the two can be told apart only by
 * their type.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEPastMonthRange です。</summary>
    [Serializable]
    public class BEPastMonthRange : BEMonthRange
    {
        #region コンストラクタ

        public BEPastMonthRange()
        {
        }

        #endregion
    }
}
