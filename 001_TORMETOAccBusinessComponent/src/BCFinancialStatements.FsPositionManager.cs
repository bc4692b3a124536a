/*
 * Builds and orders the rows of a financial statement report. The merge methods insert rows into
 * an axis list: three zero-amount retroaction rows go before each opening-balance row, and one row
 * per balance summary goes in code or text order under its parent row. The profit helpers move the
 * current-profit row, and SetDivisionString sets the labels of statement-of-changes rows.
 * FsPositionManager stages output rows in six nested levels, from Title down to Kmk, each with a
 * counter of rows that make the level worth keeping. SetEntity carries every level below the given
 * one up into it, and a level whose counter is zero is cleared instead of carried, so headings and
 * lines with nothing under them drop out. Reading Image carries all levels into the final list
 * when any counter is positive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BusinessComponent;
using TORMETO.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 決算書一覧表ビジネスコンポーネントクラス　
    /// </summary>
    public partial class BCFinancialStatements : ContextBoundObject, IBCFinancialStatementsInternal, IBCFinancialStatements
    {
        #region 貸借対照表
        /// <summary>
        /// 決算書用の軸データを作成します。遡及用
        /// </summary>
        /// <param name="axisList">軸データ</param>
        private void MergeRetroactionWithAxis(List<BEFinancialStatementsAxis> axisList)
        {
            // The opening-balance rows are collected before the loop, because the loop inserts
            // into axisList and must not see the rows it adds.
            List<BEFinancialStatementsAxis> zenZanList = axisList.FindAll((BEFinancialStatementsAxis target) =>
            {
                return target.SeRowType == SERowType.Zenzan;
            });
            List<BEFinancialStatementsAxis> prevRetroList = new List<BEFinancialStatementsAxis>();
            List<BEFinancialStatementsAxis> retroList = new List<BEFinancialStatementsAxis>();
            //前期首残高、遡及による影響額、遡及後期首残高の３行を出力するのみ。
            zenZanList.ForEach((BEFinancialStatementsAxis zenZanAxis) =>
            {

                // The index is looked up again on each pass because rows inserted for earlier
                // opening-balance rows shift it. Post-increment on pos puts the three clones in
                // order directly before the original: for a row at index 4 they land at 4, 5 and
                // 6, and the original moves to 7.
                int pos = axisList.IndexOf(zenZanAxis);
                BEFinancialStatementsAxis axis = zenZanAxis.Clone();
                // Each clone keeps the original's other values but gets zero amounts; only the row
                // type, and for the third clone the display type, differs.
                axis.SeRowType = SERowType.PrevRetroactionZenZan;
                axis.Money1 = decimal.Zero;
                axis.Money2 = decimal.Zero;
                prevRetroList.Add(axis);
                axisList.Insert(pos++, axis);

                axis = zenZanAxis.Clone();
                axis.SeRowType = SERowType.Retroaction;
                axis.Money1 = decimal.Zero;
                axis.Money2 = decimal.Zero;
                retroList.Add(axis);
                axisList.Insert(pos++, axis);

                axis = zenZanAxis.Clone();
                // The third clone is shown as a plain ruled line of Normal type, not as a balance
                // row.
                axis.DisplayItemType = FsDisplayItemType.NormalLine;
                axis.SeRowType = SERowType.Normal;
                axis.Money1 = decimal.Zero;
                axis.Money2 = decimal.Zero;
                axisList.Insert(pos++, axis);
            });
        }

        /// <summary>
        /// 決算書用の軸、残高データをマージします
        /// </summary>
        /// <param name="axisList">軸データ</param>
        /// <param name="zanSEList">残高データ</param>
        private void MergeZanWithAxis(List<BEFinancialStatementsAxis> axisList, List<BEZanCalc> zanSEList, DatabaseCollationType collationType, BEAccCondition beCondition)
        {
            //摘要ごとに行を登録する
            zanSEList.ForEach((BEZanCalc zanMoney) =>
            {
                // A balance without summary text adds no row.
                if (string.IsNullOrEmpty(zanMoney.Summary))
                    return;

                // && binds tighter than ||, so each flag is paired with its own account group. On
                // a match the summary is cleared on the BEZanCalc itself, and no row is added for
                // it.
                if (beCondition.OtherCondition.IsEvaluation && zanMoney.Kmk.IsGroupType(KmkAttributeGroupType.EvaluationFsKmk)
                    || beCondition.OtherCondition.IsWarrant && zanMoney.Kmk.IsGroupType(KmkAttributeGroupType.WarrantFsKmk))
                {
                    zanMoney.Summary = string.Empty;
                    zanMoney.SummaryCode = string.Empty;
                    return;
                }

                // Ends up as the row the new summary row is inserted in front of.
                BEFinancialStatementsAxis targetAxis = null;
                // 内訳科目、集計科目を評価する
                // 並び順確認用関数
                Predicate<BEFinancialStatementsAxis> findParent = null;
                // If the account has its own sum line, summary rows belong under that line.
                // Otherwise they belong under a block, an account total or a KmkList balance
                // summary whose child accounts include the account. In both cases only Occur, Pure
                // and Net rows qualify as parents.
                if (axisList.Exists(axis => axis.DisplayItemType == FsDisplayItemType.KmkSumLine
                                                         && axis.Kmk.Id == zanMoney.KmkId))
                {
                    findParent = (axis) =>
                    {
                        if (axis.SeRowType == SERowType.Occur || axis.SeRowType == SERowType.Pure
                             || axis.SeRowType == SERowType.Net)
                        {
                            if (axis.DisplayItemType == FsDisplayItemType.KmkSumLine)
                            {
                                return (axis.Kmk.Id == zanMoney.KmkId);
                            }
                        }

                        return false;
                    };
                }
                else
                {
                    findParent = (axis) =>
                    {
                        if (axis.SeRowType == SERowType.Occur || axis.SeRowType == SERowType.Pure
                             || axis.SeRowType == SERowType.Net)
                        {
                            if (axis.DisplayItemType == FsDisplayItemType.Block
                                 || axis.DisplayItemType == FsDisplayItemType.KmkTotal
                                 || axis.DisplayItemType == FsDisplayItemType.BalanceSummary && axis.CustomCalc == FsCustomCalc.KmkList)
                            {
                                // The row is a parent only when the balance's account is among its
                                // child accounts.
                                return axis.ChildKmkList.Exists((childKmk) => { return childKmk.Id == zanMoney.KmkId; });
                            }
                        }
                        return false;
                    };
                }
                //同じ摘要がある場合
                if (axisList.Exists((axis) => { return (findParent(axis) && StringTool.Equals(axis.Summary, zanMoney.Summary, collationType)); }))
                    return;

                // index is advanced inside extractExpr for every row that FirstOrDefault tests.
                // FirstOrDefault walks the list in order and stops at the first match, so index
                // ends at the matched row's position in axisList. Starting at -1 makes the first
                // row index 0.
                int index = -1;
                Func<BEFinancialStatementsAxis, bool> extractExpr = null;
                // With a summary code, the new row goes before the first parent row whose code
                // differs and is empty or sorts after it under the given collation. Example:
                // parent rows coded 010, 030 and empty, new code 020: 010 sorts before and fails,
                // and 030 matches, so the row goes in at 030's position.
                if (!string.IsNullOrEmpty(zanMoney.SummaryCode))
                {
                    //摘要コードありの場合
                    extractExpr = (axis) =>
                    {
                        // Counts every row tested, parent or not, so index tracks positions in the
                        // whole list.
                        index++;

                        if (!findParent(axis))
                            return false;

                        if (StringTool.Equals(axis.Summary, zanMoney.Summary, collationType))
                            return true;

                        //摘要コードが異なり、空か摘要コードが大きい場合
                        if (!StringTool.Equals(axis.SummaryCode, zanMoney.SummaryCode, collationType)
                            && (axis.SummaryCode.Length == 0 || StringTool.Compare(axis.SummaryCode, zanMoney.SummaryCode, collationType) > 0))
                            return true;

                        return false;
                    };
                }
                else
                {
                    //摘要コード無しの場合
                    extractExpr = (axis) =>
                    {
                        index++;

                        if (!findParent(axis))
                            return false;

                        // Without a summary code, only code-less parent rows are considered. The
                        // new row goes before the first one whose text is empty or sorts after the
                        // new text. Example: code-less texts B, D and empty, new text C: B sorts
                        // before, and D matches.
                        if (string.IsNullOrEmpty(axis.SummaryCode))
                        {
                            if (!StringTool.Equals(zanMoney.Summary, axis.Summary, collationType)
                                && (string.IsNullOrEmpty(axis.Summary) || StringTool.Compare(axis.Summary, zanMoney.Summary, collationType) > 0))
                                return true;
                        }

                        return false;
                    };
                }

                // If no parent row qualifies, nothing is inserted for this balance.
                targetAxis = axisList.FirstOrDefault(extractExpr);
                if (targetAxis is object)
                {
                    // The inserted row is a clone of the matched row carrying this balance's
                    // summary code and text, placed in front of the matched row.
                    BEFinancialStatementsAxis axis = targetAxis.Clone();
                    axis.SummaryCode = zanMoney.SummaryCode;
                    axis.Summary = zanMoney.Summary;
                    axisList.Insert(index, axis);

                }
            });
        }
        #endregion

        #region 損益計算書
        /// <summary>
        /// 当期純利益あるいは当期純損失行の場所を取得します
        /// </summary>
        /// <param name="axisList">軸データリスト</param>
        /// <returns></returns>
        private int GetProfitIndex(List<BEFinancialStatementsAxis> axisList)
        {
            //合計行だと、税引前当期首損益金額の場合がある
            return axisList.FindIndex((item) =>
            {
                // Matches the first KmkList block row of type Net, Occur or Pure with no summary
                // text; FindIndex gives -1 when there is none.
                return (item.CustomCalc == FsCustomCalc.KmkList && item.DisplayItemType == FsDisplayItemType.Block
                    && (item.SeRowType == SERowType.Net || item.SeRowType == SERowType.Occur || item.SeRowType == SERowType.Pure)
                    && string.IsNullOrEmpty(item.Summary));
            });
        }

        /// <summary>
        /// 当期純利益あるいは当期純損失行の場所を後ろに下げます
        /// </summary>
        /// <param name="axisList">軸データリスト</param>
        private void ChangeCurrentProfitAxisPos(List<BEFinancialStatementsAxis> axisList)
        {
            //損益計算書の場合
            BEFinancialStatementsAxis currProfitAxis = axisList.Find((item) => { return item.DisplayItemType == FsDisplayItemType.CurrentProfit; });
            // The row is removed before the index lookup, so the positions found refer to the list
            // without it.
            axisList.Remove(currProfitAxis);
            int insertPos = GetProfitIndex(axisList);

            //合計行だと、税引前当期首損益金額の場合がある
            if (insertPos < 0)
                insertPos = axisList.FindIndex((item) =>
                {
                    // Fallback target: a KmkList balance summary row of the same row types with no
                    // summary text.
                    return (item.DisplayItemType == FsDisplayItemType.BalanceSummary
                        && item.CustomCalc == FsCustomCalc.KmkList
                        && (item.SeRowType == SERowType.Net || item.SeRowType == SERowType.Occur || item.SeRowType == SERowType.Pure)
                        && string.IsNullOrEmpty(item.Summary));
                });

            // The profit row goes directly before the found row. If neither search finds a row,
            // insertPos stays -1 and List.Insert throws ArgumentOutOfRangeException.
            axisList.Insert(insertPos, currProfitAxis);
        }
        #endregion

        #region 株主資本等変動計算書
        /// <summary>
        /// 株主資本等変動計算書用の区分文字列を設定
        /// </summary>
        /// <param name="beComp">会社情報エンティティ</param>
        /// <param name="financialStatement">決算書エンティティ</param>
        /// <param name="manager">位置管理クラス</param>
        /// <param name="existsRetroaction">遡及ありか</param>
        private void SetDivisionString(BEComp beComp, BEFinancialStatements financialStatement, FsPositionManager manager, bool existsRetroaction)
        {
            // 文字列をセットします
            switch (financialStatement.SERowType)
            {
                // The opening-balance label depends on the company start date and on whether
                // retroaction rows exist. Row types not listed in this switch keep whatever
                // Division they already had.
                case SERowType.Zenzan:
                    financialStatement.Division = SEViewTool.GetZenZan(beComp.StartDate, existsRetroaction);
                    break;
                case SERowType.Occur:
                case SERowType.Pure:
                    // Only the first row of a run of change rows gets the label: if the latest row
                    // in manager is already Occur or Pure, Division is left unchanged. Example:
                    // Occur, Pure, Occur in a row labels only the first.
                    SERowType? type = manager.GetLatestSERowType();
                    if (!type.HasValue || !(type.Value == SERowType.Occur || type.Value == SERowType.Pure))
                    {
                        financialStatement.Division = "当期変動額";
                    }
                    break;
                case SERowType.Net:
                    financialStatement.Division = "当期変動額(純額)";
                    break;
                case SERowType.Zan:
                    financialStatement.Division = "当期末残高";
                    break;
                case SERowType.ZenzanAndZan:
                    financialStatement.Division = SEViewTool.GetZenZanAndZan(beComp.StartDate, existsRetroaction);
                    break;
                case SERowType.PrevRetroactionZenZan:
                    financialStatement.Division = "当期首残高";
                    break;
                case SERowType.Retroaction:
                    financialStatement.Division = "遡及による影響額";
                    break;
            }
        }
        #endregion

        #region private メンバ
        /// <summary>
        /// Collation setting held on the component; the merge methods above take the collation as a
        /// parameter and do not read this.
        /// </summary>
        private DatabaseCollationType DatabaseCollationType { get; set; }
        #endregion

        /// <summary>
        /// 決算書の軸データを取得します
        /// </summary>
        /// <param name="condition">軸データ取得条件</param>
        /// <returns>軸データ</returns>
        [MethodException(ExceptionVerbType.Get, ErrCode = "BCFST060900")]
        [TransactionSupport(TransactionMode.NotSupported)]
        BIFinancialStatementsAxis IBCFinancialStatementsInternal.GetAxis_Internal(BEFinancialStatementsAxisCondition condition)
        {
            // Wraps the condition in a FinancialStatementsAxis and returns its GetAxis result. The
            // attributes attach the error code and declare transaction mode NotSupported.
            return new FinancialStatementsAxis() { Condition = condition }.GetAxis();
        }

        /// <summary>
        /// 区分文字列取得時に使用する定数クラス
        /// </summary>
        private static class SEViewTool
        {
            /// <summary>
            /// 変動額表示
            /// </summary>
            public const string Occur = "当期変動額";
            /// <summary>
            /// 変動額純額表示
            /// </summary>
            public const string Pure = "当期変動額(純額)";
            /// <summary>
            /// 当期末表示。ZanはZandakaの略
            /// </summary>
            public const string Zan = "当期末残高";
            /// <summary>
            /// 遡及を行う場合の前期首残高
            /// </summary>
            public const string PrevRetroactionZenZan = "当期首残高";
            /// <summary>
            /// 遡及による影響額
            /// </summary>
            public const string Retroaction = "遡及による影響額";

            /// <summary>
            /// 当期首残高または前期末残高を取得します
            /// </summary>
            /// <param name="compStartDate">開始日</param>
            /// <param name="isRetroactionExists">遡及ありか</param>
            /// <returns></returns>
            public static string GetZenZan(TORMETO.BaseFramework.IntDate compStartDate, bool isRetroactionExists)
            {
                // The previous-period-end label is the default. It is kept for any start date
                // before BorderDate, whatever the retroaction flag. From BorderDate on, the label
                // depends on whether retroaction applies.
                string retStr = "前期末残高";
                if (compStartDate >= BorderDate)
                {
                    if (isRetroactionExists)
                    {
                        retStr = "遡及後期首残高";
                    }
                    else
                    {
                        retStr = PrevRetroactionZenZan;
                    }
                }
                return retStr;
            }

            /// <summary>
            /// 当期首残高及び当期末残高または前期末残高及び当期末残高を取得します
            /// </summary>
            /// <param name="compStartDate">開始日</param>
            /// <param name="isRetroactionExists">遡及ありか</param>
            /// <returns></returns>
            public static string GetZenZanAndZan(TORMETO.BaseFramework.IntDate compStartDate, bool isRetroactionExists)
            {
                // Uses the same date and retroaction choice as GetZenZan, for rows that show
                // opening and closing balances together.
                string retStr = "前期末残高及び当期末残高";
                if (compStartDate >= BorderDate)
                {
                    if (isRetroactionExists)
                    {
                        retStr = "遡及後期首残高及び当期末残高";
                    }
                    else
                    {
                        retStr = "当期首残高及び当期末残高";
                    }
                }
                return retStr;
            }

            /// <summary>
            /// 区分文字列表示開始日
            /// </summary>
            public static IntDate BorderDate = 20110401;
        }

        /// <summary>
        /// 決算書の位置を管理するヘルパークラスです
        /// </summary>
        private partial class FsPositionManager
        {
            /// <summary>
            /// A new manager starts with all seven lists empty and every counter at zero.
            /// </summary>
            public FsPositionManager() { }

            /// <summary>
            /// 最終的に出力される決算書のリストを取得します
            /// </summary>
            public List<BEFinancialStatements> Image
            {
                get
                {
                    // Rows are carried into m_ImageList only when some level counter is positive.
                    // If every counter is zero, staged rows stay where they are and are not
                    // returned. The live list is returned, so later flushes change what callers
                    // already hold.
                    if (this.TitleCount > 0 || this.HeaderCount > 0 || this.SmallHeaderCount > 0
                        || this.FindingCount > 0 || this.SmallFindingCount > 0 || this.KmkCount > 0)
                    {
                        //必要に応じて入れ替えを行います。
                        SetEntityForImage();
                    }
                    return this.m_ImageList;
                }
            }

            /// <summary>
            /// 決算書を各配置に入れます
            /// </summary>
            /// <param name="position">配置場所</param>
            /// <param name="entity">決算書エンティティ</param>
            /// <param name="isOutputAlways">条件にかかわらず出力するか</param>
            /// <returns>true:成功、false:失敗</returns>
            public bool PutEntity(DataPosition position, BEFinancialStatements entity, bool isOutputAlways)
            {
                //締められそうなインデックスを作成する
                int count = 0;
                // count is 1 when this row makes its level worth keeping and 0 otherwise. Example:
                // a NormalLine put at Kmk without isOutputAlways adds 0, and a Block adds 1.
                if (isOutputAlways) //この条件下では無条件でカウントを加算します
                    count++;
                else
                {
                    // Unknown and SetImage positions add nothing to a counter unless
                    // isOutputAlways is set.
                    if (position == DataPosition.Unknown || position == DataPosition.SetImage)
                    { }
                    else
                    {
                        switch (entity.DisplayItemType)
                        {
                            case FsDisplayItemType.Block:
                            case FsDisplayItemType.KmkSumLine:
                            case FsDisplayItemType.Total:
                            case FsDisplayItemType.KmkTotal:
                            case FsDisplayItemType.KmkSummary:
                            case FsDisplayItemType.BalanceSummary:
                            case FsDisplayItemType.BalanceSummaryNoKmk:
                            case FsDisplayItemType.FineMoneyGroup:
                            case FsDisplayItemType.SuspensionKmk:
                            case FsDisplayItemType.Summary:
                                count++;
                                break;
                        }
                    }
                }

                // Unknown and SetImage have no list, so the entity is not stored and the method
                // returns false.
                switch (position)
                {
                    case DataPosition.Title:
                        this.TitleList.Add(entity);
                        this.TitleCount += count;
                        break;
                    case DataPosition.Header:
                        this.HeaderList.Add(entity);
                        this.HeaderCount += count;
                        break;
                    case DataPosition.SmallHeader:
                        this.SmallHeaderList.Add(entity);
                        this.SmallHeaderCount += count;
                        break;
                    case DataPosition.Finding:
                        this.FindingList.Add(entity);
                        this.FindingCount += count;
                        break;
                    case DataPosition.SmallFinding:
                        this.SmallFindingList.Add(entity);
                        this.SmallFindingCount += count;
                        break;
                    case DataPosition.Kmk:
                        this.KmkList.Add(entity);
                        this.KmkCount += count;
                        break;
                    default:
                        return false;
                }
                return true;
            }

            /// <summary>
            /// 内部に持っているデータを下層へ移動させて位置補正を行います
            /// </summary>
            /// <param name="position">基準となる配置</param>
            public bool SetEntity(DataPosition position)
            {
                bool result = false;

                // Each SetEntityForX first flushes the levels below it. SetEntity(Header)
                // therefore carries Kmk into SmallFinding, then into Finding and SmallHeader, and
                // finally into Header. Kmk and Unknown change nothing and return false.
                switch (position)
                {
                    case DataPosition.SetImage:
                        result = this.SetEntityForImage();
                        break;
                    case DataPosition.Title:
                        result = this.SetEntityForTitle();
                        break;
                    case DataPosition.Header:
                        result = this.SetEntityForHeader();
                        break;
                    case DataPosition.SmallHeader:
                        result = this.SetEntityForSmallHeader();
                        break;
                    case DataPosition.Finding:
                        result = this.SetEntityForFinding();
                        break;
                    case DataPosition.SmallFinding:
                        result = this.SetEntityForSmallFinding();
                        break;
                    default:
                        result = false;
                        break;
                }

                return result;
            }

            /// <summary>
            /// 指定の配置に格納されているデータ件数を取得します。
            /// </summary>
            /// <param name="position">指定位置</param>
            /// <returns>対象配置のデータ件数</returns>
            public int GetCount(DataPosition position)
            {
                // Returns the counter, not the list length, so rows put with count 0 are not
                // included. Any position without a counter gives 0.
                int result = 0;
                switch (position)
                {
                    case DataPosition.Title:
                        result = this.TitleCount;
                        break;
                    case DataPosition.Header:
                        result = this.HeaderCount;
                        break;
                    case DataPosition.SmallHeader:
                        result = this.SmallHeaderCount;
                        break;
                    case DataPosition.Finding:
                        result = this.FindingCount;
                        break;
                    case DataPosition.SmallFinding:
                        result = this.SmallFindingCount;
                        break;
                    case DataPosition.Kmk:
                        result = this.KmkCount;
                        break;
                }
                return result;
            }

            /// <summary>
            /// 最後に入力された決算書行の表示区分を取得します
            /// </summary>
            /// <returns></returns>
            public FsDisplayItemType? GetLatestDisplayItemType()
            {
                BEFinancialStatements entity = GetLatestData();
                // Returns null when no latest row exists.
                return (entity == null) ? null : entity.DisplayItemType;
            }

            /// <summary>
            /// 株主資本等変動計算書の場合の最後に入力された行の汎用区分を取得します
            /// </summary>
            /// <returns></returns>
            public SERowType? GetLatestSERowType()
            {
                BEFinancialStatements entity = GetLatestData();
                return (entity == null) ? null : entity.SERowType;
            }

            /// <summary>
            /// 最後の行が罫線かどうかを取得します。
            /// </summary>
            /// <returns></returns>
            public bool IsLatestLine()
            {
                FsDisplayItemType? type = GetLatestDisplayItemType();
                if (type.HasValue)
                {
                    // Single and double ruled lines both count as a line here.
                    if (type == FsDisplayItemType.NormalLine || type == FsDisplayItemType.DoubleLine)
                    { return true; }
                }
                return false;
            }

            /// <summary>
            /// 最後のデータが金額２のブロックかをを取得します
            /// </summary>
            /// <returns></returns>
            public bool IsLatestBlockAndMoney2()
            {
                BEFinancialStatements entity = GetLatestData();
                if (entity != null)
                {

                    // True only for a Block row whose display mode is Money2.
                    if (   entity.DisplayItemType == FsDisplayItemType.Block
                        && entity.MoneyDisplayMode == MoneyDisplayMode.Money2)
                    {
                        return true;
                    }
                }
                return false;
            }
            /// <summary>
            /// このデータが２つのブロック金額を持つかを判定します。
            /// </summary>
            /// <returns></returns>
            public bool IsLatestBothMoney()
            {
                BEFinancialStatements entity = GetLatestData();
                if (entity != null)
                {
                    if (entity.MoneyDisplayMode == MoneyDisplayMode.Both)
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// 　最終出力行が罫線の場合に削除する
            /// </summary>
            public void DeleteLatestLine()
            {
                FsDisplayItemType? type = GetLatestDisplayItemType();
                if (type.HasValue)
                {
                    // Only a NormalLine is removed; a DoubleLine stays.
                    if (type == FsDisplayItemType.NormalLine)
                    {
                        //対象データの削除
                        DeleteLatestData();
                    }
                }
            }

            /// <summary>
            /// 最後の行が改ページの場合削除します
            /// </summary>
            public void DeleteLatestPageFeed()
            {
                FsDisplayItemType? type = GetLatestDisplayItemType();
                if (type.HasValue)
                {
                    // Removes at most one row, and only when it is a page feed.
                    if (type == FsDisplayItemType.PageFeed)
                    {
                        //対象データの削除
                        DeleteLatestData();
                    }
                }
            }

            /// <summary>
            /// 金額２の計算表示最終行
            /// </summary>
            public void ClearLatestCalcWithMoney2()
            {
                BEFinancialStatements entity = GetLatestData();
                if (entity != null)
                {
                    // Affects only the last row, and only when it is one of these four summary
                    // types. Its second amount is zeroed, and it switches to showing Money1 alone.
                    if (entity.DisplayItemType == FsDisplayItemType.KmkSummary
                        || entity.DisplayItemType == FsDisplayItemType.BalanceSummary
                        || entity.DisplayItemType == FsDisplayItemType.KmkSumLine
                        || entity.DisplayItemType == FsDisplayItemType.KmkTotal)
                    {
                        entity.Money2 = decimal.Zero;
                        entity.MoneyDisplayMode = MoneyDisplayMode.Money1;
                    }
                }
            }

            /// <summary>
            /// 対象データの表示モードを変更します
            /// </summary>
            /// <param name="axisList">Axisデータ</param>
            public void ChangeMoneyDisplayMode(List<BEFinancialStatementsAxis> axisList, FinancialStatementsCondition condition)
            {
                // The same routine runs twice, first for feedback groups 1 and 2, then for groups
                // 3 and 4.
                this.ChangeLineRowMoneyDisplayMode(
                    axisList,
                    condition,
                    KmkAttributeGroupType.FeedbackFsKmk1,
                    KmkAttributeGroupType.FeedbackFsKmk2);
                this.ChangeLineRowMoneyDisplayMode(
                    axisList,
                    condition,
                    KmkAttributeGroupType.FeedbackFsKmk3,
                    KmkAttributeGroupType.FeedbackFsKmk4);
            }

            #region private
            /// <summary>
            /// Final output rows; they are filled only by SetEntityForImage.
            /// </summary>
            private List<BEFinancialStatements> m_ImageList = new List<BEFinancialStatements>();
            /// <summary>
            /// Staging lists from the highest level, Title, down to the lowest, Kmk. Rows only ever
            /// move upward, one level at a time.
            /// </summary>
            private List<BEFinancialStatements> m_TitleList = new List<BEFinancialStatements>();
            private List<BEFinancialStatements> m_HeaderList = new List<BEFinancialStatements>();
            private List<BEFinancialStatements> m_SmallHeaderList = new List<BEFinancialStatements>();
            private List<BEFinancialStatements> m_FindingList = new List<BEFinancialStatements>();
            private List<BEFinancialStatements> m_SmallFindingList = new List<BEFinancialStatements>();
            private List<BEFinancialStatements> m_KmkList = new List<BEFinancialStatements>();

            private List<BEFinancialStatements> TitleList { get { return this.m_TitleList; } }
            private List<BEFinancialStatements> HeaderList { get { return this.m_HeaderList; } }
            private List<BEFinancialStatements> SmallHeaderList { get { return this.m_SmallHeaderList; } }
            private List<BEFinancialStatements> FindingList { get { return this.m_FindingList; } }
            private List<BEFinancialStatements> SmallFindingList { get { return this.m_SmallFindingList; } }
            private List<BEFinancialStatements> KmkList { get { return this.m_KmkList; } }

            /// <summary>
            /// Counters of rows that make each level worth keeping. A level's rows are carried up
            /// only while its counter is positive, and each carried row adds 1 to the counter of
            /// the level above.
            /// </summary>
            private int ImageCount { get; set; }
            private int TitleCount { get; set; }
            private int HeaderCount { get; set; }
            private int SmallHeaderCount { get; set; }
            private int FindingCount { get; set; }
            private int SmallFindingCount { get; set; }
            private int KmkCount { get; set; }

            private bool SetEntityForSmallFinding()
            {
                // Kmk rows move up only if at least one counted row is among them, and then all of
                // them move. Example: a Block and a NormalLine with KmkCount 1 raise
                // SmallFindingCount by 2, while a lone NormalLine with KmkCount 0 is dropped.
                if (this.KmkCount > 0)
                {
                    this.KmkList.ForEach((kmk) =>
                    {
                        this.SmallFindingList.Add(kmk);
                        this.SmallFindingCount++;
                    });
                }
                // The list is cleared whether or not its rows moved, so uncounted rows are
                // discarded here.
                this.KmkList.Clear();
                this.KmkCount = 0;
                return true;
            }
            private bool SetEntityForFinding()
            {
                // The lower level is flushed first, so its rows join SmallFinding before
                // SmallFinding itself is judged.
                SetEntityForSmallFinding();

                if (this.SmallFindingCount > 0)
                {
                    this.SmallFindingList.ForEach((smallFinding) =>
                    {
                        this.FindingList.Add(smallFinding);
                        this.FindingCount++;
                    });
                }
                this.SmallFindingList.Clear();
                this.SmallFindingCount = 0;
                return true;
            }
            private bool SetEntityForSmallHeader()
            {
                // Same pattern one level up: Finding and everything below it is flushed first,
                // then Finding's rows move into SmallHeader.
                SetEntityForFinding();

                if (this.FindingCount > 0)
                {
                    this.FindingList.ForEach((finding) =>
                    {
                        this.SmallHeaderList.Add(finding);
                        this.SmallHeaderCount++;
                    });
                }
                this.FindingList.Clear();
                this.FindingCount = 0;
                return true;
            }
            private bool SetEntityForHeader()
            {
                // Flushes SmallHeader and everything below it, then carries SmallHeader into
                // Header.
                SetEntityForSmallHeader();

                if (this.SmallHeaderCount > 0)
                {
                    this.SmallHeaderList.ForEach((smallheader) =>
                    {
                        this.HeaderList.Add(smallheader);
                        this.HeaderCount++;
                    });
                }
                this.SmallHeaderList.Clear();
                this.SmallHeaderCount = 0;
                return true;
            }
            private bool SetEntityForTitle()
            {
                // Flushes Header and everything below it, then carries Header into Title.
                SetEntityForHeader();

                if (this.HeaderCount > 0)
                {
                    this.HeaderList.ForEach((header) =>
                    {
                        this.TitleList.Add(header);
                        this.TitleCount++;
                    });
                }
                this.HeaderList.Clear();
                this.HeaderCount = 0;
                return true;
            }
            private bool SetEntityForImage()
            {
                // Flushes every level into Title, then carries Title into the final image list.
                SetEntityForTitle();

                if (this.TitleCount > 0)
                {
                    this.TitleList.ForEach((title) =>
                    {
                        this.m_ImageList.Add(title);
                        this.ImageCount++;
                    });
                }
                this.TitleList.Clear();
                this.TitleCount = 0;
                return true;
            }



            /// <summary>
            /// Takes the last row of the list GetLatestList returns, or null when that list is null
            /// or empty.
            /// </summary>
            private BEFinancialStatements GetLatestData()
            {
                List<BEFinancialStatements> entityList = this.GetLatestList();
                if (entityList != null)
                {
                    return entityList.LastOrDefault();
                }
                return null;
            }

            /// <summary>
            /// Removes only the last row of that list; the level's counter is not changed.
            /// </summary>
            private void DeleteLatestData()
            {
                List<BEFinancialStatements> entityList = this.GetLatestList();

                if (entityList != null && entityList.Count > 0)
                {
                    entityList.RemoveAt(entityList.Count - 1);
                }
            }
            #endregion

        }
    }
}
