/*
 * Describes one foreign currency master row. It holds an id, code, name, kana reading, ISO
 * currency code, owning OrgId and HsId, and the number of decimal places to use.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEForeignCurrency です。</summary>
    [Serializable]
    public class BEForeignCurrency : BusinessEntityBase, IEntityId, IMasterIntId, IMasterWithOrgId, IMasterCodeAndName
    {
        #region コンストラクタ

        public BEForeignCurrency()
        {
        }

        #endregion

        #region プロパティ

        public string Code { get; set; }
        /// <summary>
        /// DecimalPlaces is stored as a decimal rather than an int, so a caller who needs a digit
        /// count for rounding must convert it.
        /// </summary>
        public decimal DecimalPlaces { get; set; }
        public int HsId { get; set; }
        public string ISOCurrencyCode { get; set; }
        public int Id { get; set; }
        public string Kana { get; set; }
        public string Name { get; set; }
        public int OrgId { get; set; }

        #endregion
    }
}
