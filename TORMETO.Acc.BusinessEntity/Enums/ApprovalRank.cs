using System;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>承認ランクです（係長、課長、部門管理者、経理担当者の順）。</summary>
    public enum ApprovalRank
    {
        #region 値

        /// <summary>承認なし (Tool.GetEnumFieldText は Yet を返し、仕訳の承認の操作ログの概要に出ます)</summary>
        [EnumFieldText("Yet")]
        None = 0,
        Section = 1,
        /// <summary>課長 (Tool.GetEnumFieldText は Level2 を返し、仕訳の承認の操作ログの概要に出ます)</summary>
        [EnumFieldText("Level2")]
        Manager = 2,
        /// <summary>部門管理者 (Tool.GetEnumFieldText は Therd を返し、仕訳の承認の操作ログの概要に出ます)</summary>
        [EnumFieldText("Therd")]
        Buchou = 3,
        /// <summary>経理担当者 (Tool.GetEnumFieldText は Rank4 を返し、仕訳の承認の操作ログの概要に出ます)</summary>
        [EnumFieldText("Rank4")]
        Kaikei = 4,

        #endregion
    }
}
