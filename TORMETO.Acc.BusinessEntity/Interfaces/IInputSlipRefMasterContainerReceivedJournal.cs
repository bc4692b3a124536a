using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>受取仕訳から入力伝票を作るときに参照するマスターの入れ物です。</summary>
    public interface IInputSlipRefMasterContainerReceivedJournal : IInputSlipRefMasterContainer
    {
        /// <summary>会社</summary>
        BEComp Comp { get; }

        /// <summary>手数料区分IDごとの手数料区分</summary>
        Dictionary<int, BEFeeClass> FeeClassDict { get; }

        /// <summary>科目を取得します。無い場合は null です。</summary>
        BEKmk GetKmk(int kmkId);
    }
}
