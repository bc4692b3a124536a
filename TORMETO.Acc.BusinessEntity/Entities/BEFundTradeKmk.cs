/*
 * Pairs a KmkId and HojoId with a CfPriorityMode. It has no id of its own and no update time.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFundTradeKmk です。</summary>
    [Serializable]
    public class BEFundTradeKmk : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFundTradeKmk()
        {
        }

        #endregion

        #region プロパティ

        public CfPriorityMode CfPriorityMode { get; set; }
        public int HojoId { get; set; }
        public int KmkId { get; set; }

        #endregion
    }
}
