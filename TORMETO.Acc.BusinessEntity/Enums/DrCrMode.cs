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
        AutoDecisionByAccount = 4,
        BorrowingTransaction = 5,
        Contrary = 6,
        Deposit = 7,
        Excess = 8,
        InExcess = 9,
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
        DrCr = Both,
        CrDr = Both,

        #endregion
    }
}
