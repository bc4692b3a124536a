using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEReserveKmkHojo です。</summary>
    [Serializable]
    public class BEReserveKmkHojo : BusinessEntityBase
    {
        #region コンストラクタ

        public BEReserveKmkHojo()
        {
        }

        #endregion

        #region プロパティ

        public int AreaUserId { get; set; }
        public string Name { get; set; }
        public short OrderNumber { get; set; }
        public List<int> ReserveIdList { get; set; } = new List<int>();

        #endregion
    }
}
