/*
 * Holds options for a slip row query: a list of BEMasterCombination entries and two flags, one for
 * calculating tax money and one for considering unspecified Hojo.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BESlipRowCondition です。</summary>
    [Serializable]
    public class BESlipRowCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BESlipRowCondition()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Created empty with each instance, so it can be filled with Add at once and is not null
        /// at first.
        /// </summary>
        public List<BEMasterCombination> BEMasterCombinationList { get; set; } = new List<BEMasterCombination>();
        public bool IsCalculateTaxMoney { get; set; }
        public bool IsConsiderUnspecifiedHojo { get; set; }

        #endregion

        #region メソッド

        public bool UsedJournalExtensionItem()
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
