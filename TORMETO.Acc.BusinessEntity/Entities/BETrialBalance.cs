/*
 * One row of the trial balance: a Kmk row or a computed row, placed by layout, axis, parent and
 * group settings, with ZenZan, debit, credit, Zan and ratio amounts. Its Hojo rows sit in
 * HojoList. RemoveNotExistsMoneyHojoRows prunes them and keeps ExistHojoRows in step with the
 * list.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETrialBalance です。</summary>
    [Serializable]
    public class BETrialBalance : BusinessEntityBase
    {
        #region コンストラクタ

        public BETrialBalance()
        {
        }

        #endregion

        #region プロパティ

        public AccountFormOutType AccountFormOutType { get; set; }
        public string AccountFormVerticalHeading { get; set; }
        public BETrialBalanceAxis Axis { get; set; }
        public List<int> CombineFromKmkIdList { get; set; } = new List<int>();
        public IEnumerable<BEKmk> CombineFromKmkList { get; set; }
        public decimal CrMoney { get; set; }
        public DisplayItemType DisplayItemType { get; set; }
        public decimal DrMoney { get; set; }
        public bool ExistHojoRows { get; set; }
        public bool ExistsMoney { get; set; }
        public bool Expanded { get; set; }
        public GroupCategory GroupCategory { get; set; }
        public long GroupType { get; set; }
        public List<BETrialBalanceHojo> HojoList { get; set; } = new List<BETrialBalanceHojo>();
        public string ItemName { get; set; }
        public BEKmk Kmk { get; set; }
        public int KmkId { get; set; }
        public int LayoutId { get; set; }
        public bool Lock { get; set; }
        public int ParentId { get; set; }
        public decimal Ratio { get; set; }
        public decimal Zan { get; set; }
        public decimal ZenZan { get; set; }

        #endregion

        #region メソッド

        /// <summary>前期残高・借方・貸方・残高のいずれにも金額のない補助の行を取り除きます。</summary>
        public void RemoveNotExistsMoneyHojoRows()
        {
            // A row is dropped only when all four amounts are zero. A row with ZenZan 0, debit 0,
            // credit 0 and Zan 0 goes, while a row with debit 500 and credit 500 that nets to Zan
            // 0 stays.
            HojoList.RemoveAll(hojo => hojo.ZenZan == decimal.Zero && hojo.DrMoney == decimal.Zero && hojo.CrMoney == decimal.Zero && hojo.Zan == decimal.Zero);
            // ExistHojoRows is recomputed here, so it turns false once every Hojo row has been
            // removed.
            ExistHojoRows = HojoList.Count != 0;
        }

        #endregion
    }
}
