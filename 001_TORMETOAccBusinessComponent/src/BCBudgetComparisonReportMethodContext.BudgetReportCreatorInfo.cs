/*
 * Working-state container nested in the budget comparison report context, holding master lists for
 * accounts, sub-accounts, departments and department groups, plus the database collation and the
 * budget class being searched. The constructor starts its collections empty.
 * JoinMasterToReportList hands the account and sub-account lists to the report list.
 */
using System.Collections.Generic;
using System.Linq;

using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    #region 内部保持情報格納用クラス
    /// <summary>
    /// 内部保持情報格納用クラス(予算対比表作成時)
    /// </summary>
    internal partial class BCBudgetComparisonReportMethodContext : BCReportMethodContext
    {
        /// <summary>
        /// 予算対比表作成情報格納クラス
        /// </summary>
        private partial class BudgetReportCreatorInfo
        {
            #region コレクション

            /// <summary>
            /// 科目リスト
            /// </summary>
            public List<BEKmk> KmkList { get; set; }

            /// <summary>
            /// 補助科目リスト
            /// </summary>
            public List<BEHojoSimple> HojoList { get; set; }

            /// <summary>
            /// 科目をキーにした補助科目のLookUpテーブル
            /// </summary>
            public ILookup<int, BEHojoSimple> HojosLookupByKmk
            {
                get
                {
                    // Builds a new lookup from HojoList on every read, so it reflects the list's
                    // current contents, and reading it inside a loop rebuilds it each time; a key
                    // with no sub-accounts gives an empty sequence.
                    return this.HojoList.ToLookup(hojo => hojo.KmkId);
                }
            }

            /// <summary>
            /// 部門リスト
            /// </summary>
            public List<BEBu> BuList { get; set; }

            /// <summary>
            /// 部門グループリスト
            /// </summary>
            public List<BEBuGroup> BuGroupList { get; set; }

            /// <summary>
            /// コレーションタイプ
            /// </summary>
            public DatabaseCollationType Collation { get; set; }
            
            /// <summary>
            /// 検索対象予算区分
            /// </summary>
            public BEBudgetClass TargetBudgetClass { get; set; }
            #endregion

            #region コンストラクタ

            /// <summary>
            /// Starts the condition, the report list, the four date-keyed balance dictionaries and
            /// both month range lists empty, along with the account, sub-account and department
            /// lists.
            /// </summary>
            public BudgetReportCreatorInfo()
            {
                this.Condition = new BEBudgetReportCondition();
                this.ReportList = new List<BEBudgetReport>();
                this.ThisYearZanDict = new Dictionary<IntDate, List<BEZanCalc>>();
                this.ThisYearHojoZanDict = new Dictionary<IntDate, List<BEZanCalc>>();
                this.PrevYearZanDict = new Dictionary<IntDate, List<BEZanCalc>>();
                this.PrevYearHojoZanDict = new Dictionary<IntDate, List<BEZanCalc>>();
                this.TrialBalanceAxis = new List<BETrialBalanceAxis>();
                this.ThisYearMonthRnageList = new List<BEMonthRange>();
                this.PrevYearMonthRangeList = new List<BEPastMonthRange>();
                this.KmkList = new List<BEKmk>();
                this.HojoList = new List<BEHojoSimple>();
                this.BuList = new List<BEBu>();
            }

            #endregion
            
            #region メソッド

            /// <summary>
            /// それぞれのマスタの情報を「予算対比表の情報格納クラス」に格納
            /// </summary>
            public void JoinMasterToReportList()
            {
                // KmkList and HojoList are read at call time, so they must be filled before this
                // call for Join to see them.
                this.ReportList.Join(this.KmkList, this.HojoList);
            }
            #endregion
        }
    }
    #endregion
}
