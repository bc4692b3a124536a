/*
 * Represents one account master record with codes, names, tax, cash-flow and cost settings, a lock
 * type and attribute group bits. A shared Empty instance stands for "no account", and
 * IsNullOrEmpty treats it the same as null. IsActiveLawsMode reports whether the account is not
 * locked. IsGroupType tests group membership by exact match, by bit subset, or through
 * KmkAttributeGroupTool.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEKmk です。</summary>
    [Serializable]
    public class BEKmk : BusinessEntityBase, IEntityId, IMasterIntId, IMasterWithOrgId, IMasterCodeAndName, IKmkMasterLock, IDeleteFlag, IEntityUpdateTime
    {
        #region コンストラクタ

        public BEKmk()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>更新日時（読んだときの値。修正は同じ値の行だけを更新する）</summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// Empty is a single static instance that IsNullOrEmpty compares by reference. A separately
        /// constructed BEKmk with default values is not treated as empty.
        /// </summary>
        public static readonly BEKmk Empty = new BEKmk();
        public CfPriorityMode CfPriorityMode { get; set; }
        public string Code { get; set; }
        public int ConnectionKmkId { get; set; }
        public ConstantVariableCostMode ConstantVariableCostMode { get; set; }
        public int CrCfDirectId { get; set; }
        public int CrCfIndirectId { get; set; }
        public int CrFinancingId { get; set; }
        public int CrTaxClassId { get; set; }
        public bool Deletable { get; set; }
        public bool DisplayMode { get; set; }
        public int DrCfDirectId { get; set; }
        public int DrCfIndirectId { get; set; }
        public DrCrMode DrCrMode { get; set; }
        public int DrFinancingId { get; set; }
        public int DrTaxClassId { get; set; }
        public string ExtendedCode { get; set; }
        public decimal FixedCostRatio { get; set; }
        public string FormalName { get; set; }
        public long GroupType { get; set; }
        public int HojoCount { get; set; }
        public int HsId { get; set; }
        public int Id { get; set; }
        public IncomeTypeFlags IncomeType { get; set; }
        public string Kana { get; set; }
        public int KmkAttributeLinkNumber { get; set; }
        public MasterLockType KmkLockType { get; set; }
        public string Name { get; set; }
        public int OrgId { get; set; }
        public int Pattern { get; set; }
        public int PlCfIndirectId { get; set; }
        public int Reserve1 { get; set; }
        public int Reserve2 { get; set; }
        public int Reserve3 { get; set; }
        public TaxCalcMode TaxCalcMode { get; set; }
        public TaxCategory TaxCategory { get; set; }
        public TaxRoundType TaxRoundMode { get; set; }
        public bool UseMode { get; set; }
        public VanishMode VanishMode { get; set; }

        #endregion

        #region メソッド

        public static bool IsNullOrEmpty(BEKmk value)
        {
            // Uses a reference comparison, not a value comparison, so only the Empty object itself
            // counts as empty.
            return value == null || ReferenceEquals(value, Empty);
        }

        public BEKmk Clone()
        {
            // Casts the base class's CloneBySerializer result, throwing InvalidCastException if
            // that result is not a BEKmk.
            return (BEKmk)CloneBySerializer();
        }

        /// <summary>科目がロック中でない（金額を出力できる）かどうかを返します。ロック中の科目は試算表などの「ロック中科目」になります。</summary>
        public bool IsActiveLawsMode()
        {
            // Any lock type other than Locked counts as active, including values that are not
            // named in the enum.
            return KmkLockType != MasterLockType.Locked;
        }

        /// <summary>科目が指定の科目属性グループ（またはそれを含むまとめたグループ）に属するかどうかを返します。
        /// 科目属性のグループ種別は 1 ビットずつのグループをいくつか持てる（繰越利益剰余金は純資産と繰越欄の科目）。</summary>
        public bool IsGroupType(long groupType)
        {
            // Runs three tests in order. First, an exact match. Second, for a nonzero groupType,
            // every one of its bits set in GroupType: GroupType 6 with groupType 2 gives 6 & 2 =
            // 2, so true. Third, KmkAttributeGroupTool.ContainsGroupType. A groupType of 0 skips
            // the bit test, since x & 0 == 0 would otherwise match every account.
            return GroupType == groupType || (groupType != 0 && (GroupType & groupType) == groupType) || KmkAttributeGroupTool.ContainsGroupType(groupType, GroupType);
        }

        #endregion
    }
}
