/*
 * Builds the rows of a trial balance that compares this year with earlier years. Kmk rows read
 * their year-column amounts from a balance dictionary keyed by Kmk ID, year column and Bu ID. Calc
 * rows sum the balances of the Kmks picked by the axis's CalcWay. Each row gets its normal year
 * columns first, then difference columns computed from them, then its Lock flag. The Bu-list hooks
 * return null here, and calc-row locking looks up Kmk rows already in pastComparisonList, so Kmk
 * rows must be in that list before calc rows are built for their locks to count.
 * RemovePastComparison then prunes axes, and after them the row list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 試算表過年度情報取得ビジネスコンポーネントクラス
    /// </summary>
    public partial class BCTrialBalancePastComparison : ContextBoundObject
    {

        #region インナークラス

        /// <summary>
        /// 集計金額マネージャー
        /// </summary>
        private abstract partial class CalculateManager
        {

            #region 科目行

            /// <summary>
            /// 科目行を作成します。
            /// </summary>
            /// <param name="methodContext">メソッド入力</param>
            /// <param name="beAxis">対象集計軸</param>
            /// <param name="kmkZanDictionary">全科目残高情報集合</param>
            /// <param name="kmkBuZanDictionary">全科目部門残高情報集合</param>
            /// <returns>科目行</returns>
            private BETrialBalancePastComparison CreateKmkRow(
                BCTrialBalancePastComparisonMethodContext methodContext,
                BETrialBalanceAxis beAxis,
                Dictionary<ZanCalcKey, BETrialBalanceAxisBaseReportMoneyInfo> kmkZanDictionary,
                Dictionary<ZanCalcKey, BETrialBalanceAxisBaseReportMoneyInfo> kmkBuZanDictionary)
            {

                // The row starts with no amounts and Lock false, so every later step only fills in
                // or raises flags on this object.
                BETrialBalancePastComparison pastComparison = CreateInitialPastComparison(beAxis);

                // The year-column amounts have to exist before anything that reads them, such as
                // ExistsMoney.
                pastComparison.ItemDictionary =
                    CreateItemDictionaryForKmk(methodContext.YearColumnTypeList, beAxis, kmkZanDictionary);

                // The base CreateBuListForKmkRow returns null, so a Kmk row carries no Bu detail
                // unless a derived manager overrides the hook.
                pastComparison.BuList = CreateBuListForKmkRow(methodContext, beAxis, kmkBuZanDictionary);
                // Locking looks only at master lock types, never at the amounts, so it could run
                // at any point after the row exists.
                SetLockKmkRow(pastComparison, beAxis);

                return pastComparison;

            }

            /// <summary>
            /// 金額を含まない通常行を初期化します。
            /// </summary>
            /// <param name="beAxis">対象集計軸</param>
            /// <returns>試算表過年度比較情報</returns>
            protected BETrialBalancePastComparison CreateInitialPastComparison(BETrialBalanceAxis beAxis)
            {
                // KmkId is filled only for Kmk rows and ItemName only for calc rows; other display
                // types get 0 and an empty name. ItemDictionary and BuList are left unset here, so
                // a row returned straight from this method has no amounts.
                return new BETrialBalancePastComparison
                {
                    LayoutId = beAxis.LayoutId,
                    DisplayItemType = beAxis.DisplayItemType,
                    InsertPositionKmkCode = beAxis.InsertPositionKmkCode,
                    OrderNumber = beAxis.OrderNumber,
                    GroupCategory = beAxis.GroupCategory,
                    GroupType = beAxis.GroupType,
                    Lock = false,
                    KmkId = (beAxis.DisplayItemType == DisplayItemType.Kmk) ? beAxis.Kmk.Id : 0,
                    ItemName = (beAxis.DisplayItemType == DisplayItemType.CalcRow) ? beAxis.ItemName : string.Empty
                };
            }

            /// <summary>
            /// 金額を含んだ通常行と差異列を追加した科目行用の科目行明細情報集合を作成します。
            /// </summary>
            /// <param name="yearColumnTypeList">会計年度種別集合</param>
            /// <param name="beAxis">対象集計軸</param>
            /// <param name="kmkZanDictionary">全科目残高情報集合</param>
            /// <returns>科目行明細情報集合</returns>
            private Dictionary<YearColumnType, BETrialBalancePastComparisonItem> CreateItemDictionaryForKmk(
                List<YearColumnType> yearColumnTypeList, BETrialBalanceAxis beAxis,
                Dictionary<ZanCalcKey, BETrialBalanceAxisBaseReportMoneyInfo> kmkZanDictionary)
            {

                // Normal columns must be built first, because every difference column is computed
                // by reading two of them back out of this same dictionary.
                Dictionary<YearColumnType, BETrialBalancePastComparisonItem> itemDictionary =
                    CreateNormalYearColumnItemDictionaryForKmkRow(yearColumnTypeList, beAxis, kmkZanDictionary);
                AddDifferenceYearColumn(itemDictionary, yearColumnTypeList);

                return itemDictionary;

            }

            /// <summary>
            /// 通常列の科目行用の科目行明細集合を作成します。
            /// </summary>
            /// <param name="yearColumnTypeList">会計年度種別集合</param>
            /// <param name="beAxis">対象集計軸</param>
            /// <param name="zanDictionary">全科目残高情報集合</param>
            /// <param name="buId">部門ID（未指定の場合は0）</param>
            /// <returns>科目行明細情報集合</returns>
            protected Dictionary<YearColumnType, BETrialBalancePastComparisonItem> CreateNormalYearColumnItemDictionaryForKmkRow(
                List<YearColumnType> yearColumnTypeList, BETrialBalanceAxis beAxis,
                Dictionary<ZanCalcKey, BETrialBalanceAxisBaseReportMoneyInfo> zanDictionary, int buId = 0)
            {

                // The attribute type is worked out once per row and reused for every year column
                // and every combination child. It decides whether an amount is sign-flipped.
                KmkAttType kmkAttType = GetKmkAttType(beAxis.Kmk);

                Dictionary<YearColumnType, BETrialBalancePastComparisonItem> itemDictionary =
                    new Dictionary<YearColumnType, BETrialBalancePastComparisonItem>();

                // Each non-difference entry in yearColumnTypeList gives exactly one item. A
                // duplicate entry in the list would make Dictionary.Add throw ArgumentException.
                yearColumnTypeList.ForEach(delegate(YearColumnType yearColumnType)
                {

                    //差異列はここでは作らない
                    if (IsDifference(yearColumnType))
                    {
                        return;
                    }

                    // The default buId of 0 selects the row-level balance. A non-zero buId selects
                    // one Bu's balance from a Bu-level dictionary.
                    ZanCalcKey calcKey = new ZanCalcKey
                    {
                        KmkId = beAxis.Kmk.Id,
                        ColumnType = yearColumnType,
                        BuId = buId
                    };

                    BETrialBalanceAxisBaseReportMoneyInfo moneyInfo;
                    // A missing key leaves moneyInfo null, which GetMoneyNormalYearColumn turns
                    // into zero. A Kmk with no balance still gets an item with Money 0.
                    zanDictionary.TryGetValue(calcKey, out moneyInfo);
                    BETrialBalancePastComparisonItem item = new BETrialBalancePastComparisonItem();
                    // This is the parent Kmk's own amount. For a combination row the children's
                    // amounts are added on top of it.
                    item.Money = GetMoneyNormalYearColumn(beAxis, kmkAttType, moneyInfo);

                    //結合科目の場合は足し込みを行います。
                    if (beAxis.CalcWay == CalcWay.CombinationCalc)
                    {
                        // This runs after the parent's amount is set, because SetCombinationRow
                        // adds to item.Money with += rather than replacing it.
                        SetCombinationRow(item, beAxis, zanDictionary, yearColumnType, kmkAttType, buId);
                    }

                    itemDictionary.Add(yearColumnType, item);

                });

                return itemDictionary;

            }

            /// <summary>
            /// 科目属性種別を取得します。
            /// 貸借を逆転させる意義がある、という意味で適当に名付けたものです。
            /// </summary>
            /// <param name="beKmk">科目情報</param>
            /// <returns>科目属性種別</returns>
            private KmkAttType GetKmkAttType(BEKmk beKmk)
            {

                // Asset is checked first, so a Kmk that matched Asset and also another group would
                // count as Asset.
                if (beKmk.IsGroupType(KmkAttributeGroupType.Asset))
                {
                    return KmkAttType.Asset;
                }
                else if (beKmk.IsGroupType(KmkAttributeGroupType.Liability) || beKmk.IsGroupType(KmkAttributeGroupType.NetAssets))
                {
                    // Liability and net assets share one type, because both flip sign under the
                    // same rule: when the Kmk is in Dr mode.
                    return KmkAttType.LiabilityAndEquity;
                }
                else
                {
                    // Other covers every remaining group. For Other, GetMoneyNormalYearColumn
                    // never flips the sign, but SetCombinationRow compares the parent's and the
                    // child's DrCrMode instead.
                    return KmkAttType.Other;
                }

            }

            /// <summary>
            /// 通常列の金額を取得します。
            /// </summary>
            /// <param name="axis">対象集計軸</param>
            /// <param name="kmkAttType">科目属性種別</param>
            /// <param name="moneyInfo">科目別残高金額情報</param>
            /// <returns>金額</returns>
            private decimal GetMoneyNormalYearColumn(BETrialBalanceAxis axis,
                KmkAttType kmkAttType, BETrialBalanceAxisBaseReportMoneyInfo moneyInfo)
            {

                // No balance entry means zero, so a Kmk with no postings in a given year shows 0
                // in that column instead of failing.
                if (moneyInfo == null)
                {
                    return decimal.Zero;
                }

                // The sign is flipped when the Kmk's DrCrMode runs against its attribute type. For
                // example, an Asset Kmk in Cr mode with a balance of 1000 shows -1000, and a
                // liability Kmk in Dr mode with 250 shows -250.
                if ((kmkAttType == KmkAttType.Asset && axis.Kmk.DrCrMode == DrCrMode.Cr) ||
                    (kmkAttType == KmkAttType.LiabilityAndEquity && axis.Kmk.DrCrMode == DrCrMode.Dr))
                {
                    return decimal.Negate(moneyInfo.GetMoney(axis.PaperType));
                }

                // Other Kmks, Assets in Dr mode and liability or net-asset Kmks in Cr mode keep
                // the amount as stored, read for the axis's PaperType.
                return moneyInfo.GetMoney(axis.PaperType);

            }

            /// <summary>
            /// 結合科目行の内訳科目の金額を結合科目行に足し込みます。
            /// </summary>
            /// <param name="item">結合科目行の科目行明細情報</param>
            /// <param name="beAxis">対象集計軸</param>
            /// <param name="zanDictionary">全科目残高情報集合</param>
            /// <param name="yearColumnType">会計年度種別</param>
            /// <param name="kmkAttType">科目属性種別</param>
            /// <param name="buId">部門ID（未指定の場合は0）</param>
            private void SetCombinationRow(BETrialBalancePastComparisonItem item, BETrialBalanceAxis beAxis,
                Dictionary<ZanCalcKey, BETrialBalanceAxisBaseReportMoneyInfo> zanDictionary, YearColumnType yearColumnType,
                KmkAttType kmkAttType, int buId)
            {

                // Only the direct children listed on this axis are added here. Deeper nesting is
                // not followed by this method.
                beAxis.ChildKmkList.ForEach(delegate(BEKmk childKmk)
                {

                    ZanCalcKey calcKey = new ZanCalcKey
                    {
                        KmkId = childKmk.Id,
                        BuId = buId,
                        ColumnType = yearColumnType
                    };

                    BETrialBalanceAxisBaseReportMoneyInfo moneyInfo;

                    // A child with no balance for this year column and Bu adds nothing. The loop
                    // moves on to the next child.
                    if (!zanDictionary.TryGetValue(calcKey, out moneyInfo))
                    {
                        return;
                    }

                    // For Asset and LiabilityAndEquity, the child's own DrCrMode decides the flip,
                    // using the same rule as the parent row. For Other, the child is negated only
                    // when its mode differs from the parent's. Example: an Other parent in Dr mode
                    // holding 800 with a Cr-mode child holding 300 ends at 500.
                    if ((kmkAttType == KmkAttType.Asset && childKmk.DrCrMode == DrCrMode.Cr) ||
                        (kmkAttType == KmkAttType.LiabilityAndEquity && childKmk.DrCrMode == DrCrMode.Dr) ||
                        (kmkAttType == KmkAttType.Other && beAxis.Kmk.DrCrMode != childKmk.DrCrMode))
                    {
                        item.Money += decimal.Negate(moneyInfo.GetMoney(beAxis.PaperType));
                    }
                    else
                    {
                        item.Money += moneyInfo.GetMoney(beAxis.PaperType);
                    }

                });

            }

            /// <summary>
            /// 差異列を追加します。
            /// </summary>
            /// <param name="itemDictionary">科目明細情報集合</param>
            /// <param name="yearColumnTypeList">会計年度種別集合</param>
            protected void AddDifferenceYearColumn(Dictionary<YearColumnType, BETrialBalancePastComparisonItem> itemDictionary,
                List<YearColumnType> yearColumnTypeList)
            {

                // This runs as a second pass over the same list, and only difference column types
                // are handled here. The pass relies on the normal columns already being present in
                // itemDictionary.
                yearColumnTypeList.ForEach(delegate(YearColumnType yearColumnType)
                {

                    if (!IsDifference(yearColumnType))
                    {
                        return;
                    }

                    BETrialBalancePastComparisonItem item = new BETrialBalancePastComparisonItem();

                    // A difference is read back from the dictionary. If a normal column it needs
                    // was not requested, it counts as zero.
                    item.Money = CalcMoneyDifference(itemDictionary, yearColumnType);

                    itemDictionary.Add(yearColumnType, item);

                });

            }

            /// <summary>
            /// 差異用に金額を計算します。
            /// </summary>
            /// <param name="dictionary">科目明細情報集合</param>
            /// <param name="yearColumnType">会計年度種別</param>
            /// <returns>金額</returns>
            private decimal CalcMoneyDifference(Dictionary<YearColumnType, BETrialBalancePastComparisonItem> dictionary, YearColumnType yearColumnType)
            {

                // Difference_ThisYear_PreviousYear compares ThisYear with PrevYear. Any other
                // difference type compares PrevYear with PrevPreYear.
                YearColumnType newerColumn =
                    (yearColumnType == YearColumnType.Difference_ThisYear_PreviousYear) ? YearColumnType.ThisYear : YearColumnType.PrevYear;

                YearColumnType olderColumn =
                    (yearColumnType == YearColumnType.Difference_ThisYear_PreviousYear) ? YearColumnType.PrevYear : YearColumnType.PrevPreYear;

                decimal newer = GetItemMoney(dictionary, newerColumn);
                decimal older = GetItemMoney(dictionary, olderColumn);

                // The result is the newer year minus the older one. For example, ThisYear 500 and
                // PrevYear 300 give 200, and PrevYear 300 with PrevPreYear 450 gives -150.
                return newer - older;

            }

            /// <summary>
            /// 科目明細情報から金額を取得します。
            /// </summary>
            /// <param name="itemDictionary">科目明細情報集合</param>
            /// <param name="yearColumnType">会計年度種別</param>
            /// <returns>金額</returns>
            protected decimal GetItemMoney(Dictionary<YearColumnType, BETrialBalancePastComparisonItem> itemDictionary, YearColumnType yearColumnType)
            {

                BETrialBalancePastComparisonItem item = null;
                // An absent column returns zero instead of throwing. That lets differences and
                // ExistsMoney work on dictionaries built from any subset of year columns.
                if (!itemDictionary.TryGetValue(yearColumnType, out item))
                {
                    return decimal.Zero;
                }

                return item.Money;

            }

            #endregion

            #region 部門別行

            /// <summary>
            /// 科目行用の部門行明細集合を作成します。
            /// 科目行が対象であっても部門情報取得フラグを満たさない場合は、nullを返却し部門情報取得を行いません。
            /// </summary>
            /// <param name="methodContext">メソッド入力</param>
            /// <param name="beAxis">対象集計軸</param>
            /// <param name="kmkBuZanDictionary">全科目部門残高情報集合</param>
            /// <returns>部門行集合</returns>
            protected virtual List<BETrialBalancePastComparisonBu> CreateBuListForKmkRow(
                BCTrialBalancePastComparisonMethodContext methodContext, BETrialBalanceAxis beAxis,
                Dictionary<ZanCalcKey, BETrialBalanceAxisBaseReportMoneyInfo> kmkBuZanDictionary)
            {

                // The base manager never builds Bu lists. Because the method is virtual, a derived
                // manager can override it to supply them.
                return null;

            }

            /// <summary>
            /// 科目ロックを設定します。
            /// </summary>
            /// <param name="kmkRow">科目行</param>
            /// <param name="beAxis">対象集計軸</param>
            protected void SetLockKmkRow(BETrialBalancePastComparison kmkRow, BETrialBalanceAxis beAxis)
            {

                // Only Kmk rows check their own Kmk's lock type. Because of short-circuiting,
                // beAxis.Kmk is never read for other display types.
                if (beAxis.DisplayItemType == DisplayItemType.Kmk &&
                    beAxis.Kmk.KmkLockType == MasterLockType.DisableLock)
                {
                    kmkRow.Lock = true;
                }

                // Once locked, a row stays locked. Rows with CalcWay Account skip the child check,
                // so their ChildKmkList is not touched.
                if (kmkRow.Lock || beAxis.CalcWay == CalcWay.Account)
                {
                    return;
                }

                // For the remaining CalcWays, one child with DisableLock is enough to lock the
                // whole row.
                kmkRow.Lock = beAxis.ChildKmkList.Exists(childKmk => childKmk.KmkLockType == MasterLockType.DisableLock);

            }

            #endregion

            #region 共通

            /// <summary>
            /// 科目行明細情報が存在する場合はtrueを返します。
            /// </summary>
            /// <param name="yearColumnTypeList">会計年度種別集合</param>
            /// <param name="pastComparison">試算表過年度比較情報</param>
            /// <returns>科目行明細情報が存在する場合はtrue</returns>
            protected bool ExistsMoney(List<YearColumnType> yearColumnTypeList,
                BETrialBalancePastComparison pastComparison)
            {

                // A row whose amounts were never filled, such as a calc row with no source Kmks,
                // counts as having no money.
                if (pastComparison.ItemDictionary == null)
                {
                    return false;
                }

                // Every year column in the list is checked, including difference columns. A row
                // with equal non-zero amounts in two years still counts as having money through
                // its normal columns.
                return yearColumnTypeList.Exists(yearColumnType =>
                {

                    if (GetItemMoney(pastComparison.ItemDictionary, yearColumnType) != decimal.Zero)
                    {
                        return true;
                    }

                    // If the row's own amounts are all zero and there is no Bu list, the row has
                    // no money for this column.
                    if (pastComparison.BuList == null)
                    {
                        return false;
                    }

                    // Any single Bu with a non-zero amount in this column is enough to report
                    // money, even when the row-level amount is zero.
                    return pastComparison.BuList.Exists(pastComparisonBu => GetItemMoney(pastComparisonBu.ItemDictionary, yearColumnType) != decimal.Zero);

                });

            }

            #endregion

            #region 計算行

            /// <summary>
            /// 計算行を作成します。
            /// </summary>
            /// <param name="methodContext">メソッド入力</param>
            /// <param name="beAxis">対象集計軸</param>
            /// <param name="kmkZanDictionary">全科目残高情報集合</param>
            /// <param name="kmkBuZanDictionary">全科目部門残高情報集合</param>
            /// <param name="pastComparisonList">試算表過年度比較情報集合</param>
            /// <param name="axisList">集計軸集合</param>
            /// <returns>計算行</returns>
            private BETrialBalancePastComparison CreateCalcRow(
                BCTrialBalancePastComparisonMethodContext methodContext, BETrialBalanceAxis beAxis,
                Dictionary<ZanCalcKey, BETrialBalanceAxisBaseReportMoneyInfo> kmkZanDictionary,
                Dictionary<ZanCalcKey, BETrialBalanceAxisBaseReportMoneyInfo> kmkBuZanDictionary,
                List<BETrialBalancePastComparison> pastComparisonList, List<BETrialBalanceAxis> axisList)
            {

                // The calc row gets its display fields before the source Kmks are looked up, so it
                // can be returned as it stands when there is nothing to sum.
                BETrialBalancePastComparison calcRow = CreateInitialPastComparison(beAxis);

                List<BEKmk> calcRowKmkList = FindCalcRowKmk(methodContext, beAxis, kmkZanDictionary, kmkBuZanDictionary, axisList);

                // With no source Kmks, the row is returned with no ItemDictionary and Lock false.
                // ExistsMoney then treats it as having no money.
                if (calcRowKmkList.Count == 0)
                {
                    return calcRow;
                }

                calcRow.ItemDictionary =
                    CreateItemDictionaryForCalcRow(methodContext.YearColumnTypeList, beAxis, calcRowKmkList, kmkZanDictionary);
                // This works like the Kmk-row hook: the base version returns null, so calc rows
                // carry no Bu detail unless a derived manager overrides it.
                calcRow.BuList = CreateBuListForCalcRow(methodContext, beAxis, calcRowKmkList, kmkBuZanDictionary);

                // The calc row is locked as soon as any source Kmk would lock it. Because
                // LocksCalcRow searches pastComparisonList, Kmk rows not yet in that list cannot
                // cause a lock.
                calcRow.Lock = calcRowKmkList.Exists(kmk => LocksCalcRow(methodContext, kmk, pastComparisonList));

                return calcRow;

            }

            /// <summary>
            /// 計算行の計算元科目集合を探します。
            /// </summary>
            /// <param name="methodContext">メソッド入力</param>
            /// <param name="beAxis">対象集計軸</param>
            /// <param name="kmkZanDictionary">全科目残高情報集合</param>
            /// <param name="kmkBuZanDictionary">全科目部門残高情報集合</param>
            /// <param name="axisList">集計軸集合</param>
            /// <returns>計算行の計算元科目集合</returns>
            protected List<BEKmk> FindCalcRowKmk(BCTrialBalancePastComparisonMethodContext methodContext, BETrialBalanceAxis beAxis,
                Dictionary<ZanCalcKey, BETrialBalanceAxisBaseReportMoneyInfo> kmkZanDictionary,
                Dictionary<ZanCalcKey, BETrialBalanceAxisBaseReportMoneyInfo> kmkBuZanDictionary, List<BETrialBalanceAxis> axisList)
            {

                // Kmks are first filtered to those with money, then narrowed by the axis's
                // CalcWay. Because a Kmk without money is dropped before the CalcWay step, a calc
                // row ignores it even when the Kmk is one of the axis's children.
                List<BEKmk> kmkList = FindAllAvailableKmk(methodContext, kmkZanDictionary, kmkBuZanDictionary);

                return FindKmkConsiderCalcWay(kmkList, beAxis, axisList);

            }

            /// <summary>
            /// 金額ありと判定された科目のみの集合を取得します。
            /// 金額ありの判定には、全残高情報集合と全部門別残高情報集合を利用します。
            /// </summary>
            /// <param name="mehtodContext">メソッド入力</param>
            /// <param name="kmkZanDictionary">全科目残高情報集合</param>
            /// <param name="kmkBuZanDictionary">全科目部門残高情報集合</param>
            /// <returns>科目集合</returns>
            private List<BEKmk> FindAllAvailableKmk(BCTrialBalancePastComparisonMethodContext mehtodContext,
                Dictionary<ZanCalcKey, BETrialBalanceAxisBaseReportMoneyInfo> kmkZanDictionary,
                Dictionary<ZanCalcKey, BETrialBalanceAxisBaseReportMoneyInfo> kmkBuZanDictionary)
            {

                // With the Is0Yen condition the whole KmkList is returned as the same list object
                // rather than a filtered copy. Every Kmk then counts as having money.
                if (mehtodContext.Condition.OtherCondition.Is0Yen)
                {
                    //0円も対象とするモードの場合は、金額は無条件でありを適用
                    return mehtodContext.KmkList;
                }

                // A Kmk counts as having money if any key for its ID exists in either dictionary,
                // whatever the year column, Bu or amount. The Bu dictionary may be null, and then
                // only the row-level dictionary is consulted.
                return mehtodContext.KmkList.FindAll(
                    kmk => kmkZanDictionary.Keys.Any(zan => zan.KmkId == kmk.Id) ||
                    (kmkBuZanDictionary != null && kmkBuZanDictionary.Keys.Any(zan => zan.KmkId == kmk.Id)));

            }

            /// <summary>
            /// 計算方法を考慮した科目を取得します。
            /// </summary>
            /// <param name="kmkList">全科目集合</param>
            /// <param name="beAxis">対象集計軸</param>
            /// <param name="axisList">集計軸集合</param>
            /// <returns>計算方法を考慮した科目集合</returns>
            protected List<BEKmk> FindKmkConsiderCalcWay(List<BEKmk> kmkList, BETrialBalanceAxis beAxis, List<BETrialBalanceAxis> axisList)
            {

                switch (beAxis.CalcWay)
                {

                    // For Account, a Kmk is picked when it belongs to at least one group type
                    // listed on the axis.
                    case CalcWay.Account:
                        //対象集計軸基点の行の場合はそのまま足す
                        return kmkList.FindAll(kmk => beAxis.GroupTypeList.Exists(groupType => kmk.IsGroupType(groupType)));

                    // For CombinationCalc, the axis's children are gathered together with their
                    // own children, one level down. The grandchildren come from axes that are
                    // CombinationCalc Kmk rows for the same child Kmk.
                    case CalcWay.CombinationCalc:

                        // The HashSet keeps each Kmk ID once, so a Kmk reached both as a child and
                        // as a grandchild is summed only once.
                        HashSet<int> targetKmkIdHash = new HashSet<int>();

                        beAxis.ChildKmkList.ForEach(delegate(BEKmk childKmk)
                        {

                            targetKmkIdHash.Add(childKmk.Id);

                            // Only the first matching axis is used. A child with no such axis, or
                            // with a null ChildKmkList, adds just its own ID.
                            BETrialBalanceAxis axisChild = axisList.Find(axisChild2 =>
                                (axisChild2.DisplayItemType == DisplayItemType.Kmk &&
                                axisChild2.CalcWay == CalcWay.CombinationCalc &&
                                axisChild2.Kmk.Id == childKmk.Id));

                            if (axisChild != null && axisChild.ChildKmkList != null)
                            {
                                axisChild.ChildKmkList.ForEach(delegate(BEKmk axisChildKmk)
                                {
                                    targetKmkIdHash.Add(axisChildKmk.Id);
                                });
                            }

                        });

                        List<BEKmk> targetKmkList = new List<BEKmk>();

                        //順序を確保する
                        targetKmkIdHash.ToList().ForEach(delegate(int targetId)
                        {
                            // IDs not found in kmkList are dropped, so a Kmk filtered out by
                            // FindAllAvailableKmk never reaches the sum.
                            BEKmk targetKmk = kmkList.Find(targetKmk2 => targetKmk2.Id == targetId);
                            if (targetKmk != null)
                            {
                                targetKmkList.Add(targetKmk);
                            }
                        });

                        return targetKmkList;

                    default:

                        // Any CalcWay other than Account or CombinationCalc stops row building
                        // with a TormetoBCException.
                        throw new TormetoBCException("集計軸の計算方法が不正です。");

                }

            }

            /// <summary>
            /// 計算行用の科目行明細情報集合を作成します。
            /// </summary>
            /// <param name="yearColumnTypeList">会計年度種別集合</param>
            /// <param name="beAxis">対象集計軸</param>
            /// <param name="calcRowKmkList">計算元科目集合</param>
            /// <param name="zanDictionary">全科目残高情報集合</param>
            /// <returns>科目行明細情報集合</returns>
            private Dictionary<YearColumnType, BETrialBalancePastComparisonItem> CreateItemDictionaryForCalcRow(
                List<YearColumnType> yearColumnTypeList, BETrialBalanceAxis beAxis, List<BEKmk> calcRowKmkList,
                Dictionary<ZanCalcKey, BETrialBalanceAxisBaseReportMoneyInfo> zanDictionary)
            {

                // This uses the same two passes as Kmk rows: normal columns first, then
                // differences computed from them.
                Dictionary<YearColumnType, BETrialBalancePastComparisonItem> itemDictionary =
                    CreateNormalYearColumnItemDictionaryForCalcRow(yearColumnTypeList, beAxis, calcRowKmkList, zanDictionary);
                AddDifferenceYearColumn(itemDictionary, yearColumnTypeList);

                return itemDictionary;

            }

            /// <summary>
            /// 計算行用の科目行明細集合を作成します。
            /// </summary>
            /// <param name="yearColumnTypeList">会計年度種別集合</param>
            /// <param name="beAxis">対象集計軸</param>
            /// <param name="calcRowKmkList">計算元科目集合</param>
            /// <param name="zanDictionary">全科目残高情報集合</param>
            /// <param name="buId">部門ID（未指定の場合は0）</param>
            /// <returns>科目行明細情報集合</returns>
            protected Dictionary<YearColumnType, BETrialBalancePastComparisonItem> CreateNormalYearColumnItemDictionaryForCalcRow(
                List<YearColumnType> yearColumnTypeList, BETrialBalanceAxis beAxis, List<BEKmk> calcRowKmkList,
                Dictionary<ZanCalcKey, BETrialBalanceAxisBaseReportMoneyInfo> zanDictionary, int buId = 0)
            {

                // Unlike Kmk rows, calc rows ignore attribute types. The sign comes only from
                // comparing each source Kmk's DrCrMode with the axis's DrCrMode.
                Dictionary<YearColumnType, BETrialBalancePastComparisonItem> itemDictionary =
                    new Dictionary<YearColumnType, BETrialBalancePastComparisonItem>();

                yearColumnTypeList.ForEach(delegate(YearColumnType yearColumnType)
                {

                    //差異はここでは作らない
                    if (IsDifference(yearColumnType))
                    {
                        return;
                    }

                    // Every non-difference column gets an item. If no source Kmk has a balance for
                    // that column, Money stays at zero.
                    BETrialBalancePastComparisonItem pastComparisonItem = new BETrialBalancePastComparisonItem();

                    //計算行の場合は足し込みを行う。
                    calcRowKmkList.ForEach(delegate(BEKmk calcRowKmk)
                    {

                        ZanCalcKey calcKey = new ZanCalcKey
                        {
                            KmkId = calcRowKmk.Id,
                            BuId = buId,
                            ColumnType = yearColumnType
                        };

                        BETrialBalanceAxisBaseReportMoneyInfo moneyInfo;
                        // A source Kmk with no balance for this column and Bu adds nothing.
                        if (!zanDictionary.TryGetValue(calcKey, out moneyInfo))
                        {
                            return;
                        }

                        // A Kmk whose mode matches the axis is added, and one whose mode differs
                        // is subtracted. Example: a Dr axis with Kmk A (Dr, 700) and Kmk B (Cr,
                        // 200) gives 500.
                        pastComparisonItem.Money += (beAxis.DrCrMode == calcRowKmk.DrCrMode) ?
                            moneyInfo.GetMoney(beAxis.PaperType) : decimal.Negate(moneyInfo.GetMoney(beAxis.PaperType));

                    });

                    itemDictionary.Add(yearColumnType, pastComparisonItem);

                });

                return itemDictionary;

            }

            /// <summary>
            /// 計算行用の部門行明細集合を作成します。
            /// 計算行が対象であっても部門情報取得フラグを満たさない場合は、nullを返却し部門情報取得を行いません。
            /// </summary>
            /// <param name="methodContext">メソッド入力</param>
            /// <param name="beAxis">対象集計軸</param>
            /// <param name="calcRowKmkList">計算元科目集合</param>
            /// <param name="kmkBuZanDictionary">全科目部門残高情報集合</param>
            /// <returns>部門行集合</returns>
            protected virtual List<BETrialBalancePastComparisonBu> CreateBuListForCalcRow(
                BCTrialBalancePastComparisonMethodContext methodContext, BETrialBalanceAxis beAxis,
                List<BEKmk> calcRowKmkList, Dictionary<ZanCalcKey, BETrialBalanceAxisBaseReportMoneyInfo> kmkBuZanDictionary)
            {

                // The base manager returns null here too. A derived manager can override this to
                // build Bu lists for calc rows.
                return null;

            }

            /// <summary>
            /// 計算行のロック設定を行います。
            /// </summary>
            /// <param name="methodContext">メソッド入力</param>
            /// <param name="beKmk">科目情報</param>
            /// <param name="pastComparisonList">試算表過年度比較情報集合</param>
            /// <returns>ロックする場合はtrue</returns>
            private bool LocksCalcRow(BCTrialBalancePastComparisonMethodContext methodContext, BEKmk beKmk, List<BETrialBalancePastComparison> pastComparisonList)
            {

                // Only source Kmks whose master lock type is DisableLock can lock a calc row. All
                // others return false.
                if (beKmk.KmkLockType == MasterLockType.DisableLock)
                {

                    // When zero-yen rows are included, a DisableLock Kmk always locks, whatever
                    // its amounts.
                    if (methodContext.Condition.OtherCondition.Is0Yen)
                    {
                        return true;
                    }

                    BETrialBalancePastComparison pastComparison = pastComparisonList.Find(pastComparison2
                        => (pastComparison2.DisplayItemType == DisplayItemType.Kmk && pastComparison2.KmkId == beKmk.Id));

                    // If no Kmk row for this Kmk is in the list yet, for instance because it was
                    // not built or was placed later, the Kmk does not lock the calc row.
                    if (pastComparison == null)
                    {
                        return false;
                    }

                    //0円以外対象でロックがかかっており、科目行のみの場合に金額がなかったら、ロックをかけない
                    return ExistsMoney(methodContext.YearColumnTypeList, pastComparison);

                }

                return false;

            }

            #endregion

            #region 不要集計軸削除

            /// <summary>
            /// 通常行、計算行の場合で金額情報が全く存在しない場合に、集計軸削除の対象とした科目行と
            /// その子行、科目行明細情報が存在しない場合の計算行、デフォルト資産シートの縮小化行を含む行を削除します。
            /// </summary>
            /// <param name="methodContext">メソッド入力</param>
            /// <param name="axisList">集計軸集合</param>
            /// <param name="pastComparisonList">試算表過年度比較情報集合</param>
            protected virtual void RemovePastComparison(BCTrialBalancePastComparisonMethodContext methodContext, List<BETrialBalanceAxis> axisList, List<BETrialBalancePastComparison> pastComparisonList)
            {

                // This collects the layout IDs of shrink rows, so that any axis whose parent is
                // one of them can be dropped in one lookup.
                HashSet<int> shirinkHashSet = new HashSet<int>();
                methodContext.TrialBalanceEditList.ForEach(edit =>
                {
                    if (edit.DisplayItemType == DisplayItemType.LayoutShrink)
                    {
                        shirinkHashSet.Add(edit.TrialBalanceLayoutId);
                    }
                });

                Predicate<BETrialBalanceAxis> predicate
                    = axis => RemovesAxis(methodContext, axis, pastComparisonList, shirinkHashSet);
                // Axes are pruned first, and the pruned axis list is then passed to
                // RemovePastComparisonList along with the collation type.
                axisList.RemoveAxis(predicate);
                RemovePastComparisonList(axisList, pastComparisonList, methodContext.CollationType);

            }

            /// <summary>
            /// 対象の集計軸の削除を行います。
            /// </summary>
            /// <param name="methodContext">メソッド入力</param>
            /// <param name="beAxis">対象集計軸</param>
            /// <param name="pastComparisonList">試算表過年度比較情報集合</param>
            /// <param name="shirinkHashSet">デフォルト資産集縮小化行ID集合</param>
            /// <returns>削除を行う場合はtrue</returns>
            private bool RemovesAxis(BCTrialBalancePastComparisonMethodContext methodContext, BETrialBalanceAxis beAxis, List<BETrialBalancePastComparison> pastComparisonList, HashSet<int> shirinkHashSet)
            {

                // A child of a shrink row is removed before its display type is checked, whatever
                // kind of row it is. ParentId 0 means the axis has no parent, so it skips this
                // check.
                if (beAxis != null && beAxis.ParentId != 0 && shirinkHashSet.Contains(beAxis.ParentId))
                {
                    return true;
                }

                switch (beAxis.DisplayItemType)
                {

                    case DisplayItemType.Kmk:

                        return RemovesKmkRow(methodContext, beAxis, pastComparisonList);

                    case DisplayItemType.CalcRow:

                        // Calc rows have their own removal rule, separate from the Kmk-row rule.
                        return RemovesCalcRow(methodContext, beAxis, pastComparisonList);

                    case DisplayItemType.AssetBaseLine:

                        // Asset base lines are removed only when the axis itself is marked
                        // Deletable, regardless of amounts.
                        return beAxis.Deletable;

                    default:

                        // Any other display type is always kept unless its parent is a shrink row.
                        return false;

                }

            }

            #endregion

        }

        #endregion

    }
}
