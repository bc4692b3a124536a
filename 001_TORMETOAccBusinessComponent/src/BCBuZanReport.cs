/*
 * Builds a department-by-department balance report for one account, and lists which accounts are
 * worth offering as output candidates. CalculateOutput drives the method context in a fixed order:
 * sync cached masters, check constraints, fetch the account-by-department balances and the
 * account-level balances, then turn them into rows. Normal rows come from one of two
 * CreateNormalRow overloads, one for single departments and one for department groups. Each
 * overload fills amounts through a matching SetMoney and filters rows through IsExcludeRow, after
 * which a total row and a difference row are appended. FindOutputCandidate uses the same context
 * to validate its input and, unless zero amounts are shown, to narrow the requested account IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 部門別残高一覧表
    /// </summary>
    [ExceptionContext(Name, Code, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.Required)]
    public class BCBuZanReport : ContextBoundObject, IBCBuZanReport
    {
        /// <summary>
        /// Name and Code feed the ExceptionContext attribute on the class, and the method context
        /// also returns Name as its EntityName.
        /// </summary>
        internal const string Name = "部門別残高一覧表";

        internal const string Code = "BCBZR";

        /// <summary>
        /// Each method's error code is its method code followed by this suffix, e.g. BCBZR080 + 900
        /// gives BCBZR080900.
        /// </summary>
        internal const string ExpErrCode = "900";

        internal const string MethodCode_CalculateOutput = "BCBZR080";

        internal const string MethodCode_FindOutputCandidate = "BCBZR450";

        /// <summary>
        /// 部門別残高情報を集計します。
        /// </summary>
        /// <param name="beCondition">取得条件</param>
        /// <returns>部門別残高情報</returns>
        [MethodException(ExceptionVerbType.Calculate, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEBuZanReport>> CalculateOutput(BEAccCondition beCondition)
        {
            BusinessEntityResult<List<BEBuZanReport>> result = new BusinessEntityResult<List<BEBuZanReport>>();

            // The context is built around this result object, so the early return after master
            // caching hands back that same object.
            BCBuZanReportMethodContext context = new BCBuZanReportMethodContext(result);

            context.Condition = beCondition;
            context.MethodCode = MethodCode_CalculateOutput;

            // Masters must be cached before any constraint is checked, so a caching failure
            // returns before validation runs.
            if (!context.SyncCacheMasters_CalculateOutput()) return result;

            // The validation result replaces result, so every later early return and the final
            // Target assignment act on the object the constraint check produced.
            result = context.ValidateConstraints_CalculateOutput() as BusinessEntityResult<List<BEBuZanReport>>;

            // チェックエラーならFalse
            if (result.Status == BusinessStatus.Error) return result;

            // The account-level fetch runs only if the department-level fetch succeeded, because
            // || stops at the first false; both lists are needed, one for the normal rows and one
            // for the difference row.
            if (!context.RetrieveKmkBuZanCalc() || !context.RetrieveKmkZanCalc()) return result;

            List<BEBuZanReport> rowList = new List<BEBuZanReport>();

            // A BuCalcType other than Bu or BuGroup leaves rowList empty, so Target becomes an
            // empty list with no total or difference row.
            switch (beCondition.BuCalcType)
            {
                case BuCalcType.Bu :
                    // Only the department path loads its list here; the group path reads
                    // context.BuGroupList as it already stands.
                    if (!context.RetrieveBuList()) return result;
                    rowList = this.CreateNormalRow(context.KmkBuZanList, context.BuList, beCondition, context.Kmk.DrCrMode);
                    break;
                case BuCalcType.BuGroup :
                    rowList = this.CreateNormalRow(context.KmkBuZanList, context.BuGroupList, beCondition, context.Kmk.DrCrMode);
                    break;
            }

            // The total and difference rows are added only when at least one normal row survived
            // filtering, and always in this order: total row second to last, difference row last.
            if (rowList.Count > 0)
            {
                BEBuZanReport totalRow = this.CreateTotalRow(rowList);
                rowList.Add(totalRow);
                // The difference compares the total balance just computed with the account-level
                // figure, e.g. an account figure of 500 and a total of 480 give 20.
                rowList.Add(this.CreateDifferenceRow(totalRow.Zan, context.KmkZanList, context.Kmk.Id));
            }

            result.Target = rowList;

            return result;
        }

        /// <summary>
        /// 出力資料の通常行を作成します。（部門）
        /// </summary>
        /// <param name="kmkBuZanList">科目部門残高リスト</param>
        /// <param name="buList">部門リスト</param>
        /// <param name="beCondition">リポジトリを利用して取得するパラメータ</param>
        /// <param name="drCrMode">貸借入力をする科目かどうか</param>
        /// <returns>通常行リスト</returns>
        private List<BEBuZanReport> CreateNormalRow(List<BEZanCalc> kmkBuZanList, List<BEBu> buList, BEAccCondition beCondition, DrCrMode drCrMode)
        {
            List<BEBuZanReport> rowList = new List<BEBuZanReport>();

            // ToDictionary throws on a repeated BuId, so kmkBuZanList must hold at most one entry
            // per department.
            Dictionary<int, BEZanCalc> kmkBuZanDict = kmkBuZanList.ToDictionary(kmkBuZan => kmkBuZan.BuId);

            buList.ForEach(bu =>
                {
                    BEZanCalc kmkBuZan = null;
                    // A department with no balance entry is dropped unless zero amounts are shown;
                    // when they are, it still gets a row, and SetMoney leaves that row's amounts
                    // at their initial values.
                    if ((!kmkBuZanDict.TryGetValue(bu.Id, out kmkBuZan)) && (!beCondition.OtherCondition.Is0Yen)) return;

                    BEBuZanReport row = new BEBuZanReport() { Type = DataType.Header, BuId = bu.Id };
                    SetMoney(row, kmkBuZan, drCrMode);
                    // A row that has an entry can still be dropped by the zero-amount rules in
                    // IsExcludeRow.
                    if (IsExcludeRow(beCondition, row)) return;
                    
                    rowList.Add(row);
                });

            return rowList;
        }
        
        /// <summary>
        /// 金額のセット
        /// </summary>
        /// <param name="row">出力行エンティティ</param>
        /// <param name="kmkBuZan">科目部門残高エンティティ</param>
        /// <param name="drCrMode">貸借入力をする科目かどうか</param>
        private void SetMoney(BEBuZanReport row, BEZanCalc kmkBuZan, DrCrMode drCrMode)
        {
            // With no entry, every amount field keeps the row's initial value.
            if (kmkBuZan == null) return;
            row.ZenZan = kmkBuZan.ZenZanMoney;
            row.DrMoney = kmkBuZan.DrMoney;
            row.CrMoney = kmkBuZan.CrMoney;
            row.Zan = this.CalcZanMoney(kmkBuZan, drCrMode);
        }

        /// <summary>
        /// 出力資料の通常行を作成します。（部門グループ）
        /// </summary>
        /// <param name="kmkBuZanList">科目部門残高リスト</param>
        /// <param name="buGroupList">部門グループリスト</param>
        /// <param name="beCondition">リポジトリを利用して取得するパラメータ</param>
        /// <param name="drCrMode">貸借入力をする科目かどうか</param>
        /// <returns>通常行リスト</returns>
        private List<BEBuZanReport> CreateNormalRow(List<BEZanCalc> kmkBuZanList, List<BEBuGroup> buGroupList, BEAccCondition beCondition, DrCrMode drCrMode)
        {
            List<BEBuZanReport> rowList = new List<BEBuZanReport>();

            Dictionary<int, BEZanCalc> kmkBuZanDict = kmkBuZanList.ToDictionary(kmkBuZan => kmkBuZan.BuId);

            buGroupList.ForEach(buGroup =>
            {
                List<BEZanCalc> targetZanCalclist = new List<BEZanCalc>();

                // Each group's ExpandIdList is matched against the balance entries and department
                // IDs without an entry are skipped, so a group's figures cover only the members
                // that have balances.
                buGroup.ExpandIdList.ForEach(buId =>
                    {
                        BEZanCalc kmkBuZan = null;
                        if (kmkBuZanDict.TryGetValue(buId, out kmkBuZan))
                            targetZanCalclist.Add(kmkBuZan);
                    });

                // 0円表示しない場合で、根のグループの数字項目が全て0円の場合
                if ((targetZanCalclist.Count == 0) && (!beCondition.OtherCondition.Is0Yen)) return;

                BEBuZanReport row = new BEBuZanReport() { Type = DataType.Header, BuId = buGroup.Id };
                SetMoney(row, targetZanCalclist, drCrMode);
                if (IsExcludeRow(beCondition, row)) return;

                rowList.Add(row);
            });

            return rowList;
        }
        
        /// <summary>
        /// 金額のセット
        /// </summary>
        /// <param name="row">出力行エンティティ</param>
        /// <param name="targetZanCalcList">科目部門残高エンティティリスト</param>
        /// <param name="drCrMode">貸借入力をする科目かどうか</param>
        private void SetMoney(BEBuZanReport row, List<BEZanCalc> targetZanCalcList, DrCrMode drCrMode)
        {
            // 対象0円の場合（EXISTS対策）
            if (targetZanCalcList.Count == 0) return;

            // Each field is a plain sum over the group's members; Zan adds up each member's own
            // CalcZanMoney result, e.g. Dr-mode member balances of 120 and 30 give 150.
            row.ZenZan = targetZanCalcList.Sum(zan => zan.ZenZanMoney);
            row.DrMoney = targetZanCalcList.Sum(zan => zan.DrMoney);
            row.CrMoney = targetZanCalcList.Sum(zan => zan.CrMoney);
            row.Zan = targetZanCalcList.Sum(zan => this.CalcZanMoney(zan, drCrMode));
        }
        
        /// <summary>
        /// 残高金額を計算します。
        /// </summary>
        /// <param name="zan">残高エンティティ</param>
        /// <param name="drCrMode">科目入力区分</param>
        /// <returns>残高金額</returns>
        private decimal CalcZanMoney(BEZanCalc zan, DrCrMode drCrMode)
        {
            // A debit-mode balance grows with debits and a credit-mode balance with credits: with
            // opening 100, debit 30 and credit 10, Dr gives 120 and Cr gives 80. Any other mode
            // yields 0.
            switch (drCrMode)
            {
                case DrCrMode.Dr :
                    return zan.ZenZanMoney + zan.DrMoney - zan.CrMoney;
                case DrCrMode.Cr :
                    return zan.ZenZanMoney - zan.DrMoney + zan.CrMoney;
                default : 
                    return 0;
            }
        }

        /// <summary>
        /// 行を除外するかどうか
        /// </summary>
        /// <param name="beCondition">取得条件</param>
        /// <param name="row">出力帳票行</param>
        /// <returns>除外するならTrue</returns>
        private bool IsExcludeRow(BEAccCondition beCondition, BEBuZanReport row)
        {
            // ０円以下を表示する場合
            if (beCondition.OtherCondition.Is0Yen) return false;

            // 金額がすべて０円の場合
            if (row.ZenZan == 0 && row.DrMoney == 0 && row.CrMoney == 0 && row.Zan == 0)
            {
                return true;
            }

            // ０円以下の残高項目を表示しない場合
            if (beCondition.OtherCondition.IsZan && row.Zan == 0)
            {
                // With IsZan set, a row whose closing balance is zero is dropped even when it has
                // movements, e.g. opening 0, debit 50 and credit 50 in Dr mode.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 集計行を作成します。
        /// </summary>
        /// <param name="normalRowList">通常行リスト</param>
        /// <returns>集計行</returns>
        private BEBuZanReport CreateTotalRow(List<BEBuZanReport> normalRowList)
        {
            // Each total sums the normal rows that survived filtering; BuId is not set on the
            // total row.
            return new BEBuZanReport()
            {
                Type = DataType.Total,
                ZenZan = normalRowList.Sum(normalRow => normalRow.ZenZan),
                DrMoney = normalRowList.Sum(normalRow => normalRow.DrMoney),
                CrMoney = normalRowList.Sum(normalRow => normalRow.CrMoney),
                Zan = normalRowList.Sum(normalRow => normalRow.Zan)
            };
        }

        /// <summary>
        /// 差額行を作成します。
        /// </summary>
        /// <param name="totalZan">総合計残高</param>
        /// <param name="kmkZanList">科目ベース残高</param>
        /// <param name="kmkId">科目コード</param>
        /// <returns>差額行</returns>
        private BEBuZanReport CreateDifferenceRow(decimal totalZan, List<BEZanCalc> kmkZanList, int kmkId)
        {
            // Finds the account-level entry for the reported account and takes its ZenZanMoney;
            // with no match the account figure counts as 0, so the difference is just the negated
            // total.
            BEZanCalc kmkZan = kmkZanList.Find(zan => zan.KmkId == kmkId);
            decimal kmkZanMoney = (kmkZan == null) ? 0 : kmkZan.ZenZanMoney;

            return new BEBuZanReport()
            {
                Type = DataType.Difference,
                Zan = kmkZanMoney - totalZan
            };
        }

        /// <summary>
        /// 出力候補科目一覧を取得します。
        /// </summary>
        /// <param name="beCondition">リポジトリを利用して取得するパラメータ</param>
        /// <param name="kmkOutputCondition">科目出力条件</param>
        /// <returns>出力候補科目一覧</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_FindOutputCandidate + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, KmkOutputCondition kmkOutputCondition)
        {
            BusinessEntityResult<List<BEOutputCandidate>> result = new BusinessEntityResult<List<BEOutputCandidate>>();

            BCBuZanReportMethodContext context = new BCBuZanReportMethodContext(result);

            context.Condition = beCondition;
            context.MethodCode = MethodCode_FindOutputCandidate;

            // Only input checks run for this method; no master caching is done here.
            result = context.ValidateConstraints_FindOutputCandidate(kmkOutputCondition) as BusinessEntityResult<List<BEOutputCandidate>>;
            // チェックエラーならFalse
            if (result.Status == BusinessStatus.Error) return result;

            List<int> outputCandidateKmkIdList = null;

            // When zero amounts are shown, every requested account is a candidate; otherwise only
            // the IDs returned by the balance-existence query are kept.
            if (beCondition.OtherCondition.Is0Yen)
            {
                outputCandidateKmkIdList = kmkOutputCondition.KmkIdList;
            }
            else
            {
                outputCandidateKmkIdList = context.GetOutputCandidateKmkIdList(kmkOutputCondition.KmkIdList);

                // A null list means the component or the query failed, so result is returned
                // without a Target.
                if (outputCandidateKmkIdList == null) return result;
            }

            // Each candidate pairs one account ID with a freshly created BuCondition.
            result.Target = outputCandidateKmkIdList.ConvertAll(kmkId => new BEOutputCandidate()
            {
                Kmk = kmkId,
                Bu = new BuCondition()
            });

            return result;
        }
    }
}
