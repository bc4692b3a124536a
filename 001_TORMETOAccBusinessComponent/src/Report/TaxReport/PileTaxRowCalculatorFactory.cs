/*
 * Picks a calculator by tax class code and scales a row's accumulated tax total by a fixed
 * fraction. Get validates the code and returns the first shared instance whose IsTarget accepts
 * it, throwing when none does. GetPileTaxMoney returns zero for a locked row or a null total, and
 * otherwise passes the subclass result to Tool.RoundDown with 0 digits.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent.Report.TaxReport
{
    
    internal static class PileTaxRowCalculatorFactory
    {
        private static readonly ReadOnlyCollection<PileTaxRowCalculatorBase>
            s_PileTaxRowCalculators = new List<PileTaxRowCalculatorBase>()
                                      {
                                          new PileTaxRowCalculator_TenPercent(),
                                          new PileTaxRowCalculator_EightKPercent()
                                      }.AsReadOnly();

        /// <summary>
        /// コードから計算クラスを選定する
        /// </summary>
        /// <param name="code">コード</param>
        public static PileTaxRowCalculatorBase Get(string code)
        {
            ObjectNullValidator.ExecuteThrowException(NullExceptionType.Normal,code);
            // Only codes ending in "5" or "6" match, and the two tests cannot both be true, so the
            // first match is the only one.
            var calculator = s_PileTaxRowCalculators.FirstOrDefault(calculator_ => calculator_.IsTarget(code));
            if (calculator == null)
            {
                throw AccExceptionFactory.CreateInvalidOperationException(string.Empty);
            }
            return calculator;
        }
    }

    internal abstract class PileTaxRowCalculatorBase
    {
        #region Public Methods

        public abstract bool IsTarget(string taxClassCode);

        public decimal GetPileTaxMoney(bool isLock, decimal? totalRowPileTaxMoney)
        {
            if (isLock || !totalRowPileTaxMoney.HasValue)
            {
                return decimal.Zero;
            }
            // Rounding is applied once, to the final quotient from the subclass.
            return Tool.RoundDown(CalculatePileTaxMoney(totalRowPileTaxMoney.Value),0);
        }

        #endregion

        #region Protected Methods

        protected abstract decimal CalculatePileTaxMoney(decimal totalRowPileTaxMoney);

        #endregion
    }

    internal class PileTaxRowCalculator_TenPercent : PileTaxRowCalculatorBase
    {
        #region Public Methods

        public override bool IsTarget(string taxClassCode)
        {
            return taxClassCode.EndsWith("5");
        }

        protected override decimal CalculatePileTaxMoney(decimal totalRowPileTaxMoney)
        {
            // Keeps 78 of every 100: 1000 * 78 / 100 = 780.
            return totalRowPileTaxMoney *78 / 100;
        }

        #endregion
    }

    internal class PileTaxRowCalculator_EightKPercent : PileTaxRowCalculatorBase
    {
        #region Public Methods

        public override bool IsTarget(string taxClassCode)
        {
            return taxClassCode.EndsWith("6");
        }

        protected override decimal CalculatePileTaxMoney(decimal totalRowPileTaxMoney)
        {
            // 624/800 reduces to 78/100, the same fraction as the "5" calculator: 1000 * 624 / 800
            // = 780.
            return totalRowPileTaxMoney*624/800;
        }

        #endregion
    }
}
