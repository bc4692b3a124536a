/*
 * Produces the rows for an account itemized statement, with one line per sub-account balance and a
 * total, and reports which accounts have data. CalculateOutput syncs the account and sub-account
 * master caches and runs the condition, department and account checks. It then loads the account's
 * sub-accounts and calculates balances through the balance calculation component. The balances are
 * sorted by amount, highest first, then by sub-account code. CalcOutput then filters or truncates
 * them and appends a total line. FindOutputCandidate reuses the same balance condition and asks,
 * account by account, whether any balance exists. Each failure from another component is copied
 * into the returned result's error information and inner result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 科目内訳書ビジネスコンポーネントクラス
    /// </summary>
    [SessionContext(SessionMode.Required)]
    [ExceptionContext(BCKmkDetailedStatement.Name, BCKmkDetailedStatement.Code, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    public class BCKmkDetailedStatement : ContextBoundObject, IBCKmkDetailedStatement
    {
        internal const string Name = "科目内訳書";
        internal const string Code = "BCKDS";
        internal const string ExpErrCode = "900";

        internal const string MethodCode_CalculateOutput = "BCKDS080";
        internal const string MethodCode_FindOutputCandidate = "BCKDS450";

        /// <summary>
        /// 科目内訳書出力処理
        /// </summary>
        /// <remarks>
        /// 出力に必要な科目内訳書を計算し返します。
        /// </remarks>
        /// <param name="beCondition">条件情報</param>
        /// <returns>(成功時)出力情報リスト、(失敗時)処理結果情報</returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodExceptionAttribute(ExceptionVerbType.Calculate, ErrCode = Code + MethodCode_CalculateOutput + ExpErrCode)]
        public BusinessEntityResult<List<BEKmkDetailedStatement>> CalculateOutput(BEAccCondition beCondition)
        {
            // Target starts as an empty list, so even the early error returns carry a non-null
            // list.
            BusinessEntityResult<List<BEKmkDetailedStatement>> beResult = new BusinessEntityResult<List<BEKmkDetailedStatement>> { Target = new List<BEKmkDetailedStatement>() };

            //**************************
            // * 同期ローカルマスタキャッシュ
            //**************************
            BCReportLocalMastersSyncCacher locals = new BCReportLocalMastersSyncCacher();
            // Both account and sub-account caches are synced because the sub-account lookup below
            // asks for cached data.
            locals.SyncCachers.Add(new KmkSyncCacher());
            locals.SyncCachers.Add(new HojoSyncCacher());
            if (false == locals.SyncCacheLocalMasters())
            {
                // Substring(8) drops the first eight characters of the inner error code, and it
                // throws if that code is shorter than eight characters.
                beResult.SetErrorInfo(locals.Result.ErrorCode.Substring(8), locals.Result.ErrorMessage);
                beResult.InnerResult = locals.Result;

                return beResult;
            }

            // メソッドコンテキスト
            BCKmkDetailedStatementMethodContext context =
                new BCKmkDetailedStatementMethodContext(beResult);

            // コンテキストプロパティ設定
            context.Condition = beCondition;
            context.MethodCode = MethodCode_CalculateOutput;

            //***********************
            // * 業務制約チェック
            //***********************
            context.Constraints.Add(new ExceptionConstraintConditionNotNull());                 // 条件指定非nullチェック
            context.Constraints.Add(new ExceptionConstraintCondition(delegate()                 // 検索条件チェック
                    {
                        // The second argument is true here but false in FindOutputCandidate, so
                        // the two methods validate the same condition differently.
                        return beCondition.Validate_KmkDetailedStatement(false, true);
                    }));

            // 部門ロックチェック
            context.Constraints.Add(new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Bu, ConstraintRefMasterLock.MessageType.Calc));

            // 存在チェック
            context.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.Kmk, ConstraintExsistRefMasterCondition.ConditionType.Condition));
            // The account is checked for existence and against the reference master lock, after
            // the department lock check above.
            context.Constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.Kmk, ConstraintRefMasterLockRefMaster.EntityType.Condition));

            // 制約チェック
            beResult = (BusinessEntityResult<List<BEKmkDetailedStatement>>)(context.CheckConstraints());

            // エラーが有る場合はここで終了
            if (beResult.Status == BusinessStatus.Error)
            {
                return beResult;
            }

            //***********************
            // * 補助科目取得
            //***********************
            var hojoBCResult = BCFactory.Instance.CreateBCHojo().FindSimple(new BEHojoCondition() { KmkId = context.Kmk.Id, ByCache = true });
            // The sub-accounts come from the account stored on the context after the checks. Their
            // codes are needed only for the secondary sort.
            if (hojoBCResult.Status == BusinessStatus.Error)
            {
                beResult.SetErrorInfo(hojoBCResult.ErrorCode.Substring(8), hojoBCResult.ErrorMessage);
                beResult.InnerResult = hojoBCResult;
                return beResult;
            }

            //***********************
            // * 残高計算条件作成
            //***********************
            var zanCalcCondition = CreateZanCalcCondition(beCondition);

            //***********************
            // * 残高計算
            //***********************
            var zanCalcResult = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanCalcCondition, context.Comp);
            // The balances come from one account over the condition's date and journal class
            // range, as built by CreateZanCalcCondition.
            if (zanCalcResult.Status == BusinessStatus.Error)
            {
                beResult.SetErrorInfo(zanCalcResult.ErrorCode.Substring(8), zanCalcResult.ErrorMessage);
                beResult.InnerResult = zanCalcResult;
                return beResult;
            }

            //***********************
            // * 残高並び替え
            //***********************
            var collationType = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(string.Empty).BusinessValue;
            // ToDictionary throws if two sub-accounts share an Id. The sort later throws if a
            // balance row has a HojoId with no entry here.
            var hojoSimpleDictionary = hojoBCResult.Target.ToDictionary(hojo => hojo.Id);
            // The sort reorders zanCalcResult.Target in place, and CalcOutput relies on that order
            // when it truncates or keeps leading rows.
            SortKmkDetailedStatementList(zanCalcResult.Target, hojoSimpleDictionary, collationType);

            // ItemizedStateType and ItemizedStateValue decide which sorted rows become detail
            // lines before the total line is added.
            beResult.Target.AddRange(CalcOutput(zanCalcResult.Target, beCondition.ItemizedStateType, beCondition.ItemizedStateValue));

            return beResult;
        }

        /// <summary>
        /// 科目内訳書出力対象存在チェック処理
        /// </summary>
        /// <param name="beCondition">条件情報</param>
        /// <param name="kmkOutputCondition">科目出力情報</param>
        /// <returns>(成功時)出力候補情報、(失敗時)処理結果情報</returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = Code + MethodCode_FindOutputCandidate + ExpErrCode)]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, KmkOutputCondition kmkOutputCondition)
        {
            BusinessEntityResult<List<BEOutputCandidate>> beResult = new BusinessEntityResult<List<BEOutputCandidate>>();

            // メソッドコンテキスト
            BCKmkDetailedStatementMethodContext context =
                new BCKmkDetailedStatementMethodContext(beResult);

            context.Condition = beCondition;
            // The not-null check on kmkOutputCondition comes before its spec check, and both run
            // before its KmkIdList is read below.
            context.MethodCode = MethodCode_CalculateOutput;

            // 業務制約チェック
            context.Constraints.Add(new ExceptionConstraintConditionNotNull());
            context.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, kmkOutputCondition));
            context.Constraints.Add(new ExceptionConstraintCondition(delegate()
            {
                return beCondition.Validate_KmkDetailedStatement(false, false);
            }));
            context.Constraints.Add(new ExceptionConstraintEntitySpec(kmkOutputCondition, "条件指示"));
            beResult = (BusinessEntityResult<List<BEOutputCandidate>>)(context.CheckConstraints());

            // エラーが有る場合はここで終了
            if (beResult.Status == BusinessStatus.Error)
            {
                return beResult;
            }

            // Unlike the journal check list, a failed company lookup here copies the context's
            // error into the result before returning.
            if (!context.RetrieveComp())
            {
                beResult.SetErrorInfo(context.BusinessResult.ErrorCode.Substring(8), context.BusinessResult.ErrorMessage);
                beResult.InnerResult = context.BusinessResult;
                return beResult;
            }

            // 出力候補作成
            beResult.Target = CreateOutputCandidateList(beCondition, kmkOutputCondition.KmkIdList, context.Comp);

            return beResult;
        }

        /// <summary>
        /// 残高計算条件を作成する
        /// </summary>
        /// <param name="beCondition">条件情報</param>
        /// <returns>残高計算条件</returns>
        private BEZanCalcCondition CreateZanCalcCondition(BEAccCondition beCondition)
        {
            // The same condition serves both the statement and the existence check. It sums
            // general and adjustment journal entries for every account attribute type.
            return new BEZanCalcCondition
            {
                DataType = DataTypeForZanCalc.ZenKiToukiYoteiKessanJiten,
                CalcWay = CalcWayForZanCalc.All,
                CalcTypes = CalcTypeForZanCalcFlags.Ippan | CalcTypeForZanCalcFlags.Chosei,  // 処理区分「0:一般仕訳取引」、「1:調整入力取引」を集計する
                KmkAttributeType = KmkAttributeType.Zenbu,
                IsOccurInOrder = true,

                CalcDateFrom = beCondition.CalcDateFrom,
                CalcDateTo = beCondition.CalcDateTo,

                JournalClassFrom = beCondition.JournalClassFrom,
                JournalClassTo = beCondition.JournalClassTo,

                KmkIdList = { beCondition.Kmk },

                IsInTax = beCondition.OtherCondition.IsInTax
            };
        }

        /// <summary>
        /// 出力用リスト作成
        /// </summary>
        /// <param name="zanCalcList">残高計算リスト</param>
        /// <param name="itemizedStateType">表示可能状態出力方法区分</param>
        /// <param name="itemizedStateValue">表示可能状態出力方法区分毎の値</param>
        /// <returns>科目内訳書リスト</returns>
        private List<BEKmkDetailedStatement> CalcOutput(List<BEZanCalc> zanCalcList, ItemizedStateType itemizedStateType, int itemizedStateValue)
        {
            // Rows arrive sorted by balance, highest first. Over500K skips every row whose balance
            // is under 500,000. MaxCount stops once the list reaches ItemizedStateValue detail
            // lines. The total line adds up only the rows kept. For example, with balances
            // 800,000, 600,000 and 300,000, Over500K yields two details and a total of 1,400,000.
            // MaxCount with value 2 yields the same here.
            List<BEKmkDetailedStatement> outputList = new List<BEKmkDetailedStatement>();

            BEKmkDetailedStatement detailItem = null;
            // The sum covers only the detail rows added, not the skipped or truncated ones.
            var sumZenZanMoney = default(decimal);

            for (int i = 0; i < zanCalcList.Count; i++)
            {
                var zanCalcItem = zanCalcList[i];

                // 表示可能状態が500,000円以上
                if (itemizedStateType == ItemizedStateType.Over500K && zanCalcItem.ZenZanMoney < 500000)
                {
                    continue;
                }

                detailItem = new BEKmkDetailedStatement();
                detailItem.DataType = DataType.Detail;
                detailItem.HojoId = zanCalcItem.HojoId;
                detailItem.Zan = zanCalcItem.ZenZanMoney;
                outputList.Add(detailItem);

                sumZenZanMoney += zanCalcItem.ZenZanMoney;

                // 表示最大内訳(指示書)出力方法区分で、リスト数が出力行数と等しいなら終了
                if (itemizedStateType == ItemizedStateType.MaxCount && itemizedStateValue == outputList.Count)
                {
                    break;
                }
            }

            // 合計行追加
            detailItem = new BEKmkDetailedStatement();
            detailItem.DataType = DataType.Total;
            detailItem.HojoId = 0;
            detailItem.Zan = sumZenZanMoney;
            outputList.Add(detailItem);

            return outputList;
        }

        /// <summary>
        /// 科目内訳書リストを並び替える
        /// </summary>
        /// <param name="zanCalcList">残高計算リスト</param>
        /// <param name="hojoSimpleDictionary">補助科目の辞書(補助科目ID:補助科目)</param>
        /// <param name="collationType">照合順序</param>
        private void SortKmkDetailedStatementList(List<BEZanCalc> zanCalcList, Dictionary<int, BEHojoSimple> hojoSimpleDictionary, DatabaseCollationType collationType)
        {
            // The comparisons are tried in list order, so balance decides first and sub-account
            // code breaks ties.
            List<Comparison<BEZanCalc>> comparisonList = new List<Comparison<BEZanCalc>>();

            // 1個目：残高金額   降順
            comparisonList.Add(delegate(BEZanCalc row1, BEZanCalc row2)
            {
                // Comparing row2 against row1 gives descending order by balance.
                return row2.ZenZanMoney.CompareTo(row1.ZenZanMoney);
            });

            // 2個目：補助科目コード  昇順
            comparisonList.Add(delegate(BEZanCalc row1, BEZanCalc row2)
            {
                var code1 = hojoSimpleDictionary[row1.HojoId];
                var code2 = hojoSimpleDictionary[row2.HojoId];

                // Codes are compared with the database's collation, so ties sort by sub-account
                // code the same way the database would order them.
                return StringTool.Compare(code1.Code, code2.Code, collationType);
            });

            // 並び替え
            zanCalcList.Sort(CustomCompare(comparisonList));
        }

        /// <summary>
        /// ソート用比較を作成する
        /// </summary>
        /// <param name="comparisonList">比較用比較対象リスト</param>
        /// <returns>ソート用比較</returns>
        private Comparison<BEZanCalc> CustomCompare(List<Comparison<BEZanCalc>> comparisonList)
        {
            // The combined comparison returns the first non-zero result in the list. If every
            // comparison returns zero, or the list is empty, it returns 0.
            return delegate(BEZanCalc item1, BEZanCalc item2)
            {
                var returnValue = 0;

                for (int i = 0; i < comparisonList.Count; i++)
                {
                    returnValue = comparisonList[i](item1, item2);

                    if (returnValue != 0)
                    {
                        break;
                    }
                }

                return returnValue;
            };
        }

        /// <summary>
        /// 科目出力候補作成
        /// </summary>
        /// <param name="beCondition">条件内容</param>
        /// <param name="kmkIdList">科目IDリスト</param>
        /// <param name="beComp">自社情報</param>
        /// <returns>科目指定リスト</returns>
        private List<BEOutputCandidate> CreateOutputCandidateList(BEAccCondition beCondition, List<int> kmkIdList, BEComp beComp)
        {
            // One balance condition is built once and reused for each account, with its account
            // list reset on every pass.
            List<BEOutputCandidate> outputCandidateList = new List<BEOutputCandidate>();

            var zanCondition = CreateZanCalcCondition(beCondition);

            kmkIdList.ForEach(
                delegate(int kmkId)
                {
                    // Clearing removes the Kmk added by CreateZanCalcCondition and the previous
                    // pass's ID, so each check covers exactly one account.
                    zanCondition.KmkIdList.Clear();
                    zanCondition.KmkIdList.Add(kmkId);

                    var result = BCFactory.Instance.CreateBCZanCalcInternal().IsExist_Internal(zanCondition, beComp);
                    // An account whose existence check fails with an error is left out silently,
                    // the same as one with no balances. Returning here ends only this pass of
                    // ForEach.
                    if (result.Status == BusinessStatus.Error)
                    {
                        return;
                    }

                    if (result.BusinessValue == false)
                    {
                        return;
                    }

                    BEOutputCandidate outputCandidate = new BEOutputCandidate();
                    // Candidates follow the order of kmkIdList, with one entry per account that
                    // has balances.
                    outputCandidate.Kmk = kmkId;

                    outputCandidateList.Add(outputCandidate);
                });

            return outputCandidateList;
        }
    }
}
