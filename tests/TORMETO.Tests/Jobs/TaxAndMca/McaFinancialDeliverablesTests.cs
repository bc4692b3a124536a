/*
 * Checks annexed detailed statements in the financial-deliverables and hospital-accounting
 * layouts, the output candidate list, and the financial-deliverables calculation with an
 * initialized pattern and with a missing one. Every test logs on to the same data area, so the
 * tests that read balances post to accounts no other test here uses. Each output call takes a
 * fiscal-year condition from TaxAndMcaJournals and flags that choose the sheets; the tests expect
 * a sheet that was not requested to be null. Dispose and the constructor's catch both clear the
 * business context, so a failed logon does not leave it set for the next test.
 */
using System;
using System.Linq;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.Tests.Jobs.DataAreaAndAccounts;
using Xunit;

namespace TORMETO.Tests.Jobs.TaxAndMca
{
    /// <summary>
    /// 附属明細表 (McaAnnexedDetailedStatement) を、テストが BCJournal で計上した仕訳で確かめます。
    /// 決算届 (McaFinancialDeliverables) は初期化したパターンで集計が通るところまでです (軸と帳票のエンティティは 001 に読む側がない)。
    /// </summary>
    public class McaFinancialDeliverablesTests : IDisposable
    {
        private const string DataArea = "j12_fd";

        private const string UserId = "j12fd";

        public McaFinancialDeliverablesTests()
        {
            try
            {
                JobDataArea.LogOn(DataArea, UserId);
            }
            catch
            {
                // 例外を投げたコンストラクターのあとは Dispose が呼ばれない
                CallContextAccessor.ClearBPContext();
                throw;
            }
        }

        public void Dispose()
        {
            CallContextAccessor.ClearBPContext();
        }

        [Fact]
        public void AnnexedDetailedStatement_FinancialDeliverables_FollowsPostedJournals()
        {
            // 4 月: 掛売上 300,000 (152 / 611)、5 月: 掛仕入 120,000 (711 / 312)。科目はテストごとに別にする (データ領域はクラスで共有)。
            TaxAndMcaJournals.Post(new IntDate(2026, 4, 10), "152", "611", 300000m);
            TaxAndMcaJournals.Post(new IntDate(2026, 5, 10), "711", "312", 120000m);

            // Only Kamoku and FixedAssets are requested, and balances are read by account code
            // from the FixedAssets sheet's ZanCalcList.
            BIMcaAnnexedDetailedStatementFinancialDeliverables result = BCFactory.Instance.CreateBCMcaAnnexedDetailedStatement().CalculateOutput_FinancialDeliverables(
                TaxAndMcaJournals.Condition(new IntDate(2026, 4, 1), new IntDate(2027, 3, 31)), MASFdOutputSheetTypeFlags.Kamoku | MASFdOutputSheetTypeFlags.FixedAssets);

            JobDataArea.Ok(result);
            // The sale debited 152 with 300,000, and the purchase credited 312 with 120,000.
            Assert.Equal(300000m, result.FixedAssets.ZanCalcList.Single(zan => zan.Kmk.Code == "152").DrMoney);
            Assert.Equal(120000m, result.FixedAssets.ZanCalcList.Single(zan => zan.Kmk.Code == "312").CrMoney);
            // BusinessCost2 is not among the requested flags, so no sheet is built for it.
            Assert.Null(result.BusinessCost2);
        }

        [Fact]
        public void AnnexedDetailedStatement_HospitalAccounting_FollowsPostedJournals()
        {
            // 6 月: 給料 60,000 (821 / 111)
            TaxAndMcaJournals.Post(new IntDate(2026, 6, 10), "821", "111", 60000m);

            BIMcaAnnexedDetailedStatementHospitalAccounting result = BCFactory.Instance.CreateBCMcaAnnexedDetailedStatement().CalculateOutput_HospitalAccounting(
                TaxAndMcaJournals.Condition(new IntDate(2026, 4, 1), new IntDate(2027, 3, 31)), MASHaOutputSheetTypeFlags.NetAssets | MASHaOutputSheetTypeFlags.Paycheck | MASHaOutputSheetTypeFlags.損益計算書);

            JobDataArea.Ok(result);
            Assert.Equal(60000m, result.Paycheck.ZanCalcList.Single(zan => zan.Kmk.Code == "821").DrMoney);
            Assert.Equal(60000m, result.Paycheck.ZanCalcList.Single(zan => zan.Kmk.Code == "111").CrMoney);
            // Same checks reference equality: the paycheck and net-assets sheets share one list
            // object rather than holding two equal copies.
            Assert.Same(result.Paycheck.ZanCalcList, result.NetAssets.ZanCalcList);
            // FixedAssets is not among the hospital-accounting flags, so it stays null.
            Assert.Null(result.FixedAssets);
        }

        [Fact]
        public void FindOutputCandidate_HospitalAccounting_ListsTheCompanyWhenItHasBalances()
        {
            // A posting is made first because the company is expected in the candidate list only
            // when it has balances.
            TaxAndMcaJournals.Post(new IntDate(2026, 7, 10), "841", "131", 1000m);

            BusinessEntityResult<System.Collections.Generic.List<BEOutputCandidate>> result = BCFactory.Instance.CreateBCMcaAnnexedDetailedStatement().FindOutputCandidate_HospitalAccounting(
                TaxAndMcaJournals.Condition(new IntDate(2026, 4, 1), new IntDate(2027, 3, 31)), new BuOutputCondition { SelectType = SelectType.NonSelection });

            // Single requires exactly one candidate, and its Bu is expected to have BuId 0.
            Assert.Equal(0, JobDataArea.Ok(result).Target.Single().Bu.BuId);
        }

        [Fact]
        public void FinancialDeliverables_CalculateOutput_RunsOnTheInitializedPattern()
        {
            // The pattern has to be initialized before Find, and Single then requires exactly one
            // pattern header.
            JobDataArea.Ok(BCFactory.Instance.CreateBCMaintenance().InitializeMcaFinancialDeliverablesPattern());
            BEMcaFinancialDeliverablesHeader header = JobDataArea.Ok(BCFactory.Instance.CreateBCMcaFinancialDeliverablesPattern().Find()).Target.Single();
            BEAccCondition condition = TaxAndMcaJournals.Condition(new IntDate(2026, 4, 1), new IntDate(2027, 3, 31));
            // The condition names the pattern by the header's Id, and the sheet calculation reads
            // it from there.
            condition.McaFinancialDeliverablesPattern = header.Id;

            BusinessEntityResult<BEMcaFinancialDeliverableSheets> result = BCFactory.Instance.CreateBCMcaFinancialDeliverables().CalculateOutput(condition, OutputSheetTypeFlags.BalanceSheet);

            Assert.NotNull(JobDataArea.Ok(result).Target);
            // The initialized pattern targets the BSType01 paper but not PLType01.
            Assert.True(header.IsTarget(PaperType.BSType01));
            Assert.False(header.IsTarget(PaperType.PLType01));
        }

        [Fact]
        public void FinancialDeliverables_CalculateOutput_RefusesAPatternThatDoesNotExist()
        {
            BEAccCondition condition = TaxAndMcaJournals.Condition(new IntDate(2026, 4, 1), new IntDate(2027, 3, 31));
            // 999 serves as an Id that no pattern in this data area has.
            condition.McaFinancialDeliverablesPattern = 999;

            BusinessEntityResult<BEMcaFinancialDeliverableSheets> result = BCFactory.Instance.CreateBCMcaFinancialDeliverables().CalculateOutput(condition, OutputSheetTypeFlags.BalanceSheet);

            // 存在しない ID は例外制約 (ExceptionConstraint存在しないID) で、メソッドのシステムエラーになる
            Assert.Equal(BusinessStatus.Error, result.Status);
            Assert.Equal("BCMFD080900", result.ErrorCode);
            Assert.Null(result.Target);
        }
    }
}
