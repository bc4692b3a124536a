/*
 * Maps tax classes between the 8% rate and their revised classes through RevisedId, in both
 * directions. Any ID with no mapping comes back unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>TaxClassTool の補助機能です。</summary>
    public static class TaxClassTool
    {
        #region メソッド

        /// <summary>税率 8% の税区分を改正後（10%）の税区分に置き換えた ID を返します。改正後がなければ元の ID です。</summary>
        public static int Get10PercentTaxClassId(Dictionary<int, BETaxClass> taxClassDict, int taxClassId)
        {
            BETaxClass taxClass;
            // A class is mapped only when its rate is exactly 8 and its RevisedId is not zero. An
            // ID missing from the dictionary is returned as it is.
            if (taxClassDict.TryGetValue(taxClassId, out taxClass) && taxClass.Rate == 8m && taxClass.RevisedId != 0)
            {
                return taxClass.RevisedId;
            }
            return taxClassId;
        }

        /// <summary>改正後（10%）の税区分を改正前（8%）の税区分に戻した ID を返します。改正前がなければ元の ID です。</summary>
        public static int Get8PercentTaxClassId(Dictionary<int, BETaxClass> taxClassDict, int taxClassId)
        {
            // Scans every class for an 8% class whose RevisedId points at this ID. If several do,
            // the first one in the dictionary's enumeration order wins.
            BETaxClass before = taxClassDict.Values.FirstOrDefault(taxClass => taxClass.RevisedId == taxClassId && taxClass.Rate == 8m);
            return before == null ? taxClassId : before.Id;
        }

        #endregion
    }
}
