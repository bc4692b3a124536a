/*
 * Builds the axis list that drives a financial statement layout and moves its rows' money column
 * right when needed. FinancialStatementsAxis.GetAxis runs a fixed pipeline into a fresh Result: it
 * turns layouts into axes, merges valuation limits when that applies, then cautions, then edits,
 * then adjusts edited totals. If the 残高リストのみ option is set, it stops after the caution step.
 * FsPositionManager searches its own Image rows. FinancialStatementsCondition carries per-item
 * flags that InitializeFlags resets before each item. ZanMoneyLists holds this-year and
 * previous-year balance lists and must have ToDictionary called before its dictionaries are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BusinessComponent;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.Services;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 決算書ビジネスコンポーネントのクラスです
    /// </summary>
    public partial class BCFinancialStatements : ContextBoundObject, IBCFinancialStatementsInternal
    {
        #region Private

        #region "FsPosition"に対応したクラス

        private partial class FsPositionManager
        {
            /// <summary>
            /// 最も黒本設計に近いリストを取得する
            /// </summary>
            /// <returns>鳥瞰図でヒント文の位置を決めるためのリスト</returns>
            private List<BEFinancialStatements> GetLatestList()
            {
                // The lists are checked in a fixed priority order: Kmk, small finding, finding,
                // small header, header, then title. The first non-empty one wins, and the result
                // is null when all six are empty. Every list must be non-null, because Count is
                // read on each one.
                List<BEFinancialStatements> list = null;

                if (this.KmkList.Count > 0)
                {
                    list = this.KmkList;
                }
                else if (this.SmallFindingList.Count > 0)
                {
                    list = this.SmallFindingList;
                }
                else if (this.FindingList.Count > 0)
                {
                    list = this.FindingList;
                }
                else if (this.SmallHeaderList.Count > 0)
                {
                    list = this.SmallHeaderList;
                }
                else if (this.HeaderList.Count > 0)
                {
                    list = this.HeaderList;
                }
                else if (this.TitleList.Count > 0)
                {
                    list = this.TitleList;
                }

                // For example, if KmkList is empty and SmallFindingList has three rows,
                // SmallFindingList is returned even when every later list also has rows.
                return list;
            }

            /// <summary>
            /// 左方出力ブロック用行印字方式を右方合計出力ブロック用行で上書きする
            /// </summary>
            /// <param name="leftOutputGroupType">左方出力ブロック用行のグループ種別</param>
            /// <param name="rightTotalOutputGroupType">右方合計出力ブロック用行のグループ種別</param>
            private void ChangeLineRowMoneyDisplayMode(
                List<BEFinancialStatementsAxis> axisList,
                FinancialStatementsCondition condition,
                KmkAttributeGroupType leftOutputGroupType, KmkAttributeGroupType rightTotalOutputGroupType)
            {
                // Each List.Find returns the first axis in list order that is a paragraph or block
                // row in the requested group. The group type is resolved through the condition's
                // DataPattern.
                var leftOutputAxis = axisList.Find(axis
                    => MakeAxisFindPredicate(
                        axis, leftOutputGroupType, condition));

                var rightTotalOutputAxis = axisList.Find(axis
                    => MakeAxisFindPredicate(
                        axis, rightTotalOutputGroupType, condition));

                // The money column is moved only when the left output block has a row in Image and
                // the right total block has none.
                if (RequiresChangeToRightTotalOutput(leftOutputAxis, rightTotalOutputAxis) == false)
                {
                    return;
                }

                // This takes the first Line row in Image order whose LayoutId is greater than the
                // left block's LayoutId. That row need not have the smallest such LayoutId.
                var changeLineRow = this.Image.Find(entity
                    => MakeLineRowFindPredicate(entity, leftOutputAxis));
                // Once the move is known to be needed, a missing line row is treated as an
                // out-of-range argument and ends the call with an exception.
                if (changeLineRow == null)
                {
                    throw AccExceptionFactory.CreateArgumentOutOfRangeException("changeLineRow");
                }
                // Only the one found line row changes. The axes and the other Image rows keep
                // their display mode.
                changeLineRow.MoneyDisplayMode = MoneyDisplayMode.Right;
            }

            /// <summary>
            /// Used as the match for axisList.Find. An axis matches only when it is a paragraph or
            /// block row and its GroupType equals the group type looked up for the given pattern.
            /// </summary>
            private bool MakeAxisFindPredicate(BEFinancialStatementsAxis axis, KmkAttributeGroupType kmkAttributeGroupType,
                FinancialStatementsCondition condition)
            {
                if (axis.DisplayItemType != FsDisplayItemType.OutPutAssembleParagraph
                    && axis.DisplayItemType != FsDisplayItemType.OutPutAssembleBlockRow)
                {
                    return false;
                }

                // KmkAttributeGroupTool.GetGroupType maps the same logical group to a
                // pattern-specific value, so the comparison depends on condition.DataPattern.
                if (axis.GroupType != KmkAttributeGroupTool.GetGroupType(condition.DataPattern, kmkAttributeGroupType))
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// 左方出力ブロックで行印字位置を右に寄せるべきかを判断する
            /// </summary>
            /// <param name="leftOutputAxis">左方出力ブロックのAxis</param>
            /// <param name="rightTotalOutputAxis">右方合計出力ブロックのAxis</param>
            private bool RequiresChangeToRightTotalOutput(BEFinancialStatementsAxis leftOutputAxis, BEFinancialStatementsAxis rightTotalOutputAxis)
            {
                // Presence is tested on the Image rows, not the axes. A paragraph or block row
                // sharing the axis's LayoutId counts as the block being output.
                var leftOutRow = this.Image.Find(image =>
                    MakeBlockParagraphOrBlockRowFindPredicate(image, leftOutputAxis));

                //左方出力行が存在しないときは右に寄せず終了
                if (leftOutRow == null)
                {
                    return false;
                }

                var rightTotalOutRow = this.Image.Find(image =>
                    MakeBlockParagraphOrBlockRowFindPredicate(image, rightTotalOutputAxis));

                //右方出力行が既に存在するときは右に寄せず終了
                if (rightTotalOutRow != null)
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Matches Image rows by display type and LayoutId only. Group type is not checked
            /// here, because the axis was already chosen by group.
            /// </summary>
            private bool MakeBlockParagraphOrBlockRowFindPredicate(BEFinancialStatements entity, BEFinancialStatementsAxis axis)
            {
                if (entity.DisplayItemType != FsDisplayItemType.OutPutAssembleParagraph
                    && entity.DisplayItemType != FsDisplayItemType.OutPutAssembleBlockRow)
                {
                    return false;
                }

                return entity.LayoutId == axis.LayoutId;
            }

            /// <summary>
            /// Any Line row placed after the benchmark axis's LayoutId matches. A row with an equal
            /// LayoutId is excluded.
            /// </summary>
            private bool MakeLineRowFindPredicate(BEFinancialStatements entity, BEFinancialStatementsAxis benchmarkAxis)
            {
                if (entity.DisplayItemType != FsDisplayItemType.Line)
                {
                    return false;
                }
                // For example, with a benchmark LayoutId of 40, Line rows with LayoutId 40 or
                // lower are skipped, and one with 41 matches.
                if (entity.LayoutId <= benchmarkAxis.LayoutId)
                {
                    return false;
                }

                return true;
            }
        }

        #endregion

        #region "FinancialStatementsCondition"に対応したクラス
        /// <summary>
        /// Holds the mutable state shared while statement rows are produced one item at a time.
        /// InitializeFlags adjusts the flags between items, and the remaining properties carry
        /// lookup data for the run.
        /// </summary>
        private class FinancialStatementsCondition
        {
            /// <summary>
            /// These five flags already start false by default, so this constructor adds no new
            /// state. IsRightCalc, IsCaution and the other flags keep their default false too.
            /// </summary>
            public FinancialStatementsCondition()
            {
                this.IsUpLine = false;
                this.IsBlock = false;
                this.IsAddData = false;
                this.IsLowLine = false;
                this.IsClearLowLine = false;
            }

            /// <summary>
            /// Call once per item, before that item is processed. The flags reset here have
            /// different lifetimes: some last one item, some last two, and Is0Yen, IsAddData and
            /// IsDeletedKmk are never touched.
            /// </summary>
            public void InitializeFlags(FsDisplayItemType itemType)
            {
                // A caution is dropped when the current Kmk is marked deleted. IsDeletedKmk itself
                // is left as it is.
                if (this.IsCaution && this.IsDeletedKmk)
                {
                    this.IsCaution = false;
                }
                // IsBlock survives only for OutPutAssembleBlock and OutPutAssembleBlockRow items.
                // Any other item type ends the block state.
                if (this.IsBlock && (itemType != FsDisplayItemType.OutPutAssembleBlock && itemType != FsDisplayItemType.OutPutAssembleBlockRow))
                {
                    this.IsBlock = false;
                }
                // IsUpLine applies only to a Line item. It is cleared for every other type, even
                // if set earlier.
                if (itemType != FsDisplayItemType.Line)
                {
                    this.IsUpLine = false;
                }
                // This clear runs before the arm step below. A flag armed by one call is therefore
                // cleared by the next call, and a flag set again in between is cleared as well.
                if (this.IsClearLowLine)
                {
                    this.IsLowLine = false;
                    this.IsClearLowLine = false;
                }
                if (this.IsClearRightCalc)
                {
                    this.IsRightCalc = false;
                    this.IsClearRightCalc = false;
                }
                // Trace: IsLowLine is set true while item N is processed. At item N+1 it is still
                // true, so IsClearLowLine is armed. At item N+2 both are cleared. The flag is
                // therefore seen for exactly one more item, and IsRightCalc follows the same path.
                if (this.IsLowLine)
                {
                    this.IsClearLowLine = true;
                }
                if (this.IsRightCalc)
                {
                    this.IsClearRightCalc = true;
                }

                // These two flags are cleared unconditionally, so each one applies only to the
                // item it was set for.
                this.IsDifferentName = false;
                this.IsOutputAlways = false;
            }

            public bool Is0Yen { get; set; }
            public bool IsUpLine { get; set; }
            public bool IsBlock { get; set; }
            public bool IsAddData { get; set; }
            public bool IsLowLine { get; set; }
            public bool IsClearLowLine { get; set; }
            public bool IsRightCalc { get; set; }
            public bool IsClearRightCalc { get; set; }
            public bool IsCaution { get; set; }
            public bool IsDeletedKmk { get; set; }
            public bool IsDifferentName { get; set; }
            public bool IsOutputAlways { get; set; }
            public List<BEKmk> KmkList { get; set; }
            public List<BEKmk> AlwaysOutputKmkList { get; set; }
            public ZanMoneyLists ZanMoneyLists { get; set; }
            public BEAccCondition Condition { get; set; }
            public BookType BookType { get; set; }
            public Dictionary<string, List<BEKmk>> ConnectKmkDictionary { get; set; }
            public DatabaseCollationType CollationType { get; set; }
            public int DataPattern { get; set; }
            public Dictionary<int, BEFinancialStatementsAxis> TargetAxisDictionary { get; set; }
        }
        #endregion

        #region "ZanMoneyLists"に対応したクラス
        /// <summary>
        /// Keeps the balance rows of this period and the previous one, in list and dictionary form.
        /// The bool overloads below pick the period: true means this period.
        /// </summary>
        private class ZanMoneyLists
        {
            /// <summary>
            /// This stays null until ToDictionary runs, and GetZanDictionary returns whatever is
            /// here at call time.
            /// </summary>
            public Dictionary<int, BEZanCalc> ThisYearDictionary { get; set; }

            public Dictionary<int, BEZanCalc> PreviousDictionary { get; set; }

            /// <summary>
            /// 今期の期末残高リスト
            /// </summary>
            public List<BEZanCalc> thisYearList { get; set; }

            /// <summary>
            /// 前期の期末残高リスト
            /// </summary>
            public List<BEZanCalc> PreviousList { get; set; }

            /// <summary>
            /// 今期の手形積増切替金額クラスのリスト
            /// </summary>
            public List<BEZanCalc> thisYearTegataList { get; set; }

            /// <summary>
            /// 前期の手形積増切替金額クラスのリスト
            /// </summary>
            public List<BEZanCalc> PreviousTegataList { get; set; }

            /// <summary>
            /// 年度によって、残高のリストを取得する
            /// </summary>
            /// <param name="isThisYear">true:今期 false:前期</param>
            public List<BEZanCalc> GetZanList(bool isThisYear)
            {
                // Returns the list reference itself, so callers that modify it modify this
                // holder's contents.
                return isThisYear ? this.thisYearList : this.PreviousList;
            }

            /// <summary>
            /// 年度によって、手形の残高のリストを取得する
            /// </summary>
            /// <param name="isThisYear">true:今期 false:前期</param>
            public List<BEZanCalc> GetTegataList(bool isThisYear)
            {
                return isThisYear ? this.thisYearTegataList : this.PreviousTegataList;
            }

            /// <summary>
            /// 年度によって、残高を科目コードで取得できるディクショナリを取得する
            /// </summary>
            /// <param name="isThisYear">true:今期 false:前期</param>
            public Dictionary<int, BEZanCalc> GetZanDictionary(bool isThisYear)
            {
                return isThisYear ? this.ThisYearDictionary : this.PreviousDictionary;
            }

            /// <summary>
            /// Builds KmkId lookups from the current lists. Call it after the lists are filled.
            /// Rows added later are not reflected until it is called again.
            /// </summary>
            public void ToDictionary()
            {
                // Enumerable.ToDictionary throws ArgumentException when two rows share a KmkId,
                // and it also throws when thisYearList is null.
                ThisYearDictionary = thisYearList.ToDictionary(zan => zan.KmkId);
                // When PreviousList is null, PreviousDictionary keeps its earlier value instead of
                // being rebuilt.
                if (PreviousList != null)
                {
                    PreviousDictionary = PreviousList.ToDictionary(zan => zan.KmkId);
                }
            }

            /// <summary>
            /// All four lists start empty rather than null, so the getters return usable lists even
            /// before any balances are loaded.
            /// </summary>
            public ZanMoneyLists()
            {
                thisYearList = new List<BEZanCalc>();
                PreviousList = new List<BEZanCalc>();
                thisYearTegataList = new List<BEZanCalc>();
                PreviousTegataList = new List<BEZanCalc>();
            }
        }
        #endregion

        #region "FinancialStatementsAxis"に対応したクラス
        private partial class FinancialStatementsAxis : IAxisTool
        {
            /// <summary>
            /// Replaced by GetAxis on every call. The Caution properties read through it, so they
            /// reflect the most recent GetAxis run.
            /// </summary>
            public BIFinancialStatementsAxis Result { get; set; }

            public List<BEKmk> CautionShort
            {
                get { return this.Result.CautionShort; }
            }

            public List<BEKmk> CautionLong
            {
                get { return this.Result.CautionLong; }
            }

            public List<BEKmk> CautionGenka
            {
                get { return this.Result.CautionGenka; }
            }

            public List<BEKmk> CautionGenson
            {
                get { return this.Result.CautionGenson; }
            }

            public BEFinancialStatementsAxisCondition Condition { get; set; }

            /// <summary>
            /// These Condition-backed properties read Condition on each access, so Condition must
            /// be set before GetAxis runs.
            /// </summary>
            public List<BEKmk> KmkList { get { return this.Condition.KmkList; } }

            public List<BEKmkAttributeGroup> KmkAttributeGroupList { get { return this.Condition.KmkAttributeGroupList; } }

            public List<BEFinancialStatementsLayout> LayoutList { get { return this.Condition.LayoutList; } }

            public List<BEFinancialStatementsEdit> EditList { get { return this.Condition.EditList; } }

            public BEValuationOut ValuationOut { get { return this.Condition.ValuationOut; } }

            public AxisOptionFlags Option { get { return this.Condition.Option; } }

            public Dictionary<KmkAttributeGroupType, BEKmk> YoungestKasidaoreKmk { get; set; }

            /// <summary>
            /// 決算書の軸に含まれる情報を作成する
            /// </summary>
            /// <returns>軸情報</returns>
            public BIFinancialStatementsAxis GetAxis()
            {
                // A new result object is created per call, so axes from an earlier call are not
                // carried over into Target.
                this.Result = new BIFinancialStatementsAxis();

                // The database collation is read once and passed to the valuation and edit merges.
                // There it decides how item codes are compared and ordered.
                var collationType = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(string.Empty).BusinessValue;

                // 注記以外の科目情報を読込みします。
                var baseResult = MergeKmkListWithLayout();

                List<BEFinancialStatementsAxis> valuationResult;
                // The valuation merge is skipped when the 限定なし flag is set or no ValuationOut is
                // supplied. In that case the layout axes pass through unchanged.
                if ((this.Option & AxisOptionFlags.限定なし) > 0 || this.Condition.ValuationOut == null)
                {
                    valuationResult = baseResult;
                }
                else
                {
                    valuationResult = AxisTool.MergeBaseResultWithValuationOutHelper(this, baseResult, collationType);
                }

                // Cautions are computed on the list after the valuation step, so both the
                // balance-only path and the full path include them.
                var cautionResult = this.CalcCaution(valuationResult);

                // In balance-only mode, edits and edit adjustments are never applied. The caution
                // result goes into Target as it stands.
                if ((this.Condition.Option & AxisOptionFlags.残高リストのみ) > 0)
                {
                    this.Result.Target.AddRange(cautionResult);
                    return this.Result;
                }

                // Editの情報を結合します。
                var mergedResult = MergeValuationResultWithEdit(cautionResult, collationType);

                // 編集モードにおいて合計科目のX軸を調整します。
                var resultAxes = AdjustEditResult(mergedResult);

                // The merged list runs through AdjustEditResult, and its output, not the merged
                // list, is appended to Target.
                this.Result.Target.AddRange(resultAxes);

                return this.Result;
            }

            /// <summary>
            /// KmkListとLayoutを結合して出力用の軸を作成する。
            /// 編集結果に基づく取捨選択は行わない。
            /// </summary>
            /// <returns>出力用の軸リスト（取捨選択なし）</returns>
            private List<BEFinancialStatementsAxis> MergeKmkListWithLayout()
            {
                // Axes are appended in LayoutList order, so the output order follows the layout
                // order apart from the per-type expansions below.
                var result = new List<BEFinancialStatementsAxis>();

                // The 取扱開始区分 group type is resolved once from the header pattern and shared by
                // every AddCalculation call in the loop.
                var treatGroupType = KmkAttributeGroupTool.GetGroupType(this.Condition.Header.Pattern, KmkAttributeGroupType.取扱開始区分);

                // KmkListを埋めたLayoutに対してAxisを作る。
                this.AdjustLayer(this.LayoutList, this.KmkList);

                // AdjustLayer runs on the layouts and Kmk list before any axis is built. Every
                // case below therefore sees the adjusted layouts.
                this.LayoutList.ForEach(layout =>
                    {
                        switch (layout.DisplayItemType)
                        {
                            case FsDisplayItemType.OutPutAssembleBlock:
                                // In balance-only mode a block gets no header axis of its own. Its
                                // Kmk rows are still added below.
                                if ((this.Option & AxisOptionFlags.残高リストのみ) <= 0)
                                {
                                    result.Add(this.CreateAxisFromLayout(layout, BEKmk.Empty));
                                }

                                // 整理ⅠB paper takes the SE variants unless 試し印字 is set. Trial
                                // printing always uses the ordinary AddKmk and AddCalculation
                                // paths.
                                if (layout.PaperType == PaperType.整理ⅠB && (this.Option & AxisOptionFlags.試し印字) == 0)
                                {
                                    this.AddKmkSE(layout, result);
                                }
                                else
                                {
                                    this.AddKmk(layout, result);
                                }

                                break;
                            case FsDisplayItemType.OutPitAssembleData:
                            case FsDisplayItemType.OutPitAssembleDate:
                            case FsDisplayItemType.OutPutAssembleParagraph:
                            case FsDisplayItemType.InPutAssembleNumber:
                            case FsDisplayItemType.OutPitAssembleAverage:
                            case FsDisplayItemType.OutPitAssembleBnum:
                                this.AddCalculation(layout, result, treatGroupType);
                                break;
                            case FsDisplayItemType.OutPitAssembleMathShiki:
                            case FsDisplayItemType.OutPitAssemblePerson:
                                if (layout.PaperType == PaperType.整理ⅠB && (this.Option & AxisOptionFlags.試し印字) == 0)
                                {
                                    var newAxisList = this.AddCalculationSE(layout, result);

                                    // For the その他 custom calculation, each new axis collects child
                                    // Kmk entries through the group types it carries.
                                    if (layout.CustomCalc == FsCustomCalc.その他)
                                    {
                                        // The loops nest by group type and then by Kmk. A Kmk
                                        // matching two of an axis's group types is appended to
                                        // ChildKmkList twice.
                                        newAxisList.ForEach(item =>
                                            {
                                                item.GroupTypeList.ForEach(groupType =>
                                                    {
                                                        this.KmkList.ForEach(kmk =>
                                                            {
                                                                if (kmk.IsGroupType(groupType))
                                                                {
                                                                    item.ChildKmkList.Add(kmk);
                                                                }
                                                            });
                                                    });
                                            });
                                    }
                                }
                                else
                                {
                                    this.AddCalculation(layout, result, treatGroupType);
                                }
                                break;
                            case FsDisplayItemType.OutPitAssembleBil:
                                // Total trial-balance item layouts produce no axis when the
                                // 合計試算表除外 option is set. Other papers of this type are still
                                // calculated.
                                if ((this.Option & AxisOptionFlags.合計試算表除外) > 0 && layout.PaperType == PaperType.合計試算表項目)
                                {
                                    break;
                                }

                                this.AddCalculation(layout, result, treatGroupType);

                                break;
                            case FsDisplayItemType.SEInput:
                                // SE input rows exist only outside trial printing.
                                if ((this.Option & AxisOptionFlags.試し印字) > 0)
                                {
                                    break;
                                }
                                // The axis takes the first Kmk in the 取扱開始区分 group as its Kmk.
                                // Unlike the calculation cases, the raw enum value is used here
                                // and is not resolved through the pattern.
                                var dummyKmk = this.KmkList.Find(kmk => kmk.IsGroupType(KmkAttributeGroupType.取扱開始区分));
                                var axis = this.CreateAxisFromLayout(layout, dummyKmk);
                                // The row type and the layout's group type list are set before the
                                // axis is added, so later steps see it as an always-output row.
                                axis.SeRowType = SERowType.常時出力行;
                                this.SetGroupTypeList(new List<BEFinancialStatementsAxis>() { axis }, layout);
                                result.Add(axis);
                                break;
                            // Bil total layouts deliberately produce no axis.
                            case FsDisplayItemType.OutPitAssembleBilTotal:
                                break;
                            default:
                                result.Add(this.CreateAxisFromLayout(layout, BEKmk.Empty));
                                break;
                        }
                    });

                // 軸は全て0
                result.ForEach(axis => { axis.OrderNumber = 0; });

                // Every axis in the result has OrderNumber 0. MergeValuationResultWithEdit depends
                // on this when it looks up the axis belonging to an edit's layout.
                return result;
            }

            /// <summary>
            /// valuationResultとeditを結合する。
            /// </summary>
            /// <param name="valuationResult">限定した後の軸情報</param>
            /// <param name="collationType">照合順序</param>
            /// <returns>編集結果を反映した軸リスト</returns>
            private List<BEFinancialStatementsAxis> MergeValuationResultWithEdit(List<BEFinancialStatementsAxis> valuationResult, DatabaseCollationType collationType)
            {
                // result and valuationResult refer to the same list. Every Insert below therefore
                // also shows up in later valuationResult.Find calls, including the lookups for the
                // next edits.
                var result = valuationResult;

                var index = 0;
                // Edits are applied in the order DeleteBlockedAssemble returns them. A return
                // inside this lambda skips only the current edit.
                this.DeleteBlockedAssemble().ForEach(edit =>
                {
                    // An edit is applied only when its layout still has an axis with OrderNumber 0
                    // in the list. Otherwise it is ignored.
                    var axis = result.Find(item => item.OrderNumber == 0 && item.LayoutId == edit.FinancialStatementsLayoutId);
                    if (axis == null)
                    {
                        return;
                    }

                    // For Title, Addition and Calculation, the found axis is only an anchor: axis
                    // is replaced by a newly created one. The 整理ⅠB step after the switch then
                    // works on that new axis.
                    switch (edit.EditItemType)
                    {
                        case FsEditItemType.Title:
                        case FsEditItemType.Addition:
                            // The insertion index is computed on the current list, which already
                            // includes axes inserted for earlier edits.
                            index = AxisTool.GetInsertPosition(result, edit, collationType);
                            axis = this.CreateAxisFromEdit(edit, valuationResult);
                            result.Insert(index, axis);
                            break;
                        case FsEditItemType.Calculation:
                            index = AxisTool.GetInsertPosition(result, edit, collationType);
                            axis = this.CreateAxisFromEdit(edit, valuationResult);
                            // The new calculation axis gets OrderNumber 0, its group types from
                            // the layout that the edit's LayoutId points to, and the IE
                            // calculation method before it is inserted.
                            axis.OrderNumber = 0;
                            this.SetGroupTypeList(
                                new List<BEFinancialStatementsAxis>() { axis }, 
                                this.LayoutList.Find(layout => layout.Id == edit.LayoutId));
                            axis.CalcWay = CalcWay.IE;
                            result.Insert(index, axis);
                            // Selects block axes on the same paper, in the axis's group, whose
                            // ItemCode lies from CalcStartKmkCode to CalcEndKmkCode inclusive
                            // under the collation. The negated greater-than test keeps the end
                            // code itself in range.
                            Predicate<BEFinancialStatementsAxis> pred = item => item.PaperType == axis.PaperType
                                && item.DisplayItemType == FsDisplayItemType.OutPutAssembleBlock
                                && item.Kmk.IsGroupType(axis.GroupType)
                                && StringTool.Compare(item.ItemCode, edit.CalcStartKmkCode, collationType) >= 0
                                && !(StringTool.Compare(item.ItemCode, edit.CalcEndKmkCode, collationType) > 0);

                            // The range predicate is handed to RemoveAdditionKmk together with the
                            // new axis, so block rows in that code range are handled against this
                            // calculation.
                            this.RemoveAdditionKmk(result, axis, edit, pred, collationType);

                            break;
                        case FsEditItemType.ItemName:
                            // Renaming changes only the existing axis's text and records the edit
                            // Id. No axis is inserted or removed.
                            axis.ItemName = edit.ItemName;
                            axis.ItemName2 = edit.ItemName2;
                            axis.EditId = edit.Id;
                            break;
                        case FsEditItemType.RenewPosition:
                            // The position edit copies the edit's money display mode onto the
                            // existing axis.
                            axis.MoneyDisplayMode = edit.MoneyDisplayMode;
                            axis.EditId = edit.Id;
                            break;
                        case FsEditItemType.Cancellation:
                            // A cancelled block is turned into a block row on the same axis. The
                            // predicate declared in the Calculation case is reused here, because a
                            // switch shares one scope across its sections.
                            axis.DisplayItemType = FsDisplayItemType.OutPutAssembleBlockRow;
                            axis.EditId = edit.Id;
                            // Unlike Calculation, no code range applies: every block axis on the
                            // same paper in the axis's group matches.
                            pred = (item) => item.PaperType == axis.PaperType
                                && item.DisplayItemType == FsDisplayItemType.OutPutAssembleBlock
                                && item.Kmk.IsGroupType(axis.GroupType);

                            this.RemoveAdditionKmk(result, axis, edit, pred, collationType);
                            break;
                    }

                    // Only 整理ⅠB paper outside trial printing goes on to the layer alignment and
                    // AddBlockSE.
                    if ((this.Option & AxisOptionFlags.試し印字) == 0
                        && axis.PaperType == PaperType.整理ⅠB)
                    {
                        BEFinancialStatementsAxis checkTgtAxis = null;
                        // Only Cancellation and Calculation continue. Every other edit type
                        // returns here, so AddBlockSE is not called for it.
                        if (edit.EditItemType == FsEditItemType.Cancellation
                            || edit.EditItemType == FsEditItemType.Calculation)
                        {
                            // 要素整理では合計項目を未分類:その他科目
                            if (axis.CustomCalc == FsCustomCalc.その他)
                            {
                                // For その他, the layer is taken from the first SE input axis in the
                                // list.
                                checkTgtAxis = valuationResult.Find((item) =>
                                    item.DisplayItemType == FsDisplayItemType.SEInput);
                            }
                            else
                            {
                                // Otherwise the layer is taken from the first block axis whose
                                // LayoutId lies after the edit's LayoutId.
                                checkTgtAxis = valuationResult.FirstOrDefault((item) =>
                                    item.LayoutId > edit.LayoutId
                                    && item.DisplayItemType == FsDisplayItemType.OutPutAssembleBlock);
                            }
                        }
                        else
                        {
                            return;
                        }

                        if (checkTgtAxis != null)
                        {
                            // Only the remainder of the target's Layer modulo 10000 is used. A
                            // remainder of 0 leaves axis.Layer unchanged.
                            var tgtLayer = checkTgtAxis.Layer % 10000;
                            if (tgtLayer > 0)
                            {
                                // Integer division clears the last digit before the target's
                                // remainder is added. For example, axis.Layer 1237 and target
                                // Layer 20003 give 1230 + 3 = 1233.
                                axis.Layer = axis.Layer / 10 * 10 + tgtLayer;
                            }
                        }

                        // AddBlockSE runs even when no target axis was found, using the axis's
                        // current Layer.
                        this.AddBlockSE(result, axis, collationType);
                    }
                });

                // These removals run after every edit has been applied, so they also see the axes
                // the edits inserted.
                this.RemoveUriageGenkaBlock(result);

                // 特殊ブロック排他
                this.RemoveSpecialBlock(result, KmkAttributeGroupType.仕入高);
                this.RemoveSpecialBlock(result, KmkAttributeGroupType.期首商品棚卸高);

                // 部分出力で計算要素無しの合計項目を削除
                // ・7月度版整理1B修正指示リスト310対応
                // ・見回しリスト002対応
                this.RemoveShrinkedCalculationAxis(result, KmkAttributeGroupType.中間合計, KmkAttributeGroupType.中間合計);
                // Each call is given a pair of group types. The 中間合計 call above passes the same
                // type twice.
                this.RemoveShrinkedCalculationAxis(result, KmkAttributeGroupType.TotalofE, KmkAttributeGroupType.TotalofJ);
                this.RemoveShrinkedCalculationAxis(result, KmkAttributeGroupType.ExpenseTransfer01, KmkAttributeGroupType.ExpenseTransfer02);
                return result;
            }

            /// <summary>
            /// 一般版以外の場合、「売上原価」ブロックの内容を削除する
            /// </summary>
            /// <param name="result">計算書の集計結果</param>
            private void RemoveUriageGenkaBlock(
                List<BEFinancialStatementsAxis> result)
            {
                // 一般版は削除しない
                if (ApplicationInfo.Type == ApplicationType.一般)
                {
                    // The 一般 application type keeps the 売上原価 block untouched.
                    return;
                }

                // 売上原価のグループ種別を取得
                long uriageGenkaGroupType = KmkAttributeGroupTool.GetGroupType
                    (this.Condition.Header.Pattern, KmkAttributeGroupType.売上原価);

                // 売上原価ブロックの開始位置を検索
                int startIndex = result.FindIndex(axis => axis.PaperType == PaperType.損益計算書
                        && axis.GroupType == uriageGenkaGroupType
                        && axis.DisplayItemType == FsDisplayItemType.OutPutAssembleBlockRow);

                // 対象ブロックがない場合は、削除しない
                if (startIndex >= 0)
                {
                    // 帳票区分で検索範囲を調整:終了位置を算出
                    BookType bookType = result[startIndex].ReportType;
                    int endIndex = 0;
                    // 中期利益計画書 ends the range at the first common total formula row of the 勘定系
                    // category, then backs up two entries to leave out the border before it. Other
                    // book types end at the 売上原価 formula row itself.
                    if (bookType == BookType.中期利益計画書)
                    {
                        // 中期利益計画書(左軸右合計):合計項目から終了位置を算出
                        endIndex = result.FindIndex(axis => axis.PaperType == PaperType.損益計算書
                            && axis.GroupCategory == GroupCategory.勘定系
                            && KmkAttributeGroupTool.GetCalculateType(this.Condition.Header.Pattern, axis.GroupType)
                                == KmkAttributeCalculateType.共通合計
                            && axis.DisplayItemType == FsDisplayItemType.OutPitAssembleMathShiki
                            && axis.OrderNumber == 0);
                        // 左軸右合計では合計行の前に境界線が来るので、境界線を減算して除外する
                        endIndex -= 2;
                    }
                    else
                    {
                        // 一般試算表等：売上原価の合計項目から終了位置を算出
                        endIndex = result.FindIndex(axis => axis.PaperType == PaperType.損益計算書
                            && axis.GroupType == uriageGenkaGroupType
                            && axis.DisplayItemType == FsDisplayItemType.OutPitAssembleMathShiki
                            && axis.OrderNumber == 0);
                    }

                    // A missing end row, or one at or before the start row, leaves the list
                    // unchanged. In the 中期利益計画書 branch a not-found row gives -3 after the
                    // subtraction, which fails this check.
                    if (endIndex >= 0 && endIndex > startIndex)
                    {
                        // The start row is kept, and the rows from startIndex + 1 through endIndex
                        // are removed. For example, startIndex 10 and endIndex 15 remove the five
                        // entries at indices 11 to 15.
                        result.RemoveRange(startIndex + 1, endIndex - startIndex);
                    }
                }
            }
        }
        #endregion

        #endregion
    }
}
