using System;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>貸借区分です。</summary>
    public enum DrCrMode
    {
        #region 値

        None = 0,
        Dr = 1,
        Cr = 2,
        Both = 3,
        AutoDecisionByAccount = Dr,
        BorrowingTransaction = 5,
        Contrary = 6,
        Deposit = 7,
        Excess = Dr,
        InExcess = Cr,
        KashiKariWasu = 10,
        Lending = 11,
        LendingTransaction = 12,

        #endregion

        #region 別名

        NotSet = None,
        NoSet = None,
        DrCrNothing = None,
        Zero = None,
        Debit = Dr,
        DEBIT = Dr,
        ByDr = Dr,
        DebitSubject = Dr,
        CorrespondingDr = Dr,
        DrScale = Dr,
        Credit = Cr,
        CREDIT = Cr,
        ByCr = Cr,
        CreditSubject = Cr,
        CorrespondingCr = Cr,
        CrScale = Cr,
        /// <summary>Dr の別名（借方残の科目：BCDateZan の繰越で借方から貸方を引く）。</summary>
        DrCr = Dr,
        /// <summary>Cr の別名（貸方残の科目：BCDateZan の繰越で貸方から借方を引く）。</summary>
        CrDr = Cr,

        #endregion
    }
}
