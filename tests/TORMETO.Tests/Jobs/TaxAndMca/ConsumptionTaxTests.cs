/*
 * Checks the consumption-tax summary report and the tax return form against journals the tests
 * post themselves into one shared data area. The constructor runs again for each test: it logs on,
 * switches the company to general taxation by writing TaxMode directly, and loads the sales and
 * purchase tax classes the postings use. Because of that rerun, the exempt setting one test writes
 * does not carry into the next. PostSalesAndPurchase posts a taxed sale and a taxed purchase in a
 * month chosen per test and returns the condition for that month, so one test's postings stay out
 * of another's totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.Tests.Jobs.DataAreaAndAccounts;
using Xunit;

namespace TORMETO.Tests.Jobs.TaxAndMca
{
    /// <summary>
    /// 消費税集計表 (BCTaxReport) と消費税申告書 (BCTaxReturnForm) を、テストが BCJournal で計上した課税の仕訳で確かめます。
    /// </summary>
    public class ConsumptionTaxTests : IDisposable
    {
        private const string DataArea = "j11j12_tax";

        private const string UserId = "j11j12tax";

        private readonly BETaxClass m_Sales;

        private readonly BETaxClass m_Purchase;

        public ConsumptionTaxTests()
        {
            BPContext context = JobDataArea.LogOn(DataArea, UserId);
            // 消費税区分は初期データの B5 (課税売上 10%、国税 7.8%)・Q5 (課税仕入 10%) を使い (BCTaxClass に Create はない)、
            // 会社を一般課税にする (会社の消費税方式はデータ領域の作成 BCAccDataArea.Modify で決まる)。
            context.OpenSession();
            try
            {
                using (var command = context.CreateCommand("UPDATE \"Comp\" SET \"TaxMode\" = " + (int)TaxMode.General))
                {
                    command.ExecuteNonQuery();
                }
            }
            finally
            {
                // The session is closed in finally so that a failing update does not leave it open
                // for the tax class lookup that follows.
                context.CloseSession();
            }
            List<BETaxClass> taxClasses = JobDataArea.Ok(BCFactory.Instance.CreateBCTaxClass().Find(new BETaxClassCondition())).Target;
            // Single throws unless exactly one class has the code, so the initial data must hold
            // B5 and Q5 once each.
            m_Sales = taxClasses.Single(taxClass => taxClass.Code == "B5");
            m_Purchase = taxClasses.Single(taxClass => taxClass.Code == "Q5");
        }

        public void Dispose()
        {
            CallContextAccessor.ClearBPContext();
        }

        [Fact]
        public void TaxReport_RowsPerTaxClass_FollowPostedJournals()
        {
            // 7 月: 課税売上 100,000 (外税 10%)、課税仕入 50,000 (外税 10%)
            BEAccCondition condition = this.PostSalesAndPurchase(7);
            // The rows below are read from result.NoSpecification, the list that matches this
            // business type.
            condition.BusinessType = BusinessTypeFlags.NoSpecification;

            BITaxReportResult result = BCFactory.Instance.CreateBCTaxReport().CalculateOutput(condition);

            JobDataArea.Ok(result);
            // The sale is posted with the tax class on the credit side, so TaxAndMcaJournals.Post
            // debits 100,000 + floor(100,000 × 10 / 100) = 110,000; the report then shows 110,000
            // included, 10,000 tax and 100,000 excluded.
            BETaxReport sales = result.NoSpecification.Single(row => row.TaxClassId == m_Sales.Id && row.Type == DataType.TotalRow);
            Assert.Equal(new decimal?[] { 110000m, 10000m, 100000m }, new[] { sales.TaxIncludedMoney, sales.PileTaxMoney, sales.TaxExcludedMoney });
            // 課税標準額 100,000 に対する国税 7.8% の 7,800
            Assert.Equal(7800m, result.NoSpecification.Single(row => row.TaxClassId == m_Sales.Id && row.Type == DataType.StandardTaxableValue).TaxMoney);
            // The purchase carries the tax class on the debit side, so the credit is 50,000 +
            // 5,000 = 55,000, which gives 55,000 / 5,000 / 50,000.
            BETaxReport purchase = result.NoSpecification.Single(row => row.TaxClassId == m_Purchase.Id && row.Type == DataType.TotalRow);
            Assert.Equal(new decimal?[] { 55000m, 5000m, 50000m }, new[] { purchase.TaxIncludedMoney, purchase.PileTaxMoney, purchase.TaxExcludedMoney });
        }

        [Fact]
        public void TaxReturnForm_ComputedByTaxCalcTool_FromTheTaxReport()
        {
            // Month 8 keeps these postings apart from the month 7 ones of the report test, while
            // the amounts stay the same as there.
            BEAccCondition condition = this.PostSalesAndPurchase(8);

            BusinessEntityResult<BETaxReturnForm> result = BCFactory.Instance.CreateBCTaxReturnForm().CalculateOutput(condition);

            JobDataArea.Ok(result);
            // 一般課税 (令和元年以降の様式): 課税標準額 100,000、消費税額 7,800、控除対象仕入税額 55,000 × 7.8/110 = 3,900、
            // 差引税額 3,900、地方消費税 3,900 × 22/78 = 1,100
            Dictionary<int, decimal> form = result.Target.Sheets["申告書(一般課税)"];
            Assert.Equal(new[] { 100000m, 7800m, 3900m, 3900m, 1100m }, new[] { form[1], form[2], form[4], form[9], form[20] });
            // The attached schedule sheet must be produced along with the main form.
            Assert.Contains("付表１-(１)", result.Target.Sheets.Keys);
        }

        [Fact]
        public void TaxReturnForm_IsRefusedForAnExemptCompany()
        {
            // This reuses the context the constructor logged on with; the next test's constructor
            // switches the company back to general taxation.
            BPContext context = CallContextAccessor.GetBPContext();
            context.OpenSession();
            try
            {
                using (var command = context.CreateCommand("UPDATE \"Comp\" SET \"TaxMode\" = " + (int)TaxMode.Exemption))
                {
                    command.ExecuteNonQuery();
                }
            }
            finally
            {
                context.CloseSession();
            }

            // Nothing is posted for September, so the refusal can only come from the exempt tax
            // mode.
            BusinessEntityResult<BETaxReturnForm> result = BCFactory.Instance.CreateBCTaxReturnForm().CalculateOutput(TaxAndMcaJournals.Condition(new IntDate(2026, 9, 1), new IntDate(2026, 9, 30)));

            Assert.Equal(BusinessStatus.Error, result.Status);
            Assert.Contains("免税事業者", result.ErrorMessage);
        }

        /// <summary>
        /// 月 (テストごとに別の月) に課税売上 100,000 と課税仕入 50,000 を計上し、その月の集計条件を返します。
        /// </summary>
        private BEAccCondition PostSalesAndPurchase(int monthNumber)
        {
            // AddDays from the first puts the postings on days 5 and 10, both inside the
            // condition's range.
            IntDate month = new IntDate(2026, monthNumber, 1);
            TaxAndMcaJournals.Post(month.AddDays(4), "152", "611", 100000m, null, m_Sales);
            TaxAndMcaJournals.Post(month.AddDays(9), "711", "312", 50000m, m_Purchase, null);
            // The end date is the first of the next month minus one day, so for month 7 it is the
            // last day of month 7.
            return TaxAndMcaJournals.Condition(month, month.AddMonths(1).AddDays(-1));
        }
    }
}
