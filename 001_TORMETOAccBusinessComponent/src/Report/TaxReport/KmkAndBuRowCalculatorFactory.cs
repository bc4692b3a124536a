/*
 * Picks a tax calculator for a tax class code and turns an amount into a whole-unit tax figure.
 * Get validates the code, asks each shared calculator instance whether IsTarget accepts it, and
 * returns the first one that does. Callers then call GetTaxMoney or GetReverseChargeTaxMoney on
 * the result. The base class handles the lock and missing-value cases and the rounding, while each
 * subclass supplies only the code test and the arithmetic.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent.Report.TaxReport
{
    internal static class KmkAndBuRowCalculatorFactory
    {
        /// <summary>
        /// Built once and shared by all callers. A code ending in "5" or "6" matches exactly one
        /// entry, so the list order does not change the result.
        /// </summary>
        private static readonly ReadOnlyCollection<KmkAndBuRowCalculatorBase>
            s_KmkAndBuRowCalculators = new List<KmkAndBuRowCalculatorBase>()
                                       {
                                           new KmkAndBuRowCalculator_EightKPercent(),
                                           new KmkAndBuRowCalculator_TenPercent()
                                       }.AsReadOnly();

        /// <summary>
        /// コードから計算クラスを選定する
        /// </summary>
        /// <param name="code">コード</param>
        public static KmkAndBuRowCalculatorBase Get(string code)
        {
            ObjectNullValidator.ExecuteThrowException(NullExceptionType.Normal, code);
            // A code ending in anything other than "5" or "6" matches no calculator and reaches
            // the throw below.
            var calculator = s_KmkAndBuRowCalculators.FirstOrDefault(calculator_ => calculator_.IsTarget(code));
            if (calculator == null)
            {
                throw AccExceptionFactory.CreateInvalidOperationException(string.Empty);
            }
            return calculator;
        }
    }

    internal abstract class KmkAndBuRowCalculatorBase
    {
        protected KmkAndBuRowCalculatorBase()
        {
        }

        #region Public Methods

        public abstract bool IsTarget(string taxClassCode);

        public decimal GetTaxMoney(bool isLock, decimal? taxIncludedMoney)
        {
            // A locked row or a missing amount gives zero without calling the subclass arithmetic.
            if (isLock || !taxIncludedMoney.HasValue)
            {
                return decimal.Zero;
            }
            // The subclass result is passed to Tool.RoundDown with 0 digits; for 1000 at ten
            // percent the raw value is 1000 * 10 / 110 = 90.90...
            return Tool.RoundDown(CalculateTaxMoney(taxIncludedMoney.Value),0);
        }

        public decimal GetReverseChargeTaxMoney(bool isLock, decimal? taxExcludedMoney)
        {
            if (isLock || !taxExcludedMoney.HasValue)
            {
                return decimal.Zero;
            }
            return Tool.RoundDown(CalculateReverseChargeTaxMoney(taxExcludedMoney.Value), 0);
        }

        #endregion

        #region Protected Methods

        protected abstract decimal CalculateTaxMoney(decimal taxIncludedMoney);

        protected abstract decimal CalculateReverseChargeTaxMoney(decimal taxExcludedMoney);

        #endregion
    }

    internal class KmkAndBuRowCalculator_TenPercent : KmkAndBuRowCalculatorBase
    {
        #region Public Methods

        public override bool IsTarget(string taxClassCode)
        {
            return taxClassCode.EndsWith("5");
        }

        protected override decimal CalculateTaxMoney(decimal taxIncludedMoney)
        {
            // Extracts the tax contained in a tax-included amount: 1100 * 10 / 110 = 100.
            return taxIncludedMoney *10 / (100+10);
        }

        protected override decimal CalculateReverseChargeTaxMoney(decimal taxExcludedMoney)
        {
            // Applies the rate to a tax-excluded amount: 1000 * 10 / 100 = 100.
            return taxExcludedMoney * 10 / 100;
        }

        #endregion
    }

    internal class KmkAndBuRowCalculator_EightKPercent : KmkAndBuRowCalculatorBase
    {
        #region Public Methods

        public override bool IsTarget(string taxClassCode)
        {
            return taxClassCode.EndsWith("6");
        }

        protected override decimal CalculateTaxMoney(decimal taxIncludedMoney)
        {
            // Same extraction at eight percent: 1080 * 8 / 108 = 80.
            return taxIncludedMoney*8 / (100 + 8);
        }

        protected override decimal CalculateReverseChargeTaxMoney(decimal taxExcludedMoney)
        {
            // With an unlocked, non-null value, GetReverseChargeTaxMoney throws here for any code
            // ending in "6".
            throw AccExceptionFactory.CreateInvalidOperationException(string.Empty);
        }

        #endregion
    }
}
