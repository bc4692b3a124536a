/*
 * Holds a Bu master record with ID, code, extended code, name and kana under an OrgId and HsId,
 * plus group data, tax category, operation scope flags, lock type and delete-related flags. Clone
 * casts the result of the base CloneBySerializer back to BEBu.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBu です。</summary>
    [Serializable]
    public class BEBu : BusinessEntityBase, IEntityId, IMasterIntId, IMasterWithOrgId, IMasterCodeAndName, IBuMasterLock, IDeleteFlag, IEntityUpdateTime
    {
        #region コンストラクタ

        public BEBu()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>更新日時（読んだときの値。修正は同じ値の行だけを更新する）</summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// Stays null unless a caller attaches the group.
        /// </summary>
        public BEBuGroup BuGroup { get; set; }
        /// <summary>
        /// Separate from Id; nothing in this type keeps the two equal.
        /// </summary>
        public int BuId { get; set; }
        public MasterLockType BuLockType { get; set; }
        public string Code { get; set; }
        public bool Deletable { get; set; }
        public string ExtendedCode { get; set; }
        public int HsId { get; set; }
        public int Id { get; set; }
        public bool IsGroup { get; set; }
        public string Kana { get; set; }
        public string Name { get; set; }
        public OperationScopeFlags Operation { get; set; }
        public int OrgId { get; set; }
        public int Reserve1 { get; set; }
        public int Reserve2 { get; set; }
        public int Reserve3 { get; set; }
        public TaxCategory TaxCategory { get; set; }

        #endregion

        #region メソッド

        public BEBu Clone()
        {
            // The cast throws InvalidCastException if CloneBySerializer returns an object of
            // another type.
            return (BEBu)CloneBySerializer();
        }

        #endregion
    }
}
