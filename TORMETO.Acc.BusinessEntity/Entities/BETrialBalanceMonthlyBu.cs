using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETrialBalanceMonthlyBu です。</summary>
    [Serializable]
    public class BETrialBalanceMonthlyBu : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BETrialBalanceMonthlyBu()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }
        public List<BETrialBalanceMonthlyItem> ItemList { get; set; } = new List<BETrialBalanceMonthlyItem>();
        public PaperType PaperType { get; set; }

        #endregion

        #region メソッド

        public bool ExistsMoney(PaperType paperType)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
