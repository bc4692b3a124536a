/*
 * Builds, merges and filters the rows (BEFinancialStatementsAxis) and edit records of a financial
 * statement layout for the nested FinancialStatementsAxis helper. An axis can be cloned with
 * another account (Kmk), or built from an edit record as a title, page break or free-text row that
 * takes its grouping from a matching existing row. When a ValuationOut setting is Add, a connected
 * figure row is folded into another axis and flagged deleted. Title edits covered by a
 * blocked-exception edit on the same paper are dropped, and layout layers on the ひな形貸借対照表 paper
 * are adjusted in place when a figure row's group type has no account. The code reads the instance
 * members EditList, LayoutList and ValuationOut.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.Acc.DataAccess;
    using TORMETO.BaseFramework;
    using TORMETO.BusinessComponent;
    using TORMETO.Services;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class BCFinancialStatements : ContextBoundObject, IBCFinancialStatementsInternal, IBCFinancialStatements
    {
        private partial class FinancialStatementsAxis : IAxisTool
        {
            /// <summary>
            /// Folds the rows connected to removeAxis's account into axis, once for each valuation
            /// group whose ValuationOut setting is Add. Each selected row's own child accounts and
            /// its account are appended to axis.ChildKmkList.
            /// </summary>
            private void RemoveUnderConnectKmkAdd(List<BEFinancialStatementsAxis> axisList, BEFinancialStatementsAxis axis, BEFinancialStatementsAxis removeAxis)
            {
                // An account Id of 0 returns before any search, so no row is matched through a
                // zero ConnectionKmkId.
                if (removeAxis.Kmk.Id == 0)
                {
                    return;
                }
                // Finds the first Figures row in axisList that is connected to removeAxis's
                // account, has a nonzero Pattern and belongs to any of the given group types. It
                // returns null when no row matches.
                Func<KmkAttributeGroupType[], BEFinancialStatementsAxis> func = (KmkAttributeGroupType[] kmkAttributrGroups) => axisList.Find(axisItem => axisItem.DisplayItemType == FsDisplayItemType.Figures && axisItem.Kmk.ConnectionKmkId == removeAxis.Kmk.Id && axisItem.Kmk.Pattern != 0 && kmkAttributrGroups.Any(kmkAttributrGroup => axisItem.Kmk.IsGroupType(kmkAttributrGroup)));
                if (ValuationOut.Kasidaore == ValuationDisplayType.Add)
                {
                    RemoveUnderConnectKmk(axis, func(new[] { KmkAttributeGroupType.KasidaoreRyudou, KmkAttributeGroupType.KasidaoreKotei, KmkAttributeGroupType.KasidaoreToushi }));
                }
                if (ValuationOut.Genka == ValuationDisplayType.Add)
                {
                    RemoveUnderConnectKmk(axis, func(new[] { KmkAttributeGroupType.Genka }));
                }
                // && binds tighter than ||, so Genson is folded when Genson is Add, or when Genka
                // is Add and Genson is Minus. For example, Genka Add with Genson Minus folds both
                // the Genka and the Genson rows.
                if (ValuationOut.Genson == ValuationDisplayType.Add || ValuationOut.Genka == ValuationDisplayType.Add && ValuationOut.Genson == ValuationDisplayType.Minus)
                {
                    RemoveUnderConnectKmk(axis, func(new[] { KmkAttributeGroupType.Genson }));
                }
                if (ValuationOut.MGenka == ValuationDisplayType.Add)
                {
                    RemoveUnderConnectKmk(axis, func(new[] { KmkAttributeGroupType.MGenka }));
                }
                if (ValuationOut.MGenson == ValuationDisplayType.Add || ValuationOut.MGenka == ValuationDisplayType.Add && ValuationOut.MGenson == ValuationDisplayType.Minus)
                {
                    RemoveUnderConnectKmk(axis, func(new[] { KmkAttributeGroupType.MGenson }));
                }
            }
            private void RemoveUnderConnectKmk(BEFinancialStatementsAxis axis, BEFinancialStatementsAxis removeAxis)
            {
                // A null or already deleted row adds nothing, so a row reached through more than
                // one group is not appended twice.
                if (removeAxis == null || removeAxis.IsDelete)
                {
                    return;
                }
                axis.ChildKmkList.AddRange(removeAxis.ChildKmkList);
                axis.ChildKmkList.Add(removeAxis.Kmk);
                // The row is only flagged here and is not removed from any list.
                removeAxis.IsDelete = true;
            }
            /// <summary>
            /// Returns a new axis with the same layout, display, grouping and money values as axis
            /// but with kmk as its account. The three lists are filled with AddRange, so the new
            /// axis gets the source's entries and is not handed the source's list objects.
            /// </summary>
            public BEFinancialStatementsAxis CreateAxisFromAxis(BEFinancialStatementsAxis axis, BEKmk kmk)
            {
                BEFinancialStatementsAxis result = new BEFinancialStatementsAxis
                {
                    ReportType = axis.ReportType,
                    LayoutId = axis.LayoutId,
                    EditId = axis.EditId,
                    PaperType = axis.PaperType,
                    DisplayItemType = axis.DisplayItemType,
                    ItemName = axis.ItemName,
                    ItemName2 = axis.ItemName2,
                    GroupCategory = axis.GroupCategory,
                    GroupCategory2 = axis.GroupCategory2,
                    GroupType = axis.GroupType,
                    GroupType2 = axis.GroupType2,
                    ReflectId = axis.ReflectId,
                    DrCrMode = axis.DrCrMode,
                    DisplayMode = axis.DisplayMode,
                    Indent = axis.Indent,
                    MoneyDisplayMode = axis.MoneyDisplayMode,
                    Kmk = kmk,
                    OrderNumber = axis.OrderNumber,
                    CalcWay = axis.CalcWay,
                    Deletable = axis.Deletable,
                    Layer = axis.Layer,
                    CustomCalc = axis.CustomCalc,
                    Money1 = axis.Money1,
                    Money2 = axis.Money2,
                    DiffMoney = axis.DiffMoney,
                    Ratio = axis.Ratio,
                    Summary = axis.Summary,
                    SummaryCode = axis.SummaryCode,
                    GridNode = axis.GridNode
                };
                result.ChildKmkList.AddRange(axis.ChildKmkList);
                result.GroupTypeList.AddRange(axis.GroupTypeList);
                result.GroupTypeList2.AddRange(axis.GroupTypeList2);
                return result;
            }
            private BEFinancialStatementsAxis CreateAxisFromEdit(BEFinancialStatementsEdit edit, List<BEFinancialStatementsAxis> result)
            {
                // Defaults for a generated row: indent zero, deletable, zero money and ratio,
                // empty summary and layer 0. The block below can override the indent and the
                // layer.
                var title = new BEFinancialStatementsAxis
                {
                    LayoutId = edit.LayoutId,
                    EditId = edit.Id,
                    OrderNumber = edit.OrderNumber,
                    PaperType = edit.PaperType,
                    Indent = IndentCount.Zero,
                    Deletable = true,
                    ItemCode = edit.InsertPositionKmkCode,
                    Money1 = 0m,
                    Money2 = 0m,
                    DiffMoney = 0m,
                    Ratio = 0m,
                    Summary = string.Empty,
                    SummaryCode = string.Empty,
                    MoneyDisplayMode = edit.MoneyDisplayMode,
                    Layer = 0
                };
                // Only Title, PageBreak and Free set a display type. Any other edit type leaves
                // ItemName and DisplayItemType at their defaults.
                switch (edit.EditItemType)
                {
                    case FsEditItemType.Title:
                        title.ItemName = edit.ItemName;
                        title.DisplayItemType = FsDisplayItemType.Title;
                        break;
                    case FsEditItemType.PageBreak:
                        title.DisplayItemType = FsDisplayItemType.PageBreak;
                        break;
                    case FsEditItemType.Free:
                        title.ItemName = edit.Text;
                        title.DisplayItemType = FsDisplayItemType.Free;
                        break;
                }
                // The first row whose LayoutId equals the edit's FinancialStatementsLayoutId
                // supplies the grouping, report and display settings. If there is none, the row
                // keeps only the edit's own values.
                var axis = result.Find(item => item.LayoutId == edit.FinancialStatementsLayoutId);
                if (axis != null)
                {
                    title.GroupCategory = axis.GroupCategory;
                    title.GroupCategory2 = axis.GroupCategory2;
                    title.GroupType = axis.GroupType;
                    title.GroupType2 = axis.GroupType2;
                    title.ReflectId = axis.ReflectId;
                    title.GridNode = axis.GridNode;
                    title.DisplayMode = axis.DisplayMode;
                    title.Indent = axis.Indent;
                    title.ReportType = axis.ReportType;
                    title.DrCrMode = axis.DrCrMode;
                    title.CustomCalc = axis.CustomCalc;
                    // The layer is taken from the matched row only for BlockedException or Title
                    // edits, or when that row is a ChangeCharacter row. Otherwise the layer stays
                    // 0.
                    if (edit.EditItemType == FsEditItemType.BlockedException || edit.EditItemType == FsEditItemType.Title)
                    {
                        title.Layer = axis.Layer;
                    }
                    else if (axis.DisplayItemType == FsDisplayItemType.ChangeCharacter)
                    {
                        title.Layer = axis.Layer;
                    }
                }
                return title;
            }
            /// <summary>
            /// Returns a new list holding EditList minus each Title edit covered by a
            /// BlockedException edit. EditList itself is not changed.
            /// </summary>
            private List<BEFinancialStatementsEdit> DeleteBlockedAssemble()
            {
                var blockedAssembles = EditList.Join(LayoutList, edit => edit.LayoutId, layout => layout.Id, (edit, layout) => new
                {
                    edit,
                    layout
                })
                .Where(d => d.edit.EditItemType == FsEditItemType.Title)
                .Select(d => new
                {
                    EditId = d.edit.Id,
                    EditItemType = d.edit.EditItemType,
                    GroupType = d.layout.GroupType,
                    PaperType = d.edit.PaperType,
                });

                // This query is deferred and runs again for each title in the loop below.
                var blockedAssembleExcepts = EditList.Join(LayoutList, edit => edit.LayoutId, layout => layout.Id, (edit, layout) => new
                {
                    edit,
                    layout
                })
                .Where(d => d.edit.EditItemType == FsEditItemType.BlockedException)
                .Select(d => new
                {
                    EditId = d.edit.Id,
                    EditItemType = d.edit.EditItemType,
                    GroupType = d.layout.GroupType,
                    PaperType = d.edit.PaperType
                });

                var result = new List<BEFinancialStatementsEdit>();
                result.AddRange(EditList);
                foreach (var assemble in blockedAssembles)
                {
                    foreach (var assembleExcept in blockedAssembleExcepts)
                    {
                        // An exception covers a title when both are on the same paper and every
                        // bit of the exception's GroupType is set in the title's GroupType. For
                        // example, title 0b0110 with exception 0b0010 gives 0b0010, so the title
                        // is removed. Exception 0b1000 gives 0, so the title is kept. An exception
                        // GroupType of 0 matches every title on its paper.
                        if (assemble.PaperType == assembleExcept.PaperType && (assemble.GroupType & assembleExcept.GroupType) == assembleExcept.GroupType)
                        {
                            result.RemoveAll(item => item.Id == assemble.EditId);
                            // One matching exception is enough, so the rest are not checked.
                            break;
                        }
                    }
                }
                return result;
            }
            /// <summary>
            /// For each ひな形貸借対照表 Figures layout whose layer has a nonzero ones digit and whose
            /// group type has no account in kmkList, copies that digit onto every layout sharing
            /// the order number of the last earlier-listed layout with a smaller Id.
            /// </summary>
            private void AdjustLayer(List<BEFinancialStatementsLayout> layoutList, List<BEKmk> kmkList)
            {
                layoutList.ForEach(layout =>
                {
                    if (layout.PaperType != PaperType.ひな形貸借対照表)
                    {
                        return;
                    }
                    if (layout.DisplayItemType != FsDisplayItemType.Figures)
                    {
                        return;
                    }
                    // A negative Layer gives a ones digit of zero or less, so such a layout is
                    // skipped like a zero digit.
                    var layerSingledigit = layout.Layer % 10;
                    if (layerSingledigit <= 0)
                    {
                        return;
                    }
                    if (kmkList.Any(kmk => kmk.IsGroupType(layout.GroupType)))
                    {
                        return;
                    }
                    // This is the last such layout in list order, which is not always the one with
                    // the largest smaller Id.
                    var adjustLayout = layoutList.LastOrDefault(pred => pred.Id < layout.Id);
                    if (adjustLayout == null)
                    {
                        return;
                    }
                    // The tens and higher digits are kept and the ones digit is replaced. For
                    // example, Layer 40 with digit 3 gives 40 / 10 * 10 + 3 = 43. Layers change in
                    // place during the pass, so a layout reached later reads any digit already
                    // written into it.
                    layoutList
                        .FindAll(match => match.OrderNumber == adjustLayout.OrderNumber)
                        .ForEach(adjust => adjust.Layer = adjust.Layer / 10 * 10 + layerSingledigit);
                });
            }
        }
        /// <summary>
        /// Numbered positions starting at 1: SetImage is 1 and each following member is one higher,
        /// up to Kmk at 7. Unknown is set apart at 9999.
        /// </summary>
        private enum DataPosition
        {
            SetImage = 1,
            Title,
            Header,
            SmallHeader,
            Finding,
            SmallFinding,
            Kmk,
            Unknown = 9999
        }
        /// <summary>
        /// Default numbering applies: This is 0, Previous is 1 and Both is 2.
        /// </summary>
        private enum IsOutputFlag
        {
            This,
            Previous,
            Both
        }
    }
}
