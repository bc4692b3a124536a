/*
 * Runs a tax calculation by handing it to a calculator set through SetCalculator, then calling
 * that calculator's five steps in one fixed order. SetCalculator must be called first; otherwise
 * m_Calculator is null and Execute throws NullReferenceException at its first call.
 */
namespace TaxCalcTool
{
    /// <summary>
    /// 消費税額計算コマンドです。
    /// </summary>
    internal sealed class TaxCalcCommand : ITaxCalcCommand
    {
        /// <summary>
        /// 消費税額計算クラス．
        /// </summary>
        private ITaxCalculator m_Calculator;

        /// <summary>
        /// 計算者を設定します。
        /// </summary>
        /// <param name="calculator"></param>
        public void SetCalculator(ITaxCalculator calculator)
        {
            m_Calculator = calculator;
        }

        /// <summary>
        /// 消費税額計算を実行します。
        /// </summary>
        public void Execute()
        {
            m_Calculator.InitializeCalcCondition();
            m_Calculator.InitializeTaxCategoryMoneys();
            m_Calculator.Calculate();
            m_Calculator.ConvertResult();
            m_Calculator.SetCalculationProcess();
        }
    }
}
