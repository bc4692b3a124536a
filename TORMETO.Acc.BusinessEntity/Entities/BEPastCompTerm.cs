using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEPastCompTerm です。</summary>
    [Serializable]
    public class BEPastCompTerm : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEPastCompTerm()
        {
        }

        #endregion

        #region プロパティ

        public IntDate EndDate { get; set; }
        public int Id { get; set; }
        public List<BEPastMonthRange> PastMonthRangeList { get; set; } = new List<BEPastMonthRange>();
        public IntDate StartDate { get; set; }
        public YearBefore YearBefore { get; set; }

        #endregion

        #region メソッド

        public static bool CheckChain(BEXComp xComp, List<BEPastCompTerm> listBEPastCompTerm)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
