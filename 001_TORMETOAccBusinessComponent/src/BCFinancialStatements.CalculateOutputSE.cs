/*
 * Builds the rows of a net-assets change statement from the Paper5 layout axes and returns them as
 * a list of BEFinancialStatements. CalculateOutputSE first has SetMoneySE write amounts onto each
 * axis. SetMoneySE works per row kind: single-account rows go through SetMoneyForKmkSE, and
 * paragraph rows go through SetMoneyForBlockSE and its retroaction helpers, which add and subtract
 * balance and retroaction amounts into axis.Money1. CalculateOutputSE then walks the axes in
 * order, decides row by row whether each converted row is output, and buffers kept rows in an
 * FsPositionManager. The manager's buffer is flushed to an image slot at every layout boundary, so
 * the axis order and the Layer values steer where rows land.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BusinessComponent;
using TORMETO.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    public partial class BCFinancialStatements : ContextBoundObject, IBCFinancialStatementsInternal, IBCFinancialStatements
    {
        #region Private Method

        /// <summary>
        /// 正味財産変動計算書テーブルの作成
        /// </summary>
        /// <param name="beComp">自社情報</param>
        /// <param name="beCondition">条件オブジェクト</param>
        /// <param name="beFsCondition">決算書出力条件オブジェクト</param>
        /// <param name="axisList">貸借対照表データ</param>
        /// <param name="kmkList">科目マスタのリスト</param>
        /// <param name="zanMoneyList">値付き仮残データ</param>
        /// <param name="collationType">データベースの照合順</param>
        /// <param name="retroactionList">遡及変更データ</param>
        /// <returns>決算書網羅項目</returns>
        private List<BEFinancialStatements> CalculateOutputSE(BEComp beComp,
                                                              BEAccCondition beCondition,
                                                              BEFinancialStatementsCondition beFsCondition,
                                                              List<BEFinancialStatementsAxis> axisList,
                                                              List<BEKmk> kmkList,
                                                              List<BEZanCalc> zanMoneyList,
                                                              DatabaseCollationType collationType,
                                                              List<BEFinancialStatementsRetroaction> retroactionList)
        {
            // Stays empty until the loop below has finished; it is then filled from the manager's
            // completed image.
            var feList = new List<BEFinancialStatements>();

            // Keeps only Paper5 axes and drops the two display types that never become rows. Every
            // later step, including the next-axis lookahead through index, works on this filtered
            // list.
            axisList = axisList.FindAll(axis =>
                                        axis.PaperType == PaperType.Paper5 && (axis.DisplayItemType != FsDisplayItemType.ItemNameForAccountType &&
                                        axis.DisplayItemType != FsDisplayItemType.NothotingForAllocationRow));
            List<BEZanCalc> zanSEList;
            // Summary-level balances are fetched once and shared by SetMoneySE and the paragraph
            // output checks. SetMoneySE must run before the loop, because ConvertAxis copies each
            // axis only after its Money1 and any remapped SeRowType have been written.
            zanSEList = GetZanCalcSE(beCondition, kmkList);

            // 勘定別仮残マスタ用金額を格納する
            this.SetMoneySE(beFsCondition.BookType, beCondition, axisList, collationType, zanMoneyList, zanSEList, retroactionList, kmkList);
            //常に出力される科目のリストの作成
            var alwaysOutputKmkList = kmkList.FindAll(kmk =>
                                                      kmk.IsGroupType(KmkAttributeGroupType.SalesCompanyTack) ||
                                                      kmk.IsGroupType(KmkAttributeGroupType.PurchaseCompanyTack));

            // Carried across iterations: each GetPosition call receives the previous row's
            // position, so the front slot can depend on the row before.
            var position = DataPosition.Unknown;
            // Buffers the kept rows and remembers the last row type put in it; the BlankRow and
            // UnderLine cases read that type to decide whether to output.
            var manager = new FsPositionManager();
            // Position of the current axis within the filtered list, used to peek at the next
            // axis's LayoutId.
            var index = 0;
            // Set when a RetroactionBalance row is output and cleared at the next surplus-total
            // row, so rows in between know a retroaction block is open.
            var retroactionExistsFlag = false;

            // result starts true, so date rows and IntegratedChangeInNetAssets rows are always
            // output; only the checks in the switch can drop a row.
            axisList.ForEach(axis =>
            {
                var result = true;
                //貸借対照表追加項目用に、貸借対照表とは対になる位置を取得する
                position = GetPosition(axis.Layer / 10000, position, true);

                // The date cases below replace this object entirely with their own conversion.
                var feData = this.ConvertAxis(axis);

                switch (axis.DisplayItemType)
                {
                    case FsDisplayItemType.DateYear:
                        // 年月日を変換
                        feData = this.ConvertAxisForDate(axis, beCondition, true);
                        break;
                    case FsDisplayItemType.DateMonth:
                        // 月・月日を変換
                        feData = this.ConvertAxisForDate(axis, beCondition, false);
                        break;
                    // Whether a single-account row appears depends on the whole filtered axis list
                    // and the zero-yen option, not on this axis alone.
                    case FsDisplayItemType.DisplayItemTypeKmk:
                        // 勘定科目表示を変換
                        result = this.IsOutputKmkSE(axis, axisList, beFsCondition.Is0Yen);
                        break;
                    // A blank row survives only right after a withdrawal, profit/closing,
                    // occurring or retroaction-balance row. When the manager holds no row yet,
                    // HasValue is false and the blank row is dropped.
                    case FsDisplayItemType.BlankRow:
                        // 空白行
                        var latestBlankRowType = manager.GetLatestSERowType();
                        if (latestBlankRowType.HasValue && (latestBlankRowType == SERowType.OwnerInvestorOrPreferredCapitalWithdrawal ||
                                 latestBlankRowType == SERowType.OwnerInvestorOrPreferredCapitalProfitOrClosing ||
                                 latestBlankRowType == SERowType.OwnerInvestorOrPreferredCapitalOccurring ||
                                 latestBlankRowType == SERowType.RetroactionBalance))
                        {
                            break;
                        }
                        result = false;
                        break;
                    // An underline survives only right after one of the two surplus-total row
                    // types; anywhere else, or at the very start, it is suppressed.
                    case FsDisplayItemType.UnderLine:
                        // 下線
                        var latestUnderLienType = manager.GetLatestSERowType();
                        if (latestUnderLienType.HasValue && (latestUnderLienType == SERowType.ChangedAppropriationOfSurplusTotal ||
                                latestUnderLienType == SERowType.RetroactionChangedAppropriationOfSurplusTotal))
                        {
                            break;
                        }
                        result = false;
                        break;
                    // Per-account paragraphs are kept or dropped by IsOutputParagraphItemSE, which
                    // also receives the always-output accounts (sales or purchase company groups)
                    // and both balance lists.
                    case FsDisplayItemType.ParagraphKmk:
                        // 科目単位の段落出力
                        result = this.IsOutputParagraphItemSE(axis,
                                                              kmkList,
                                                              alwaysOutputKmkList,
                                                              zanMoneyList,
                                                              zanSEList,
                                                              retroactionList,
                                                              beFsCondition.Is0Yen);
                        break;
                    // The display mode is forced to Normal before the output check, so the row
                    // shows its amount without the unit setting even though the check runs the
                    // same way as for ParagraphKmk.
                    case FsDisplayItemType.ParagraphKmkWithoutUnit:
                        // 科目単位（登記企業目的・単位なし）の段落出力
                        feData.MoneyDisplayMode = MoneyDisplayMode.Normal;
                        result = this.IsOutputParagraphItemSE(axis,
                                                              kmkList,
                                                              alwaysOutputKmkList,
                                                              zanMoneyList,
                                                              zanSEList,
                                                              retroactionList,
                                                              beFsCondition.Is0Yen);
                        break;
                    // Unlike the other paragraph checks, this call passes Is0Yen before
                    // retroactionList.
                    case FsDisplayItemType.ParagraphCalc:
                        // 計算結果による段落出力
                        result = this.IsOutputCalcItemSE(axis,
                                                         kmkList,
                                                         alwaysOutputKmkList,
                                                         zanMoneyList,
                                                         zanSEList,
                                                         beFsCondition.Is0Yen,
                                                         retroactionList);
                        break;
                    // The three block paragraph types share one output check, which is not given
                    // kmkList.
                    case FsDisplayItemType.ParagraphAccountType:
                    case FsDisplayItemType.ParagraphNetWorthType:
                    case FsDisplayItemType.ParagraphSubaccountType:
                        // 勘定科目・純資産科目単位の段落出力
                        result = this.IsOutputBlockItemSE(axis,
                                                          alwaysOutputKmkList,
                                                          zanMoneyList,
                                                          zanSEList,
                                                          retroactionList,
                                                          beFsCondition.Is0Yen);

                        break;
                    case FsDisplayItemType.IntegratedChangeInNetAssets:
                        // 当年度純損益金額
                        if (axisList.Exists(item => item.DisplayItemType == FsDisplayItemType.ParagraphAccountType
                            && item.CustomCalc == FsCustomCalc.ChangeInNetAssets))
                        {
                            // When the layout also has an account-type paragraph computing
                            // ChangeInNetAssets, this row is shown as that kind of paragraph and
                            // detached from any account by zeroing KmkId.
                            feData.DisplayItemType = FsDisplayItemType.ParagraphAccountType;
                            feData.KmkId = 0;
                        }
                        else
                        {
                            feData.DisplayItemType = FsDisplayItemType.ParagraphNetWorthType;
                        }
                        // This row type is kept through the overwrite below, which makes the next
                        // blank row eligible for output.
                        feData.SERowType = SERowType.OwnerInvestorOrPreferredCapitalWithdrawal;

                        // The sign chooses the caption: zero or positive uses ItemName, negative
                        // uses ItemName2 with the reversed name layout. A null Money compares as
                        // false and takes the negative branch.
                        if (feData.Money >= 0)
                        {
                            feData.Summary = axis.ItemName;
                            feData.ItemNameType = FsItemNameType.NormalInEvenLayout;
                        }
                        else
                        {
                            feData.Summary = axis.ItemName2;
                            feData.ItemNameType = FsItemNameType.ReverseInOddLayout;
                        }
                        break;
                    case FsDisplayItemType.ItemNameForAccountType:
                    case FsDisplayItemType.NothotingForAllocationRow:
                        result = false;
                        break;
                }

                // From here on, the row type comes from the axis, except for the current-year
                // profit row. SetMoneyForKmkSE may already have remapped it to the occurring type.
                if (axis.DisplayItemType != FsDisplayItemType.IntegratedChangeInNetAssets)
                {
                    feData.SERowType = axis.SeRowType;
                }

                if (result)
                {
                    // Set before SetDivisionString so the retroaction balance row itself, and
                    // every later row up to the next surplus total, see the open retroaction
                    // block.
                    if (feData.SERowType == SERowType.RetroactionBalance)
                    {
                        retroactionExistsFlag = true;
                    }

                    //丸め処理
                    feData.Money = MoneyTool.RoundOffUnit(feData.Money.Value, beCondition.MonetaryUnitType);

                    #region 期別名と項目名を結合

                    // The period label is combined using the manager's state and the retroaction
                    // flag, so this has to run before ItemName is cleared below and before the row
                    // is put into the manager.
                    this.SetDivisionString(beComp, feData, manager, retroactionExistsFlag);

                    // 項目高さを区分自体お取っているので、消す
                    if (feData.SERowType != SERowType.BalanceOfCaptial1 &&
                        (feData.SERowType != SERowType.OwnerInvestorOrPreferredCapitalPriorETB || retroactionExistsFlag) &&
                        (feData.SERowType != SERowType.RetroactionChangedAppropriationOfSurplusTotal || retroactionExistsFlag) &&
                        feData.SERowType != SERowType.RetroactionPriorPeriodBalance)
                    {
                        // ItemName is kept only for BalanceOfCaptial1, for
                        // RetroactionPriorPeriodBalance, and for PriorETB or
                        // RetroactionChangedAppropriationOfSurplusTotal while no retroaction block
                        // is open. For example, a PriorETB row after a RetroactionBalance row
                        // loses its name.
                        feData.ItemName = string.Empty;
                    }

                    // 摘要だけ項目が並ぶのを抑制するため残高以外の科目摘要は名称を消す
                    if (feData.SERowType == SERowType.OwnerInvestorOrPreferredCapitalOccurring)
                    {
                        // Occurring rows are amount-only lines, so their summary text is dropped.
                        feData.Summary = string.Empty;
                    }

                    if (feData.SERowType == SERowType.ChangedAppropriationOfSurplusTotal ||
                        feData.SERowType == SERowType.RetroactionChangedAppropriationOfSurplusTotal)
                    {
                        // The reset happens after this row's own name handling, so the surplus
                        // total that closes a retroaction block is still treated as inside it.
                        retroactionExistsFlag = false;
                    }

                    #endregion

                    //テンポラリに格納する
                    manager.PutEntity(position, feData, false);
                }

                // The rear slot comes from the low four digits of Layer, and the front slot at the
                // top of the loop from the digits above them. For example, Layer 20003 gives front
                // code 2 and rear code 3. Unknown is passed as the previous position, so this slot
                // depends on the axis alone.
                var rearPosition = GetPosition(
                                               axis.Layer % 10000,
                                               DataPosition.Unknown,
                                               true);

                //最終行はテンポラリを指定したイメージに退避させる
                if (axis == axisList.LastOrDefault())
                {
                    // The last axis always flushes the buffer. Otherwise a flush happens only when
                    // the rear slot is known and the next axis starts a different LayoutId. The
                    // last-axis check comes first, so index + 1 never goes past the end.
                    manager.SetEntity(rearPosition);
                }
                else if (rearPosition != DataPosition.Unknown
                         && axis.LayoutId != axisList[index + 1].LayoutId)
                {
                    //違う場合にテンポラリの内容をイメージに格納する

                    manager.SetEntity(rearPosition);
                }

                // Counted for every axis, kept or not, so it stays aligned with the list the
                // lookahead reads.
                index++;
            });

            //完成したイメージを決算書に格納
            feList.AddRange(manager.Image);

            // For a provisional closing plan, only the final underline is kept. For example, with
            // three underline rows the first two become blank rows and the third stays.
            if (beFsCondition.BookType == BookType.TempClosePlan)
            {
                // 仮決算データ
                // 最後の下線以外の下線を空白行に変える
                var lastLine = feList.LastOrDefault(item => item.DisplayItemType == FsDisplayItemType.UnderLine);
                feList.ForEach(item =>
                {
                    if (item.DisplayItemType == FsDisplayItemType.UnderLine && lastLine != item)
                    {
                        item.DisplayItemType = FsDisplayItemType.BlankRow;
                    }
                });
            }

            return feList;
        }

        /// <summary>
        /// 項目の値を取得する。
        /// </summary>
        /// <param name="bookType">帳簿種別</param>
        /// <param name="beCondition">条件オブジェクト</param>
        /// <param name="axisList">貸借対照表データ</param>
        /// <param name="collationType">データベースの照合順</param>
        /// <param name="zanMoneyList">仮残額一覧</param>
        /// <param name="zanMoneySEList">摘要付き仮残額一覧</param>
        /// <param name="retroactionList">遡及変更マスタのデータ</param>
        /// <param name="kmkList">科目マスタのデータ</param>
        private void SetMoneySE(BookType bookType,
                                BEAccCondition beCondition,
                                 List<BEFinancialStatementsAxis> axisList,
                                 DatabaseCollationType collationType,
                                 List<BEZanCalc> zanMoneyList,
                                 List<BEZanCalc> zanMoneySEList,
                                 List<BEFinancialStatementsRetroaction> retroactionList,
                                 List<BEKmk> kmkList)
        {
            // 摘要付き仮残額をマージする
            this.MergeZanWithAxis(axisList, zanMoneySEList, collationType, beCondition);

            // Retroaction amounts are merged only when a retroaction list was given; the zan merge
            // above always runs first.
            if (retroactionList != null)
            {
                // 遡及変更額をマージする
                this.MergeRetroactionWithAxis(axisList);
            }

            // 当年度純損益金額の位置を変更する。
            this.ChangeCurrentProfitAxisPos(axisList);

            // ToDictionary throws if two accounts share an Id, so account Ids in kmkList must be
            // unique.
            Dictionary<int, BEKmk> kmkDic = kmkList.ToDictionary(target => target.Id);

            //対象の決算書項目について、それぞれの項目に関する金額を計算して格納する
            axisList.ForEach(axis =>
            {
                // Each axis receives its amount according to its display type; types without a
                // case are left as merged.
                switch (axis.DisplayItemType)
                {
                    // Single-account rows are priced by their SeRowType, and a withdrawal-type row
                    // may be remapped to the occurring type here.
                    case FsDisplayItemType.DisplayItemTypeKmk:
                        // 勘定科目表示
                        this.SetMoneyForKmkSE(axis, collationType, zanMoneyList, zanMoneySEList, retroactionList, beCondition);
                        break;
                    // Account-type and subaccount-type paragraphs always use the block
                    // calculation; net-worth paragraphs use it only for ChangeInNetAssets.
                    case FsDisplayItemType.ParagraphAccountType:
                    case FsDisplayItemType.ParagraphSubaccountType:
                        // 勘定科目単位の段落
                        this.SetMoneyForBlockSE(bookType,
                                                beCondition,
                                                axis,
                                                axisList,
                                                collationType,
                                                zanMoneyList,
                                                zanMoneySEList,
                                                retroactionList,
                                                kmkDic);
                        break;
                    case FsDisplayItemType.ParagraphCalc:
                        // 計算の段落
                        this.SetMoneyForCalcSE(bookType,
                                               axis,
                                               zanMoneyList,
                                               retroactionList,
                                               kmkDic);
                        break;
                    case FsDisplayItemType.ParagraphNetWorthType:

                        // A net-worth paragraph goes to the block calculation only when it
                        // computes the change in net assets; any other CustomCalc is priced as a
                        // calculation paragraph.
                        if (axis.CustomCalc == FsCustomCalc.ChangeInNetAssets)
                        {
                            //純資産科目単位の段落　剰余金処分計算
                            this.SetMoneyForBlockSE(bookType,
                                                    beCondition,
                                                    axis,
                                                    axisList,
                                                    collationType,
                                                    zanMoneyList,
                                                    zanMoneySEList,
                                                    retroactionList,
                                                    kmkDic);
                        }
                        else
                        {
                            // 計算の段落
                            this.SetMoneyForCalcSE(bookType,
                                                   axis,
                                                   zanMoneyList,
                                                   retroactionList,
                                                   kmkDic);
                        }
                        break;
                    // The current-year profit row gets its amount from the profit lookup alone,
                    // added through AddMoneyForAxis with a zero second amount.
                    case FsDisplayItemType.IntegratedChangeInNetAssets:
                        //当年度純損益金額

                        //当年度純損益発生を取得
                        var item = this.GetMoneyForCurrentProfit(axis, zanMoneyList);

                        //純資産科目単位の段落　剰余金処分計算
                        this.AddMoneyForAxis(bookType, axis, item, 0m);
                        break;
                    // Per-account paragraph rows get no amount here; they keep whatever the merges
                    // above wrote.
                    case FsDisplayItemType.ParagraphKmk:
                    case FsDisplayItemType.ParagraphKmkWithoutUnit:
                        break;
                }
            });
        }

        /// <summary>
        /// 科目表示の処理を行う
        /// </summary>
        /// <param name="axis">対象の決算書項目</param>
        /// <param name="collationType">データベースの照合順</param>
        /// <param name="zanMoneyList">仮残額一覧</param>
        /// <param name="zanMoneySEList">摘要付き仮残額一覧</param>
        /// <param name="retroactionList">遡及変更データ</param>
        /// <param name="beCondition">条件オブジェクト</param>
        private void SetMoneyForKmkSE(BEFinancialStatementsAxis axis,
                                      DatabaseCollationType collationType,
                                      List<BEZanCalc> zanMoneyList,
                                      List<BEZanCalc> zanMoneySEList,
                                      List<BEFinancialStatementsRetroaction> retroactionList,
                                      BEAccCondition beCondition)
        {
            // At most one of these is used, depending on the row type; each lookup takes the first
            // match.
            BEZanCalc target = null;
            BEZanCalc targetSE = null;
            BEFinancialStatementsRetroaction retroaction = null;

            // Row types not listed fall to default and keep the amount the merges already set.
            switch (axis.SeRowType)
            {
                // The opening balance comes from the first plain balance entry for the axis's
                // account.
                case SERowType.OwnerInvestorOrPreferredCapitalPriorETB:
                    //期首資本
                    target = zanMoneyList.Find(zanMoney => zanMoney.KmkId == axis.Kmk.Id);
                    if (target != null)
                    {
                        axis.Money1 = this.GetZanForKmk(target, target.Kmk, true, false);
                    }
                    break;
                // The three withdrawal-type rows match on both account and summary text, compared
                // under the database's collation so that matching follows the database's ordering
                // rules.
                case SERowType.OwnerInvestorOrPreferredCapitalWithdrawal:
                case SERowType.OwnerInvestorOrPreferredCapitalProfitOrClosing:
                case SERowType.OwnerInvestorOrPreferredCapitalOccurring:

                    //値付き仮残
                    targetSE = zanMoneySEList.Find(zanMoney => zanMoney.KmkId == axis.Kmk.Id
                        && StringTool.Equals(zanMoney.Summary, axis.Summary, collationType));
                    // With no matching summary entry, the row keeps its prior amount and row type.
                    if (targetSE != null)
                    {
                        //事業主貸、事業主借金のマッピング
                        if ((beCondition.OtherCondition.IsEvaluation && targetSE.Kmk.IsGroupType(KmkAttributeGroupType.EvaluationDifferenceTypeAmount)) ||
                            (beCondition.OtherCondition.IsWarrant && targetSE.Kmk.IsGroupType(KmkAttributeGroupType.PropertyGuaranteeFlag)))
                        {
                            // An evaluation-difference account (when evaluation is on) or a
                            // property-guarantee account (when warrants are on) is moved to the
                            // occurring type. CalculateOutputSE then clears that row's summary.
                            axis.SeRowType = SERowType.OwnerInvestorOrPreferredCapitalOccurring;
                        }

                        // The SE entry is read with different flag values from the opening-balance
                        // case above.
                        axis.Money1 = this.GetZanForKmk(targetSE, targetSE.Kmk, false, true);
                    }
                    break;
                // Both surplus-total types read the plain balance with both flags false.
                case SERowType.ChangedAppropriationOfSurplusTotal:
                case SERowType.RetroactionChangedAppropriationOfSurplusTotal:
                    target = zanMoneyList.Find(zanMoney => zanMoney.KmkId == axis.Kmk.Id);
                    if (target != null)
                    {
                        axis.Money1 = this.GetZanForKmk(target, target.Kmk, false, false);
                    }
                    break;
                // The prior-period balance after retroaction is built on the current Money1: first
                // the opening balance is added, then this account's retroaction amount is
                // subtracted.
                case SERowType.RetroactionPriorPeriodBalance:
                    target = zanMoneyList.Find(zanMoney => zanMoney.KmkId == axis.Kmk.Id);
                    if (target != null)
                    {
                        // Money1 already holds the merged amount, so the balance is added to it
                        // rather than replacing it.
                        var preMoney = axis.Money1;
                        axis.Money1 = preMoney + this.GetZanForKmk(target, target.Kmk, true, false);
                    }

                    // retroactionList is dereferenced here without a null check, so a retroaction
                    // row type needs a list.
                    retroaction = retroactionList.Find(target_ => target_.KmkId == axis.Kmk.Id);
                    if (retroaction != null)
                    {
                        var preMoney = axis.Money1;
                        axis.Money1 = preMoney - this.GetRetroactionForKmk(retroaction, axis.Kmk);
                    }
                    break;
                // The retroaction change row adds the account's retroaction amount on top of the
                // merged Money1.
                case SERowType.RetroactionBalance:
                    retroaction = retroactionList.Find(target_ => target_.KmkId == axis.Kmk.Id);
                    if (retroaction != null)
                    {
                        var preMoney = axis.Money1;
                        axis.Money1 = preMoney + this.GetRetroactionForKmk(retroaction, axis.Kmk);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// オブジェクトの一覧により段落の処理を行う
        /// </summary>
        /// <param name="bookType">帳簿種別</param>
        /// <param name="beCondition">条件オブジェクト</param>
        /// <param name="axis">対象の決算書項目</param>
        /// <param name="axisList">貸借対照表データ</param>
        /// <param name="collationType">データベースの照合順</param>
        /// <param name="zanMoneyList">仮残額一覧</param>
        /// <param name="zanMoneySEList">摘要付き仮残額一覧</param>
        /// <param name="retroactionList">遡及変更データ</param>
        /// <param name="kmkDic">科目辞書</param>
        private void SetMoneyForBlockSE(BookType bookType,
                                        BEAccCondition beCondition,
                                        BEFinancialStatementsAxis axis,
                                        List<BEFinancialStatementsAxis> axisList,
                                        DatabaseCollationType collationType,
                                        List<BEZanCalc> zanMoneyList,
                                        List<BEZanCalc> zanMoneySEList,
                                        List<BEFinancialStatementsRetroaction> retroactionList,
                                        Dictionary<int, BEKmk> kmkDic)
        {
            // surplusTotalAxis is used only by the opening-balance and withdrawal branches below.
            BEFinancialStatementsAxis surplusTotalAxis = null;
            // Account-type paragraphs and ChangeInNetAssets paragraphs look for their
            // surplus-total row in the same LayoutId, taking the first match in list order.
            if (axis.DisplayItemType == FsDisplayItemType.ParagraphAccountType)
            {
                // 他資本剰余金、その他利益剰余金の段落の場合
                surplusTotalAxis = axisList.Find(item => item.LayoutId == axis.LayoutId &&
                                                         (item.SeRowType == SERowType.ChangedAppropriationOfSurplusTotal ||
                                                          item.SeRowType == SERowType.RetroactionChangedAppropriationOfSurplusTotal));
            }
            else if (axis.CustomCalc == FsCustomCalc.ChangeInNetAssets)
            {
                //　剰余金の処分による増減額(純資産科目単位の段落　剰余金処分計算)
                surplusTotalAxis = axisList.Find(item => item.LayoutId == axis.LayoutId &&
                                                         (item.SeRowType == SERowType.ChangedAppropriationOfSurplusTotal ||
                                                          item.SeRowType == SERowType.RetroactionChangedAppropriationOfSurplusTotal));
            }
            else
            {
                // Other paragraphs pair with a surplus-total row sharing their EditId instead of
                // their layout.
                surplusTotalAxis = axisList.Find(item => item.EditId == axis.EditId &&
                                                         (item.SeRowType == SERowType.ChangedAppropriationOfSurplusTotal ||
                                                          item.SeRowType == SERowType.RetroactionChangedAppropriationOfSurplusTotal));
            }

            // Opening-balance paragraphs are finished by the helper, and the method returns.
            if (axis.SeRowType == SERowType.OwnerInvestorOrPreferredCapitalPriorETB)
            {
                //出資金、優先出資者資本金（前期繰越）の時の抽出処理
                this.SetMoneyForBlockSEZenZan(bookType, axis, zanMoneyList, surplusTotalAxis);
                return;
            }

            // Withdrawal and profit/closing paragraphs are summed from the summary-level balances,
            // matched under the database collation.
            if (axis.SeRowType == SERowType.OwnerInvestorOrPreferredCapitalWithdrawal ||
                axis.SeRowType == SERowType.OwnerInvestorOrPreferredCapitalProfitOrClosing)
            {
                //出資金、優先出資者資本金（摘要付き合計）の時の抽出処理
                this.SetMoneyForBlockSEOccur(bookType, beCondition, axis, zanMoneySEList, surplusTotalAxis, collationType);
                return;
            }

            // A surplus-total paragraph gets an amount here only for ChangeInNetAssets: the
            // current-year profit from the first IntegratedChangeInNetAssets axis is added to it.
            // Other surplus totals get nothing added.
            if (axis.SeRowType == SERowType.ChangedAppropriationOfSurplusTotal ||
                axis.SeRowType == SERowType.RetroactionChangedAppropriationOfSurplusTotal)
            {
                // 剰余金処分の場合は、当年度純損益金額を加算する
                if (axis.CustomCalc == FsCustomCalc.ChangeInNetAssets)
                {
                    // 当年度純損益金額を取得する。
                    var currentProfitAxis = axisList.Find(item => item.DisplayItemType == FsDisplayItemType.IntegratedChangeInNetAssets);

                    //当年度純損益発生を取得
                    var currentProfit = this.GetMoneyForCurrentProfit(currentProfitAxis, zanMoneyList);

                    //純資産科目単位の段落　剰余金処分計算
                    this.AddMoneyForAxis(bookType, axis, currentProfit, 0m);
                }
            }
            else
            {
                // Only these two retroaction row types reach a helper; any other row type leaves
                // the paragraph's amount unchanged.
                if (axis.SeRowType == SERowType.RetroactionPriorPeriodBalance)
                {
                    // 遡及適用後前期末残高
                    SetMoneyForBlockSEPrevRetroactionZenZan(bookType, axis, zanMoneyList, retroactionList, kmkDic);
                }
                else
                {
                    // The retroaction change row is the sum of the matching retroaction amounts.
                    if (axis.SeRowType == SERowType.RetroactionBalance)
                    {
                        // 遡及変更額
                        this.SetMoneyForBlockSERetroaction(axis, retroactionList, kmkDic);
                    }
                }
            }
        }

        /// <summary>
        /// 遡及適用後前期末残高の抽出処理(純資産科目単位の段落 または 科目単位の段落)
        /// </summary>
        /// <param name="bookType">帳簿種別</param>
        /// <param name="axis">対象の決算書項目</param>
        /// <param name="zanMoneyList">仮残額合計一覧</param>
        /// <param name="retroactionList">遡及変更データ</param>
        /// <param name="kmkDic">科目辞書</param>
        private void SetMoneyForBlockSEPrevRetroactionZenZan(BookType bookType,
                                                             BEFinancialStatementsAxis axis,
                                                             List<BEZanCalc> zanMoneyList,
                                                             List<BEFinancialStatementsRetroaction> retroactionList,
                                                             Dictionary<int, BEKmk> kmkDic)
        {
            // Built only for subaccount paragraphs, to limit both loops to that paragraph's child
            // accounts; other paragraphs leave it null and never read it.
            Dictionary<int, BEKmk> childKmkDic = null;

            // ToDictionary throws on duplicate child Ids.
            if (axis.DisplayItemType == FsDisplayItemType.ParagraphSubaccountType)
            {
                childKmkDic = axis.ChildKmkList.ToDictionary(target => target.Id);
            }

            // First pass: each matching balance entry is added through AddMoneyForAxis, so the
            // book type applies to these additions.
            zanMoneyList.ForEach(zanMoney =>
            {
                // For subaccount paragraphs, balances of accounts outside the child list are
                // skipped. Other paragraph types consider every balance entry.
                if (axis.DisplayItemType == FsDisplayItemType.ParagraphSubaccountType
                    && !childKmkDic.ContainsKey(zanMoney.Kmk.Id))
                {
                    return;
                }

                // GetZanForCalculation is given the axis with no extra account and fixed flags;
                // entries whose result is zero are not added.
                decimal result = this.GetZanForCalculation(axis, zanMoney, null, false, true, false);

                if (result != 0)
                {
                    this.AddMoneyForAxis(bookType, axis, result, 0m);
                }
            });

            // 遡及変更額を差し引く
            retroactionList.ForEach(retroaction =>
            {
                // For subaccount paragraphs the account comes from the child list; otherwise, or
                // if that lookup left it null, it comes from the full account dictionary.
                BEKmk kmk = null;

                // A retroaction entry for an account outside the subaccount's children is skipped.
                if (axis.DisplayItemType == FsDisplayItemType.ParagraphSubaccountType
                    && !childKmkDic.TryGetValue(retroaction.KmkId, out kmk))
                {
                    return;
                }

                // A retroaction entry whose account Id is missing from kmkList is skipped instead
                // of failing.
                if (kmk == null && !kmkDic.TryGetValue(retroaction.KmkId, out kmk))
                {
                    return;
                }

                var result = this.GetRetroForCalculation(axis, retroaction, kmk);
                // Retroaction amounts are subtracted straight from Money1, without
                // AddMoneyForAxis, so the book type is not applied. For example, a balance sum of
                // 500 with one retroaction of 80 leaves 420.
                axis.Money1 = axis.Money1 - result;
            });
        }

        /// <summary>
        /// 遡及変更額の抽出処理(純資産科目単位の段落 または 科目単位の段落)
        /// </summary>
        /// <param name="axis">対象の決算書項目</param>
        /// <param name="retroactionList">遡及変更データ</param>
        /// <param name="kmkDic">科目辞書</param>
        private void SetMoneyForBlockSERetroaction(BEFinancialStatementsAxis axis,
                                                   List<BEFinancialStatementsRetroaction> retroactionList,
                                                   Dictionary<int, BEKmk> kmkDic)
        {
            // Same child-account restriction as the prior-period helper, built only for subaccount
            // paragraphs.
            Dictionary<int, BEKmk> childKmkDic = null;

            if (axis.DisplayItemType == FsDisplayItemType.ParagraphSubaccountType)
            {
                childKmkDic = axis.ChildKmkList.ToDictionary(target => target.Id);
            }

            // 遡及変更額を加算する
            retroactionList.ForEach(retroaction =>
            {
                // The account is resolved from the child list for subaccount paragraphs, and
                // otherwise from the full dictionary.
                BEKmk kmk = null;

                // Retroaction entries for accounts outside a subaccount paragraph's children are
                // ignored.
                if (axis.DisplayItemType == FsDisplayItemType.ParagraphSubaccountType
                    && !childKmkDic.TryGetValue(retroaction.KmkId, out kmk))
                {
                    return;
                }

                // Entries whose account Id is not in the dictionary are skipped.
                if (kmk == null && !kmkDic.TryGetValue(retroaction.KmkId, out kmk))
                {
                    return;
                }

                var result = this.GetRetroForCalculation(axis, retroaction, kmk);
                // Each matching retroaction amount is added straight to Money1, starting from the
                // merged value. For example, 100 plus retroactions of 30 and −10 gives 120.
                axis.Money1 = axis.Money1 + result;
            });
        }
        #endregion
    }
}
