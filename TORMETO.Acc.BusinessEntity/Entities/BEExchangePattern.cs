/*
 * An exchange pattern master with a Code, Name and Kana, debit and credit Kmk and Hojo ids, a BuId
 * and BuOrderType, and Kmk and Bu lock types. It owns a list of BEExchangePatternEntry items.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEExchangePattern です。</summary>
    [Serializable]
    public class BEExchangePattern : BusinessEntityBase, IEntityId, IMasterIntId, IMasterCode, IMasterCodeAndName, IKmkMasterLock, IBuMasterLock
    {
        #region コンストラクタ

        public BEExchangePattern()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        public MasterLockType BuLockType { get; set; }
        public BuOrderType BuOrderType { get; set; }
        public string Code { get; set; }
        public int CrHojoId { get; set; }
        public int CrKmkId { get; set; }
        public int DrHojoId { get; set; }
        public int DrKmkId { get; set; }
        /// <summary>
        /// Starts as an empty list. Each entry carries its own ExchangePatternId, and nothing here
        /// keeps that value equal to this pattern's Id.
        /// </summary>
        public List<BEExchangePatternEntry> ExchangePatternEntryList { get; set; } = new List<BEExchangePatternEntry>();
        public int Id { get; set; }
        public string Kana { get; set; }
        public MasterLockType KmkLockType { get; set; }
        public string Name { get; set; }

        #endregion
    }
}
