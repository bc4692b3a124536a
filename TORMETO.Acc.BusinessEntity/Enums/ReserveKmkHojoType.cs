using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ReserveKmkHojoType の区分です。</summary>
    /// <remarks>
    /// 予約科目・補助の種類は 4 つです (BCReserveKmkHojo.Find が受け付ける名前)。領域ユーザーのコピー (BCAreaUser) と
    /// 期末更新の移行 (TransferDetailReserveKmkHojo) は同じ 4 つを別の名前で呼ぶので、それらは別名です。
    /// 補助を予約するのは HojoKari (予約補助) だけで、ほかは科目を予約します。
    /// </remarks>
    public enum ReserveKmkHojoType
    {
        #region 値

        KmkKari = 0,
        KmkKashi = 1,
        HojoKari = 2,
        HojoKashi = 3,

        #endregion

        #region 別名

        /// <summary>予約科目。KmkKari の別名。</summary>
        General = KmkKari,
        /// <summary>KmkKari の別名。</summary>
        MasterKmk = KmkKari,
        /// <summary>補助残高。KmkKashi の別名。</summary>
        HojoZan = KmkKashi,
        /// <summary>KmkKashi の別名。</summary>
        SubSumKmk = KmkKashi,
        /// <summary>予約補助。HojoKari の別名。</summary>
        Subsidiary = HojoKari,
        /// <summary>HojoKari の別名。</summary>
        KojyoOutHojo = HojoKari,
        /// <summary>部門残高。HojoKashi の別名。</summary>
        BuZan = HojoKashi,
        /// <summary>HojoKashi の別名。</summary>
        BudgetKmkHojo = HojoKashi,

        #endregion
    }
}
