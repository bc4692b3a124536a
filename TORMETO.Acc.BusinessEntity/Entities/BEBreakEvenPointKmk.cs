/*
 * Links a KmkId to its own BEBreakEvenPointItem amounts; Item stays null until a caller sets it.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBreakEvenPointKmk です。</summary>
    [Serializable]
    public class BEBreakEvenPointKmk : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBreakEvenPointKmk()
        {
        }

        #endregion

        #region プロパティ

        public BEBreakEvenPointItem Item { get; set; }
        public int KmkId { get; set; }

        #endregion
    }
}
