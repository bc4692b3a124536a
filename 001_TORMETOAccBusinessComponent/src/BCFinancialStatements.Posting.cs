/*
 * Turns financial statement axis rows into output entities and decides, row by row, whether each
 * row is printed. It does this by writing flags such as IsAddData, IsRightCalc, IsLowLine and
 * IsUpLine onto the shared FinancialStatementsCondition. The date helpers build the heading text
 * for each period column in 和暦 or 西暦 form, and the MCA variants put a whole period range into a
 * single cell. The Do methods each handle one kind of axis row and read flags left on the
 * condition, or the latest line held by FsPositionManager, so one row's result depends on the rows
 * handled before it. The IsOutput helpers decide visibility from the amounts in ZanMoneyLists, the
 * Is0Yen setting and always-output Kmk, and SwitchPlusMinus turns negative totals positive under
 * ItemName2.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 決算書ビジネスコンポーネント
    /// </summary>
    public partial class BCFinancialStatements : ContextBoundObject, IBCFinancialStatementsInternal, IBCFinancialStatements
    {
        #region 転記

        #region 軸転記

        #region 日付項目

        /// <summary>
        /// 日付項目を転記します。
        /// </summary>
        /// <param name="axis">軸</param>
        /// <param name="condition">抽出条件</param>
        /// <param name="isStartDate">開始日付フラグ</param>
        /// <returns>決算書ビジネスエンティティ</returns>
        private BEFinancialStatements ConvertAxisForDate(BEFinancialStatementsAxis axis, BEAccCondition condition, bool isStartDate)
        {
            // Every branch below assigns itemName, so this empty start value never reaches the
            // entity.
            string itemName = string.Empty;
            // ConvertAxis supplies the base entity, and this method overwrites only its ItemName.
            BEFinancialStatements entity = this.ConvertAxis(axis);

            // A start column takes CalcDateFrom and an end column takes CalcDateTo, whatever the
            // paper type.
            IntDate intDate = isStartDate ? condition.CalcDateFrom : condition.CalcDateTo;

            // 暦モード
            if (condition.KoyomiModeSetting == KoyomiMode.和暦)
            {
                // A 貸借対照表 shows a point in time, so it gets the 現在 suffix instead of 自/至 in both
                // the start and end columns. The start column still uses CalcDateFrom.
                if (axis.PaperType == PaperType.貸借対照表)
                {
                    itemName = string.Format("{0} 現在", intDate.ToAccWarekiString(condition.DisplayGannen, true));
                }
                else if (isStartDate)
                {
                    itemName = string.Format("自　 {0}", intDate.ToAccWarekiString(condition.DisplayGannen, true));
                }
                else
                {
                    itemName = string.Format("至　 {0}", intDate.ToAccWarekiString(condition.DisplayGannen, true));
                }
            }
            else
            {
                if (axis.PaperType == PaperType.貸借対照表)
                {
                    // In this composite format, {0,2:%M} and {0,2:%d} right-align month and day in
                    // a width of two, so month 3 becomes " 3" and month 12 stays "12". This keeps
                    // the headings aligned.
                    itemName = ((DateTime)intDate).ToSeirekiString("{0:yyyy}年 {0,2:%M}月 {0,2:%d}日 現在");
                }
                else if (isStartDate)
                {
                    itemName = ((DateTime)intDate).ToSeirekiString("自　 {0:yyyy}年 {0,2:%M}月 {0,2:%d}日");
                }
                else
                {
                    itemName = ((DateTime)intDate).ToSeirekiString("至　 {0:yyyy}年 {0,2:%M}月 {0,2:%d}日");
                }
            }

            entity.ItemName = itemName;

            return entity;
        }

        /// <summary>
        /// MCAの日付項目を転記します。
        /// </summary>
        /// <param name="axis">軸</param>
        /// <param name="condition">抽出条件</param>
        /// <param name="isStartDate">開始日付フラグ</param>
        /// <returns>決算書ビジネスエンティティ</returns>
        private BEFinancialStatements ConvertAxisForDateMca(BEFinancialStatementsAxis axis, BEAccCondition condition, bool isStartDate)
        {
            BEFinancialStatements entity = this.ConvertAxis(axis);

            // Unlike ConvertAxisForDate, a column here may get an empty name, because the MCA
            // layout puts the whole range in one cell.
            entity.ItemName = ConvertDateForItemNameMca(axis, condition, isStartDate);

            return entity;
        }

        /// <summary>
        /// MCA会計帳簿出力の日付部分のテキストを生成します。
        /// </summary>
        /// <param name="axis">抽出軸</param>
        /// <param name="condition">帳表抽出条件</param>
        /// <param name="isStartDate">日付の開始位置かどうか</param>
        /// <returns>日付部分のテキスト</returns>
        private static string ConvertDateForItemNameMca(BEFinancialStatementsAxis axis, BEAccCondition condition, bool isStartDate)
        {
            string dateString = string.Empty;
            // The calendar setting alone picks the helper; the 和暦 helper takes the whole condition
            // because it also needs DisplayGannen.
            if (condition.KoyomiModeSetting == KoyomiMode.和暦)
            {
                dateString = ConvertDateForWarekiMca(condition, axis.PaperType, isStartDate);
            }
            else
            {
                dateString = ConvertDateForSeirekiMca(condition.CalcDateFrom, condition.CalcDateTo, axis.PaperType, isStartDate);
            }
            return dateString;
        }

        /// <summary>
        /// 日付項目を和暦の文字列に変換します。
        /// </summary>
        /// <param name="condition">抽出条件</param>
        /// <param name="paperType">帳票タイプ</param>
        /// <param name="isStartDate">開始位置どうか</param>
        /// <returns>和暦に変換された項目名</returns>
        private static string ConvertDateForWarekiMca(BEAccCondition condition, PaperType paperType, bool isStartDate)
        {
            // For a 貸借対照表 only the end column carries text: the start column is blank, and the end
            // column gets CalcDateTo with no 現在 suffix.
            if (paperType == PaperType.貸借対照表)
            {
                if (isStartDate)
                {
                    return string.Empty;
                }
                return condition.CalcDateTo.ToAccWarekiString(condition.DisplayGannen, true);
            }

            // For other papers the end column is blank, because the start column below carries
            // both dates.
            if (!isStartDate)
            {
                return string.Empty;
            }

            return string.Format("自　 {0}　　至　 {1}",
                condition.CalcDateFrom.ToAccWarekiString(condition.DisplayGannen, true),
                condition.CalcDateTo.ToAccWarekiString(condition.DisplayGannen, true));
        }

        /// <summary>
        /// 日付項目を西暦の文字列に変換します。
        /// </summary>
        /// <param name="intDateFrom">集計開始日付</param>
        /// <param name="intDateTo">集計終了日付</param>
        /// <param name="paperType">帳票タイプ</param>
        /// <param name="isStartDate">開始位置かどうか</param>
        /// <returns>西暦に変換された項目名</returns>
        private static string ConvertDateForSeirekiMca(IntDate intDateFrom, IntDate intDateTo, PaperType paperType, bool isStartDate)
        {
            // This mirrors ConvertDateForWarekiMca: a blank start column and a bare end date for a
            // 貸借対照表.
            if (paperType == PaperType.貸借対照表)
            {
                if (isStartDate)
                {
                    return string.Empty;
                }
                return ((DateTime)intDateTo).ToSeirekiString("{0:yyyy}年 {0,2:%M}月 {0,2:%d}日");
            }

            // For other papers the end column stays blank, and the start column holds the full
            // range.
            if (!isStartDate)
            {
                return string.Empty;
            }

            // Each half is formatted on its own and then joined with two full-width spaces, so the
            // output matches the 和暦 range layout.
            return string.Format("{0}　　{1}",
                ((DateTime)intDateFrom).ToSeirekiString("自　 {0:yyyy}年 {0,2:%M}月 {0,2:%d}日"),
                ((DateTime)intDateTo).ToSeirekiString("至　 {0:yyyy}年 {0,2:%M}月 {0,2:%d}日"));
        }

        #endregion

        #region 列名(日付以外)

        /// <summary>
        /// 列名を転記します。
        /// </summary>
        /// <param name="axis">軸</param>
        /// <returns>決算書ビジネスエンティティ</returns>
        private BEFinancialStatements ConvertAxisForColumnName(BEFinancialStatementsAxis axis)
        {
            // Non-date column names need nothing beyond the base axis conversion.
            return this.ConvertAxis(axis);
        }

        #endregion

        #endregion

        #region 科目

        /// <summary>
        /// 科目データの転記をします
        /// </summary>
        /// <param name="axis">抽出軸</param>
        /// <param name="entity">決算書ビジネスエンティティ</param>
        /// <param name="manager">位置情報管理クラス</param>
        /// <param name="condition">決算書抽出条件</param>
        /// <param name="kmkList">科目一覧</param>
        private void DoKmk(BEFinancialStatementsAxis axis, BEFinancialStatements entity, FsPositionManager manager, FinancialStatementsCondition condition, List<BEKmk> kmkList)
        {
            // 科目行出力
            condition.IsAddData = this.IsOutputKmk(axis.Kmk, axis.ChildKmkList, condition.ZanMoneyLists, condition.Is0Yen);

            // IsAddData was just computed from the current and previous amounts of axis.Kmk plus
            // its ChildKmkList. The Is0Yen setting or an always-output Kmk can force it true.
            if (condition.IsAddData)
            {
                // 表示できる金額が20桁以上の場合は、計算行を削除します。
                if (condition.IsRightCalc)
                {
                    // IsRightCalc still holds the value left by an earlier row at this point. A
                    // printed Kmk row therefore removes the pending right-side calc line before
                    // the flag is set again below. Swapping these two steps would let a row clear
                    // its own setting.
                    manager.ClearLatestCalcWithMoney2();
                }

                // 30桁以上を切り捨て表示するにチェックが入っていたら２を空にします(ItemType=3の時は処理を行わない)
                // 但し、計算行以外
                if (axis.MoneyDisplayMode == MoneyDisplayMode.表示１と表示２)
                {
                    // This sets the flag for the rows that follow. Resetting IsClearRightCalc
                    // keeps the flag from being cleared, because a Kmk row was printed.
                    condition.IsRightCalc = true;

                    // 科目行が出力されてた場合は、条件を削除
                    condition.IsClearRightCalc = false;
                }

            }
            else
            {
                // 科目行が出力されてなければ、クリア条件を削除
                condition.IsClearRightCalc = false;
            }

            // 科目の場合、元になるグループ種別２があれば、ひとつ上の行に下線を作成する
            if (axis.PaperType != PaperType.貸借対照表 && axis.GroupType2 > 0)
            {
                // The flag asks for an underline under the line above. IsClearLowLine is reset so
                // the request is not dropped before it is used.
                condition.IsLowLine = true;

                condition.IsClearLowLine = false;
            }

            // This runs whether or not the row is printed, so in a 会計帳簿 the zero amounts on the
            // entity are nulled either way.
            this.SetNullForKmk(condition.BookType, entity, kmkList);
        }

        #endregion

        #region 科目(1行目)

        /// <summary>
        /// 科目(1行目)の処理をします。
        /// </summary>
        /// <param name="axis">抽出軸</param>
        /// <param name="position">位置情報</param>
        /// <param name="manager">位置情報管理クラス</param>
        /// <param name="condition">決算書抽出条件</param>
        private void DoLine1(BEFinancialStatementsAxis axis, DataPosition position, FsPositionManager manager, FinancialStatementsCondition condition)
        {
            // For a 当期純利益 row, the latest line in the manager is deleted before anything else. The
            // checks below then look at the line before it.
            if (axis.CustomCalc == FsCustomCalc.当期純利益)
            {
                manager.DeleteLatestLine();

                if (condition.BookType == BookType.会計帳簿)
                {
                    // In a 会計帳簿 this row itself is never added. If the remaining latest line is
                    // not a line, IsUpLine asks for a line above instead.
                    condition.IsAddData = false;

                    // 前期だけしか値がなく当期がなく本体に名称だけ出力されるため、フラグを立てる
                    if (!manager.IsLatestLine())
                    {
                        condition.IsUpLine = true;
                    }

                }
                else
                {
                    // 計算行に金額が出力されていなければ、下線は引かない
                    if (manager.GetCount(position) == 0)
                    {
                        // In other books the row is dropped when nothing at this position has an
                        // amount. With no printed amounts there is no total to underline.
                        condition.IsAddData = false;
                        return;
                    }
                }
            }

            else if (condition.IsLowLine)
            {
                if (condition.BookType == BookType.会計帳簿)
                {
                    // A null result, meaning no latest line, differs from all three types below,
                    // so it also drops the row.
                    FsDisplayItemType? itemType = manager.GetLatestDisplayItemType();
                    if ((itemType != FsDisplayItemType.区分行名称付下線計算) &&
                       (itemType != FsDisplayItemType.計算) &&
                       (itemType != FsDisplayItemType.区分行計算付下線))
                    {
                        // In a 会計帳簿 the line is kept only under a 区分行名称付下線計算, 計算 or 区分行計算付下線 line.
                        // DoLine1 only ever sets IsAddData to false, so otherwise the incoming
                        // value stays.
                        condition.IsAddData = false;
                    }

                }
                else
                {
                    // 金額が両方なしの場合、区切り線を引かない
                    if (!manager.IsLatestBothMoney() && !manager.IsLatestBlockAndMoney2())
                    {
                        // In other books the separator stays only if the latest line has both
                        // amounts, or is a block with Money2.
                        condition.IsAddData = false;
                    }
                }
            }
            else
            {
                // With neither 当期純利益 nor a pending IsLowLine, the line row itself is dropped. A
                // line above is requested instead, unless the latest line already is one.
                condition.IsAddData = false;

                if (!manager.IsLatestLine())
                {
                    condition.IsUpLine = true;
                }

            }
        }

        #endregion

        #region 科目(2行目)

        /// <summary>
        /// 科目(2行目)の処理をします。
        /// </summary>
        /// <param name="axis">抽出軸</param>
        /// <param name="entity">決算書ビジネスエンティティ</param>
        /// <param name="condition">決算書抽出条件</param>
        private void DoParagraph(BEFinancialStatementsAxis axis, BEFinancialStatements entity, FinancialStatementsCondition condition)
        {
            // The visibility test can force IsAddData either way. The sign flip happens only for
            // rows that will print, and SetNulForCalcItem runs in both cases.
            if (this.IsOutputCalcItem(axis, condition))
            {
                condition.IsAddData = true;

                this.SwitchPlusMinus(axis, entity, condition);
            }
            else
            {
                condition.IsAddData = false;
            }

            this.SetNulForCalcItem(condition, axis, entity);
        }

        /// <summary>
        /// 科目(1,2行目)の処理をします。
        /// </summary>
        /// <param name="axis">抽出軸</param>
        /// <param name="entity">決算書ビジネスエンティティ</param>
        /// <param name="condition">決算書抽出条件</param>
        private void DoParagraphCalc(BEFinancialStatementsAxis axis, BEFinancialStatements entity, FinancialStatementsCondition condition)
        {
            // The steps and their order are the same as in DoParagraph, for rows that carry both
            // the first and second line.
            if (this.IsOutputCalcItem(axis, condition))
            {
                condition.IsAddData = true;

                this.SwitchPlusMinus(axis, entity, condition);
            }
            else
            {
                condition.IsAddData = false;
            }

            this.SetNulForCalcItem(condition, axis, entity);
        }

        #endregion

        #region ブロック

        /// <summary>
        /// ブロックの処理をします。
        /// </summary>
        /// <param name="axis">抽出軸</param>
        /// <param name="entity">決算書ビジネスエンティティ</param>
        /// <param name="condition">決算書抽出条件</param>
        private void DoBlock(BEFinancialStatementsAxis axis, BEFinancialStatements entity, FinancialStatementsCondition condition)
        {
            // IsBlock is only set here, never reset, so later rows that receive this condition
            // still see it.
            condition.IsBlock = true;

            // true selects the 当期 amounts and false selects the 前期 amounts, as the checks inside
            // the lambda below show.
            List<BEZanCalc> zanMoneyList = condition.ZanMoneyLists.GetZanList(true);
            List<BEZanCalc> zanMoneyPreviousList = condition.ZanMoneyLists.GetZanList(false);

            // If any of the axis group types matches an always-output Kmk, this whole test is
            // skipped and IsAddData keeps whatever value it came in with.
            if (!axis.GroupTypeList.Exists(groupType => condition.AlwaysOutputKmkList.Exists(kmk => kmk.IsGroupType(groupType))))
            {
                // グループ種別が異なる科目が含まれているか確認
                List<BEKmk> kmkList = condition.KmkList.FindAll(
                    kmk => axis.GroupTypeList.Exists(groupType => kmk.IsGroupType(groupType)));

                // The block is shown if at least one Kmk in its group types has a non-zero 当期
                // amount. In a 会計帳簿, a non-zero 前期 amount is also enough. For example, 当期 0 and 前期
                // 1,000 shows the block in a 会計帳簿 but hides it in other books.
                condition.IsAddData = kmkList.Exists(kmk =>
                {
                    // 同一の科目で当期の金額が0以外でなければブロックを表示する
                    if (GetZanForKmk(zanMoneyList.Find(zan => zan.Kmk.Id == kmk.Id), kmk, false, false) != 0)
                    {
                        return true;
                    }

                    // 会計帳簿で、前期の金額があれば、当期が0でもブロックを表示する
                    if (condition.BookType == BookType.会計帳簿
                        && GetZanForKmk(zanMoneyPreviousList.Find(zan => zan.Kmk.Id == kmk.Id), kmk, false, false) != 0)
                    {
                        return true;
                    }

                    return false;
                });

                // 自行は0円表示の時、全てに出力し、全て0の場合でも表示続けるようにする
                if (condition.Is0Yen)
                {
                    // Is0Yen overrides the amount test, so a block whose amounts are all zero is
                    // still printed.
                    condition.IsAddData = true;
                }
            }

            // The right-side calc flag and the sign flip apply only to blocks that will print.
            if (condition.IsAddData)
            {
                // 右計算行処理で、帳票パターンが会計帳簿以外
                if (condition.BookType != BookType.会計帳簿)
                {
                    // 表示できる金額が20桁以上の場合は、計算行を削除します。
                    // 帳表の彩色パターンがブロック以外で、金額が出力される場合のみ、右計算行処理をします
                    // さらに会計帳簿以外の場合のみ。会計帳簿は行計算を左側。残高を右ふたつ(同一行)で出力
                    if (axis.MoneyDisplayMode == MoneyDisplayMode.表示１と表示２)
                    {
                        condition.IsRightCalc = true;
                    }
                }

                // SwitchPlusMinus may replace ItemName and the amounts. SetNulForCalcItem runs
                // afterwards on the final values, whether or not the block prints.
                this.SwitchPlusMinus(axis, entity, condition);
            }

            this.SetNulForCalcItem(condition, axis, entity);
        }

        #endregion

        #region 計算行

        ///<summary>
        ///計算行の処理をします。
        ///</summary>
        ///<param name="axis">抽出軸</param>
        ///<param name="entity">決算書ビジネスエンティティ</param>
        ///<param name="condition">決算書抽出条件</param>
        private void DoCalc(BEFinancialStatementsAxis axis, BEFinancialStatements entity, FinancialStatementsCondition condition)
        {
            // Unlike DoBlock, IsAddData is set in both branches here, so the outcome does not
            // depend on the value left by earlier rows.
            if (this.IsOutputCalcItem(axis, condition))
            {
                condition.IsAddData = true;

                // 右計算行処理で、帳票パターンが会計帳簿以外
                if (condition.BookType != BookType.会計帳簿)
                {
                    // 表示できる金額が20桁以上の場合は、計算行を削除します。
                    // 帳表の彩色パターンがブロック以外で、金額が出力される場合のみ、右計算行処理をします
                    // さらに会計帳簿以外の場合のみ。会計帳簿は行計算を左側。残高を右ふたつ(同一行)で出力
                    if (axis.MoneyDisplayMode == MoneyDisplayMode.表示１と表示２)
                    {
                        // A 会計帳簿 never sets the right-side calc flag here. Its calc amount goes on
                        // the left and its balances in the two right columns of the same line.
                        condition.IsRightCalc = true;
                    }
                }

                this.SwitchPlusMinus(axis, entity, condition);
            }
            else
            {
                condition.IsAddData = false;
            }

            // SetNulForCalcItem runs even for rows that will not print.
            this.SetNulForCalcItem(condition, axis, entity);
        }

        #endregion

        #region 部門間振替

        /// <summary>
        /// 部門間振替の処理をします。
        /// </summary>
        /// <param name="entity">決算書ビジネスエンティティ</param>
        /// <param name="condition">決算書抽出条件</param>
        private void DoInterdivisionalTransfer(BEFinancialStatements entity, FinancialStatementsCondition condition)
        {
            // Null amounts count as absent. For example, Money null and Money2 0 give false, while
            // Money 0 and Money2 -300 give true.
            if ((entity.Money.HasValue && entity.Money.Value != 0) || (entity.Money2.HasValue && entity.Money2.Value != 0))
            {
                condition.IsAddData = true;
            }
            else
            {
                condition.IsAddData = false;
            }

        }

        #endregion

        #region 摘要

        /// <summary>
        /// 摘要の処理をします。
        /// </summary>
        /// <param name="axis">抽出軸</param>
        /// <param name="condition">決算書抽出条件</param>
        /// <param name="dataPattern">帳票パターン</param>
        private void DoCaution(
            BEFinancialStatementsAxis axis,
            FinancialStatementsCondition condition,
            int dataPattern)
        {
            // 企業会計の場合に消費税等科目か確認
            if (
                    (ApplicationInfo.Type == ApplicationType.Acc)
                &&
                    (axis.GroupType == KmkAttributeGroupTool.GetGroupType(dataPattern, KmkAttributeGroupType.仮払消費税等))
                )
            {
                // 特例消費税科目
                condition.IsDeletedKmk = true;
            }
            else
            {
                // IsDeletedKmk and IsCaution are only set here, never reset, and which one is set
                // depends on the application type and the group type.
                condition.IsCaution = true;
            }

            // 自行が未計上、かつ他行の金額も存在しない場合は出力しない
            if (axis.Money1 == 0 && axis.Money2 == 0)
                condition.IsAddData = false;

            // In the zero test above, a null Money1 or Money2 never equals 0, so a row with a null
            // amount keeps its incoming IsAddData. Is0Yen then forces the row out either way.
            if (condition.Is0Yen)
            {
                condition.IsAddData = true;
            }
        }

        #endregion
        #region 結合

        /// <summary>
        /// 結合の処理をします。
        /// </summary>
        /// <param name="axis">抽出軸</param>
        /// <param name="manager">位置情報</param>
        /// <param name="condition">決算書抽出条件</param>
        /// <param name="entity">決算書ビジネスエンティティ</param>
        private void DoAssemble(BEFinancialStatementsAxis axis, FsPositionManager manager, FinancialStatementsCondition condition, BEFinancialStatements entity)
        {
            // The assembled row is dropped when none of its child Kmk would print on its own.
            // Otherwise the incoming IsAddData is kept, not set to true.
            if (!axis.ChildKmkList.Exists(child => this.IsOutputKmk(child, null, condition.ZanMoneyLists, condition.Is0Yen)))
            {
                condition.IsAddData = false;
            }

            // From here the right-side calc and underline handling is the same as in DoKmk, so
            // both kinds of row leave the condition in the same state.
            if (condition.IsAddData)
            {
                // 表示できる金額が20桁以上の場合は、計算行を削除します。
                if (condition.IsRightCalc)
                {

                    // This uses the IsRightCalc value left by an earlier row, before this row sets
                    // it again.
                    manager.ClearLatestCalcWithMoney2();
                }

                // 30桁以上を切り捨て表示するにチェックが入っていたら２を空にします(ItemType=3の時は処理を行わない)
                // 但し、計算行以外
                if (axis.MoneyDisplayMode == MoneyDisplayMode.表示１と表示２)
                {
                    // This sets the flag for the rows that follow, and resets IsClearRightCalc so
                    // it is not cleared.
                    condition.IsRightCalc = true;

                    // 科目行が出力されてた場合は、条件を削除
                    condition.IsClearRightCalc = false;
                }

            }
            else
            {
                // 科目行が出力されてなければ、クリア条件を削除
                condition.IsClearRightCalc = false;
            }

            // 科目の場合、元になるグループ種別２があれば、ひとつ上の行に下線を作成する
            if (axis.PaperType != PaperType.貸借対照表 && axis.GroupType2 > 0)
            {
                // As in DoKmk, a non-貸借対照表 row with a GroupType2 asks for an underline above it.
                condition.IsLowLine = true;

                condition.IsClearLowLine = false;
            }

            // Unlike DoKmk, this calls SetNulForCalcItem rather than SetNullForKmk.
            this.SetNulForCalcItem(condition, axis, entity);
        }

        #endregion

        #endregion

        #region 計算判定

        /// <summary>
        /// 売上原価関連の科目が出力するかどうかを判定します。
        /// </summary>
        /// <param name="condition">決算書抽出条件</param>
        /// <returns>売上原価関連の項目を表示するかどうか</returns>
        private bool IsOutputUriageGenka(FinancialStatementsCondition condition)
        {
            List<BEKmk> kmkList = condition.KmkList;
            // Each flag is true when at least one Kmk of that group type would print under the
            // same rules as a single Kmk row.
            bool has = kmkList.Exists(kmk => kmk.IsGroupType(KmkAttributeGroupType.当期仕入高) && this.IsOutputKmk(kmk, null, condition.ZanMoneyLists, condition.Is0Yen));
            bool sales = kmkList.Exists(kmk => kmk.IsGroupType(KmkAttributeGroupType.当期製品経費) && this.IsOutputKmk(kmk, null, condition.ZanMoneyLists, condition.Is0Yen));
            bool manufacturing = kmkList.Exists(kmk => kmk.IsGroupType(KmkAttributeGroupType.当期仕掛品経費) && this.IsOutputKmk(kmk, null, condition.ZanMoneyLists, condition.Is0Yen));

            // ANDで比較するとfalseになってしまい、計算行の出力が行われず、残高があるのに出力されない問題に対処
            bool dummy = false;
            // With 当期仕入高 present, either expense group is enough. Without it, both are needed. For
            // example, has false, sales true and manufacturing false gives false, while has true
            // with the same inputs gives true.
            if (has)
            {
                dummy = sales || manufacturing;
            }
            else
            {
                dummy = sales && manufacturing;
            }

            return dummy;
        }

        /// <summary>
        /// 計算項目を表示するかどうかを判定します。
        /// </summary>
        /// <param name="axis">抽出軸</param>
        /// <param name="condition">決算書抽出条件</param>
        /// <returns>計算項目を表示するかどうか</returns>
        private bool IsOutputCalcItem(BEFinancialStatementsAxis axis, FinancialStatementsCondition condition)
        {
            // Is0Yen makes every calc item visible before any type-specific check.
            if (condition.Is0Yen)
            {
                return true;
            }

            if (axis.CustomCalc == FsCustomCalc.売りあげ原価)
            {
                // A 売りあげ原価 row depends on which 仕入 and 経費 groups print, not on its own group
                // types.
                return this.IsOutputUriageGenka(condition);
            }
            // 手動項目は以下のロジックで判定できないため、ここで処理する
            else if
                (
                   axis.DisplayItemType == FsDisplayItemType.手動項目
                )
            {
                // 指定されたページ種別が「貸借対照表」かつ部分合計、かつ今期集計TBがなければ出力しない
                if (
                    axis.PaperType == PaperType.貸借対照表
                    && axis.DisplayMode == DisplayMode.部分合計
                    && (!condition.Condition.OtherCondition.IsCurProfit)
                   )
                {
                    // Only this combination hides a 手動項目: a 貸借対照表 部分合計 when IsCurProfit is false.
                    // Every other 手動項目 prints.
                    return false;
                }
                return true;
            }
            else
            {
                // All remaining calc items are judged on both 当期 and 前期 amounts.
                return this.IsOutputCalcItemHelper(condition.ConnectKmkDictionary, axis, condition, IsOutputFlag.Both);
            }
        }

        /// <summary>
        /// 計算項目を表示するかどうかを判定します。
        /// </summary>
        /// <param name="connectKmkDictionary">繋がった科目の一覧</param>
        /// <param name="axis">抽出軸</param>
        /// <param name="condition">決算書抽出条件</param>
        /// <param name="isOutputFlag">出力フラグ</param>
        /// <returns>計算項目を表示するかどうか</returns>
        private bool IsOutputCalcItemHelper(Dictionary<string, List<BEKmk>> connectKmkDictionary, BEFinancialStatementsAxis axis,
            FinancialStatementsCondition condition, IsOutputFlag isOutputFlag)
        {
            // 自行が0円表示の場合、常に表示
            if (condition.Is0Yen)
            {
                // Callers reach this only after IsOutputCalcItem has already returned for Is0Yen,
                // but the helper also returns here when called on its own.
                return true;
            }

            // 貸借対照表(項目タイプ１２から１４)を初めに判定し、対象で且つ指定した出力フラグで金額が
            // あった場合は、表示する
            // 但し、アプリケーション種別が該当する場合のみ
            if (ApplicationInfo.Type == ApplicationType.Koueki)
            {
                // 貸借対照表(項目タイプ１２から１４)
                if (IsBSTotalData(axis, condition.DataPattern))
                {
                    // 指定した出力フラグの金額があるか
                    if (HasMoney(axis, isOutputFlag))
                    {
                        // Only in the Koueki application can a 貸借対照表 total print on the presence
                        // of an axis amount alone, before any Kmk amounts are looked at.
                        return true;
                    }
                }
            }

            // When both amounts are shown, the category comes from GroupCategory2 instead of
            // GroupCategory.
            GroupCategory groupCategory = (axis.MoneyDisplayMode == MoneyDisplayMode.表示１と表示２) ? axis.GroupCategory2 : axis.GroupCategory;

            // An always-output Kmk in any of the axis group types makes the item visible without
            // looking at amounts.
            if (axis.GroupTypeList.Exists(groupType => condition.AlwaysOutputKmkList.Exists(kmk => kmk.IsGroupType(groupType))))
            {
                return true;
            }

            // 自行が0円表示の場合
            // 全てに出力し、全て0の場合でも表示続けるようにする
            if (condition.Is0Yen)
            {
                condition.IsAddData = true;
            }

            // 計算項目を出力するかフラグチェック
            if (groupCategory == GroupCategory.総合計算 || groupCategory == GroupCategory.GCATEGORY_JIGYOU_KEIN_TEN_KIN)
            {
                // FindAll returns a new list, so adding the connected Kmk below does not change
                // condition.KmkList.
                List<BEKmk> kmkList = condition.KmkList.FindAll(kmk => axis.GroupTypeList.Exists(groupType => kmk.IsGroupType(groupType)));
                List<BEZanCalc> zanMoneyList = condition.ZanMoneyLists.GetZanList(true);
                List<BEZanCalc> zanMoneyPreviousList = condition.ZanMoneyLists.GetZanList(false);
                List<BEKmk> connectKmk = new List<BEKmk>();

                kmkList.ForEach(kmk =>
                {
                    if (connectKmkDictionary.ContainsKey(kmk.Code))
                    {
                        // For each Kmk whose Code is a key in the dictionary, the connected Kmk it
                        // maps to join the set that is checked. An amount on any connected Kmk
                        // then makes the total visible.
                        connectKmk.AddRange(connectKmkDictionary[kmk.Code]);
                    }
                });

                kmkList.AddRange(connectKmk);

                // 指定カテゴリの科目のうちにどれか一つの科目の金額が0以外だったらTrueを返す。
                return kmkList.Exists(kmk =>
                {
                    // These two flags are kept separate so the switch below can pick either period
                    // or both.
                    bool hasZanThis = false;    // 該当期のみの残高額が0ではない場合はTrue
                    bool hasZanPrevious = false; // 同上。前期のみの場合はTrue

                    // 当該期の残高情報があるかのチェック
                    if (GetZanForKmk(zanMoneyList.Find(zan => zan.Kmk.Id == kmk.Id), kmk, false, (axis.PaperType != PaperType.貸借対照表)) != 0)
                    {
                        hasZanThis = true;
                    }

                    // 会計帳簿で、前期の金額があれば、当期が0でも計算行を表示する
                    if (condition.BookType == BookType.会計帳簿
                        && GetZanForKmk(zanMoneyPreviousList.Find(zan => zan.Kmk.Id == kmk.Id), kmk, false, (axis.PaperType != PaperType.貸借対照表)) != 0)
                    {
                        hasZanPrevious = true;
                    }

                    bool flagZan = false;
                    // IsOutputCalcItem always passes Both, so a total shows if either period of
                    // any listed Kmk is non-zero. 前期 counts only in a 会計帳簿.
                    switch (isOutputFlag)
                    {
                        case IsOutputFlag.This:
                            flagZan = hasZanThis;
                            break;
                        case IsOutputFlag.Previous:
                            flagZan = hasZanPrevious;
                            break;
                        case IsOutputFlag.Both:
                            // 当期と前期のいずれかの金額が0以外であればTrueを返す。
                            flagZan = hasZanThis | hasZanPrevious;
                            break;
                    }
                    return flagZan;
                });
            }

            // Categories other than the two checked above are shown without an amount check.
            return true;    // その他は出力
        }

        /// <summary>
        /// 貸借対照表項目かどうかを判定します。
        /// </summary>
        /// <param name="axis">抽出軸</param>
        /// <param name="dataPattern">帳票パターン</param>
        /// <returns>貸借対照表項目かどうか</returns>
        private static bool IsBSTotalData(BEFinancialStatementsAxis axis, int dataPattern)
        {
            // An item counts as a 貸借対照表 total if it is either the total assets total or the total
            // liabilities and net assets total, as judged from the display type, category, group
            // type and data pattern.
            if (IsTotalAssets(axis.DisplayItemType, axis.GroupCategory, axis.GroupType, dataPattern))
            {
                return true;
            }

            if (IsTotalLiabilitiesAndNetAsset(axis.DisplayItemType, axis.GroupCategory, axis.GroupType, dataPattern))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 指定した出力フラグの金額があるかどうかを判定します。
        /// </summary>
        /// <param name="axis">抽出軸</param>
        /// <param name="isOutputFlag">出力フラグ</param>
        /// <returns>金額があるかどうか</returns>
        private static bool HasMoney(BEFinancialStatementsAxis axis, IsOutputFlag isOutputFlag)
        {
            // The flags map to Previous→Money1 and This→Money2 and test only whether a value is
            // present. A value of 0 still counts as present.
            bool has = false;
            switch (isOutputFlag)
            {
                case IsOutputFlag.Previous:
                    has = axis.Money1.HasValue;
                    break;
                case IsOutputFlag.This:
                    has = axis.Money2.HasValue;
                    break;
                case IsOutputFlag.Both:
                    // Both is true if either amount has a value. For example, Money1 null and
                    // Money2 0 gives true.
                    has = (!axis.Money1.HasValue) ? axis.Money2.HasValue : true;
                    break;
                default:
                    // Any flag outside the three cases is an error rather than a silent false.
                    throw AccExceptionFactory.CreateInvalidEnumException("残高表示フラグ");
            }

            return has;
        }

        /// <summary>
        /// 科目を表示するかどうかを判定します。
        /// </summary>
        /// <param name="kmk">科目</param>
        /// <param name="childKmkList">子科目のリスト</param>
        /// <param name="zanMoneyLists">残高情報リスト</param>
        /// <param name="is0Yen">0円表示かどうか</param>
        /// <returns>科目を表示するかどうか</returns>
        private bool IsOutputKmk(BEKmk kmk, List<BEKmk> childKmkList, ZanMoneyLists zanMoneyLists, bool is0Yen)
        {
            // A null or empty Kmk is never output, even when Is0Yen is set.
            if (AxisTool.KmkIsNullOrEmpty(kmk))
            {
                return false;
            }

            if (is0Yen)
            {
                return true;
            }

            // An always-output Kmk prints even when all its amounts are zero.
            if (IsAlwaysOutputKmk(kmk))
            {
                return true;
            }

            List<BEZanCalc> zanMoneyList = zanMoneyLists.GetZanList(true);
            List<BEZanCalc> zanMoneyPreviousList = zanMoneyLists.GetZanList(false);

            // Despite their names, money1 holds the 当期 sum and money2 the 前期 sum, taken from the
            // true and false lists.
            decimal money1 = GetZanForKmk(zanMoneyList.Find(zan => zan.Kmk.Id == kmk.Id), kmk, false, false);
            decimal money2 = GetZanForKmk(zanMoneyPreviousList.Find(zan => zan.Kmk.Id == kmk.Id), kmk, false, false);

            if (childKmkList != null)
            {
                childKmkList.ForEach(child =>
                {
                    // The child amounts are added to the parent's, so a parent with zero of its
                    // own still prints when any child has an amount. For example, parent 0 and a
                    // child at -200 gives -200, so the Kmk prints.
                    money1 += GetZanForKmk(zanMoneyList.Find(zan => zan.Kmk.Id == child.Id), kmk, false, false);
                    money2 += GetZanForKmk(zanMoneyPreviousList.Find(zan => zan.Kmk.Id == child.Id), kmk, false, false);
                });
            }

            // The test is on the sums, so a parent of +100 and a child of -100 in the same period
            // net to 0 and are hidden when the other period is also 0.
            if (money1 == 0 && money2 == 0)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region プラスマイナス

        /// <summary>
        /// ＋－反転に処理をします。
        /// </summary>
        /// <param name="axis">抽出軸</param>
        /// <param name="entity">決算書ビジネスエンティティ</param>
        /// <param name="condition">決算書抽出条件</param>
        private void SwitchPlusMinus(BEFinancialStatementsAxis axis, BEFinancialStatements entity, FinancialStatementsCondition condition)
        {
            // Multiplying by -1 turns the negative amounts into positives. ItemName2 then carries
            // the wording for the opposite sign.
            int switchValue = -1;

            if (condition.BookType == BookType.会計帳簿)
            {
                // 表示モード情報が「計算行」または「部分合計」である場合
                // ※貸借対照表の場合、表示モードが[0]の状態で来る場合もありますので、
                //   ＋－反転の条件に含めておいてください。
                if (axis.DisplayMode == DisplayMode.計算行 || axis.DisplayMode == DisplayMode.部分合計)
                {
                    // 表示項目１（前期）＜０
                    bool negative1 = axis.Money1 < 0;

                    // 表示項目１（当期）＜０
                    bool negative2 = axis.Money2 < 0;

                    // 表示項目名が不一致か
                    condition.IsDifferentName = !(negative1 == negative2);

                    // 表示項目１（前期）＜０　かつ　表示項目２（当期）＜０
                    if (negative1 && negative2)
                    {
                        // Both periods are flipped together, because a 会計帳簿 shows them on one line
                        // under one name. For example, -500 and -300 become 500 and 300 under
                        // ItemName2.
                        entity.ItemNameType = FsItemNameType.データベースの科目名;
                        entity.ItemName = axis.ItemName2;

                        entity.Money = axis.Money1 * switchValue;
                        entity.Money2 = axis.Money2 * switchValue;
                    }
                }
            }
            else
            {
                // 会計帳簿以外の場合には、計算行以外は処理したくない。
                // 表示モード情報が「計算行」または「部分合計」である場合
                // ※貸借対照表の場合、表示モードが[0]の状態で来る場合もありますので、
                //   ＋－反転の条件に含めておいてください。

                if (axis.DisplayMode == DisplayMode.計算行 || axis.DisplayMode == DisplayMode.部分合計)
                {
                    // 帳票項目類の金額がマイナスの場合
                    if (axis.MoneyDisplayMode == MoneyDisplayMode.表示１のみ && axis.Money1 < 0)
                    {
                        // 表示項目１（前期）＜０
                        entity.ItemNameType = FsItemNameType.データベースの科目名;
                        // With only 表示１ shown, just Money and the name change, so Money2 keeps its
                        // original value.
                        entity.ItemName = axis.ItemName2;
                        entity.Money = axis.Money1 * switchValue;
                    }
                    if (axis.MoneyDisplayMode == MoneyDisplayMode.表示２のみ && axis.Money2 < 0)
                    {
                        // 表示項目２（当期）＜０
                        entity.ItemNameType = FsItemNameType.データベースの科目名;
                        // With only 表示２ shown, just Money2 and the name change. In any other
                        // MoneyDisplayMode neither branch runs, and the row keeps its signs.
                        entity.ItemName = axis.ItemName2;
                        entity.Money2 = axis.Money2 * switchValue;
                    }

                }
            }
        }

        #endregion

        #region ユーティリティ

        /// <summary>
        /// 位置情報を取得します。
        /// </summary>
        /// <param name="position">表示位置</param>
        /// <param name="defaultValue">初期値</param>
        /// <param name="isSE">期中仕訳情報の編集用</param>
        /// <returns>位置情報</returns>
        private DataPosition GetPosition(int position, DataPosition defaultValue, bool isSE)
        {
            // つじつま合わせ
            // 見出し位置が未指定、かつ期中仕訳入力チェックボックスにて前期が選択された場合、
            // 末尾に出力されるので、日付の編集用表示位置をずらす必要あり。
            if ((isSE == true) && (position != 0))
            {
                // When isSE is set, a non-zero position moves up by one, while 0 stays 0. For
                // example, position 2 becomes 3 before the enum check.
                position = position + 1;
            }

            // If the resulting number is not a defined DataPosition, defaultValue is returned
            // instead. This includes a value pushed past the last member by the shift above.
            if (EntityValidator.IsSafeEnum(position, typeof(DataPosition)))
            {
                return (DataPosition)position;
            }
            else
            {
                return defaultValue;
            }
        }

        #endregion

        #region 科目

        /// <summary>
        /// 科目に設定したNULLを設定します。
        /// </summary>
        /// <param name="bookType">部分合計タイプ</param>
        /// <param name="entity">決算書ビジネスエンティティ</param>
        /// <param name="kmkList">科目一覧</param>
        private void SetNullForKmk(BookType bookType, BEFinancialStatements entity, List<BEKmk> kmkList)
        {
            // 会計帳簿の貸借対照表の場合、科目行の金額は0であっても残高・全共通パターン（０以外表示）
            // のみ０をクリアする。

            if (bookType == BookType.会計帳簿)
            {
                // 常に出力する科目の場合はスルー
                BEKmk kmk = kmkList.Find(item => item.Id == entity.KmkId);
                // The object cast makes this a plain reference check for null. If the Kmk is not
                // found in kmkList, the amounts are still cleared below.
                if ((object)kmk != null && IsAlwaysOutputKmk(kmk))
                {
                    return;
                }

                // Only an exact 0 becomes null, so the row prints blank instead of 0. A null
                // amount stays null, and other books keep their zeros.
                if (entity.Money == 0)
                {
                    entity.Money = null;
                }
                if (entity.Money2 == 0)
                {
                    entity.Money2 = null;
                }
            }
        }

        #endregion
    }
}
