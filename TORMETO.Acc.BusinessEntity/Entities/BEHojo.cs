/*
 * Extends BEHojoSimple with contact and address fields, payment and closing days, cash flow ids
 * for each side, a ratio, a balance, three reserve integers, a tax calculation mode, and owning
 * OrgId and HsId. It repeats two interfaces the base already implements, which has no extra
 * effect, and adds IEntityUpdateTime.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEHojo です。</summary>
    [Serializable]
    public class BEHojo : BEHojoSimple, IMasterCodeAndName, IKmkMasterLock, IEntityUpdateTime
    {
        #region コンストラクタ

        public BEHojo()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>更新日時（読んだときの値。修正は同じ値の行だけを更新する）</summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// Empty is a single instance created at type initialization with all default values: ids
        /// 0, strings null and Zan 0. Every reference to Empty returns that same object.
        /// </summary>
        public static readonly BEHojo Empty = new BEHojo();
        /// <summary>
        /// MasterName is a const, so callers compile its value into their own code. Changing it
        /// requires rebuilding every assembly that uses it.
        /// </summary>
        public const string MasterName = "Hojo";
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public BankTransferMode BankTransferMode { get; set; }
        public int CloseDay { get; set; }
        public string CorporateMyNumber { get; set; }
        /// <summary>
        /// There are separate debit and credit ids for the direct and indirect forms, and
        /// PlCfIndirectId has no debit or credit counterpart.
        /// </summary>
        public int CrCfDirectId { get; set; }
        public int CrCfIndirectId { get; set; }
        public int DrCfDirectId { get; set; }
        public int DrCfIndirectId { get; set; }
        public string Fax { get; set; }
        public string FormalKana { get; set; }
        /// <summary>
        /// HojoId is a separate property from the Id inherited from BEHojoSimple; neither is set
        /// from the other here.
        /// </summary>
        public int HojoId { get; set; }
        public int HsId { get; set; }
        public int OrgId { get; set; }
        public int PayDay { get; set; }
        public int PlCfIndirectId { get; set; }
        public decimal Ratio { get; set; }
        public int Reserve1 { get; set; }
        public int Reserve2 { get; set; }
        public int Reserve3 { get; set; }
        public TaxCalcMode TaxCalcMode { get; set; }
        public string Tel { get; set; }
        public decimal Zan { get; set; }
        public string ZipCode { get; set; }

        #endregion
    }
}
