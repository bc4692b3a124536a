/*
 * Chooses, by whole tax class code, a calculator that applies a fixed fraction to a tax-excluded
 * amount. Get validates the code and returns the first shared instance whose IsTarget accepts it,
 * throwing when none does. GetTaxMoney returns zero for a locked row or a null amount. Otherwise
 * it passes the subclass result to Tool.RoundDown with 0 digits.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent.Report.TaxReport
{
    internal static class StandardTaxableValueRowCalculatorFactory
    {
        private static readonly ReadOnlyCollection<StandardTaxableValueRowCalculatorBase>
            s_StandardTaxableValueRowCalculators = new List<StandardTaxableValueRowCalculatorBase>()
                                     {
                                         new StandardTaxableValueRowCalculator_TenPercent(),
                                         new StandardTaxableValueRowCalculator_EightKPercent()
                                     }.AsReadOnly();

        /// <summary>
        /// コードから計算クラスを選定する
        /// </summary>
        /// <param name="code">コード</param>
        public static StandardTaxableValueRowCalculatorBase Get(string code)
        {
            ObjectNullValidator.ExecuteThrowException(NullExceptionType.Normal,code);
            // The other factories test only the last character, but here the whole code is
            // compared using the CaseInsensitive collation. Only "B5" or "B6" succeed, so codes
            // such as "C5" reach the throw.
            var calculator = s_StandardTaxableValueRowCalculators.FirstOrDefault(calculator_ => calculator_.IsTarget(code));
            if (calculator == null)
            {
                throw AccExceptionFactory.CreateInvalidOperationException(string.Empty);
            }
            return calculator;
        }
    }

    internal abstract class StandardTaxableValueRowCalculatorBase
    {
        #region Public Methods

        public abstract bool IsTarget(string taxClassCode);

        public decimal GetTaxMoney(bool isLock, decimal? taxExcludedMoney)
        {
            // A row flagged isLock contributes nothing, whatever its amount.
            if (isLock || !taxExcludedMoney.HasValue)
            {
                return decimal.Zero;
            }
            return Tool.RoundDown(CalculateTaxMoney(taxExcludedMoney.Value),0);
        }

        #endregion

        #region Protected Methods

        protected abstract decimal CalculateTaxMoney(decimal taxExcludedMoney);

        #endregion
    }

    internal class StandardTaxableValueRowCalculator_TenPercent : StandardTaxableValueRowCalculatorBase
    {
        public override bool IsTarget(string taxClassCode)
        {
            //10%は78/1000
            return StringTool.Equals("B5", taxClassCode, DatabaseCollationType.CaseInsensitive);
        }

        protected override decimal CalculateTaxMoney(decimal taxExcludedMoney)
        {
            // Worked example: 10000 * 78 / 1000 = 780.
            return taxExcludedMoney * 78 / 1000;
        }
    }

    internal class StandardTaxableValueRowCalculator_EightKPercent : StandardTaxableValueRowCalculatorBase
    {
        public override bool IsTarget(string taxClassCode)
        {
            //8%軽は624/10000
            return StringTool.Equals("B6", taxClassCode, DatabaseCollationType.CaseInsensitive);
        }

        protected override decimal CalculateTaxMoney(decimal taxExcludedMoney)
        {
            // Worked example: 10000 * 624 / 10000 = 624.
            return taxExcludedMoney * 624 / 10000;
        }
    }
}
