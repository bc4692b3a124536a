/*
 * A serializable settings record for one data area. It covers code lengths, tax, approval and
 * journal numbering and lock settings, the StartDate and EndDate of the period, and related trial
 * balance and journal header objects, all as plain properties. Besides the data, it offers a
 * static helper that formats a Kmk attribute pattern number for logs using
 * DataPatternTool.DataPatternList. Clone returns the base class's serializer-based copy cast back
 * to BEComp.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEComp です。</summary>
    [Serializable]
    public class BEComp : BusinessEntityBase, IEntityId, IMasterIntId, IMasterCode, IMasterCodeAndName
    {
        #region コンストラクタ

        public BEComp()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// MasterName is a compile-time constant, so other assemblies embed its value when they are
        /// built.
        /// </summary>
        public const string MasterName = "Comp";
        public ApprovalLevel ApprovalRank1Level { get; set; }
        public ApprovalLevel ApprovalRank2Level { get; set; }
        public ApprovalLevel ApprovalRank3Level { get; set; }
        public ApprovalLevel ApprovalRank4Level { get; set; }
        public bool ApprovalUserMode { get; set; }
        public short BuCodeLength { get; set; }
        public short BuGroupCodeLength { get; set; }
        public BuManageMode BuManageMode { get; set; }
        public CarryingOverMode CarryingOverMode { get; set; }
        public string Code { get; set; }
        public CombinationMode CombinationMode { get; set; }
        /// <summary>
        /// A BEComp nested inside this one; it starts null unless set.
        /// </summary>
        public BEComp Comp { get; set; }
        public CustomStateFlags CustomState { get; set; }
        public DataAreaDescription DataAreaDescription { get; set; }
        public string DataVersion { get; set; }
        public int DefaultKmkAttributePattern { get; set; }
        public bool DomesticFCTransaction { get; set; }
        public bool EBookSaveMode { get; set; }
        /// <summary>
        /// Edit and Item start as empty lists, while Header and JournalHeader start null.
        /// </summary>
        public List<BETrialBalanceEditItem> Edit { get; set; } = new List<BETrialBalanceEditItem>();
        public IntDate EndDate { get; set; }
        public int ExchangeRateCodeLength { get; set; }
        public FractionRoundType ExchangeRoundMode { get; set; }
        public int ForeignCurrencyCodeLength { get; set; }
        /// <summary>
        /// Guid is held as a string, not a System.Guid, and nothing here checks its format.
        /// </summary>
        public string Guid { get; set; }
        public BETrialBalanceHeader Header { get; set; }
        public bool HojoCodeFillZero { get; set; }
        public short HojoCodeLength { get; set; }
        public int Id { get; set; }
        public List<BETrialBalanceItem> Item { get; set; } = new List<BETrialBalanceItem>();
        public JournalApprovalMode JournalApprovalMode { get; set; }
        public int JournalApprovalRank { get; set; }
        public bool JournalExtensionItemMode { get; set; }
        public BEJournalHeader JournalHeader { get; set; }
        /// <summary>
        /// JournalLockDate and JournalLockJournalClass are stored side by side; this class does not
        /// itself enforce the lock they describe.
        /// </summary>
        public IntDate JournalLockDate { get; set; }
        public JournalClass JournalLockJournalClass { get; set; }
        public JournalNumberMode JournalNumberMode { get; set; }
        public string Kana { get; set; }
        public bool KmkCodeFillZero { get; set; }
        public short KmkCodeLength { get; set; }
        public KoyomiMode KoyomiMode { get; set; }
        public DrCrMode MainDrCrMode { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// NotDeleteHistoryDays is a plain count, and nothing here limits its range.
        /// </summary>
        public int NotDeleteHistoryDays { get; set; }
        public short Number { get; set; }
        public string PreviousAreaName { get; set; }
        public bool ProductionCostKmkMode { get; set; }
        public string SDODataVersion { get; set; }
        public SlipState SlipState { get; set; }
        public IntDate StartDate { get; set; }
        public TaxAccountMode TaxAccountMode { get; set; }
        public TaxCalcMode TaxCalcMode { get; set; }
        public TaxMode TaxMode { get; set; }
        public TaxRoundType TaxRoundMode { get; set; }
        public string UserId { get; set; }

        #endregion

        #region メソッド

        /// <summary>科目データパターンの概要（ログ出力用の「パターン 概要」）を返します。一覧にないパターンは番号だけを返します。</summary>
        public static string GetDefaultKmkAttributePatternOutLine(int value)
        {
            // List<T>.Find returns the first entry whose Pattern equals value, or null when none
            // matches.
            DataPattern dataPattern = DataPatternTool.DataPatternList.Find(target => target.Pattern == value);
            // For example, value 3 with a matching entry gives "3 " followed by that entry's
            // OutLine; with no match it gives just "3".
            return dataPattern == null ? value.ToString() : string.Format("{0} {1}", value, dataPattern.OutLine);
        }

        public BEComp Clone()
        {
            // Casts the base class's serializer-based copy back to BEComp, so callers get a typed
            // copy without casting themselves.
            return (BEComp)CloneBySerializer();
        }

        #endregion
    }
}
