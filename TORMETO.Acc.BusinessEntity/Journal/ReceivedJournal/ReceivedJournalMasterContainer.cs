using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal
{
    /// <summary>受取仕訳の伝票作成で参照するマスターの入れ物です。</summary>
    public class ReceivedJournalMasterContainer : IInputSlipRefMasterContainerReceivedJournal
    {
        #region プロパティ

        /// <summary>
        /// Comp and CommonBu are never set by this class and stay null until the caller assigns
        /// them.
        /// </summary>
        public BEComp Comp { get; set; }

        public BEBu CommonBu { get; set; }

        /// <summary>
        /// The dictionaries are keyed by each master's Id and are get-only. They can be filled but
        /// not replaced.
        /// </summary>
        public Dictionary<int, BEKmk> KmkDict { get; } = new Dictionary<int, BEKmk>();

        public Dictionary<int, BEHojoSimple> HojoDict { get; } = new Dictionary<int, BEHojoSimple>();

        public Dictionary<int, BETaxClass> TaxClassDict { get; } = new Dictionary<int, BETaxClass>();

        public Dictionary<int, BEFeeClass> FeeClassDict { get; } = new Dictionary<int, BEFeeClass>();

        #endregion

        #region メソッド

        /// <summary>科目を追加します。</summary>
        public void AddKmk(IEnumerable<BEKmk> kmks)
        {
            // Indexer assignment makes a repeated Id overwrite the earlier entry instead of
            // throwing, so the last one wins. A null sequence or element throws.
            foreach (var kmk in kmks) KmkDict[kmk.Id] = kmk;
        }

        /// <summary>補助を追加します。</summary>
        public void AddHojo(IEnumerable<BEHojoSimple> hojos)
        {
            // Same as AddKmk: when an Id repeats, the last entry is kept.
            foreach (var hojo in hojos) HojoDict[hojo.Id] = hojo;
        }

        /// <summary>税区分を追加します。</summary>
        public void AddTaxClass(IEnumerable<BETaxClass> taxClasses)
        {
            // Same as AddKmk: when an Id repeats, the last entry is kept.
            foreach (var taxClass in taxClasses) TaxClassDict[taxClass.Id] = taxClass;
        }

        /// <summary>手数料区分を追加します。</summary>
        public void AddFeeClass(IEnumerable<BEFeeClass> feeClasses)
        {
            // Same as AddKmk: when an Id repeats, the last entry is kept.
            foreach (var feeClass in feeClasses) FeeClassDict[feeClass.Id] = feeClass;
        }

        /// <summary>科目を取得します。無い場合は null です。</summary>
        public BEKmk GetKmk(int kmkId)
        {
            BEKmk kmk;
            // TryGetValue avoids a KeyNotFoundException for an unknown kmkId.
            return KmkDict.TryGetValue(kmkId, out kmk) ? kmk : null;
        }

        #endregion
    }
}
