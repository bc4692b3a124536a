/*
 * Holds the working state for building a monthly trend report (月次推移表) on top of the shared report
 * context, and turns the user's condition into the values the report steps need. The Set methods
 * must run in order. SetPastMonthRange and SetIntervalListForZanCalc come first and derive month
 * ranges and balance intervals from Condition and PastCompTermList. The balance containers
 * computed through CalcMonthlyZan are stored next. The SetLastMoneySetColumnNumber methods come
 * last, because they walk IntervalListForZanCalc against those containers. Each computed property
 * has a private setter, so it changes only through these methods.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// BC月次推移表Method用コンテキスト
    /// </summary>
    internal class BCTrialBalanceMonthlyMethodContext : BCReportMethodContext
    {
        /// <summary>
        /// Only the three-argument overload sets OutputSheetTypeFlags, so this constructor and the
        /// next one leave it at its default value.
        /// </summary>
        public BCTrialBalanceMonthlyMethodContext()
            : base()
        {

        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">業務結果</param>
        public BCTrialBalanceMonthlyMethodContext( BusinessResult result )
            : base( result )
        {

        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">業務結果</param>
        /// <param name="sheetTypeFlags">帳票タイプ</param>
        public BCTrialBalanceMonthlyMethodContext( BusinessResult result, OutputSheetTypeFlags sheetTypeFlags )
            : base( result )
        {
            // The flags are fixed here and read later by SetNecessaryPaperTypeList; the private
            // setter keeps them from changing afterwards.
            this.OutputSheetTypeFlags = sheetTypeFlags;
        }

        /// <summary>
        /// エンティティ名
        /// </summary>
        public override string EntityName => "月次推移表";

        /// <summary>
        /// 表示条件
        /// </summary>
        public new BEAccCondition Condition {
            // The cast throws if the base holds a condition of another type, so only a
            // BEAccCondition should be assigned through either property.
            get { return ( BEAccCondition )base.Condition; }
            set { base.Condition = value; }
        }

        public OutputSheetTypeFlags OutputSheetTypeFlags { get; private set; }

        /// <summary>
        /// 必要帳票タイプリスト
        /// </summary>
        public List<PaperType> NecessaryPaperTypeList { get; private set; }

        /// <summary>
        /// 対象とする対象年度範囲リスト
        /// </summary>
        public List<BEPastMonthRange> PastMonthRangeList { get; private set; }

        /// <summary>
        /// 残高計算用の推移間隔リスト
        /// </summary>
        public List<PeriodDate> IntervalListForZanCalc { get; private set; }

        /// <summary>
        /// 残高計算条件
        /// </summary>
        public bool Is0Yen {
            get {
                // Requires Condition and its OtherCondition to be set before this is read.
                return this.Condition.OtherCondition.Is0Yen;
            }
        }

        /// <summary>
        /// 科目単位残高辞書コンテナ
        /// </summary>
        public ZanDictionaryContainer KmkZanDictionaryContainer { get; private set; }

        /// <summary>
        /// 科目部門単位残高辞書コンテナ
        /// </summary>
        public ZanDictionaryContainer KmkBuZanDictionaryContainer { get; private set; }

        /// <summary>
        /// 金額セット列番号
        /// </summary>
        public int LastMoneySetColumnNumber { get; private set; }

        /// <summary>
        /// 部門IdListの取得
        /// </summary>
        public List<int> BuIdList { get; private set; }


        /// <summary>
        /// 必要な項目をセットする
        /// </summary>
        public void SetNecessaryPaperTypeList( bool isBuManageMode )
        {
            // Entries are added in BS, PL, CR order. For example, flags = BS with production-cost
            // mode on and no department mode gives [BSType01, PLType01, CRType01]. Note that a BS
            // request also pulls in PLType01 and CRType01.
            var necessaryPaperTypeList = new List<PaperType>();

            if ( this.OutputSheetTypeFlags.HasFlag( OutputSheetTypeFlags.BS ) ) {
                // 部門管理で科目・部門混合管理の場合はセットしない
                if ( !( isBuManageMode && XComp.Comp.BuManageMode == BuManageMode.PL ) ) {
                    necessaryPaperTypeList.Add( PaperType.BSType01 );
                }
            }

            if ( ( this.OutputSheetTypeFlags & ( OutputSheetTypeFlags.BS | OutputSheetTypeFlags.PL ) ) != 0 ) {
                necessaryPaperTypeList.Add( PaperType.PLType01 );
            }

            if ( XComp.Comp.ProductionCostKmkMode && ( this.OutputSheetTypeFlags & ( OutputSheetTypeFlags.BS | OutputSheetTypeFlags.PL | OutputSheetTypeFlags.CR ) ) != 0 ) {
                necessaryPaperTypeList.Add( PaperType.CRType01 );
            }

            this.NecessaryPaperTypeList = necessaryPaperTypeList;
        }

        /// <summary>
        /// 対象年度範囲リストをセットする
        /// </summary>
        public void SetPastMonthRange()
        {
            // The multi-year modes reuse the month ranges already stored on the past term that
            // many years back. Normal computes ranges for the span from the first interval's
            // DateFrom to the last interval's DateTo, which needs a non-empty IntervalList. Any
            // other value throws.
            switch ( this.Condition.CalcPeriodMonthlyType ) {
                case CalcPeriodMonthlyType.All1YearblieMonthly:
                    this.SetPastMonthRangeByCalcPeriodMonthlyType( YearBefore.Before1Year );
                    break;

                case CalcPeriodMonthlyType.All2YearblieMonthly:
                    this.SetPastMonthRangeByCalcPeriodMonthlyType( YearBefore.Before2Year );
                    break;

                case CalcPeriodMonthlyType.All3YearblieMonthly:
                    this.SetPastMonthRangeByCalcPeriodMonthlyType( YearBefore.Before3Year );
                    break;

                case CalcPeriodMonthlyType.All4YearblieMonthly:
                    this.SetPastMonthRangeByCalcPeriodMonthlyType( YearBefore.Before4Year );
                    break;

                case CalcPeriodMonthlyType.Normal:
                    this.PastMonthRangeList =
                        MonthRangeTool.GetPastMonthRangeList(
                            this.PastCompTermList,
                            this.Condition.IntervalList.First().DateFrom,
                            this.Condition.IntervalList.Last().DateTo
                        );
                    break;

                default:
                    throw new TormetoBCException( "不正な集計年度です。" );
            }
        }

        /// <summary>
        /// 対象年度範囲リストを集計年度タイプごとにセットする
        /// </summary>
        private void SetPastMonthRangeByCalcPeriodMonthlyType( YearBefore yearBefore )
        {
            // Find returns null when no past term has this YearBefore, and the next line then
            // fails. The list is assigned by reference, so it is shared with that term.
            var Target = this.PastCompTermList.Find( bePastCompTerm => ( bePastCompTerm.YearBefore == yearBefore ) );
            PastMonthRangeList = Target.PastMonthRangeList;
        }

        /// <summary>
        /// 残高計算用の推移間隔リストをセットする
        /// </summary>
        public void SetIntervalListForZanCalc()
        {
            var intervalListForZanCalc = new List<PeriodDate>();

            // The result keeps the same count and order as Condition.IntervalList. The
            // column-number methods rely on this because they turn an index into a column as index
            // + 1.
            this.Condition.IntervalList.ForEach(
                interval =>
                {
                    // An interval starting on or after the company start date is treated as
                    // current-period. One starting earlier goes through the past-year path, even
                    // if it ends inside the current period.
                    if ( XComp.Comp.StartDate <= interval.DateFrom ) {
                        // 会計期間内で推移計算する場合は、月レンジに合わせて推移間隔を設定する
                        intervalListForZanCalc.Add( this.CreateCurrentIntervalForZanCalc( interval ) );
                    }
                    else {
                        // 過年度で推移計算する場合は、過年度の月レンジと、会計期間内の月レンジをあわせる
                        intervalListForZanCalc.Add( this.CreatePastIntervalForZanCalc( interval ) );
                    }
                }
            );

            this.IntervalListForZanCalc = intervalListForZanCalc;
        }

        /// <summary>
        /// 会計期間内で推移計算する場合の、推移間隔を作る
        /// </summary>
        private PeriodDate CreateCurrentIntervalForZanCalc( PeriodDate interval )
        {
            // Widens the interval to whole month ranges, from the earliest containing range's
            // FromDate to the latest one's ToDate. An empty match list makes First throw.
            var containMonthRangeList = this.GetCurrentMonthRangeContainsInterval( interval );

            return new PeriodDate()
            {
                DateFrom = containMonthRangeList.First().FromDate,
                DateTo = containMonthRangeList.Last().ToDate,
            };
        }

        private List<BEMonthRange> GetCurrentMonthRangeContainsInterval( PeriodDate interval )
        {
            var containMonthRangeList = MonthRangeTool.GetContainMonthRangeList( XComp.MonthRanges, interval );
            // Sorting ascending by FromDate lets First and Last give the earliest start and the
            // latest end.
            containMonthRangeList.Sort( ( item1, item2 ) => ( int )item1.FromDate - ( int )item2.FromDate );

            return containMonthRangeList;
        }

        /// <summary>
        /// 過年度で推移計算する場合の、推移間隔を作る
        /// </summary>
        private PeriodDate CreatePastIntervalForZanCalc( PeriodDate interval )
        {
            var pastInterval = new PeriodDate();

            // FromDateは、過年度の月レンジを見つけ、そのFromDateを設定する
            var fromPastMonthRange = this.FindContainPastMonthRange( interval.DateFrom );
            // A DateFrom that falls in no active past month range gives null here, and
            // CreatePastIntervalDate then fails.
            pastInterval.DateFrom = this.CreatePastIntervalDate( fromPastMonthRange );

            // When the interval ends before the start date, both ends use the encoded past-month
            // form. Otherwise the end is a real current-period ToDate, so one interval can mix the
            // two forms.
            if ( interval.DateTo < XComp.Comp.StartDate ) {
                // ToDateは、過年度の月レンジを見つけ、そのToDateを設定する
                var toPastMonthRange = this.FindContainPastMonthRange( interval.DateTo );
                pastInterval.DateTo = this.CreatePastIntervalDate( toPastMonthRange );
            }
            else {
                // ToDateは、会計期間内の月レンジを見つけ、そのToDateを設定する
                var containMonthRangeList = this.GetCurrentMonthRangeContainsInterval( interval );
                pastInterval.DateTo = containMonthRangeList.Last().ToDate;
            }

            return pastInterval;
        }

        private BEPastMonthRange FindContainPastMonthRange( IntDate intervalDate )
        {
            BEPastMonthRange containsPastMonthRange = null;

            // Terms are searched in PastCompTermList order. Only ranges with State true count,
            // both bounds are inclusive, and the first hit wins; the method returns null if
            // nothing matches.
            foreach ( var pastCompTerm in this.PastCompTermList ) {
                containsPastMonthRange = pastCompTerm.PastMonthRangeList.Find(
                    pastMonthRange => ( pastMonthRange.State
                            && ( pastMonthRange.FromDate <= intervalDate )
                            && ( pastMonthRange.ToDate >= intervalDate )
                    )
                );

                if ( containsPastMonthRange != null ) {
                    break;
                }
            }

            return containsPastMonthRange;
        }

        private IntDate CreatePastIntervalDate( BEPastMonthRange bePastMonthRange )
        {
            // Encodes year and month with a zero day part; for example, Year 2022 and Month 4 give
            // 20220400.
            return ( IntDate )( bePastMonthRange.Year * 10000 + bePastMonthRange.Month * 100 );
        }

        /// <summary>
        /// 月次の残高計算
        /// </summary>
        /// <returns></returns>
        public BusinessEntityResult<Dictionary<IntDate, List<BEZanCalc>>> CalcMonthlyZan( BEZanCalcCondition beZanCondition )
        {
            var bcZan = BCFactory.Instance.CreateBCZanCalcInternal();
            // Delegates to the internal balance component, passing this context's company data and
            // past terms. The result maps an IntDate key to that period's balance rows.
            return bcZan.CalcMonthly_Internal( beZanCondition, this.XComp, this.PastCompTermList );
        }

        /// <summary>
        /// 勘定科目単位の残高結果セット
        /// </summary>
        /// <param name="zanDictContainer"></param>
        public void SetKmkZanDictionaryContainer( ZanDictionaryContainer zanDictContainer )
        {
            // The account-level container stored here is read by both SetLastMoneySetColumnNumber
            // methods, so it must be set before they run.
            this.KmkZanDictionaryContainer = zanDictContainer;
        }

        /// <summary>
        /// 部門科目単位の残高結果セット
        /// </summary>
        /// <param name="zanDictContainer"></param>
        public void SetKmkBuZanDictionaryContainer( ZanDictionaryContainer zanDictContainer )
        {
            // Only SetLastMoneySetColumnNumberBu reads this container.
            this.KmkBuZanDictionaryContainer = zanDictContainer;
        }

        /// <summary>
        /// 最終残高出力マネーセット列番号を設定
        /// </summary>
        public void SetLastMoneySetColumnNumberNormal()
        {
            // Balance and TotalOnlyBalanceSheet both count as cumulative here.
            var accretedMoney = ( this.Condition.CalcType == CalcType.Balance || this.Condition.CalcType == CalcType.TotalOnlyBalanceSheet );

            // 残高科目、または累計科目の場合で、月末合計出力オプション指定
            if ( accretedMoney && this.Condition.OtherCondition.IsOutputMoneyLastOccurrenceMonthOnword ) {
                // With cumulative amounts and this option, every interval becomes an output
                // column.
                this.LastMoneySetColumnNumber = this.IntervalListForZanCalc.Count;
                return;
            }

            // 科目部門混合モードで部門が指定されている場合のみ、損益科目をbu連動の指標に使う
            var isOnlyPLKmkComfirm = ( this.XComp.Comp.BuManageMode == BuManageMode.PL && this.Condition.BuCondition.BuId != 0 );

            // The loop scans from the last interval backward, and the first one with amounts sets
            // the column to index + 1. For example, with 12 intervals and the last amounts at
            // index 8, the value is 9. When cumulative, the first column also counts ZenZanMoney.
            // If no interval qualifies, LastMoneySetColumnNumber keeps its previous value.
            for ( int index = IntervalListForZanCalc.Count - 1; 0 <= index; index-- ) {
                // With isOnlyPLKmkComfirm set, only accounts in the PL group are considered. This
                // applies when the company's department mode is PL and a department id is given.
                if ( this.KmkZanDictionaryContainer.ExistsOccurZan( IntervalListForZanCalc[index].DateFrom, isOnlyPLKmkComfirm, accretedMoney && index == 0 ) ) {
                    this.LastMoneySetColumnNumber = index + 1;
                    return;
                }
            }
        }

        /// <summary>
        /// 最終残高出力マネーセット列番号を設定
        /// </summary>
        public void SetLastMoneySetColumnNumberBu()
        {
            var accretedMoney = ( this.Condition.CalcType == CalcType.Balance || this.Condition.CalcType == CalcType.TotalOnlyBalanceSheet );

            // 残高科目、または累計科目の場合で、月末合計出力オプション指定
            if ( accretedMoney && this.Condition.OtherCondition.IsOutputMoneyLastOccurrenceMonthOnword ) {
                this.LastMoneySetColumnNumber = this.IntervalListForZanCalc.Count;
                return;
            }

            for ( int index = IntervalListForZanCalc.Count - 1; 0 <= index; index-- ) {
                // An interval counts when either the account-level or the account-department
                // container has amounts. No PL-only filter is applied here, so both containers
                // must be set first.
                if ( ( !this.KmkZanDictionaryContainer.ExistsOccurZan( IntervalListForZanCalc[index].DateFrom, false, accretedMoney && index == 0 ) )
                    && ( !this.KmkBuZanDictionaryContainer.ExistsOccurZan( IntervalListForZanCalc[index].DateFrom, false, accretedMoney && index == 0 ) ) ) {
                    continue;
                }

                this.LastMoneySetColumnNumber = index + 1;
                return;
            }
        }

        /// <summary>
        /// 部門IdListをセットする
        /// </summary>
        public void SetBuIdList()
        {
            // For NormalBu the ids come from BuList, and for BuGroup from BuGroupList. A null
            // source or any other calc type leaves BuIdList unchanged.
            switch ( this.Condition.BuCalcType ) {
                case BuCalcType.NormalBu:
                    // 部門指定の場合
                    if ( this.BuList == null ) {
                        return;
                    }

                    this.BuIdList = this.BuList.ConvertAll( beBu => beBu.Id );
                    break;

                case BuCalcType.BuGroup:
                    // 部門グループ指定の場合
                    if ( this.BuGroupList == null ) {
                        return;
                    }

                    this.BuIdList = this.BuGroupList.ConvertAll( beBuGroup => beBuGroup.Id );
                    break;
                default:
                    break;
            }
        }
    }
}
