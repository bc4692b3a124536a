/*
 * Builds and trims the row lists (BEFinancialStatementsAxis) that a financial-statements report is
 * printed from. CreateAxisFromLayout is the common row factory. AddKmk, AddKmkSE, AddCalculation
 * and AddCalculationSE read LayoutList and KmkList and append rows to a caller-owned list; the SE
 * variants add several tax rows per entry. SetGroupTypeList appends judgement groups from
 * KmkAttributeGroupList. Later passes prune the list in place: RemoveSpecialBlock and
 * RemoveShrinkedCalculationAxis cut the span between set markers, CalcCaution and
 * RemoveAdditionKmk fold account rows into another row's ChildKmkList, and AdjustEditResult marks
 * a row before an expense aggregation. Behaviour depends on shared state: ApplicationInfo.Type,
 * Condition.Header.Pattern, the Option flags and the Result caution lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 決算書のビジネスコンポーネントクラスの実装
    /// </summary>
    public partial class BCFinancialStatements : ContextBoundObject, IBCFinancialStatementsInternal, IBCFinancialStatements
    {
        private partial class FinancialStatementsAxis : IAxisTool
        {
            /// <summary>
            /// [202824]貸借対照表に集合軸が出力されない(誤印字)の対応
            /// </summary>
            /// <param name="result"></param>
            /// <param name="kmkAttributeGroupType"></param>
            private void RemoveSpecialBlock(List<BEFinancialStatementsAxis> result, KmkAttributeGroupType kmkAttributeGroupType)
            {
                //[226218] 【医業ver.3】日計表の出力で、勘定項目の集合軸が出力されない（誤印字）
                 if (ApplicationInfo.Type== ApplicationType.AC2019Aplication && Condition.Header.Pattern != 1)
                    return;
                // An empty list returns at once. Only the first row's ReportType is checked, so a
                // list that starts with a ProfitAndLoss row is treated as a profit-and-loss
                // report.
                if (result.Count <= 0 || (int)result[0].ReportType != (int)BookType.ProfitAndLoss)
                    return;

                // Group type numbers depend on the current pattern, so the generic group enum is
                // resolved against Condition.Header.Pattern before rows are compared.
                long patternGroupType = KmkAttributeGroupTool.GetGroupType(Condition.Header.Pattern, kmkAttributeGroupType);

                // 集合開始位置検索
                int beginIndex = result.FindIndex(axis =>
                    axis.PaperType == PaperType.Kanzyo &&
                    axis.GroupType == patternGroupType &&
                    axis.DisplayItemType == FsDisplayItemType.SetBegin);

                // If there is no set-begin marker for this group on the Kanzyo paper, there is
                // nothing to remove.
                if (beginIndex < 0)
                    return;

                // 集合終了位置検索
                int endIndex = result.FindIndex(axis =>
                    axis.PaperType == PaperType.Kanzyo &&
                    axis.GroupType == patternGroupType &&
                    axis.DisplayItemType == FsDisplayItemType.SetEnd &&
                    axis.OrderNumber == 0);

                // Removes every row after the begin marker up to and including the first matching
                // end marker, and keeps the begin row. Example: begin at 3 and end at 7 gives
                // RemoveRange(4, 4), which drops rows 4 to 7. An end marker that is missing or
                // lies before the begin marker leaves the list unchanged.
                if (0 <= endIndex && beginIndex < endIndex)
                    result.RemoveRange(beginIndex + 1, endIndex - beginIndex);
            }

            /// <summary>
            /// [202824]貸借対照表に集合軸が出力されない(誤印字)の対応
            /// </summary>
            /// <param name="result"></param>
            /// <param name="blockGroupType"></param>
            /// <param name="calculationGroupType"></param>
            private void RemoveShrinkedCalculationAxis(List<BEFinancialStatementsAxis> result, KmkAttributeGroupType blockGroupType, KmkAttributeGroupType calculationGroupType)
            {
                // Only runs for application types other than Standard. Unlike RemoveSpecialBlock,
                // it does not filter on paper type or report type.
                if (ApplicationInfo.Type == ApplicationType.Standard)
                    return;

                // The begin marker is looked up in the block group and the end row in the
                // calculation group, each resolved for the current pattern.
                long beginGroupType = KmkAttributeGroupTool.GetGroupType(Condition.Header.Pattern, blockGroupType);

                // 集合開始位置検索
                int beginIndex = result.FindIndex(axis =>
                    axis.GroupType == beginGroupType &&
                    axis.DisplayItemType == FsDisplayItemType.SetBegin);

                // Without a begin marker the list is left as it is.
                if (beginIndex < 0)
                    return;

                long endGroupType = KmkAttributeGroupTool.GetGroupType(Condition.Header.Pattern, calculationGroupType);

                // 集合終了位置検索
                int endIndex = result.FindIndex(axis =>
                {
                    // The end row is the first top-level row (OrderNumber 0) of the calculation
                    // group whose type is CalculateMoney or SetTotal. Any other row does not
                    // match.
                    if (axis.GroupType == endGroupType)
                        if (axis.DisplayItemType == FsDisplayItemType.CalculateMoney || axis.DisplayItemType == FsDisplayItemType.SetTotal)
                            return axis.OrderNumber == 0;
                    return false;
                });

                // An end row that is missing or sits before the begin marker means there is no
                // span to cut.
                if (endIndex < 0 || endIndex < beginIndex)
                    return;

                // The begin row stays and the end row is removed. Example: begin 2 and end 5 gives
                // RemoveRange(3, 3), which drops rows 3, 4 and 5.
                result.RemoveRange(beginIndex + 1, endIndex - beginIndex);
            }

            /// <summary>
            /// 分析編集データ補正
            /// </summary>
            /// <param name="editResult">分析編集データ</param>
            private List<BEFinancialStatementsAxis> AdjustEditResult(List<BEFinancialStatementsAxis> editResult)
            {
                // For AC2019Aplication the data is returned unchanged.
                if (ApplicationInfo.Type == ApplicationType.AC2019Aplication)
                    return editResult;

                // The list is changed in place and returned as the same reference, not copied.
                List<BEFinancialStatementsAxis> result = editResult;

                // A null or empty list, or any report other than Expense, passes through
                // untouched.
                if (result != null && 0 < result.Count && result[0].ReportType == BookType.Expense)
                {
                    // 修正前処理：販管費タブで「部門操作により集計」が1件でも存在したら、その直前の行に操作を設定する
                    int index = result.FindIndex(axis =>
                        axis.PaperType == PaperType.Hankan &&
                        axis.GroupCategory == GroupCategory.Normal &&
                        KmkAttributeGroupTool.GetCalculateType(Condition.Header.Pattern, axis.GroupType) == KmkAttributeCalculateType.BumonSyukei &&
                        axis.DisplayItemType == FsDisplayItemType.CalculateMoney &&
                        axis.OrderNumber == 0);

                    // A match at index 0 has no preceding row, and -1 means no match, so both are
                    // skipped. Only the first matching row is handled, and the row just above it
                    // gets CustomCalc Any.
                    if (0 < index)
                        result[index - 1].CustomCalc = FsCustomCalc.Any;
                }

                return result;
            }

            /// <summary>
            /// 控除科目注記対象抽出
            /// </summary>
            /// <param name="valuationResult"></param>
            private List<BEFinancialStatementsAxis> CalcCaution(List<BEFinancialStatementsAxis> valuationResult)
            {
                // Rows are copied into a new list. An account row that gets attached to a parent
                // row is left out, so it is only printed through the parent.
                List<BEFinancialStatementsAxis> result = new List<BEFinancialStatementsAxis>();
                valuationResult.ForEach(axis =>
                {
                    // Non-account rows such as headers and totals are always kept.
                    if (!axis.IsKmk)
                    {
                        result.Add(axis);
                        return;
                    }

                    // The first check runs before the second, and a true result drops the row.
                    // When a link number matches but no parent row is found, the row is kept, but
                    // the account has already been added to the Result caution list.
                    if (SetsAxisToDeductFromUkete(axis.Kmk, valuationResult))
                        return;

                    if (SetsAxisToDeductFromDensai(axis.Kmk, valuationResult))
                        return;

                    result.Add(axis);
                });
                return result;
            }

            /// <summary>
            /// 売掛金、割戻未収金の注記設定（振替元）
            /// </summary>
            /// <param name="beKmk"></param>
            /// <param name="valuationList"></param>
            /// <returns></returns>
            private bool SetsAxisToDeductFromUkete(BEKmk beKmk, List<BEFinancialStatementsAxis> valuationList)
            {
                // Each of the two recognised link numbers sends the account to its own caution
                // list on Result. Any other number returns false before anything is recorded.
                switch (beKmk.KmkAttributeLinkNumber)
                {
                    case 12120510:
                        Result.CautionWarite.Add(beKmk);
                        break;

                    case 12120520:
                        Result.CautionUrate.Add(beKmk);
                        break;

                    default:
                        return false;
                }

                // Whether the account counts as moved depends on attaching it to a row of the
                // given parent link number.
                return AddsChildKmk(beKmk, valuationList, 11120010);
            }

            /// <summary>
            /// 買掛金、割戻未払金の注記設定（振替元）
            /// </summary>
            /// <param name="beKmk"></param>
            /// <param name="valuationList"></param>
            /// <returns></returns>
            private bool SetsAxisToDeductFromDensai(BEKmk beKmk, List<BEFinancialStatementsAxis> valuationList)
            {
                // Same pattern as SetsAxisToDeductFromUkete, with two other link numbers, two
                // other caution lists and a different parent link number.
                switch (beKmk.KmkAttributeLinkNumber)
                {
                    case 12120530:
                        Result.CautionWariden.Add(beKmk);
                        break;

                    case 12120540:
                        Result.CautionUraden.Add(beKmk);
                        break;

                    default:
                        return false;
                }

                return AddsChildKmk(beKmk, valuationList, 11120040);
            }

            /// <summary>
            /// 子科目追加
            /// </summary>
            /// <param name="beKmk"></param>
            /// <param name="valuationList"></param>
            /// <param name="kmkAttributeLinkNumber"></param>
            /// <returns></returns>
            private bool AddsChildKmk(BEKmk beKmk, List<BEFinancialStatementsAxis> valuationList, int kmkAttributeLinkNumber)
            {
                // Starts as Empty, so a failed lookup ends in the KmkIsNullOrEmpty check below.
                BEKmk parentKmk = BEKmk.Empty;

                // A ConnectionKmkId of 0 means no parent is set explicitly. The parent is then the
                // account with the wanted link number that has the smallest code under Japanese
                // collation. Example: codes "120" and "110" give "110".
                if (beKmk.ConnectionKmkId == 0)
                {
                    // 紐付け科目指定なし（最もコードの小さい勘定科目を選択する）
                    parentKmk = KmkList
                        .OrderBy(targetKmk => targetKmk.Code, ((StringComparer)StringTool.CreateEqualityComparer(DatabaseCollationType.Japanese)))
                        .FirstOrDefault(kmk => kmk.KmkAttributeLinkNumber == kmkAttributeLinkNumber);
                }
                else
                {
                    // 紐付け科目指定あり（科目IDから科目を取得）
                    parentKmk = KmkList.Find(kmk => kmk.Id == beKmk.ConnectionKmkId);
                }

                // Without a parent account there is nothing to attach to, and the caller keeps the
                // child row.
                if (AxisTool.KmkIsNullOrEmpty(parentKmk))
                    return false;

                // The parent must also be present as a row in the same list. An existing account
                // with no row still fails.
                var axis = valuationList.Find(item => item.IsKmk && item.Kmk.Id == parentKmk.Id);

                if (axis == null)
                    return false;

                // The parent row switches to Listing so that its attached children are listed
                // under it.
                axis.CalcWay = CalcWay.Listing;
                axis.ChildKmkList.Add(beKmk);

                return true;
            }

            #region 行オブジェクト作成処理

            /// <summary>
            /// 基本レイアウトより分析帳出力用行作成
            /// </summary>
            /// <param name="layout">基本レイアウト</param>
            /// <param name="kmk">勘定科目</param>
            /// <returns>分析帳出力用行</returns>
            private BEFinancialStatementsAxis CreateAxisFromLayout(BEFinancialStatementsLayout layout, BEKmk kmk)
            {
                // Copies the layout's display and grouping settings. Edit id, amounts, ratio and
                // summary start at zero or empty, and the row is marked as not deletable.
                BEFinancialStatementsAxis newAxis = new BEFinancialStatementsAxis
                {
                    ReportType = layout.ReportType,
                    LayoutId = layout.Id,
                    EditId = 0,
                    PaperType = layout.PaperType,
                    DisplayItemType = layout.DisplayItemType,
                    ItemName = layout.ItemName,
                    ItemName2 = layout.ItemName2,
                    GroupCategory = layout.GroupCategory,
                    GroupCategory2 = layout.GroupCategory2,
                    GroupType = layout.GroupType,
                    GroupType2 = layout.GroupType2,
                    ReflectId = layout.ReflectId,
                    GridNode = layout.GridNode,
                    DrCrMode = layout.DrCrMode,
                    DisplayMode = layout.DisplayMode,
                    Indent = layout.Indent,
                    MoneyDisplayMode = layout.MoneyDisplayMode,
                    Kmk = kmk,
                    OrderNumber = layout.OrderNumber,
                    Deletable = false,
                    Layer = layout.Layer,
                    CustomCalc = layout.CustomCalc,

                    Money1 = 0,
                    Money2 = 0,
                    DiffMoney = 0,
                    Ratio = 0,

                    Summary = string.Empty,
                    SummaryCode = string.Empty,
                };

                // When a real account is attached, any layout display type other than Kamoku
                // becomes UnDefined. Rows built with an empty account keep the layout's type.
                if (!AxisTool.KmkIsNullOrEmpty(kmk) && newAxis.DisplayItemType != FsDisplayItemType.Kamoku)
                    newAxis.DisplayItemType = FsDisplayItemType.UnDefined;

                return newAxis;
            }
            #endregion 行オブジェクト作成処理

            #region 行オブジェクト取得処理

            /// <summary>
            /// 分析帳出力用行取得
            /// </summary>
            /// <param name="layout">基本レイアウト</param>
            /// <returns>分析帳出力用行</returns>
            private List<BEFinancialStatementsAxis> CreateAxisFromLayoutSE(BEFinancialStatementsLayout layout, BEKmk kmk,bool isOmmitZenZan)
            {
                // Returns the tax rows for one layout entry in a fixed order: tax-included
                // (optional), tax-excluded, tax-excluded base, tax-included total, consumption
                // tax.
                List<BEFinancialStatementsAxis> axisList = new List<BEFinancialStatementsAxis>();
                BEFinancialStatementsAxis axis = null;

                // 「税込」行
                if (!isOmmitZenZan)
                {
                    // The tax-included row is skipped when isOmmitZenZan is true. Both calls in
                    // this file pass false, so they get five rows.
                    axis = CreateAxisFromLayout(layout, kmk);
                    axis.SeRowType = SERowType.Zeikomi;
                    axisList.Add(axis);
                }

                // 「税抜」行
                axis = CreateAxisFromLayout(layout, kmk);
                // Each row is a separate object built from the same layout. Only SeRowType or
                // DisplayItemType is changed afterwards to mark its role.
                axis.SeRowType = SERowType.Zeinuki;

                //[200464]（医業版だけ）税抜行と税込行が表示されていないの対応
                if (0 < ((int)this.Option & (int)AxisOptionFlags.UseMedicalAccount) && layout.GroupType == KmkAttributeGroupTool.GetGroupType(this.Condition.Header.Pattern, KmkAttributeGroupType.CopyproductionCost))
                {
                    // With the medical-account option set and a layout in the CopyproductionCost
                    // group for the current pattern, only the tax-excluded row becomes UnDefined
                    // and takes the first account of that group from KmkList.
                    axis.DisplayItemType = FsDisplayItemType.UnDefined;
                    axis.Kmk = KmkList.Find(item => item.IsGroupType(KmkAttributeGroupType.CopyproductionCost));
                }
                axisList.Add(axis);

                // 「税抜対象額」行
                axis = CreateAxisFromLayout(layout, kmk);
                // The base-amount and consumption-tax rows are marked by DisplayItemType, while
                // the other rows are marked by SeRowType.
                axis.DisplayItemType = FsDisplayItemType.SeZeinukiTaishogaku;
                axisList.Add(axis);

                // 「税込行合計」行
                axis = CreateAxisFromLayout(layout, kmk);
                axis.SeRowType = SERowType.Goukei;
                axisList.Add(axis);

                // 「消費税」行
                axis = CreateAxisFromLayout(layout, kmk);
                axis.DisplayItemType = FsDisplayItemType.SeShohizei;
                axisList.Add(axis);

                // Callers append these rows as a block, so later passes can find them by LayoutId
                // and type.
                return axisList;
            }
            #endregion 行オブジェクト取得処理

            /// <summary>
            /// 分析帳行オブジェクト作成
            /// </summary>
            /// <param name="layout">明細出力行データ</param>
            /// <param name="baseResult">分析帳行情報</param>
            private void AddKmk(BEFinancialStatementsLayout layout, List<BEFinancialStatementsAxis> baseResult)
            {
                // A Himodzuke layout gives exactly one row, for the account whose link number
                // equals the layout's GroupType. The row is added even when Find returns no
                // account.
                if (layout.GroupCategory == GroupCategory.Himodzuke)
                {
                    // 紐付け科目(該当科目が無くても出力)
                    BEKmk kmk = KmkList.Find(item => item.KmkAttributeLinkNumber == layout.GroupType);
                    BEFinancialStatementsAxis axis = CreateAxisFromLayout(layout, kmk);
                    baseResult.Add(axis);

                    return;
                }

                // Otherwise one row is added per account in the layout's group, in KmkList order.
                KmkList.ForEach(kmk =>
                {
                    //勘定科目取得
                    if (!kmk.IsGroupType(layout.GroupType))
                        return;

                    // Accounts with these four link numbers never get a row of their own here,
                    // even when they belong to the group.
                    if (kmk.KmkAttributeLinkNumber == 11210120 ||
                    kmk.KmkAttributeLinkNumber == 11211120 ||
                    kmk.KmkAttributeLinkNumber == 11220100 ||
                    kmk.KmkAttributeLinkNumber == 11221100)
                        return;
                    
                    // 勘定科目行作成
                    var axis = CreateAxisFromLayout(layout, kmk);

                    // 第2判定グループ
                    if (layout.GroupType2 > 0)
                    {
                        // Only the second judgement group list is filled here, and only when
                        // GroupType2 is positive. The first list stays as CreateAxisFromLayout
                        // left it.
                        List<long> groupTypeList2 =
                            AxisTool.GetKmkAttributeGroupList(KmkAttributeGroupList, layout.GroupCategory2, layout.GroupType2);

                        axis.GroupTypeList2.AddRange(groupTypeList2);
                    }

                    baseResult.Add(axis);
                });
            }

            /// <summary>
            /// 分析帳行オブジェクト作成（税務様式）
            /// </summary>
            /// <param name="layout">明細出力行データ</param>
            /// <param name="baseResult">分析帳行情報</param>
            private void AddKmkSE(BEFinancialStatementsLayout layout, List<BEFinancialStatementsAxis> baseResult)
            {
                // Unlike AddKmk, there are no Himodzuke or link-number exclusions, and no group
                // lists are set. Each account in the group gets five tax rows.
                KmkList.ForEach(kmk =>
                {
                    //勘定科目取得
                    if (!kmk.IsGroupType(layout.GroupType))
                        return;

                    baseResult.AddRange(CreateAxisFromLayoutSE(layout, kmk,false));
                });
            }

            /// <summary>
            /// 分析帳行オブジェクト作成（計算行）
            /// </summary>
            /// <param name="layout">明細出力行データ</param>
            /// <param name="baseResult">分析帳行情報</param>
            /// <param name="treatGroupType">科目追加対象</param>
            private void AddCalculation(BEFinancialStatementsLayout layout, List<BEFinancialStatementsAxis> baseResult, long treatGroupType)
            {
                // A layout is paired when another layout of the same report type and OrderNumber
                // has a smaller Id. The later layout then merges into the earlier one's row
                // instead of creating its own.
                bool pairFlag = LayoutList.Any(item => item.ReportType == layout.ReportType && item.OrderNumber == layout.OrderNumber && item.Id < layout.Id);

                BEFinancialStatementsAxis calculationAxis = null;

                // In the paired case the first row already in baseResult with the same OrderNumber
                // and a smaller LayoutId is reused. If none has been added yet, it is null and no
                // groups are set.
                if (pairFlag)
                {
                    //前行にペアとなるレイアウトがある場合は、前行に追加
                    calculationAxis = baseResult.FirstOrDefault(item => item.OrderNumber == layout.OrderNumber && item.LayoutId < layout.Id);
                }
                else
                {
                    // With the KawariterikobiWithKarikatakanjyo option, a layout whose group
                    // equals treatGroupType gets account rows through AddKmk instead of a
                    // calculation row, and no calculation groups are attached.
                    if (0 < ((int)Option & (int)AxisOptionFlags.KawariterikobiWithKarikatakanjyo) && layout.GroupType == treatGroupType)
                    {
                        // 科目追加対象
                        AddKmk(layout, baseResult);
                        return;
                    }
                    else
                    {
                        //科目紐付けが無いレイアウは計算行を作成する
                        calculationAxis = CreateAxisFromLayout(layout, BEKmk.Empty);
                        // A row with an empty account becomes a calculation row. It keeps the
                        // layout's display type, because the reset in CreateAxisFromLayout only
                        // applies to real accounts.
                        baseResult.Add(calculationAxis);
                    }
                }
                //計算行に判定グループを設定
                if (calculationAxis != null)
                    SetGroupTypeList(new List<BEFinancialStatementsAxis>() { calculationAxis }, layout);
            }
           
            /// <summary>
            /// 判定グループ設定
            /// </summary>
            /// <param name="axisList">分析帳行情報</param>
            /// <param name="layout">明細出力行データ</param>
            private void SetGroupTypeList(List<BEFinancialStatementsAxis> axisList, BEFinancialStatementsLayout layout)
            {
                //判定グループ
                var groupTypeList = AxisTool.GetKmkAttributeGroupList(KmkAttributeGroupList, layout.GroupCategory, layout.GroupType);

                //第２判定グループ
                var groupTypeList2 = AxisTool.GetKmkAttributeGroupList(KmkAttributeGroupList, layout.GroupCategory2, layout.GroupType2);

                // The lists are appended, not replaced. A row shared by paired layouts collects
                // the judgement groups of every layout merged into it.
                axisList.ForEach(axis =>
                {
                    axis.GroupTypeList.AddRange(groupTypeList);
                    axis.GroupTypeList2.AddRange(groupTypeList2);

                });
            }

            /// <summary>
            /// 分析帳行オブジェクト作成（計算行 税務）
            /// </summary>
            /// <param name="layout">明細出力行データ</param>
            /// <param name="baseResult">分析帳行情報</param>
            private List<BEFinancialStatementsAxis> AddCalculationSE(BEFinancialStatementsLayout layout, List<BEFinancialStatementsAxis> baseResult)
            {
                // Same pairing rule as AddCalculation.
                bool pairFlag = LayoutList.Any(item => item.ReportType == layout.ReportType && item.OrderNumber == layout.OrderNumber && item.Id < layout.Id);

                List<BEFinancialStatementsAxis> axisList = null;

                // In the paired case every earlier row with this OrderNumber is taken, so all tax
                // rows of the partner layout get the extra groups.
                if (pairFlag)
                {
                    //前行にペアとなるレイアウトがある場合は、前行に追加
                    axisList =
                        baseResult.FindAll(
                            item => item.OrderNumber == layout.OrderNumber && item.LayoutId < layout.Id);
                }
                else
                {
                    // An unpaired layout gets its own five tax rows with an empty account.
                    axisList = CreateAxisFromLayoutSE(layout, BEKmk.Empty,false);

                    baseResult.AddRange(axisList);
                }

                // A paired layout whose partner rows are not in baseResult yet matches nothing and
                // gets no groups.
                if (axisList.Count > 0)
                {
                    //計算行に判定グループを設定
                    SetGroupTypeList(axisList, layout);
                }

                // Returns the rows that were created or updated, which in the paired case are rows
                // owned by the earlier layout.
                return axisList;
            }
            /// <summary>
            /// [200464] 編集の利便性向上対応（医業版で検証完了後、全バージョンに反映）
            /// </summary>
            /// <param name="axisList">分析帳行出力リスト</param>
            /// <param name="blocked">集合開始の行</param>
            /// <param name="collationType"></param>
            private void AddBlockSE(List<BEFinancialStatementsAxis> axisList, BEFinancialStatementsAxis blocked, DatabaseCollationType collationType)
            {
                // 挿入位置を検索
                int dstIndex = axisList.FindIndex(item =>
                    item.OrderNumber == 0 &&
                    item.LayoutId == blocked.LayoutId &&
                    item.DisplayItemType == blocked.DisplayItemType &&
                    StringTool.Equals(item.ItemCode, blocked.ItemCode, collationType)) + 1;

                // The block row is placed right after the first top-level row with the same
                // layout, display type and item code. If none is found, FindIndex gives -1, so
                // insertion starts at the head of the list. The block row itself becomes the
                // tax-included row.
                blocked.SeRowType = SERowType.Zeikomi;

                // 「税抜」行
                var condition = CreateAxisFromAxis(blocked, null);
                condition.SeRowType = SERowType.Zeinuki;
                // The post-increment keeps the four inserted rows in order. Example: a match at 4
                // puts the tax-excluded, base-amount, total and consumption-tax rows at 5, 6, 7
                // and 8.
                axisList.Insert(dstIndex++, condition);

                // 「税抜対象額」行
                condition = CreateAxisFromAxis(blocked, null);
                condition.DisplayItemType = FsDisplayItemType.SeZeinukiTaishogaku;
                // The base-amount and consumption-tax copies get SeRowType Invalid and an empty
                // second name. The tax-excluded and total copies keep the name.
                condition.SeRowType = SERowType.Invalid;
                condition.ItemName2 = string.Empty;
                axisList.Insert(dstIndex++, condition);

                // 「税込行合計」行
                condition = CreateAxisFromAxis(blocked, null);
                condition.SeRowType = SERowType.Goukei;
                axisList.Insert(dstIndex++, condition);

                // 「消費税」行
                condition = CreateAxisFromAxis(blocked, null);
                condition.DisplayItemType = FsDisplayItemType.SeShohizei;
                condition.SeRowType = SERowType.Invalid;
                condition.ItemName2 = string.Empty;
                // The last insert has no increment because no further row follows.
                axisList.Insert(dstIndex, condition);
            }

           
            /// <summary>
            /// 分析軸処理に用いる臨時科目及び行情報を削除（科目追加行を科目に変更）
            /// </summary>
            /// <param name="axisList">分析軸</param>
            /// <param name="axis">比較値を追加した分析軸</param>
            /// <param name="edit">設定された分析編集データ</param>
            /// <param name="pred">比較値の抽出条件</param>
            /// <param name="collationType">科目並び順</param>
            /// <returns>比較値の一覧</returns>
            private List<BEFinancialStatementsAxis> RemoveAdditionKmk(List<BEFinancialStatementsAxis> axisList, BEFinancialStatementsAxis axis, BEFinancialStatementsEdit edit, Predicate<BEFinancialStatementsAxis> pred, DatabaseCollationType collationType)
            {
                List<BEFinancialStatementsAxis> comparedAxisList = null;

                // The rows matched by pred are the candidates to fold into axis.
                comparedAxisList = axisList.FindAll(pred);

                // For a Mixture row with no edit item type, Mixture rows of other layouts on the
                // same paper are folded in as well.
                if (axis.CustomCalc == FsCustomCalc.Mixture && edit.EditItemType == FsEditItemType.None)
                {
                    //混合の場合は、他レイアウトの混合行も対象とする
                    comparedAxisList.AddRange(
                        axisList.FindAll(item =>
                            item.PaperType == axis.PaperType &&
                            item.LayoutId != axis.LayoutId &&
                            item.CustomCalc == FsCustomCalc.Mixture));
                }

                comparedAxisList.ForEach(item =>
                {
                    // On the Sonota paper only the tax-excluded row contributes its account, so a
                    // five-row tax block adds the account once.
                    if (item.PaperType == PaperType.Sonota)
                    {
                        if (item.SeRowType == SERowType.Zeinuki)
                            axis.ChildKmkList.Add(item.Kmk);

                        // With no edit item type, every base-amount and consumption-tax row of the
                        // item's layout is removed directly.
                        if (edit.EditItemType == FsEditItemType.None)
                        {
                            //税抜対象額行及び消費税行を削除
                            axisList.RemoveAll(axisItem =>
                                (axisItem.DisplayItemType == FsDisplayItemType.SeZeinukiTaishogaku || axisItem.DisplayItemType == FsDisplayItemType.SeShohizei) &&
                                axisItem.LayoutId == item.LayoutId);
                        }
                        else if (edit.EditItemType == FsEditItemType.KuubanKaishi)
                        {
                            //空欄－開始科目の場合
                            //編集科目の範囲内の科目が設定された税抜対象額行及び消費税行を削除
                            axisList.RemoveAll(axisItem =>
                            {
                                // For KuubanKaishi, only base-amount and tax rows of that layout
                                // whose account code lies between CalcStartKmkCode and
                                // CalcEndKmkCode inclusive are removed. Example: a range of "100"
                                // to "199" removes "150" and keeps "200". Rows without an account
                                // stay.
                                if (axisItem.DisplayItemType == FsDisplayItemType.SeZeinukiTaishogaku || axisItem.DisplayItemType == FsDisplayItemType.SeShohizei)
                                {
                                    if (axisItem.LayoutId == item.LayoutId)
                                    {
                                        if (BEKmk.IsNullOrEmpty(axisItem.Kmk))
                                            return false;

                                        if (StringTool.Compare(edit.CalcStartKmkCode, axisItem.Kmk.Code, collationType) <= 0 &&
                                            0 <= StringTool.Compare(edit.CalcEndKmkCode, axisItem.Kmk.Code, collationType))
                                        {
                                            return true;
                                        }
                                    }
                                }
                                return false;
                            });
                        }

                        // Accounts already collected under the folded row move up to axis, so
                        // nesting is flattened one level.
                        if (0 < item.ChildKmkList.Count)
                            axis.ChildKmkList.AddRange(item.ChildKmkList);  //格納された科目を追加する
                    }
                    else
                    {
                        //[200464] 編集の利便性向上対応（医業版で検証完了後、全バージョンに反映）
                        RemoveUnderConnectKmkAdd(axisList, axis, item);

                        // An account already among the children, matched by Id, is not added
                        // again, and its nested children are skipped too. Otherwise children
                        // follow the order of the matched rows.
                        if (!axis.ChildKmkList.Any(child => child.Id == item.Kmk.Id))
                        {
                            // 編集画面で追加した科目は編集順で出力する
                            axis.ChildKmkList.Add(item.Kmk);

                            if (0 < item.ChildKmkList.Count)
                                axis.ChildKmkList.AddRange(item.ChildKmkList);  //格納された科目を追加する
                        }
                    }

                    // Every candidate row is flagged, on the Sonota paper or not. Deletion is
                    // deferred so the list is not shrunk by this step while the candidates are
                    // processed.
                    item.IsDelete = true;

                    return;
                });

                //削除行を削除
                axisList.RemoveAll(remove => remove.IsDelete);
                // The returned rows have already been removed from axisList. Their accounts live
                // on in axis.ChildKmkList.
                return comparedAxisList;
            }
        }
    }
}
