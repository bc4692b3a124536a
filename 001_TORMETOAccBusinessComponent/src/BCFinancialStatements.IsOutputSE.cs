/*
 * Fills in amounts for the SE rows of a financial statement and decides which of those rows are
 * printed. The Set methods add each amount returned by GetZanForCalculation to a row, and the
 * block variants also add it to zanAxis, while retroaction entries adjust Money1 of CurrentProfit
 * and BringForward rows. The IsOutput methods check one of three sources: the row's own Money1,
 * the Money1 of sibling rows in axisList with the same Kmk, or the raw balance lists. For the
 * raw-list checks, they reduce what they find to flags that IsOutputSE or IsOutput resolve by
 * SeRowType. Several checks rewrite axis.SeRowType to CrOccur or PatternZanShowZero as a side
 * effect, so the order in which amounts are set and output is decided affects later results.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;

using TORMETO.BaseFramework;
using TORMETO.BusinessComponent;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>财务报表的演算BC</summary>
    public partial class BCFinancialStatements : ContextBoundObject, IBCFinancialStatementsInternal, IBCFinancialStatements
    {
        #region Private method

        /// <summary>SE部分的金额设定</summary>
        private void SetMoneyForBlockSEZenZan(BookType bookType, BEFinancialStatementsAxis axis, List<BEZanCalc> zanMoneyList, BEFinancialStatementsAxis zanAxis)
        {
            // For each balance entry, a block row (StClosingBlock) only takes entries whose Kmk is
            // in its ChildKmkList, while any other row takes every entry. The amount is fetched
            // with isOnlyZenzan set, and a zero result adds nothing.
            zanMoneyList.ForEach(zanMoney => {

                if (axis.DisplayItemType == FsDisplayItemType.StClosingBlock)
                {
                    //块项目的场合，其从属科目在所含的场合
                    if (!axis.ChildKmkList.Exists(childKmk => { return childKmk.Id == zanMoney.Kmk.Id; }))
                    {
                        // Returning from the lambda skips only this entry; ForEach carries on with
                        // the next one.
                        return;
                    }
                }

                // 上期末残额取得
                decimal zenzan = GetZanForCalculation(axis, zanMoney,
                    isOnlyZenzan: true, isOnlyOccur: false);

                // A non-zero amount is added twice, once to the row and once to zanAxis, so
                // zanAxis collects the total over every row fed through here.
                if (zenzan != decimal.Zero)
                {
                    // 摘要残额の移送
                    AddMoneyForAxis(bookType, axis, zenzan);

                    // 残高の移送
                    AddMoneyForAxis(bookType, zanAxis, zenzan);
                }
            });
        }

        /// <summary>SE部分的金额设定</summary>
        private void SetMoneyForBlockSEOccur(BookType bookType, BEAccCondition beCondition, BEFinancialStatementsAxis axis,
            List<BEZanCalc> zanMoneySEList, BEFinancialStatementsAxis zanAxis, DatabaseCollationType collationType)
        {
            // Uses the same child-Kmk filter as the Zenzan variant, but an entry must also have a
            // Summary equal to the row's Summary under the given collationType before its amount
            // counts.
            zanMoneySEList.ForEach(zanMoney => {

                if (axis.DisplayItemType == FsDisplayItemType.StClosingBlock)
                {
                    //块项目的场合，其从属科目在所含的场合
                    if (!axis.ChildKmkList.Exists(childKmk => { return childKmk.Id == zanMoney.Kmk.Id; }))
                    {
                        return;
                    }
                }

                // 摘要が同じ場合
                if (StringTool.Equals(axis.Summary, zanMoney.Summary, collationType))
                {
                    // Only the amount fetched with isOnlyOccur set is used here, and it is added
                    // to both the row and zanAxis when non-zero.
                    decimal zenzan = GetZanForCalculation(axis, zanMoney,
                    isOnlyZenzan: false, isOnlyOccur: true);

                    if (zenzan != decimal.Zero)
                    {
                        // When IsEvaluation is set and the entry's Kmk is in the SEEvaluation
                        // group, or IsWarrant is set and it is in the SEWarrant group, the row
                        // becomes CrOccur before the amount is added. Later output checks switch
                        // on SeRowType, so this changes which rule decides whether the row prints.
                        if ((beCondition.OtherCondition.IsEvaluation && zanMoney.Kmk.IsGroupType(KmkAttributeGroupType.SEEvaluation))
                            || (beCondition.OtherCondition.IsWarrant && zanMoney.Kmk.IsGroupType(KmkAttributeGroupType.SEWarrant)))
                        {
                            // 評価勘定残の移送
                            axis.SeRowType = SERowType.CrOccur;
                        }

                        // 摘要残額の移送
                        AddMoneyForAxis(bookType, axis, zenzan);

                        // 残高の移送
                        AddMoneyForAxis(bookType, zanAxis, zenzan);
                    }
                }
            });
        }

        /// <summary>計算式を使わない摘当残額の設定</summary>
        private void SetMoneyForCalcSE(BookType bookType, BEFinancialStatementsAxis axis, List<BEZanCalc> zanMoneyList, List<BEFinancialStatementsRetroaction> retroactionList, Dictionary<int, BEKmk> kmkDic)
        {
            // The flags are chosen from the row type. PatternOccur, PatternZanShowZero and any
            // other type leave all three false, so GetZanForCalculation gets both flags false and
            // no retroaction pass runs.
            bool isOnlyZenzan = false;
            bool isOnlyOccur = false;
            bool isOnlyRetroaction = false;

            switch (axis.SeRowType)
            {
                case SERowType.Zenzan:     //残高
                    isOnlyZenzan = true;
                    break;
                case SERowType.Occur:      //発生高
                case SERowType.DrOccur:    //借方発生高
                case SERowType.CrOccur:    //貸方発生高
                    isOnlyOccur = true;
                    break;
                // CurrentProfit takes the isOnlyZenzan amounts first and then subtracts the
                // retroaction amounts below.
                case SERowType.CurrentProfit:      // 当期純利益(損失)
                    isOnlyZenzan = true;
                    isOnlyRetroaction = true;
                    break;
                // BringForward takes no balance amounts; its Money1 changes only through the
                // retroaction pass.
                case SERowType.BringForward:       // 繰越
                    isOnlyRetroaction = true;
                    break;
            }

            // BringForward rows skip this loop, so they keep whatever Money1 they already held,
            // plus the retroaction sum.
            if (axis.SeRowType != SERowType.BringForward)
            {
                //摘要抜き残高
                zanMoneyList.ForEach(zanMoney => {

                    //前期繰越残高を取得
                    decimal zenzan = GetZanForCalculation(axis, zanMoney, isOnlyZenzan: isOnlyZenzan, isOnlyOccur: isOnlyOccur);

                    // Unlike the block methods, the amount goes only to the row itself; no zanAxis
                    // is updated here.
                    if (zenzan != decimal.Zero)
                    {
                        // 摘要残額の移送
                        AddMoneyForAxis(bookType, axis, zenzan);
                    }
                });
            }

            // 繰入残有りの場合
            if (isOnlyRetroaction)
            {
                //遡及科目
                retroactionList.ForEach(retroaction => {

                    BEKmk kmk;
                    // Retroaction entries whose KmkId is missing from kmkDic are skipped instead
                    // of being calculated without a Kmk.
                    if (!kmkDic.TryGetValue(retroaction.KmkId, out kmk))
                    {
                        return;
                    }

                    //同じ貸借の場合は＋それ以外はーで繰入額を設定
                    decimal retroactionMoney = GetRetroForCalculation(axis, retroaction, kmk);

                    // Worked example: if Money1 is 500 when this pass starts and the retroaction
                    // amount is 120, a CurrentProfit row ends at 380 and a BringForward row ends
                    // at 620.
                    switch (axis.SeRowType)
                    {
                        case SERowType.CurrentProfit:      //当期純利益(損失)
                            //末値から計算用の繰入残高を差し引く
                            axis.Money1 = axis.Money1 - retroactionMoney;
                            break;
                        case SERowType.BringForward:       //繰越
                            //末値に計算用の繰入残高を足す
                            axis.Money1 = axis.Money1 + retroactionMoney;
                            break;
                    }
                });
            }

        }

        /// <summary>当期純利益(損失)の値を返す</summary>
        private decimal GetMoneyForCurrentProfit(BEFinancialStatementsAxis axis, List<BEZanCalc> zanMoneyList)
        {
            // Sums the amounts fetched with isOnlyOccur set over all entries, zeros included; an
            // empty list yields zero.
            decimal calcMoney = decimal.Zero;

            zanMoneyList.ForEach(zanMoney => {

                //発生高を取得
                decimal zan = GetZanForCalculation(axis, zanMoney,
                    isOnlyZenzan: false, isOnlyOccur: true);

                calcMoney += zan;
            });

            return calcMoney;
        }

        /// <summary>出力確認：SE</summary>
        private bool IsOutputKmkSE(BEFinancialStatementsAxis axis, List<BEFinancialStatementsAxis> axisList, bool is0Yen)
        {

            // A row without a Kmk, as judged by AxisTool.KmkIsNullOrEmpty, is never printed. This
            // guard also keeps the Kmk.Id comparisons below from running on such a row.
            if (AxisTool.KmkIsNullOrEmpty(axis.Kmk))
            {
                return false;
            }

            bool isOutput = false;

            // Row types not listed in this switch leave isOutput false.
            switch (axis.SeRowType)
            {
                case SERowType.Zenzan:     //残高
                    isOutput = IsOutputKmkSEZenZan(axis, axisList, is0Yen);
                    break;
                case SERowType.Occur:      //発生高
                case SERowType.DrOccur:    //借方発生高
                case SERowType.CrOccur:    //貸方発生高
                    // Occurrence-type rows decide on their own Money1 alone, unless is0Yen forces
                    // them out.
                    isOutput = (is0Yen || axis.Money1 != decimal.Zero) ? true : false;
                    break;
                case SERowType.PatternOccur:       //增减
                case SERowType.PatternZanShowZero: //増減^剰余金^期首残高
                    isOutput = IsOutputKmkSEZan(axis, axisList, is0Yen);
                    break;
                // CurrentProfit reads another row's Money1. It prints only when some StClosingItem
                // BringForward row with the same Kmk Id is non-zero, or when is0Yen is set, so
                // BringForward amounts must already be set before this check.
                case SERowType.CurrentProfit:      //当期純利益(損失)
                    //対象の繰越項目に同じ科目が登録されているか確認
                    isOutput = axisList.Exists(item =>
                    {
                        if (item.DisplayItemType == FsDisplayItemType.StClosingItem
                            && item.Kmk.Id == axis.Kmk.Id
                            && item.SeRowType == SERowType.BringForward)
                        {
                            if (is0Yen || item.Money1 != decimal.Zero)
                            {
                                return true;
                            }
                        }
                        return false;
                    });
                    break;
                case SERowType.BringForward:       //繰越
                    // BringForward prints when is0Yen is set or its amount is non-zero.
                    isOutput = (is0Yen || axis.Money1 != decimal.Zero) ? true : false;
                    break;
            }
            return isOutput;
        }

        /// <summary>出力確認：SE：残高</summary>
        private bool IsOutputKmkSEZenZan(BEFinancialStatementsAxis axis, List<BEFinancialStatementsAxis> axisList, bool is0Yen)
        {
            // Balance rows print only when a sibling StClosingItem row for the same Kmk Id has an
            // Occur, DrOccur or CrOccur type and a non-zero Money1, or when is0Yen is set. The
            // row's own amount is not consulted.
            bool isOutput = axisList.Exists(item =>
            {
                if (item.DisplayItemType == FsDisplayItemType.StClosingItem && item.Kmk.Id == axis.Kmk.Id)
                {
                    if (item.SeRowType == SERowType.Occur || item.SeRowType == SERowType.DrOccur || item.SeRowType == SERowType.CrOccur)
                    {
                        if (is0Yen || item.Money1 != decimal.Zero)
                        {
                            return true;
                        }
                    }
                }
                return false;
            });

            // 利益剰余金グループは0以外の発生高が無くても出力する
            if (!isOutput && axis.Kmk.IsGroupType(KmkAttributeGroupType.SELib))
            {
                // Kmks in the SELib group are printed even when no occurrence sibling qualifies.
                isOutput = true;
            }
            return isOutput;
        }

        /// <summary>出力確認：SE：残</summary>
        private bool IsOutputKmkSEZan(BEFinancialStatementsAxis axis, List<BEFinancialStatementsAxis> axisList, bool is0Yen)
        {
            // 対象の残項目に科目の残高が登録されているか確認
            bool isZenzanOut = axisList.Exists(item =>
            {
                // This first scan looks for a sibling StClosingItem row for the same Kmk that is
                // Zenzan or BringForward and is non-zero, or for any such row when is0Yen is set.
                if (item.DisplayItemType == FsDisplayItemType.StClosingItem && item.Kmk.Id == axis.Kmk.Id)
                {
                    if (item.SeRowType == SERowType.Zenzan || item.SeRowType == SERowType.BringForward)
                    {
                        if (is0Yen || item.Money1 != decimal.Zero)
                        {
                            return true;
                        }
                    }
                }
                return false;
            });

            //出力するかどうかの判定
            // 対象の発生項目に科目の発生高が登録されているか確認
            bool isOccurOut = axisList.Exists(item =>
            {
                // This second scan applies the same test to sibling rows of an occurrence type.
                if (item.DisplayItemType == FsDisplayItemType.StClosingItem && item.Kmk.Id == axis.Kmk.Id)
                {
                    if (item.SeRowType == SERowType.Occur || item.SeRowType == SERowType.DrOccur || item.SeRowType == SERowType.CrOccur)
                    {
                        if (is0Yen || item.Money1 != decimal.Zero)
                        {
                            return true;
                        }
                    }
                }
                return false;
            });

            bool isOutput;

            // 資本金グループ、利益剰余金グループは残が無くても出力する
            if (axis.Kmk.IsGroupType(KmkAttributeGroupType.SECapitalOwn) || axis.Kmk.IsGroupType(KmkAttributeGroupType.SELib))
            {
                // SECapitalOwn and SELib Kmks print whatever either scan found.
                isOutput = true;
            }
            else
            {
                // Otherwise one qualifying sibling of either kind is enough. For example, a zero
                // Zenzan sibling beside a CrOccur sibling of 50 still prints the row.
                isOutput = isZenzanOut || isOccurOut;
            }

            //残項目の残や発生高に科目が登録されていないときは、発生項目で再表示を行う
            if (!isOccurOut && !axis.Kmk.IsGroupType(KmkAttributeGroupType.SELib))
            {
                // Side effect: with no occurrence sibling, any non-SELib row, SECapitalOwn
                // included, becomes PatternZanShowZero. The change is one-way, because a row
                // already of that type is never set back to PatternOccur.
                axis.SeRowType = SERowType.PatternZanShowZero;
            }

            return isOutput;
        }

        /// <summary>出力確認：SE：計算式</summary>
        private bool IsOutputCalcItemSE(BEFinancialStatementsAxis axis, List<BEKmk> kmkList, List<BEKmk> alwaysOutputKmkList, List<BEZanCalc> zanMoneyList, List<BEZanCalc> zanMoneySEList, bool is0Yen, List<BEFinancialStatementsRetroaction> retroactionList)
        {
            // Builds its flags from the raw balance lists rather than from other rows, then passes
            // them to IsOutputSE, which picks the ones that matter for the row type.
            bool isOutput = false;
            // 対象科目に出力法で指定したグループ科目が１つでも含まれている場合、true
            bool isAlwaysOutput = axis.GroupTypeList.Exists(
                    groupType => { return alwaysOutputKmkList.Exists(kmk => { return kmk.IsGroupType(groupType); }); });

            // 計算式の中に残高があるか確認
            bool zenzanExists = false;

            // 計算式の中に発生高があるか確認
            bool occurExists = false;

            // 計算式のなかに摘要別の発生高の出力対象になっている科目があるか確認
            bool isKmkOccurExists = false;

            //計算式の中に処分後の金額が存在するか確認
            bool isRetroactionExist = false;

            // ０円表示の場合
            if (is0Yen)
            {
                // With is0Yen both amount flags start true, so zero totals can no longer suppress
                // the row.
                zenzanExists = true;
                occurExists = true;
            }

            // 出力法に利益剰余金グループの科目が指定されている場合、発生高の合計を確認
            if (axis.GroupTypeList.Exists(
                    groupType => { return alwaysOutputKmkList.Exists(kmk => { return kmk.IsGroupType(KmkAttributeGroupType.SELib) && kmk.IsGroupType(groupType); }); }))
            {
                // This runs only when an always-output Kmk is both in the SELib group and in one
                // of the row's group types; it sums the isOnlyOccur amounts over every entry.
                decimal occurTotal = decimal.Zero;
                zanMoneyList.ForEach(zanMoney => {

                    //発生高を取得
                    occurTotal += GetZanForCalculation(axis, zanMoney,
                        isOnlyZenzan: false, isOnlyOccur: true);
                });
                if (occurTotal != decimal.Zero)
                {
                    occurExists = true;
                }
            }

            // 残高と発生高の合計を取得
            decimal zenzanTotal = decimal.Zero;
            decimal zanTotal = decimal.Zero;
            // Both totals are net sums over the whole list, so offsetting entries cancel. For
            // example, +300 and -300 give zero and leave the flag as it was.
            zanMoneyList.ForEach(zanMoney => {
                zenzanTotal += GetZanForCalculation(axis, zanMoney, isOnlyZenzan: true, isOnlyOccur: false);
                zanTotal += GetZanForCalculation(axis, zanMoney, isOnlyZenzan: false, isOnlyOccur: true);
            });

            if (zenzanTotal != decimal.Zero)
            {
                zenzanExists = true;
            }

            if (zanTotal != decimal.Zero)
            {
                occurExists = true;
            }

            // 増減の場合、摘要別の発生高がある科目が含まれているか確認
            if (axis.SeRowType == SERowType.PatternOccur || axis.SeRowType == SERowType.PatternZanShowZero)
            {
                // Applies to pattern rows only, and stops at the first Kmk in the row's groups
                // that has a non-zero per-summary amount in zanMoneySEList.
                foreach (BEKmk kmk in kmkList)
                {
                    if (axis.GroupTypeList.Exists(groupType => { return kmk.IsGroupType(groupType); })
                        && ExistsKmkOccurSE(kmk, zanMoneySEList))
                    {
                        isKmkOccurExists = true;
                    }

                    if (isKmkOccurExists)
                    {
                        //１つ見つかったら、抜ける
                        break;
                    }
                }
            }

            // 遡及項目の繰入発生高が存在した場合
            if (retroactionList != null)
            {
                // Retroaction amounts count only for pattern, CurrentProfit and BringForward rows,
                // and only when a list is given. As with the balances, the net sum is what must be
                // non-zero.
                if (axis.SeRowType == SERowType.PatternOccur
                    || axis.SeRowType == SERowType.PatternZanShowZero
                    || axis.SeRowType == SERowType.CurrentProfit
                    || axis.SeRowType == SERowType.BringForward)
                {
                    //遡及科目
                    decimal retroactionMoney = decimal.Zero;
                    retroactionList.ForEach(retroaction =>
                    {
                        //入力したほうを+他方を-で金額を加える
                        retroactionMoney += GetRetroForCalculation(axis, retroaction, kmkList.Find(target => { return target.Id == retroaction.KmkId; }));
                    });

                    if (retroactionMoney != decimal.Zero)
                    {
                        isRetroactionExist = true;
                    }
                }
            }

            //出力確認：SE
            isOutput = IsOutputSE(axis, isOutput, isAlwaysOutput, zenzanExists, occurExists, isKmkOccurExists, isRetroactionExist);

            return isOutput;
        }

        /// <summary>出力確認：SE（サブ）</summary>
        private static bool IsOutputSE(BEFinancialStatementsAxis axis, bool isOutput, bool isAlwaysOutput, bool zenzanExists, bool occurExists, bool kmkOccurExists, bool retroactionExists)
        {
            // Resolves the flags by row type; any other type returns the incoming isOutput, which
            // the caller passes as false.
            switch (axis.SeRowType)
            {
                // A Zenzan row here depends on occurExists, not on zenzanExists.
                case SERowType.Zenzan:     //残高
                    isOutput = occurExists;
                    break;
                case SERowType.Occur:      //発生高
                case SERowType.DrOccur:    //借方発生高
                case SERowType.CrOccur:    //貸方発生高
                    isOutput = occurExists;
                    break;
                case SERowType.PatternOccur:       // 増減
                case SERowType.PatternZanShowZero: // 増減剰余金期首残
                    // A pattern row prints if any of its flags is set. Without an occurrence
                    // amount it is still rewritten to PatternZanShowZero, even when it prints.
                    isOutput = isAlwaysOutput | zenzanExists | kmkOccurExists | retroactionExists;
                    if (!occurExists)
                    {
                        //発生項目で再表示を行う
                        axis.SeRowType = SERowType.PatternZanShowZero;
                    }
                    break;
                case SERowType.CurrentProfit:      // 当期純利益(損失)
                case SERowType.BringForward:       // 繰越
                    // CurrentProfit and BringForward rows print only on a non-zero net retroaction
                    // amount; is0Yen has no effect on them here.
                    isOutput = retroactionExists;
                    break;
            }
            return isOutput;
        }

        /// <summary>出力確認：SE</summary>
        private bool IsOutputBlockItemSE(BEFinancialStatementsAxis axis, List<BEKmk> alwaysOutputKmkList, List<BEZanCalc> zanMoneyList, List<BEZanCalc> zanMoneySEList, List<BEFinancialStatementsRetroaction> retroactionList, bool is0Yen)
        {
            bool isOutput = false;

            // 対象科目に出力法で指定したグループ科目が１つでも含まれている場合、true
            bool isAlwaysOutput = axis.GroupTypeList.Exists(
                    groupType => { return alwaysOutputKmkList.Exists(kmk => { return kmk.IsGroupType(groupType); }); });

            // With the GetZandaka custom calc, Zenzan and pattern rows return true at once, before
            // any flag is built. IsOutput therefore never rewrites them to PatternZanShowZero.
            if (axis.CustomCalc == FsCustomCalc.GetZandaka)
            {
                //計算式指定が「残高」の場合は常に出力する
                if (axis.SeRowType == SERowType.Zenzan 
                    || axis.SeRowType == SERowType.PatternOccur 
                    || axis.SeRowType == SERowType.PatternZanShowZero)
                {
                    return true;
                }
            }

            // ブロック項目の場合
            //前期残額が含まれているかどうか、残高が含まれているかどうか
            bool zenzanExists = false;

            //摘要が一致している残高が含まれているかどうか
            bool occurExists = false;

            //摘要が一致していない残高が含まれているかどうか
            bool noReasonsExists = false;

            //遡及科目の残が処分後にあるかどうか
            bool isRetroactionExist = false;

            // ０円表示の場合
            if (is0Yen)
            {
                zenzanExists = true;
                occurExists = true;
            }

            //残高の合計金額を取得
            decimal zenzanMoney = decimal.Zero;

            //摘要別の合計金額を保持
            Dictionary<string, decimal> zanMoneyDic = new Dictionary<string, decimal>();

            //科目に紐付く勘定科目分ループする
            axis.ChildKmkList.ForEach(childKmk =>
            {
                // Only the first balance entry for each child Kmk counts toward zenzanMoney, and
                // its amount is fetched with the entry's own Kmk.
                BEZanCalc zanCalc = zanMoneyList.Find(zanMoney => zanMoney.KmkId == childKmk.Id);

                if (zanCalc != null)
                {
                    zenzanMoney += GetZanForKmk(zanCalc, zanCalc.Kmk, true, false);
                }

                //摘要別に残高を集計
                zanMoneySEList.FindAll(zanMoney => zanMoney.KmkId == childKmk.Id).ForEach(occur =>
                {
                    // Per-summary amounts are summed across all child Kmks, so the same Summary
                    // under two children nets together. For example, +200 and -200 under one
                    // Summary give zero.
                    if (zanMoneyDic.ContainsKey(occur.Summary))
                    {
                        //同じ摘要の場合は合算値
                        zanMoneyDic[occur.Summary] += GetZanForKmk(occur, childKmk, false, true);
                    }
                    else
                    {
                        //新しい摘要の場合は追加
                        zanMoneyDic.Add(occur.Summary, GetZanForKmk(occur, childKmk, false, true));
                    }
                });
            });

            //前期残額
            if (zenzanMoney != decimal.Zero)
            {
                zenzanExists = true;
            }

            // 摘要残額が存在している場合
            foreach (KeyValuePair<string, decimal> dic in zanMoneyDic)
            {
                //０以外が見つかったら
                if (dic.Value != decimal.Zero)
                {
                    // One non-zero summary total is enough, so the loop stops there.
                    occurExists = true;
                    break;
                }
            }

            //摘要キーは空白の場合は、noReasonsExistsを設定
            if (zanMoneyDic.ContainsKey(DBNull.Value.ToString()) && zanMoneyDic[DBNull.Value.ToString()] != decimal.Zero)
            {
                // DBNull.Value.ToString() is the empty string, so this flags a non-zero total for
                // entries whose Summary is empty.
                noReasonsExists = true;
            }

            // 遡及項目の繰入発生高が存在した場合
            if (retroactionList != null)
            {
                //遡及科目
                decimal retroactionMoney = decimal.Zero;

                //ブロック項目に紐付く科目分ループする
                axis.ChildKmkList.ForEach(childKmk =>
                {
                    // Each child Kmk adds at most its first retroaction entry. The entry is added
                    // when the child's DrCrMode matches the row's and subtracted otherwise, so 100
                    // on a matching child and 100 on an opposite child net to zero.
                    BEFinancialStatementsRetroaction retroaction = retroactionList.Find(zanMoney => zanMoney.KmkId == childKmk.Id);

                    if (retroaction != null)
                    {
                        //入力したほうを+他方を-で金額を加えていく
                        if (axis.DrCrMode == childKmk.DrCrMode)
                        {
                            retroactionMoney += GetRetroactionForKmk(retroaction, childKmk);
                        }
                        else
                        {
                            retroactionMoney -= GetRetroactionForKmk(retroaction, childKmk);
                        }
                    }
                });

                if (retroactionMoney != decimal.Zero)
                {
                    isRetroactionExist = true;
                }
            }


            //出力確認：SE
            isOutput = IsOutput(axis, isOutput, isAlwaysOutput, zenzanExists, occurExists, noReasonsExists, isRetroactionExist);

            return isOutput;
        }

        /// <summary>出力確認（サブ）</summary>
        private static bool IsOutput(BEFinancialStatementsAxis axis, bool isOutput, bool isAlwaysOutput, bool zenzanExists, bool occurExists, bool noReasonsExists, bool retroactionExists)
        {
            // Block rows resolve their flags differently from calculated rows. Zenzan prints on
            // any non-zero summary total, Occur and CrOccur print on occurExists, and DrOccur
            // prints only on a non-zero empty-summary total.
            switch (axis.SeRowType)
            {
                case SERowType.Zenzan:     //残高
                    isOutput = occurExists | noReasonsExists;
                    break;
                case SERowType.Occur:      //発生高
                case SERowType.CrOccur:    //貸方発生高
                    isOutput = occurExists;
                    break;
                case SERowType.DrOccur:    //借方発生高
                    isOutput = noReasonsExists;
                    break;
                case SERowType.PatternOccur:       // 増減
                case SERowType.PatternZanShowZero: // 剰余金期首残
                    // Uses the same rewrite rule as for calculated rows, except that an
                    // empty-summary total also counts as an occurrence amount.
                    isOutput = isAlwaysOutput | zenzanExists | occurExists | noReasonsExists | retroactionExists;
                    if (!(occurExists || noReasonsExists))
                    {
                        //発生項目で再表示を行う
                        axis.SeRowType = SERowType.PatternZanShowZero;
                    }
                    break;
                case SERowType.CurrentProfit:      // 当期純利益(損失)
                case SERowType.BringForward:       // 繰越
                    isOutput = retroactionExists;
                    break;
            }

            return isOutput;
        }

        /// <summary>出力確認：SE：段落</summary>
        private bool IsOutputParagraphItemSE(BEFinancialStatementsAxis axis, List<BEKmk> kmkList, List<BEKmk> alwaysOutputKmkList,
            List<BEZanCalc> zanMoneyList, List<BEZanCalc> zanMoneySEList, List<BEFinancialStatementsRetroaction> retroactionList,
                bool is0Yen)
        {
            // 対象科目に出力法で指定したグループ科目が１つでも含まれている場合、または０円表示
            if (axis.GroupTypeList.Exists(
                    groupType => { return alwaysOutputKmkList.Exists(kmk => { return kmk.IsGroupType(groupType); }); }) || is0Yen)
            {
                // Always-output groups or is0Yen print a paragraph without looking at amounts.
                // Otherwise it prints when any Kmk in one of the row's groups has a non-zero
                // balance, occurrence or retroaction amount.
                return true;
            }
            else
            {
                // 対象の科目グループに科目の残高が登録されているか確認
                return kmkList.Exists(kmk => { return axis.GroupTypeList.Exists(groupType => { return kmk.IsGroupType(groupType); }) && ExistsKmkZanSE(kmk, zanMoneyList, zanMoneySEList, retroactionList); });

            }
        }

        /// <summary>科目の貨借残高の存続確認</summary>
        private bool ExistsKmkZanSE(BEKmk kmk, List<BEZanCalc> zanMoneyList, List<BEZanCalc> zanMoneySEList, List<BEFinancialStatementsRetroaction> retroactionList)
        {
            //前期繰越残高
            if (ExistsKmkZenzanSE(kmk, zanMoneyList))
            {
                // The checks stop at the first hit, and the retroaction check is skipped when
                // retroactionList is null.
                return true;
            }

            //発生高
            if (ExistsKmkOccurSE(kmk, zanMoneySEList))
            {
                return true;
            }

            //遡及科目
            if (retroactionList != null && ExistsKmkRetroactionSE(kmk, retroactionList))
            {
                return true;
            }

            return false;
        }

        /// <summary>貸借残高値が存在するかチェック</summary>
        private bool ExistsKmkZenzanSE(BEKmk kmk, List<BEZanCalc> zanMoneyList)
        {
            // Only the first entry matching the Kmk is used, and its amount is fetched with that
            // entry's own Kmk rather than with the kmk argument.
            decimal zenzan = decimal.Zero;

            //残高登録されていれば
            BEZanCalc zanCalc = zanMoneyList.Find(zanMoney => zanMoney.KmkId == kmk.Id);
            if (zanCalc != null)
            {
                zenzan = GetZanForKmk(zanCalc, zanCalc.Kmk, true, false);
            }

            //金額が０以外か
            if (zenzan != decimal.Zero)
            {
                return true;
            }

            return false;
        }

        /// <summary>摘要別の貸借残高値が存在するかチェック</summary>
        private bool ExistsKmkOccurSE(BEKmk kmk, List<BEZanCalc> zanMoneySEList)
        {
            // FindAll returns an empty list when nothing matches, so the loop simply does not run.
            // Unlike the block check, each entry is tested on its own, so entries of +200 and -200
            // still return true.
            List<BEZanCalc> zanMoneyList = zanMoneySEList.FindAll(zanMoney => zanMoney.KmkId == kmk.Id);

            if (zanMoneyList != null)
            {
                foreach (BEZanCalc zanMoney in zanMoneyList)
                {
                    decimal zenzan = GetZanForKmk(zanMoney, kmk, false, true);
                    //発生高が０以外か
                    if (zenzan != decimal.Zero)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>遡及項目の貸借残高値が存在するかチェック</summary>
        private bool ExistsKmkRetroactionSE(BEKmk kmk, List<BEFinancialStatementsRetroaction> retroactionList)
        {
            //科目
            BEFinancialStatementsRetroaction retroaction = retroactionList.Find(target => { return target.KmkId == kmk.Id; });

            //科目の場合
            if (retroaction != null)
            {
                // Only the first entry for the Kmk counts, and equal debit and credit amounts,
                // such as 100 and 100, mean there is no amount.
                if (retroaction.DrMoney - retroaction.CrMoney != decimal.Zero)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
