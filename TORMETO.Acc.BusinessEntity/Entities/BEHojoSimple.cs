/*
 * Holds the core fields of a Hojo master row: id, code, extended code, name, formal name and kana
 * reading. It also holds the owning KmkId, a union id, debit and credit tax class ids, a tax
 * rounding type and a Kmk lock type. BEHojo builds on it.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEHojoSimple です。</summary>
    [Serializable]
    public class BEHojoSimple : BusinessEntityBase, IEntityId, IMasterIntId, IMasterCode, IMasterCodeAndName, IKmkMasterLock
    {
        #region コンストラクタ

        public BEHojoSimple()
        {
        }

        #endregion

        #region プロパティ

        public string Code { get; set; }
        public int CrTaxClassId { get; set; }
        public int DrTaxClassId { get; set; }
        public string ExtendedCode { get; set; }
        public string FormalName { get; set; }
        public int HojoUnionId { get; set; }
        public int Id { get; set; }
        public string Kana { get; set; }
        public int KmkId { get; set; }
        public MasterLockType KmkLockType { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// The property is named TaxRoundMode, but its type is TaxRoundType.
        /// </summary>
        public TaxRoundType TaxRoundMode { get; set; }

        #endregion
    }
}
