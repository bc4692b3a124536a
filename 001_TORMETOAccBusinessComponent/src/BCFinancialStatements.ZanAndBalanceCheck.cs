/*
 * Computes signed account balances and retroactive amounts for financial statement lines, and runs
 * consistency checks over them. Each GetZan/GetRetro helper takes one balance record and folds its
 * prior balance (ZenZanMoney) and its debit and credit movements into a single figure. The sign of
 * that figure follows a reference account or a display axis. AddMoneyForAxis adds those figures
 * into an axis's Money1/Money2 according to book type and display mode, and IsBalance later
 * compares the totals on two of those axes. CheckInterHospital and CheckZan scan the this-year and
 * previous-year lists of ZanMoneyLists, set flags on the result, and CheckInterHospital may remove
 * two accounts from those lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 決算書
    /// </summary>
    public partial class BCFinancialStatements : ContextBoundObject, IBCFinancialStatementsInternal, IBCFinancialStatements
    {
        /// <summary>
        /// 勘定科目単位の残高を取得します。
        /// </summary>
        /// <param name="zanMoney">残高</param>
        /// <param name="beKmk">対象科目</param>
        /// <param name="isZenzanOnly">前残のみを計算するかどうか</param>
        /// <param name="isOccurOnly">発生額のみを計算するかどうか</param>
        /// <returns></returns>
        private decimal GetZanForKmk(BEZanCalc zanMoney, BEKmk beKmk, bool isZenzanOnly, bool isOccurOnly)
        {
            // A null balance record contributes zero, so callers can pass missing entries without
            // checking first.
            if (null == zanMoney) return decimal.Zero;

            decimal result = decimal.Zero;
            // Only accounts whose link number lies in 10000000–19999999 carry the prior balance
            // into the result; for all others retro stays zero and only the current movements
            // count.
            bool isFinancialKmk = (10000000 <= beKmk.KmkAttributeLinkNumber && beKmk.KmkAttributeLinkNumber <= 19999999);
            // Expense and revenue are decided from beKmk, the target account, not from the account
            // that owns the balance; revenue covers both the revenue and the operating income
            // masks.
            bool isExpense = beKmk.IsGroupType(KmkAttributeGroupType.GeneralExpensesMask);
            bool isRevenue = (beKmk.IsGroupType(KmkAttributeGroupType.RevenueMask) || beKmk.IsGroupType(KmkAttributeGroupType.OperatingIncomeMask));
            decimal retro = decimal.Zero;
            if (isFinancialKmk)
            {
                // For an expense target the prior balance is negated when the balance's own
                // account is credit-mode; for a revenue target it is negated when that account is
                // debit-mode.
                retro = zanMoney.ZenZanMoney;
                if (isExpense)
                {
                    if (zanMoney.Kmk.DrCrMode == DrCrMode.Cr)
                    {
                        retro *= -1;
                    }
                }
                else if (isRevenue)
                {
                    if (zanMoney.Kmk.DrCrMode == DrCrMode.Dr)
                    {
                        retro *= -1;
                    }
                }
                // 支出科目と収入科目以外で対象科目と貸借区分が違う場合はマイナスに
                else
                {
                    // Negation needs both a different Id and a different Dr/Cr mode, so a balance
                    // of the target account itself is never flipped.
                    if ((beKmk.Id != zanMoney.Kmk.Id) && (beKmk.DrCrMode != zanMoney.Kmk.DrCrMode)) retro *= -1;
                }
            }

            // Net movement is debit minus credit; for example Dr 500 and Cr 200 give 300.
            decimal zan = zanMoney.DrMoney - zanMoney.CrMoney;

            // isZenzanOnly drops the movements and isOccurOnly drops the prior balance; if both
            // are true the result is zero.
            if (isZenzanOnly) zan = decimal.Zero;
            if (isOccurOnly) retro = decimal.Zero;

            // Expense adds the net movement, and revenue subtracts it so that credits raise the
            // figure. Other accounts follow the balance's own Dr/Cr mode. Example: a credit-mode
            // account with retro 1000, Dr 200 and Cr 500 gives zan -300 and result 1000 - (-300) =
            // 1300.
            if (isExpense)
            {
                result = retro + zan;
            }
            else if (isRevenue)
            {
                //収入科目は差し引く
                result = retro - zan;
            }
            else
            {
                if (DrCrMode.Dr == zanMoney.Kmk.DrCrMode)
                {
                    result = retro + zan;
                }
                else
                {
                    result = retro - zan;
                }
            }
            return result;
        }

        private decimal GetRetroactionForKmk(BEFinancialStatementsRetroaction retroaction, BEKmk beKmk)
        {
            if (null == retroaction) return decimal.Zero;

            // The retroactive amount is computed only for link numbers in 10000000–19999999; any
            // other account returns zero whatever the record holds.
            bool isFinancialKmk = (10000000 <= beKmk.KmkAttributeLinkNumber && beKmk.KmkAttributeLinkNumber <= 19999999);
            bool isExpense = beKmk.IsGroupType(KmkAttributeGroupType.GeneralExpensesMask);
            bool isRevenue = (beKmk.IsGroupType(KmkAttributeGroupType.RevenueMask) || beKmk.IsGroupType(KmkAttributeGroupType.OperatingIncomeMask));

            decimal amount = decimal.Zero;
            if (isFinancialKmk)
            {
                if (isExpense)
                {
                    // Expense is debit minus credit, revenue is credit minus debit, and other
                    // accounts follow beKmk's Dr/Cr mode; for example a credit-mode account with
                    // Dr 100 and Cr 400 gives 300.
                    amount = retroaction.DrMoney - retroaction.CrMoney;
                }
                else if (isRevenue)
                {
                    amount = retroaction.CrMoney - retroaction.DrMoney;
                }
                else
                {
                    amount = (beKmk.DrCrMode == DrCrMode.Dr) ? retroaction.DrMoney - retroaction.CrMoney : retroaction.CrMoney - retroaction.DrMoney;
                }
            }
            return amount;
        }

        /// <summary>
        /// 注記情報で使用する勘定科目単位の残高を取得します。
        /// </summary>
        /// <param name="zanMoney">残高</param>
        /// <returns></returns>
        private decimal GetZanForCaution(BEZanCalc zanMoney)
        {
            // Both the range test and the sign use the balance's own account, so no target account
            // and no flipping of the prior balance are involved.
            bool isFinancialKmk = (10000000 <= zanMoney.Kmk.KmkAttributeLinkNumber && zanMoney.Kmk.KmkAttributeLinkNumber <= 19999999);

            decimal retro = decimal.Zero;

            if (isFinancialKmk) retro = zanMoney.ZenZanMoney;

            decimal zan = zanMoney.DrMoney - zanMoney.CrMoney;
            decimal result;
            // Debit-mode gives prior + (Dr - Cr), credit-mode gives prior - (Dr - Cr); for example
            // a credit-mode account with prior 800, Dr 100 and Cr 300 gives 800 - (-200) = 1000.
            if (DrCrMode.Dr == zanMoney.Kmk.DrCrMode)
            {
                result = retro + zan;
            }
            else
            {
                result = retro - zan;
            }
            return result;
        }

        /// <summary>
        /// 勘定科目単位の残高を取得します。
        /// </summary>
        /// <param name="zanMoney">残高</param>
        /// <param name="beKmk">基準科目</param>
        /// <param name="isZenzanOnly">前残のみを計算するかどうか</param>
        /// <param name="isOccurOnly">発生額のみを計算するかどうか</param>
        /// <returns></returns>
        private decimal GetZanForAssemble(BEZanCalc zanMoney, BEKmk beKmk, bool isZenzanOnly, bool isOccurOnly)
        {
            if (null == zanMoney) return decimal.Zero;

            decimal result = decimal.Zero;
            bool isFinancialKmk = (10000000 <= beKmk.KmkAttributeLinkNumber && beKmk.KmkAttributeLinkNumber <= 19999999);
            bool isExpense = beKmk.IsGroupType(KmkAttributeGroupType.GeneralExpensesMask);
            bool isRevenue = (beKmk.IsGroupType(KmkAttributeGroupType.RevenueMask) || beKmk.IsGroupType(KmkAttributeGroupType.OperatingIncomeMask));
            decimal retro = decimal.Zero;
            if (isFinancialKmk)
            {
                retro = zanMoney.ZenZanMoney;
                if (isExpense)
                {
                    if (zanMoney.Kmk.DrCrMode == DrCrMode.Cr)
                    {
                        retro *= -1;
                    }
                }
                else if (isRevenue)
                {
                    if (zanMoney.Kmk.DrCrMode == DrCrMode.Dr)
                    {
                        retro *= -1;
                    } // 対象科目と貸借区分が違う場合はマイナス
                }
                else
                {
                    // Unlike GetZanForKmk, any difference in Dr/Cr mode flips the prior balance,
                    // with no Id comparison.
                    if (beKmk.DrCrMode != zanMoney.Kmk.DrCrMode) retro *= -1;
                }
            }

            decimal zan = zanMoney.DrMoney - zanMoney.CrMoney;

            if (isZenzanOnly) zan = decimal.Zero;
            if (isOccurOnly) retro = decimal.Zero;

            if (isExpense)
            {
                result = retro + zan;
            }
            else if (isRevenue)
            {
                result = retro - zan;
            }
            else
            {
                // The final sign follows beKmk's Dr/Cr mode rather than the balance's own, so
                // every balance is expressed in the reference account's direction; the
                // branch-office sum in CheckZan relies on this.
                if (DrCrMode.Dr == beKmk.DrCrMode)
                {
                    result = retro + zan;
                }
                else
                {
                    result = retro - zan;
                }
            }
            return result;
        }

        /// <summary>
        /// （計算のみ）勘定科目単位の残高を計算して取得します。
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="zanMoney"></param>
        /// <param name="targetKmk"></param>
        /// <param name="isRight"></param>
        /// <param name="isOnlyZenzan"></param>
        /// <param name="isOnlyOccur"></param>
        /// <returns></returns>
        private decimal GetZanForCalculation(BEFinancialStatementsAxis axis, BEZanCalc zanMoney, BEKmk targetKmk = null, bool isRight = false, bool isOnlyZenzan = false, bool isOnlyOccur = false)
        {
            decimal result = decimal.Zero;
            List<long> groupTypeList = null;
            // isRight selects the axis's second group category and second type list instead of the
            // first.
            GroupCategory groupCategory = (isRight) ? axis.GroupCategory2 : axis.GroupCategory;
            if (isRight)
            {
                groupTypeList = axis.GroupTypeList2;
            }
            else
            {
                groupTypeList = axis.GroupTypeList;
            }
            long calcGroupType = zanMoney.Kmk.GroupType;
            targetKmk = zanMoney.Kmk;
            // A balance matches when the axis is an account-level (Kamoku) axis whose GroupType
            // equals the account's link number, or when any mask in the list has all its bits set
            // in the account's GroupType. For example mask 0b0110 matches 0b1110 but not 0b0100. A
            // balance that does not match returns zero.
            if ((groupCategory == GroupCategory.Kamoku && targetKmk.KmkAttributeLinkNumber == axis.GroupType) || groupTypeList.Exists(item => (item & calcGroupType) == item))
            {
                decimal zenzanMoney = decimal.Zero;
                decimal nowzanMoney = decimal.Zero;

                // The prior balance is flipped when the account's Dr/Cr mode differs from the
                // axis's; there is no link-number range test here, unlike the Kmk-based helpers.
                zenzanMoney = (axis.DrCrMode == zanMoney.Kmk.DrCrMode) ? zanMoney.ZenZanMoney : zanMoney.ZenZanMoney * (-1);

                //残高を科目残高計算方法に則して計算する
                if (!isOnlyZenzan)
                    nowzanMoney = zanMoney.DrMoney - zanMoney.CrMoney;

                if (isOnlyOccur) zenzanMoney = decimal.Zero;

                // The final sign follows the axis: a debit axis adds the net movement and a credit
                // axis subtracts it.
                if (axis.DrCrMode == DrCrMode.Dr)
                {
                    result = zenzanMoney + nowzanMoney;
                }
                else
                {
                    result = zenzanMoney - nowzanMoney;
                }
            }
            return result;
        }

        /// <summary>
        /// （計算のみ）勘定科目単位の遡及額を計算して取得します。
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="retroaction"></param>
        /// <param name="targetKmk"></param>
        /// <returns></returns>
        private decimal GetRetroForCalculation(BEFinancialStatementsAxis axis, BEFinancialStatementsRetroaction retroaction, BEKmk targetKmk)
        {
            decimal result = decimal.Zero;
            List<long> groupTypeList = null;
            GroupCategory groupCategory = axis.GroupCategory;
            groupTypeList = axis.GroupTypeList;
            long calcGroupType = targetKmk.GroupType;
            // Matching works as in GetZanForCalculation, but always uses the primary category and
            // list and tests targetKmk.
            if ((groupCategory == GroupCategory.Kamoku && targetKmk.KmkAttributeLinkNumber == axis.GroupType) || groupTypeList.Exists(item => (item & calcGroupType) == item))
            {
                // The amount is first taken in the target's own direction and then flipped if the
                // axis differs; for example a credit-mode target with Dr 50 and Cr 200 gives 150,
                // which becomes -150 on a debit axis.
                decimal retromoney = (targetKmk.DrCrMode == DrCrMode.Dr) ? retroaction.DrMoney - retroaction.CrMoney : retroaction.CrMoney - retroaction.DrMoney;
                result = (axis.DrCrMode == targetKmk.DrCrMode) ? retromoney : retromoney * -1;
            }
            return result;
        }

        /// <summary>
        /// 指定の軸データへの金額加算
        /// </summary>
        /// <param name="bookType"></param>
        /// <param name="axis"></param>
        /// <param name="money1"></param>
        /// <param name="money2"></param>
        private void AddMoneyForAxis(BookType bookType, BEFinancialStatementsAxis axis, decimal money1, decimal money2 = 0)
        {
            // For TemporaryHospital books, money1 goes to Money1 and money2 goes to Money2
            // whatever the display mode.
            if (BookType.TemporaryHospital == bookType)
            {
                axis.Money1 = axis.Money1 + money1;
                axis.Money2 = axis.Money2 + money2;
            }
            else
            {
                // 金額表示モードによって表示先金額フィールドを判別する
                switch (axis.MoneyDisplayMode)
                {
                    // Single-column modes add money1 even when the target is Money2; money2 is
                    // used only with Money1Money2, and any other mode adds nothing.
                    case MoneyDisplayMode.Money1:
                        axis.Money1 = axis.Money1 + money1;
                        break;
                    case MoneyDisplayMode.Money2:
                        axis.Money2 = axis.Money2 + money1;
                        break;
                    case MoneyDisplayMode.Money1Money2:
                        axis.Money1 = axis.Money1 + money1;
                        axis.Money2 = axis.Money2 + money2;
                        break;
                }
            }
        }

        /// <summary>
        /// 科目一覧１と科目一覧２を入れ替えるどちらかの表示のみ
        /// </summary>
        /// <param name="entity"></param>
        private BEFinancialStatements Swap(BEFinancialStatements entity)
        {
            // Money and Money2 are exchanged on the passed instance itself, which is also
            // returned.
            decimal? tmpMoneyFirst = entity.Money;
            entity.Money = entity.Money2;
            entity.Money2 = tmpMoneyFirst;
            return entity;
        }

        /// <summary>
        /// 貸借対照表は借方合計と貸方合計が一致するかどうか
        /// </summary>
        /// <param name="sheetTypeFlags"></param>
        /// <param name="axisList"></param>
        /// <returns></returns>
        private bool IsBalance(BookType bookType, OutputSheetTypeFlags sheetTypeFlags, List<BEFinancialStatementsAxis> axisList, int pattern)
        {
            // Sheets without the MfsBs flag are treated as balanced.
            if ((sheetTypeFlags & OutputSheetTypeFlags.MfsBs) == 0) return true;

            // The debit side is the OperationResult total axis for the pattern's Debit group type.
            // The credit side is the first Title group axis whose group type the pattern maps to
            // CalculateMinus.
            BEFinancialStatementsAxis debitAxis = axisList.Find(item => item.DisplayItemType == FsDisplayItemType.OperationResult
                                    && item.GroupCategory == GroupCategory.Total
                                    && item.GroupType == KmkAttributeGroupTool.GetGroupType(pattern, KmkAttributeGroupType.Debit));

            BEFinancialStatementsAxis creditAxis = axisList.Find(item => item.DisplayItemType == FsDisplayItemType.Title
                                    && item.GroupCategory == GroupCategory.Group
                                    && KmkAttributeCalculateType.CalculateMinus == KmkAttributeGroupTool.GetCalculateType(pattern, item.GroupType));
            // If either axis is missing, the sheet counts as unbalanced.
            if (null == debitAxis || null == creditAxis)
            {
                return false;
            }

            // Money1 is read only when the book is not TemporaryHospital and the mode is Money1;
            // in every other case Money2 is read.
            decimal? debitmoney = (bookType != BookType.TemporaryHospital && debitAxis.MoneyDisplayMode == MoneyDisplayMode.Money1) ? debitAxis.Money1 : debitAxis.Money2;
            decimal? creditmoney = (bookType != BookType.TemporaryHospital && creditAxis.MoneyDisplayMode == MoneyDisplayMode.Money1) ? creditAxis.Money1 : creditAxis.Money2;

            decimal tmpMoney1 = debitmoney.GetValueOrDefault();
            decimal tmpMoney2 = creditmoney.GetValueOrDefault();
            // Amounts are compared with null taken as zero, and then both must be null or both
            // must have a value, so null against 0 counts as unbalanced.
            if (tmpMoney1 != tmpMoney2) return false;

            return (debitmoney.HasValue == creditmoney.HasValue);
        }

        /// <summary>
        /// 一議会単位貸借が貸借一致するかどうか
        /// </summary>
        /// <param name="result"></param>
        /// <param name="zanMoneyLists"></param>
        /// <param name="buCondition"></param>
        private void CheckInterHospital(BIFinancialStatementsResult result, ZanMoneyLists zanMoneyLists, BuCondition buCondition)
        {
            //貸借一致を確認する
            result.IsInterHospital = IsBalanceInterHospital(zanMoneyLists);

            //全社集計では勘定科目番号：11150169と勘定科目番号：12120489は表示しない
            if (0 == buCondition.BuId && result.IsInterHospital)
            {
                // Removal happens only for the company-wide run (BuId 0) and only when the two
                // accounts balance; both year lists are trimmed before ToDictionary is called on
                // the holder.
                zanMoneyLists.thisYearList.RemoveAll(target => target.Kmk.KmkAttributeLinkNumber == 11150169 || target.Kmk.KmkAttributeLinkNumber == 12120489);
                zanMoneyLists.PreviousList.RemoveAll(target => target.Kmk.KmkAttributeLinkNumber == 11150169 || target.Kmk.KmkAttributeLinkNumber == 12120489);
                zanMoneyLists.ToDictionary();
            }
        }

        /// <summary>
        /// 貸借一致を確認する
        /// </summary>
        /// <param name="zanMoneyLists"></param>
        /// <returns></returns>
        private bool IsBalanceInterHospital(ZanMoneyLists zanMoneyLists)
        {
            // Both the this-year list (true) and the previous-year list (false) must balance.
            return IsBalanceInterHospital(zanMoneyLists.GetZanList(true)) && IsBalanceInterHospital(zanMoneyLists.GetZanList(false));
        }

        /// <summary>
        /// 貸借一致を確認する
        /// </summary>
        /// <param name="zanMoneyEnumerable"></param>
        /// <returns></returns>
        private bool IsBalanceInterHospital(IEnumerable<BEZanCalc> zanMoneyEnumerable)
        {
            decimal sumOfferMoney = decimal.Zero;
            decimal sumOriginalMoney = decimal.Zero;
            foreach (BEZanCalc zanMoney in zanMoneyEnumerable)
            {
                if (11150169 == zanMoney.Kmk.KmkAttributeLinkNumber)
                {
                    // Each of the two link-number accounts is summed in its own direction by
                    // passing itself as the reference. A list holding neither account gives 0 ==
                    // 0, which is balanced.
                    sumOfferMoney += GetZanForAssemble(zanMoney, zanMoney.Kmk, false, false);
                }
                else if (12120489 == zanMoney.Kmk.KmkAttributeLinkNumber)
                {
                    sumOriginalMoney += GetZanForAssemble(zanMoney, zanMoney.Kmk, false, false);
                }
            }
            return (sumOfferMoney == sumOriginalMoney);
        }

        /// <summary>
        /// 総括間勘定残高をチェックする
        /// </summary>
        /// <param name="result"></param>
        /// <param name="zanMoneyLists"></param>
        private void CheckZan(BIFinancialStatementsResult result, ZanMoneyLists zanMoneyLists)
        {
            // IsSundry starts true and is cleared by any nonzero sundry balance in either year.
            result.IsSundry = true;
            decimal honshitenMoney = 0;
            decimal honshitenPrevMoney = 0;
            BEKmk criteriaKmk = null;
            //今年度とその前年度の集計
            List<BEZanCalc> thisYearList = zanMoneyLists.GetZanList(true);
            List<BEZanCalc> PreviousList = zanMoneyLists.GetZanList(false);

            // An Id is listed when the account fails IsActiveLawsMode and its balance is nonzero;
            // previous-year entries skip Ids that are already in the list.
            result.InvalidKmkIdList = new List<int>();
            //【総括間勘定】
            thisYearList.ForEach(zanMoney =>
            {
                //総括科目残高が無効
                if (!zanMoney.Kmk.IsActiveLawsMode() && decimal.Zero != GetZanForKmk(zanMoney, zanMoney.Kmk, false, false))
                {
                    result.InvalidKmkIdList.Add(zanMoney.Kmk.Id);
                }
                //【雑勘定】
                if (zanMoney.Kmk.IsGroupType(KmkAttributeGroupType.SundryAccountMask))
                {
                    if (decimal.Zero != GetZanForKmk(zanMoney, zanMoney.Kmk, false, false))
                    {
                        result.IsSundry = false;
                        // The return leaves only this lambda call, so the loop continues with the
                        // next balance; the invalid-account check for this item has already run.
                        return;
                    }
                }
                // 本支店勘定
                else if (zanMoney.Kmk.IsGroupType(KmkAttributeGroupType.BranchShopMask))
                {
                    // The first branch-office balance becomes the reference account, and later
                    // ones are signed in its direction so that offsetting balances cancel. For
                    // example, a debit-mode reference at 500 plus a counterpart with Cr 500 gives
                    // -500, and the sum is 0.
                    if (null == criteriaKmk)
                    {
                        criteriaKmk = zanMoney.Kmk;
                    }
                    honshitenMoney += GetZanForAssemble(zanMoney, criteriaKmk, false, false);
                }
            });
            // The reference is reset so that the previous-year loop picks its own.
            criteriaKmk = null;
            //前年度の集計
            PreviousList.ForEach(zanMoney =>
            {
                //総括科目残高が無効
                if (!zanMoney.Kmk.IsActiveLawsMode() && decimal.Zero != GetZanForKmk(zanMoney, zanMoney.Kmk, false, false)
                    && !result.InvalidKmkIdList.Exists(id => id == zanMoney.Kmk.Id))
                {
                    result.InvalidKmkIdList.Add(zanMoney.Kmk.Id);
                }
                //雑勘定
                if (zanMoney.Kmk.IsGroupType(KmkAttributeGroupType.SundryAccountMask))
                {
                    if (decimal.Zero != GetZanForKmk(zanMoney, zanMoney.Kmk, false, false))
                    {
                        result.IsSundry = false;
                        return;
                    }
                }
                // 本支店勘定
                else if (zanMoney.Kmk.IsGroupType(KmkAttributeGroupType.BranchShopMask))
                {
                    if (null == criteriaKmk)
                    {
                        criteriaKmk = zanMoney.Kmk;
                    }
                    honshitenPrevMoney += GetZanForAssemble(zanMoney, criteriaKmk, false, false);
                }
            });
            // IsInteroffice is true only when the branch-office sums of both years are zero.
            result.IsInteroffice = (honshitenMoney == decimal.Zero && honshitenPrevMoney == decimal.Zero);
        }
    }
}
