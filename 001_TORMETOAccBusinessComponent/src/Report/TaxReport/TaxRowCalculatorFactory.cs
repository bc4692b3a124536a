/*
 * Computes a fixed share of a row's tax-included total, using the calculator chosen by tax class
 * code, and rounds it through Tool.RoundDown with 0 digits. Get validates the code, returns the
 * first shared instance whose IsTarget accepts it, and throws when none does. GetTaxMoney returns
 * zero for a locked row or a null total before it delegates to the subclass.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent.Report.TaxReport
{
    internal static class TaxRowCalculatorFactory
    {
        private static readonly ReadOnlyCollection<TaxRowCalculatorBase>
            s_TaxRowCalculators = new List<TaxRowCalculatorBase>()
                                  {
                                      new TaxRowCalculator_TenPercent(),
                                      new TaxRowCalculator_EightKPercent()
                                  }.AsReadOnly();

        /// <summary>
        /// コードから計算クラスを選定する
        /// </summary>
        /// <param name="code">コード</param>
        public static TaxRowCalculatorBase Get(string code)
        {
            ObjectNullValidator.ExecuteThrowException(NullExceptionType.Normal, code);
            // The suffix tests for "5" and "6" exclude each other, so the order of
            // s_TaxRowCalculators does not change which calculator is found.
            var calculator = s_TaxRowCalculators.FirstOrDefault(calculator_ => calculator_.IsTarget(code));
            if (calculator == null)
            {
                throw AccExceptionFactory.CreateInvalidOperationException(string.Empty);
            }
            return calculator;
        }
 
    }

    internal abstract class TaxRowCalculatorBase
    {
        #region Public Methods

        public abstract bool IsTarget(string taxClassCode);

        public decimal GetTaxMoney(bool isLock, decimal? totalRowTaxIncludedMoney)
        {
            if (isLock || !totalRowTaxIncludedMoney.HasValue)
            {
                return decimal.Zero;
            }
            // Only the final quotient is rounded.
            return Tool.RoundDown(CalculateTaxMoney(totalRowTaxIncludedMoney.Value),0);
        }

        #endregion

        #region Protected Methods

        protected abstract decimal CalculateTaxMoney(decimal totalRowTaxIncludedMoney);

        #endregion
    }

    internal class TaxRowCalculator_TenPercent : TaxRowCalculatorBase
    {
        #region Public Methods

        public override bool IsTarget(string taxClassCode)
        {
            return taxClassCode.EndsWith("5");
        }

        #endregion

        #region Protected Methods

        protected override decimal CalculateTaxMoney(decimal totalRowTaxIncludedMoney)
        {


            // 78/1100 equals the 10/110 tax portion times the 78/100 fraction used by
            // PileTaxRowCalculator_TenPercent: 11000 * 78 / 1100 = 780.
            return totalRowTaxIncludedMoney *78 / 1100;
        }

        #endregion

    }

    internal class TaxRowCalculator_EightKPercent : TaxRowCalculatorBase
    {
        #region Public Methods

        public override bool IsTarget(string taxClassCode)
        {
            return taxClassCode.EndsWith("6");
        }

        #endregion

        #region Protected Methods

        protected override decimal CalculateTaxMoney(decimal totalRowTaxIncludedMoney)
        {
            // 624/10800 equals 8/108 times 78/100: 10800 * 624 / 10800 = 624.
            return totalRowTaxIncludedMoney * 624 / 10800;
        }

        #endregion
    }
}
