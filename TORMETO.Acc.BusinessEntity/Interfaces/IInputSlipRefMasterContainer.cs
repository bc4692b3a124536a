using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>入力伝票から仕訳を作るときに参照するマスターの入れ物です。</summary>
    public interface IInputSlipRefMasterContainer
    {
        /// <summary>科目IDごとの科目</summary>
        Dictionary<int, BEKmk> KmkDict { get; }

        /// <summary>補助IDごとの補助</summary>
        Dictionary<int, BEHojoSimple> HojoDict { get; }

        /// <summary>税区分IDごとの税区分</summary>
        Dictionary<int, BETaxClass> TaxClassDict { get; }

        /// <summary>共通部門</summary>
        BEBu CommonBu { get; }
    }
}
