/*
 * Converts a row's tax-included total into a tax-excluded amount, using the calculator selected by
 * tax class code. Get validates the code and returns the first shared instance whose IsTarget
 * accepts it, throwing when none does. Each calculator holds its own set of accepted codes and
 * exposes a DataType value that callers can read alongside the amount. GetTaxExcludedMoney returns
 * zero for a locked row or a null total. Otherwise it passes the subclass result to Tool.RoundDown
 * with 0 digits.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent.Report.TaxReport
{
    
    internal static class TaxExcludedRowCalculatorFactory
    {
        private static readonly ReadOnlyCollection<TaxExcludedRowCalculatorBase>
            s_TaxExcludedRowCalculators = new List<TaxExcludedRowCalculatorBase>()
                                          {
                                              new TaxExcludedRowCalculator_TenPercent(),
                                              new TaxExcludedRowCalculator_EightKPercent()
                                          }.AsReadOnly();

        /// <summary>
        /// コードから計算クラスを選定する
        /// </summary>
        /// <param name="code">コード</param>
        public static TaxExcludedRowCalculatorBase Get(string code)
        {
            ObjectNullValidator.ExecuteThrowException(NullExceptionType.Normal,code);
            // The two code sets do not overlap, so at most one calculator matches. Any code
            // outside B5, C5, B6 and C6 reaches the throw below.
            var calculator = s_TaxExcludedRowCalculators.FirstOrDefault(calculator_ => calculator_.IsTarget(code));
            if (calculator == null)
            {
                throw AccExceptionFactory.CreateInvalidOperationException(string.Empty);
            }
            return calculator;
        }
    }

    internal abstract class TaxExcludedRowCalculatorBase
    {
        #region Public Properties

        /// <summary>
        /// Fixed per subclass: the "5" calculator returns BuyKngk and the "6" calculator returns
        /// BuyKngk8k.
        /// </summary>
        public abstract DataType DataType { get; }

        #endregion

        #region Public Methods

        public abstract bool IsTarget(string taxClassCode);

        public decimal GetTaxExcludedMoney(bool isLock, decimal? totalRowTaxIncludedMoney)
        {
            if (isLock || !totalRowTaxIncludedMoney.HasValue)
            {
                return decimal.Zero;
            }
            // Rounding is applied to the final quotient only, after the subclass multiplies and
            // divides.
            return Tool.RoundDown(CalculateTaxExcludedMoney(totalRowTaxIncludedMoney.Value),0);
        }

        #endregion

        #region Protected Methods

        protected abstract decimal CalculateTaxExcludedMoney(decimal totalRowTaxIncludedMoney);

        #endregion
    }

    internal class TaxExcludedRowCalculator_TenPercent : TaxExcludedRowCalculatorBase
    {
        #region Public Properties

        public override DataType DataType
        {
            get { return DataType.BuyKngk; }
        }

        #endregion

        #region Public Methods

        public override bool IsTarget(string taxClassCode)
        {
            return m_TargetTaxClassCodes.Contains(taxClassCode);
        }

        #endregion

        #region Protected Methods

        protected override decimal CalculateTaxExcludedMoney(decimal totalRowTaxIncludedMoney)
        {
            // Removes the tax from a tax-included total: 1100 * 100 / 110 = 1000.
            return totalRowTaxIncludedMoney * 100 / 110;
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Codes are compared with the CaseInsensitive collation comparer from StringTool. The set
        /// belongs to the instance, but the factory creates only one instance.
        /// </summary>
        private readonly HashSet<string> m_TargetTaxClassCodes = new HashSet<string>(new string[] { "B5", "C5" }, StringTool.CreateEqualityComparer(DatabaseCollationType.CaseInsensitive));

        #endregion
    }

    internal class TaxExcludedRowCalculator_EightKPercent : TaxExcludedRowCalculatorBase
    {
        #region Public Properties

        public override DataType DataType
        {
            get { return DataType.BuyKngk8k; }
        }

        #endregion

        #region Public Methods

        public override bool IsTarget(string taxClassCode)
        {
            return m_TargetTaxClassCodes.Contains(taxClassCode);
        }

        #endregion

        #region Protected Methods

        protected override decimal CalculateTaxExcludedMoney(decimal totalRowTaxIncludedMoney)
        {
            // Worked example: 1080 * 100 / 108 = 1000.
            return totalRowTaxIncludedMoney * 100 / 108;
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Uses the same comparer as the ten-percent set, with the two codes ending in "6".
        /// </summary>
        private readonly HashSet<string> m_TargetTaxClassCodes = new HashSet<string>(new string[] { "B6", "C6" }, StringTool.CreateEqualityComparer(DatabaseCollationType.CaseInsensitive));

        #endregion
    }
}
