/*
 * A past term with start and end dates, YearBefore and a list of past month ranges that starts
 * empty. The static CheckChain takes the current term's start date from the BEXComp as the first
 * link. It then follows the past terms backwards, each term's start becoming the next link to
 * test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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

        /// <summary>
        /// 過年度の期間が当期の開始日から途切れずに続いているかを判定します。
        /// 新しい期から順に、各期の終了日の翌日が次の（より新しい）期の開始日であることを確かめます。
        /// </summary>
        public static bool CheckChain(BEXComp xComp, List<BEPastCompTerm> pastCompTermList)
        {
            IntDate nextStartDate = xComp.Comp.StartDate;
            // Sorting by StartDate in descending order makes the order of the input list
            // irrelevant. An empty list runs no iterations and returns true.
            foreach (BEPastCompTerm term in pastCompTermList.OrderByDescending(pastTerm => pastTerm.StartDate))
            {
                // Suppose the current term starts on day D. The newest past term must then end on
                // D minus 1, and the next one must end the day before that term's start. A single
                // gap or overlap returns false.
                if (term.EndDate.AddDays(1) != nextStartDate) return false;
                nextStartDate = term.StartDate;
            }
            return true;
        }

        #endregion
    }
}
