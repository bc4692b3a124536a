/*
 * Checks rules the statement calculation relies on: which paper types a set of sheet flags
 * selects, how MoneyTool rounds within a unit, and that CalculateOutput refuses the request in the
 * last test. Only that last test touches the database, through a FinancialStatementsDataArea named
 * "j9_rules". The xUnit Collection attribute keeps these tests from running in parallel with other
 * classes in the same collection.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using Xunit;

namespace TORMETO.Tests.Jobs.FinancialStatements
{
    /// <summary>
    /// 決算書の計算が拠る規則（出力する帳票の種類、金額単位の丸め、パターンの無い計算の拒否）を確かめます。
    /// </summary>
    [Collection("FinancialStatements")]
    public class FinancialStatementsRuleTests
    {
        [Fact]
        public void SheetTypeFlags_AboveBit31_SelectOnlyTheirOwnPaper()
        {
            Assert.Equal(new List<PaperType> { PaperType.SG }, AxisTool.GetPaperTypeList(OutputSheetTypeFlags.SG));
            // Two combined flags must give exactly these two papers, in this order.
            Assert.Equal(new List<PaperType> { PaperType.BSType01, PaperType.PLType01 }, AxisTool.GetPaperTypeList(OutputSheetTypeFlags.PL | OutputSheetTypeFlags.BS));
        }

        [Fact]
        public void RoundOffUnit_RoundsHalfAwayFromZeroInTheUnit()
        {
            Assert.Equal(1235m, MoneyTool.RoundOffUnit(1234567.5m, (MonetaryUnitType)1));
            // Minus 2.5 becomes minus 3: a half rounds away from zero and not to the even minus 2.
            Assert.Equal(-3m, MoneyTool.RoundOffUnit(-2.5m, (MonetaryUnitType)0));
        }

        [Fact]
        public void FinancialStatements_WithoutThePattern_IsRefused()
        {
            using (new FinancialStatementsDataArea("j9_rules"))
            {
                // The request uses header Id 99 and asks for the BS sheet over April 2026.
                BIFinancialStatementsResult result = BCFactory.Instance.CreateBCFinancialStatements().CalculateOutput(
                    new BEAccCondition { CalcDateFrom = new IntDate(20260401), CalcDateTo = new IntDate(20260430), KSHeaderId = 99 },
                    new BEFinancialStatementsCondition { BookType = BookType.FinancialStatement, SheetTypeFlags = OutputSheetTypeFlags.BS });

                // The refusal comes back as an Error status with an empty BS list, not as an
                // exception.
                Assert.Equal(BusinessStatus.Error, result.Status);
                Assert.Empty(result.BSList);
            }
        }
    }
}
