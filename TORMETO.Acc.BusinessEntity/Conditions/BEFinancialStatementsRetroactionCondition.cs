/*
 * Serializable condition whose single member is an integer KmkId, which is 0 until set and has no
 * operator beside it.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFinancialStatementsRetroactionCondition です。</summary>
    [Serializable]
    public class BEFinancialStatementsRetroactionCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFinancialStatementsRetroactionCondition()
        {
        }

        #endregion

        #region プロパティ

        public int KmkId { get; set; }

        #endregion
    }
}
