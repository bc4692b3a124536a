/*
 * One line of an account detail statement, holding a data type, a sub-account ID and a decimal
 * balance in Zan.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEKmkDetailedStatement です。</summary>
    [Serializable]
    public class BEKmkDetailedStatement : BusinessEntityBase
    {
        #region コンストラクタ

        public BEKmkDetailedStatement()
        {
        }

        #endregion

        #region プロパティ

        public DataType DataType { get; set; }
        public int HojoId { get; set; }
        public decimal Zan { get; set; }

        #endregion
    }
}
