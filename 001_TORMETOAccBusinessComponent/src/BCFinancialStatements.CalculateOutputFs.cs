/*
 * Builds the output rows of financial statements from layout axis rows. CalculateOutputFs filters
 * the axis rows by paper type and lets SetMoney fill their amounts. It then walks the rows in
 * order: each becomes an output entity through ConvertAxis or a date or column-name converter,
 * goes by display item type to a Do* handler, and is stored in a per-paper-type FsPositionManager
 * at a position decoded from its Layer number. A shared FinancialStatementsCondition carries the
 * condition, account lists and per-row flags through that walk, and SetResult then appends each
 * manager's Image to the matching result list and rounds its amounts. InsertTextAndPageFeed places
 * text and page-break edits into result lists that already hold rows, and GetZanCalcSE fetches
 * balances through CalcSE_Internal, merging evaluation and warrant accounts per account id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Text.RegularExpressions;
using TORMETO.Acc.DataAccess;
using TORMETO.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>決算書のビジネスコンポーネントです。</summary>
    public partial class BCFinancialStatements :
        ContextBoundObject, IBCFinancialStatementsInternal, IBCFinancialStatements
    {
        #region private 

        /// <summary>繰越振替行の出力の可否を判断する</summary>
        /// <param name="assemblyDestinationKmk">振替先科目</param>
        /// <param name="assemblySourceKmkDrCrMode">振替元科目の貸借区分</param>
        private bool IsInversionZenZanAssembleRow(BEKmk assemblyDestinationKmk, DrCrMode assemblySourceKmkDrCrMode)
        {
            // 資産の場合（原則：借方、振替元：借方　なら出力、貸借反対なら反転して出力）
            if (assemblyDestinationKmk.IsGroupType(KmkAttributeGroupType.Assets))
            {
                // For an asset destination the row is output when either the destination account
                // or the source side is Lending; it returns false only when neither is Lending.
                return (assemblyDestinationKmk.DrCrMode == DrCrMode.Lending || assemblySourceKmkDrCrMode == DrCrMode.Lending);
            }
            // 負債の場合（原則：貸方、振替元：貸方　なら出力、貸借反対なら反転して出力）
            else if (assemblyDestinationKmk.IsGroupType((KmkAttributeGroupType.Liabilities))
                || assemblyDestinationKmk.IsGroupType((KmkAttributeGroupType.FixedLiabilities)))
            {
                // Same rule for liability and fixed liability destinations, keyed on Deposit
                // instead: false only when neither the destination nor the source side is Deposit.
                return (assemblyDestinationKmk.DrCrMode == DrCrMode.Deposit || assemblySourceKmkDrCrMode == DrCrMode.Deposit);
            }

            // Any other group type is output only when destination and source modes differ. For
            // example, a Deposit destination with a Lending source gives true, and two equal modes
            // give false.
            return (assemblyDestinationKmk.DrCrMode != assemblySourceKmkDrCrMode);
        }

        /// <summary>損益科目残高情報を取得します。</summary>
        private List<BEZanCalc> GetZanCalcSE(
                        BEAccCondition accCondition,
                        List<BEKmk> kmkList)
        {
            // Dates and journal class range come from the caller's condition. Provisional data,
            // Match calculation, no occurrence ordering and account-only management class are
            // fixed here.
            BEZanCalcCondition zanCalcCondition = new BEZanCalcCondition();

            zanCalcCondition.DataType = DataTypeForZanCalc.Provisional;
            zanCalcCondition.CalcWay = CalcWayForZanCalc.Match;
            zanCalcCondition.IsOccurInOrder = false;
            zanCalcCondition.JournalClassFrom = accCondition.JournalClassFrom;
            zanCalcCondition.JournalClassTo = accCondition.JournalClassTo;
            zanCalcCondition.CalcDateFrom = accCondition.CalcDateFrom;
            zanCalcCondition.CalcDateTo = accCondition.CalcDateTo;
            zanCalcCondition.IsInTax = accCondition.OtherCondition.IsInTax;
            zanCalcCondition.ManageClassTypes = ManageClassTypeFlags.Kmk;

            List<BEZanCalc> calcList = BCFactory.Instance.CreateBCZanCalcInternal().CalcSE_Internal(zanCalcCondition, kmkList).Target;

            // Join is called with kmkList before the grouping below, which reads zan.Kmk on every
            // row.
            calcList.Join(kmkList);

            //保証科目と評価科目は科目ごとに集計
            if (accCondition.OtherCondition.IsEvaluation || accCondition.OtherCondition.IsWarrant)
            {
                // Evaluation and warrant rows are merged in separate dictionaries. A row matching
                // neither enabled group is left as it is, and the evaluation check wins when both
                // could apply.
                var evaluationDictinary = new Dictionary<int, BEZanCalc>();
                var warrentDictinary = new Dictionary<int, BEZanCalc>();
                calcList.ForEach(zan =>
                {
                    Dictionary<int, BEZanCalc> dictionary = null;
                    if (accCondition.OtherCondition.IsEvaluation && zan.Kmk.IsGroupType(KmkAttributeGroupType.Evaluation))
                    {
                        //評価科目
                        dictionary = evaluationDictinary;
                    }
                    else if (accCondition.OtherCondition.IsWarrant && zan.Kmk.IsGroupType(KmkAttributeGroupType.Warrant))
                    {
                        //保証科目
                        dictionary = warrentDictinary;
                    }
                    if (dictionary == null)
                    {
                        return;
                    }

                    //科目IDをキーにディクショナリに格納
                    if (dictionary.ContainsKey(zan.KmkId))
                    {
                        // The first row met for an account id stays in calcList as the
                        // accumulator. Later rows add their six amounts into it and are then
                        // zeroed, so the filter below drops them. Example: two rows for id 7 with
                        // DrMoney 100 and 40 leave the first at 140 and the second at zero.
                        BEZanCalc target = dictionary[zan.KmkId];
                        target.DrMoney += zan.DrMoney;
                        target.DrTaxMoney += zan.DrTaxMoney;
                        target.CrMoney += zan.CrMoney;
                        target.CrTaxMoney += zan.CrTaxMoney;
                        target.ZenZanMoney += zan.ZenZanMoney;
                        target.ZenZanTaxMoney += zan.ZenZanTaxMoney;

                        zan.DrMoney = decimal.Zero;
                        zan.DrTaxMoney = decimal.Zero;
                        zan.CrMoney = decimal.Zero;
                        zan.CrTaxMoney = decimal.Zero;
                        zan.ZenZanMoney = decimal.Zero;
                        zan.ZenZanTaxMoney = decimal.Zero;
                    }
                    else
                    {
                        dictionary.Add(zan.KmkId, zan);
                    }
                });
            }

            // A row is dropped only when all six amounts are zero. This removes both the rows
            // zeroed by merging and any row that came back empty from the calculation, even when
            // no grouping flag is set.
            return calcList.FindAll(zan => zan.DrMoney != decimal.Zero
                || zan.DrTaxMoney != decimal.Zero
                || zan.CrMoney != decimal.Zero
                || zan.CrTaxMoney != decimal.Zero
                || zan.ZenZanMoney != decimal.Zero
                || zan.ZenZanTaxMoney != decimal.Zero);
        }

        /// <summary>
        /// True only for a standard account total row in the Material category whose group type
        /// equals the Assets group type resolved for the given data pattern; each failed check
        /// returns false at once.
        /// </summary>
        private static bool IsTotalAssets(FsDisplayItemType displayItemType, GroupCategory groupCategory, long groupType, int dataPattern)
        {
            if (displayItemType != FsDisplayItemType.StandardKmkTotal)
            {
                return false;
            }

            if (groupCategory != GroupCategory.Material)
            {
                return false;
            }

            if (groupType != KmkAttributeGroupTool.GetGroupType(dataPattern, KmkAttributeGroupType.Assets))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True only for a detail connection calculation row in the aggregate-figures category
        /// whose group type resolves, under the data pattern, to the liabilities-and-net-assets
        /// calculation type.
        /// </summary>
        private static bool IsTotalLiabilitiesAndNetAsset(FsDisplayItemType displayItemType, GroupCategory groupCategory, long groupType, int dataPattern)
        {
            if (displayItemType != FsDisplayItemType.DetailConnectionCalc)
            {
                return false;
            }

            if (groupCategory != GroupCategory.AgregateFigures)
            {
                return false;
            }

            if (KmkAttributeGroupTool.GetCalculateType(dataPattern, groupType) != KmkAttributeCalculateType.LiabilitiesAndNetAsset)
            {
                return false;
            }

            return true;
        }


        /// <summary>帳票出力の計算を行います。</summary>
        /// <param name="beCondition">選択条件</param>
        /// <param name="beFsCondition">帳票選択条件</param>
        /// <param name="result">決算書の情報</param>
        private void CalculateOutputFs(
            BEAccCondition beCondition, BEFinancialStatementsCondition beFsCondition,
            BIFinancialStatementsResult result, BIFinancialStatementsAxis axisResult,
            List<BEKmk> kmkList, ZanMoneyLists zanMoneyLists, int dataPattern, DatabaseCollationType collationType,
            Dictionary<int, BEFinancialStatementsAxis> targetAxisDicitionary, bool? calcBSFlag = null)
        {
            // Rows kept here are processed in the order axisResult holds them; ConvertAxis reads
            // their money fields at that time.
            List<BEFinancialStatementsAxis> axisList = new List<BEFinancialStatementsAxis>();
            // Maps the code of each row-wise account to its child accounts, with key equality
            // following the database collation. Dictionary.Add below throws ArgumentException if
            // two such rows share a code under this comparer.
            Dictionary<string, List<BEKmk>> connectKmkDictionary = new Dictionary<string, List<BEKmk>>(StringTool.CreateEqualityComparer(collationType));

            axisResult.Target.ForEach((axis) =>
            {
                // calcBSFlag true keeps only BSType01 rows, false keeps every row except BSType01,
                // and null keeps all. SetResult applies the same rule when copying lists.
                if (calcBSFlag.HasValue)
                {
                    if (calcBSFlag.Value && axis.PaperType != PaperType.BSType01)
                    {
                        return;
                    }
                    else if (!calcBSFlag.Value && axis.PaperType == PaperType.BSType01)
                    {
                        return;
                    }
                }

                // SE rows never enter axisList, so the SE manager built below receives no rows
                // from this walk.
                if (axis.PaperType != PaperType.SE)
                {
                    axisList.Add(axis);

                    if (axis.DisplayItemType == FsDisplayItemType.Kmk && axis.CalcWay == CalcWay.Row)
                    {
                        connectKmkDictionary.Add(axis.Kmk.Code, axis.ChildKmkList);
                    }
                }
            });

            // Passed to SetMoney and to every handler. Its flags (IsAddData, IsBlock, IsUpLine,
            // IsCaution and others) are read after each handler and reset per row through
            // InitializeFlags.
            FinancialStatementsCondition innerCondition = new FinancialStatementsCondition()
            {
                Condition = beCondition,
                BookType = beFsCondition.BookType,
                KmkList = kmkList,
                AlwaysOutputKmkList = kmkList.FindAll(kmk => IsAlwaysOutputKmk(kmk)),
                ZanMoneyLists = zanMoneyLists,
                Is0Yen = beFsCondition.Is0Yen,
                ConnectKmkDictionary = connectKmkDictionary,
                CollationType = collationType,
                DataPattern = dataPattern,
                TargetAxisDictionary = targetAxisDicitionary
            };

            // Amounts are set before the walk; ConvertAxis copies Money1, Money2, DiffMoney and
            // Ratio as they stand on each axis when its row is reached.
            SetMoney(beFsCondition.BookType, axisList, axisResult, beCondition, innerCondition);

            // position and upLineTemp are captured by the lambda, so their values carry from one
            // row to the next.
            DataPosition position = DataPosition.Unknown;
            BEFinancialStatements upLineTemp = null;

            //帳票ごとにFsPositionManagerオブジェクトを作成
            Dictionary<PaperType, FsPositionManager> managerDictonary = new Dictionary<PaperType, FsPositionManager>();
            // A manager exists for every paper type (names of one value share it), so the lookup by axis.PaperType never misses.
            foreach (PaperType type in Enum.GetValues(typeof(PaperType)))
            {
                managerDictonary[type] = new FsPositionManager();
            }

            axisList.ForEach((axis) =>
            {
                // Insert and NoteDetail rows return before InitializeFlags and SetEntity, so they
                // leave flags, position and manager state exactly as the previous row left them.
                if (axis.DisplayItemType == FsDisplayItemType.Insert || 
                    axis.DisplayItemType == FsDisplayItemType.NoteDetail)
                {
                    return;
                }

                // Set for every processed row before dispatch; whether the row is stored below
                // depends on its value after the handler runs.
                innerCondition.IsAddData = true;
                FsPositionManager manager = managerDictonary[axis.PaperType];
                // Layer packs three two-digit parts. Layer / 10000 goes to the manager before the
                // row, (Layer / 100) % 100 is the row's position, and Layer % 100 goes to the
                // manager after the row. Example: Layer 30512 gives 3, 5 and 12. A true result
                // here clears IsBlock.
                if(manager.SetEntity(GetPosition((axis.Layer / 10000), DataPosition.Unknown, false)))
                {
                    innerCondition.IsBlock = false;
                }

                if (!innerCondition.IsBlock)
                {
                    // The previous position is passed as the second argument; while IsBlock holds
                    // this call is skipped and the earlier position stays in force.
                    position = GetPosition((axis.Layer / 100) % 100, position, false);
                }

                // Default output entity. The date and column-name cases replace it with a
                // specially built one, and most other handlers receive this instance.
                BEFinancialStatements entity = ConvertAxis(axis);

                switch (axis.DisplayItemType)
                {
                    case FsDisplayItemType.DateStart:
                        // The start-date row uses ConvertAxisForDate outside MCA and
                        // ConvertAxisForDateMca under MCA. Only the non-MCA path blanks the item
                        // name on BSType01.
                        if (ApplicationInfo.Type != ApplicationType.MCA)
                        {
                            entity = ConvertAxisForDate(axis, beCondition, true);
                            if (axis.PaperType == PaperType.BSType01)
                            {
                                entity.ItemName = string.Empty;
                            }
                        }
                        else
                        {
                            entity = ConvertAxisForDateMca(axis, beCondition, true);
                        }
                        break;
                    case FsDisplayItemType.DateEnd:
                        if (ApplicationInfo.Type != ApplicationType.MCA)
                        {
                            entity = ConvertAxisForDate(axis, beCondition, false);
                        }
                        else
                        {
                            entity = ConvertAxisForDateMca(axis, beCondition, false);
                        }
                        break;
                    case FsDisplayItemType.ColumnName:
                        entity = ConvertAxisForColumnName(axis);
                        break;
                    #region パラグラフ(12)
                    case FsDisplayItemType.Paragraph:
                        DoParagraph(axis, entity, innerCondition);
                        break;
                    #endregion
                    #region 空行(15)
                    case FsDisplayItemType.Blank:
                        //metro2012#2976対応
                        if (beFsCondition.BookType != BookType.FSR || axis.PaperType != PaperType.BSType01)
                        {
                            // Every blank row gets Unit money display except blank rows on a
                            // BSType01 paper of the FSR book type.
                            entity.MoneyDisplayMode = MoneyDisplayMode.Unit;
                        }
                        DoParagraph(axis, entity, innerCondition);
                        
                        break;
                    #endregion
                    #region 標準科目合計(21)　または　パラグラフ計算(22)
                    case FsDisplayItemType.StandardKmkTotal:
                    case FsDisplayItemType.ParagraphCalc:
                        DoParagraphCalc(axis, entity, innerCondition);
                        break;
                    #endregion
                    #region 科目(16)
                    case FsDisplayItemType.Kmk:
                        DoKmk(axis, entity, manager, innerCondition, kmkList);
                        break;
                    #endregion
                    #region ブロック開始終了(14)
                    case FsDisplayItemType.BlockStartEnd:
                        DoBlock(axis, entity, innerCondition);
                        break;
                    #endregion
                    #region 標準科目計算(20)
                    case FsDisplayItemType.StandardKmkCalc:
                        DoCalc(axis, entity, innerCondition);
                        break;
                    #endregion
                    #region 科目計算(17)　連結科目計算(19)
                    case FsDisplayItemType.KmkCalc:
                    case FsDisplayItemType.DetailConnectionCalc:
                        DoCalc(axis, entity, innerCondition);
                        break;
                    #endregion
                    #region 内部取引行追加(24)　内部取引行消去(25)
                    case FsDisplayItemType.InsertInternalTransferLine:
                    case FsDisplayItemType.DeleteInternalTransferLine:
                        DoInterdivisionalTransfer(entity, innerCondition);
                        break;
                    #endregion
                    #region 上罫線(81)
                    case FsDisplayItemType.UpLine:
                        // DoLine1 receives no entity; the ConvertAxis result of this up-line row
                        // is what upLineTemp keeps when the row is held back.
                        DoLine1(axis, position, manager, innerCondition);
                        break;
                    #endregion
                    #region 注記文章(51)
                    case FsDisplayItemType.NoteCaution:
                        DoCaution(axis, innerCondition, dataPattern);
                        SetNullForKmk(beFsCondition.BookType, entity, kmkList);
                        break;
                    #endregion
                    #region 振替行(18)
                    case FsDisplayItemType.AssembleRow:
                        DoAssemble(axis, manager, innerCondition, entity);
                        break;
                    #endregion
                    #region 以下はアドオン不可定義
                    case FsDisplayItemType.SpecialMark:    //次へ(3)
                    case FsDisplayItemType.SpecialMark2:   //次へ2(4)
                    case FsDisplayItemType.SpecialOutputSet1:
                    case FsDisplayItemType.SpecialOutputSet2:
                    case FsDisplayItemType.DeleteKmkRecheck:
                    case FsDisplayItemType.DeleteKmkStop:
                    case FsDisplayItemType.DifferenceKmkRecheck:
                    case FsDisplayItemType.DifferenceKmkStop:
                    case FsDisplayItemType.AssembleKmkRecheck:
                    case FsDisplayItemType.Division:       //部門設定(23)
                    case FsDisplayItemType.TransactionLine: //取引先明朗表取引行(82)
                    case FsDisplayItemType.NoteDetail: //(83)
                    case FsDisplayItemType.DownLine: //取引先明朗表下罫線(84)
                        // These types do nothing in the switch, but IsAddData is still true, so
                        // their default ConvertAxis entity is stored below like any other row.
                        break;
                    #endregion
                }

                if (innerCondition.IsUpLine && !innerCondition.IsAddData)
                {
                    //ヘッダ行指定で上罫線を出力しない場合、次行出力時に出力するために保持しておく必要がある。
                    upLineTemp = entity;
                }
                //ヘッダ行指定で帳票に出力するかどうかは次に出力する行で判断
                //上罫線の場合は行が出力したい場合にのみ帳表情報に格納
                if (innerCondition.IsAddData)
                {
                    // The held-back up-line row is put at the same position just before the
                    // current row.
                    if (innerCondition.IsUpLine)
                    {
                        //位置情報でデータを格納
                        manager.PutEntity(position, upLineTemp, innerCondition.IsOutputAlways);
                    }

                    //cautionがあって削除科目が存在した場合は、挿入行をセットする。
                    if (innerCondition.IsCaution && innerCondition.IsDeletedKmk)
                    {
                        // The added row carries only its display type; all other fields keep their
                        // defaults.
                        BEFinancialStatements addEntity = new BEFinancialStatements();
                        addEntity.DisplayItemType = FsDisplayItemType.Insert;
                        manager.PutEntity(position, addEntity, innerCondition.IsOutputAlways);
                    }

                    if (innerCondition.IsDifferentName)
                    {
                        //科目IDはキーにしたディクショナリに勘定科目行情報があったら
                        //新しい行として位置情報でデータを格納
                        PutDifferentEntity(axis, entity, manager, position);
                    }
                    else
                    {
                        //位置情報でデータを格納
                        manager.PutEntity(position, entity, innerCondition.IsOutputAlways);
                    }
                }

                // Flags are reset by this row's display type before the next row, and the last two
                // Layer digits are handed to the manager after the row has been stored.
                innerCondition.InitializeFlags(axis.DisplayItemType);
                manager.SetEntity(GetPosition(axis.Layer % 100, DataPosition.Unknown, false));
            });

            //損益計算書の金額表示形式を切替
            if (innerCondition.BookType != BookType.TE)
            {
                // Runs after every row has been placed, and only on the PL manager, for every book
                // type except TE.
                managerDictonary[PaperType.PLType01].ChangeMoneyDisplayMode(axisList, innerCondition);
            }

            // calcBSFlag is passed on so the copy step skips the same paper types the row filter
            // skipped.
            SetResult(result, managerDictonary, beCondition.MonetaryUnitType, calcBSFlag);
        }

        private void SetResult(BIFinancialStatementsResult result, Dictionary<PaperType, FsPositionManager> managerDictonary, MonetaryUnitType unitType, bool? calcBSFlag)
        {
            foreach (PaperType type in managerDictonary.Keys)
            {
                List<BEFinancialStatements> taskIndicatedList = null;

                // Each paper type maps to one result list; KM goes to NTListReference, and any
                // type not listed stays null and is skipped below.
                switch (type)
                {
                    case PaperType.BSType01: taskIndicatedList = result.BSList; break;
                    case PaperType.CRType01: taskIndicatedList = result.CRList; break;
                    case PaperType.PLType01: taskIndicatedList = result.PLList; break;
                    case PaperType.SE: taskIndicatedList = result.SEList; break;
                    case PaperType.SG: taskIndicatedList = result.SGList; break;
                    case PaperType.KM: taskIndicatedList = result.NTListReference; break;
                }

                if (calcBSFlag.HasValue &&
                    ((calcBSFlag.Value && type != PaperType.BSType01) || (!calcBSFlag.Value && type == PaperType.BSType01)))
                {
                    continue;
                }

                if (taskIndicatedList != null)
                {
                    // Manager rows are appended after whatever the list already holds, and the
                    // rounding pass then walks the whole list, including entries present before
                    // this call.
                    taskIndicatedList.AddRange(managerDictonary[type].Image);

                    taskIndicatedList.ForEach(entity =>
                    {
                        if (entity.Money != null)
                        {
                            // Money, Money2 and DiffMoney are each rounded by
                            // MoneyTool.RoundOffUnit for the requested monetary unit; null amounts
                            // stay null.
                            entity.Money = MoneyTool.RoundOffUnit(entity.Money.Value, unitType);
                        }

                        if (entity.Money2 != null)
                        {
                            entity.Money2 = MoneyTool.RoundOffUnit(entity.Money2.Value, unitType);
                        }

                        if (entity.DiffMoney != null)
                        {
                            entity.DiffMoney = MoneyTool.RoundOffUnit(entity.DiffMoney.Value, unitType);
                        }
                    });
                }
            }
        }

        /// <summary>挿入先入力情報挿入先のリストを取得します</summary>
        private List<BEFinancialStatements> GetInsertedList(PaperType type, BIFinancialStatementsResult result)
        {
            // Same mapping as SetResult except that KM is not mapped, so KM and any other unlisted
            // type give null.
            List<BEFinancialStatements> taskIndicatedList = null;

            switch (type)
            {
                case PaperType.BSType01: taskIndicatedList = result.BSList; break;
                case PaperType.CRType01: taskIndicatedList = result.CRList; break;
                case PaperType.PLType01: taskIndicatedList = result.PLList; break;
                case PaperType.SE: taskIndicatedList = result.SEList; break;
                case PaperType.SG: taskIndicatedList = result.SGList; break;
            }

            return taskIndicatedList;
        }

        /// <summary>補足説明文挿入・改ページ挿入の入力情報を追加します</summary>
        private void InsertTextAndPageFeed(
                                BIFinancialStatementsResult result,
                                List<BEFinancialStatementsEdit> editList,
                                List<BEFinancialStatementsAxis> axisList,
                                List<BEKmk> kmkList,
                                bool isEdit,
                                DatabaseCollationType collationType)
        {
            // Only InsertText and InsertPage edits that have an axis row with the same EditId take
            // part.
            List<BEFinancialStatementsEdit> insertedEdit =
                editList.FindAll(edit =>
                    {
                        if (edit.EditItemType != FsEditItemType.InsertText
                            && edit.EditItemType != FsEditItemType.InsertPage)
                            return false;
                        if (axisList.Find(item => item.EditId == edit.Id) == null)
                            return false;
                        return true;
                    });

            //ソート
            insertedEdit.Sort(
                 (x, y) =>
                 {
                     //並び順はレイアウトID、科目コード、帳票内表示順
                     if (x.FinancialStatementsLayoutId > y.FinancialStatementsLayoutId) return 1;
                     // Ascending order: layout id first, then insert-position account code under
                     // the database collation, then order number, so edits are applied layout by
                     // layout in code order.
                     if (x.FinancialStatementsLayoutId < y.FinancialStatementsLayoutId) return -1;
                     if (StringTool.Compare(x.InsertPositionKmkCode, y.InsertPositionKmkCode, collationType) > 0) return 1;
                     if (StringTool.Compare(x.InsertPositionKmkCode, y.InsertPositionKmkCode, collationType) < 0) return -1;
                     if (x.OrderNumber > y.OrderNumber) return 1;
                     if (x.OrderNumber < y.OrderNumber) return -1;
                     return 0;
                 });

            //挿入
            insertedEdit.ForEach(edit =>
            {
                // Stays -1 when no insertion point is found, and the edit is then dropped. Each
                // edit searches the list as earlier edits left it, so earlier insertions shift the
                // indexes found.
                int insertIndex = -1;

                //帳票区分を判別し挿入対象のリストを取得
                List<BEFinancialStatements> taskIndicatedList = GetInsertedList(edit.PaperType, result);

                //編集Axis情報に対応する新規Axis情報を取得
                BEFinancialStatementsAxis editAxis =
                    axisList.Find(item => item.EditId == edit.Id);

                //挿入対象の帳票に表示された場合のみ挿入を行う
                //帳票に表示された科目なのかチェック
                BEFinancialStatements positionItem =
                    taskIndicatedList.Find(listItem => listItem.LayoutId == edit.FinancialStatementsLayoutId && listItem.OrderNumber == 0);

                // The OrderNumber 0 row of the edit's layout stands for the layout's own output;
                // without one the edit is skipped. If that row is neither an account nor a
                // transfer row, the edit goes before the first row of the axis's layout whose
                // OrderNumber is larger than the axis's or is 0.
                if (positionItem == null)
                {
                    return;
                }

                // positionItemが科目もしくは振替行でない場合
                if (positionItem.DisplayItemType != FsDisplayItemType.Kmk && positionItem.DisplayItemType != FsDisplayItemType.AssembleRow)
                {
                    //指示された科目の出力情報と一致した場合挿入行としてリストに格納
                    insertIndex = taskIndicatedList.FindIndex(
                        bs => bs.LayoutId == editAxis.LayoutId
                            && (bs.OrderNumber > editAxis.OrderNumber || bs.OrderNumber == 0)
                        );
                }
                else
                {
                    // Transfer rows of the layout are checked first. An insert code strictly after
                    // a transfer's start code and at or before its end code skips the edit.
                    // Example: a range 100 to 199 skips 150 and 199 but not 100.
                    foreach (BEFinancialStatements assemble in taskIndicatedList.FindAll(listItem => (listItem.LayoutId == edit.FinancialStatementsLayoutId && listItem.DisplayItemType == FsDisplayItemType.AssembleRow)))
                    {
                        BEFinancialStatementsEdit calcedItem = editList.Find(item => item.Id == assemble.EditId);

                        if (StringTool.Compare(edit.InsertPositionKmkCode, calcedItem.CalcStartKmkCode, collationType) > 0
                            && StringTool.Compare(edit.InsertPositionKmkCode, calcedItem.CalcEndKmkCode, collationType) <= 0)
                        {
                            //挿入位置が振替行の範囲内であれば、挿入できないので、処理を飛ばす
                            return;
                        }
                    }

                    //タスクの指示と引けている行を発見
                    for (int i = 0; i < taskIndicatedList.Count; ++i)
                    {
                        BEFinancialStatements entity = taskIndicatedList[i];
                        if (entity.LayoutId == editAxis.LayoutId && entity.OrderNumber == 0)
                        {
                            // Rows other than accounts and transfer rows compare with an empty
                            // code.
                            string calcedCode = string.Empty;

                            if (entity.DisplayItemType == FsDisplayItemType.Kmk)
                            {
                                calcedCode = kmkList.Find(item => item.Id == entity.KmkId).Code;
                            }
                            else if (entity.DisplayItemType == FsDisplayItemType.AssembleRow)
                            {
                                calcedCode = editList.Find(item => item.Id == entity.EditId).CalcStartKmkCode;
                            }
                            
                            //追加情報の科目コードと同一もしくは科目コード順として大きいとき
                            // もしくは挿入先科目がなかったときは挿入先科目としての位置を取得
                            if (StringTool.Compare(edit.InsertPositionKmkCode, calcedCode, collationType) == 0 || string.IsNullOrEmpty(edit.InsertPositionKmkCode))
                            {
                                // Both branches pick the same row: the first OrderNumber 0 row of
                                // the layout whose code is equal to or after the insert code, or
                                // the first such row when the insert code is empty. Example: codes
                                // 110, 120, 130 with insert code 125 give the index of 130.
                                insertIndex = i;
                                break;
                            }
                            else if (StringTool.Compare(edit.InsertPositionKmkCode, calcedCode, collationType) < 0)
                            {
                                insertIndex = i;
                                break;
                            }
                        }
                    }

                    //指示された科目と引けていない場合
                    if (insertIndex == -1)
                    {
                        // No match inside the layout: the edit goes before the first row of a
                        // later layout, and FindIndex gives -1 when there is none.
                        insertIndex = taskIndicatedList.FindIndex(listItem => listItem.LayoutId > edit.FinancialStatementsLayoutId);
                    }

                }

                // Edit-screen checks, Insert rows and index 0 always insert. Index 0 is in that
                // group because the note-detail check reads the row at insertIndex - 1, which
                // would be out of range.
                if (0 <= insertIndex)
                {
                    //編集画面チェック用　または　挿入行または先頭行は常に変換処理を行う
                    if (isEdit || editAxis.DisplayItemType == FsDisplayItemType.Insert || insertIndex == 0)
                    {
                        taskIndicatedList.Insert(insertIndex,ConvertAxis(editAxis));
                    }
                    else
                    {
                        //直前の行が注記明細行の場合は挿入行を表示しない
                        if (FsDisplayItemType.NoteDetail != taskIndicatedList[insertIndex - 1].DisplayItemType)
                        {
                            taskIndicatedList.Insert(insertIndex, ConvertAxis(editAxis));
                        }
                    }
                }
            });
        }

        /// <summary>BEFinancialStatementsAxisからBEFinancialStatementsにコピー</summary>
        private BEFinancialStatements ConvertAxis(BEFinancialStatementsAxis axis)
        {
            // Copies display fields, amounts, layout id, edit id and order number from the axis.
            // Division starts empty, and KmkId is set only when AxisTool reports a non-empty
            // account.
            BEFinancialStatements result = new BEFinancialStatements()
            {
                DisplayItemType = axis.DisplayItemType,
                Indent = axis.Indent,
                DisplayMode = axis.DisplayMode,
                ItemName = axis.ItemName,
                MoneyDisplayMode = axis.MoneyDisplayMode,
                Money = axis.Money1,
                Money2 = axis.Money2,
                DiffMoney = axis.DiffMoney,
                Ratio = axis.Ratio,
                LayoutId = axis.LayoutId,
                EditId = axis.EditId,
                OrderNumber = axis.OrderNumber,
                Division = string.Empty
            };

            if (!AxisTool.KmkIsNullOrEmpty(axis.Kmk))
            {
                result.KmkId = axis.Kmk.Id;
            }

            if (axis.MoneyDisplayMode == MoneyDisplayMode.UnitCurrentTerm)
            {
                // Rows in UnitCurrentTerm money display take the second group category and type
                // pair; every other mode takes the first.
                result.GroupCategory = axis.GroupCategory2;
                result.GroupType = axis.GroupType2;
            }
            else
            {
                result.GroupCategory = axis.GroupCategory;
                result.GroupType = axis.GroupType;
            }

            if (axis.PaperType == PaperType.SE)
            {
                // Only SE rows carry the SE row type, grid node and summary.
                result.SERowType = axis.SeRowType;
                result.GridNode = axis.GridNode;

                // 連結科目計算行以外に設定する
                if (result.DisplayItemType != FsDisplayItemType.DetailConnectionCalc)
                {
                    //摘要が空の繰入行は「その他」に変換する
                    if ((result.SERowType == SERowType.SuppliedRow || result.SERowType == SERowType.SuppliedRow2)
                        && string.IsNullOrEmpty(axis.Summary))
                    {
                        // A supplied row with an empty summary gets SummaryNone. A SuppliedRow
                        // (not SuppliedRow2) that is not a Division row also becomes
                        // PortionTermRow, and this is written back to the axis itself, so later
                        // readers of that axis see the new row type.
                        if(result.SERowType == SERowType.SuppliedRow && axis.DisplayItemType != FsDisplayItemType.Division)
                        {
                            axis.SeRowType = SERowType.PortionTermRow;
                            result.SERowType = SERowType.PortionTermRow;
                        }
                        result.Summary = SummaryNone;
                    }
                    else result.Summary = axis.Summary;
                }
                else
                {
                    // Detail connection calculation rows keep their summary as it is, even when
                    // empty.
                    result.Summary = axis.Summary;
                }
            }

            return result;
        }

        #endregion

    }
}
