/*
 * Extends the simple journal line with department, tax, matching, stamp, state and cash-flow mode
 * fields, and declares both the account and department master-lock interfaces. A static check
 * rejects bank-transfer states that are not named enum members by throwing TormetoBEException.
 * ValidateForAs hands per-line validation to the base class's Validate.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalData です。</summary>
    [Serializable]
    public class BEJournalData : BEJournalDataSimple, IKmkMasterLock, IBuMasterLock
    {
        #region コンストラクタ

        public BEJournalData()
        {
        }

        #endregion

        #region プロパティ

        public BankTransferState BankTransferState { get; set; }
        public int BuId { get; set; }
        public MasterLockType BuLockType { get; set; }
        public bool CfAutoCalcTaxMode { get; set; }
        public bool CfFundTradeMode { get; set; }
        public bool CfPLTradeMode { get; set; }
        public int DateClass { get; set; }
        public int DrCrMatchNumber { get; set; }
        public bool FinancingTradeMode { get; set; }
        public bool IsSetAutoShokuchi { get; set; }
        public MasterLockType KmkLockType { get; set; }
        public ManageClass ManageClass { get; set; }
        public int MatchBuId { get; set; }
        public int MatchHojoId { get; set; }
        public int MatchTaxClassId { get; set; }
        public int MatchTaxKmkId { get; set; }
        public decimal MatchTaxMoney { get; set; }
        public decimal NonVanishMoney { get; set; }
        public int Number { get; set; }
        /// <summary>スタンプ（0 はスタンプなし）</summary>
        public int Stamp { get; set; }
        public JournalState State { get; set; }
        public TaxCalcMode TaxCalcMode { get; set; }
        public int TaxClassId { get; set; }
        public int TaxKmkId { get; set; }
        public decimal TaxMoney { get; set; }

        #endregion

        #region メソッド

        /// <summary>銀行振込転送区分（更新前・更新後）が設定できる値かを検証し、できない値なら TormetoBEException を投げます。</summary>
        public static void ValidateBankTransferState(BankTransferState bankTransferState, bool value, BankTransferState bankTransferState2)
        {
            // Enum.IsDefined accepts only values declared in BankTransferState, so an integer cast
            // to the enum that has no named member fails. A failure of either the before value or
            // the after value is enough to throw.
            if (!Enum.IsDefined(typeof(BankTransferState), bankTransferState) || !Enum.IsDefined(typeof(BankTransferState), bankTransferState2))
            {
                throw new TormetoBEException("銀行振込転送区分に設定可能な値ではありません。");
            }
        }

        /// <summary>仕訳明細の内容を検証します。</summary>
        public bool ValidateForAs()
        {
            // Returns whatever the base Validate reports, and adds no journal-line-specific checks
            // here.
            return Validate();
        }

        #endregion
    }
}
