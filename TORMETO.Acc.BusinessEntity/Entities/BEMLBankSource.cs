/*
 * Serializable entity that carries only the account identifier of a bank source, filled in through
 * its property after the parameterless constructor.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMLBankSource です。</summary>
    [Serializable]
    public class BEMLBankSource : BusinessEntityBase
    {
        #region コンストラクタ

        public BEMLBankSource()
        {
        }

        #endregion

        #region プロパティ

        public MLAccountId MLAccountId { get; set; }

        #endregion
    }
}
