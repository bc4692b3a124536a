using System;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>承認ランクです（係長、課長、部門管理者、経理担当者の順）。</summary>
    public enum ApprovalRank
    {
        #region 値

        None = 0,
        Section = 1,
        Manager = 2,
        Buchou = 3,
        Kaikei = 4,

        #endregion

        #region 別名

        NoApproval = None,
        Yet = None,
        Unsettled = None,
        No = None,
        ApprovalRankNotApproval = None,
        Rank1 = Section,
        Rank01 = Section,
        Level1 = Section,
        FirstApproval = Section,
        First = Section,
        One = Section,
        Rank2 = Manager,
        Rank02 = Manager,
        Level2 = Manager,
        SecondApproval = Manager,
        Second = Manager,
        Two = Manager,
        Rank3 = Buchou,
        Rank03 = Buchou,
        Level3 = Buchou,
        ThirdApproval = Buchou,
        Therd = Buchou,
        Three = Buchou,
        Rank4 = Kaikei,
        Rank04 = Kaikei,
        Level4 = Kaikei,
        Forth = Kaikei,
        Four = Kaikei,
        ShouninEnd = Kaikei,

        #endregion
    }
}
