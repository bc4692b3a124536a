using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// キャッシュフロー計算書の出力用 IBCClass
    /// </summary>
    public interface IBCCashFlowStatement
    {
        /// <summary>
        /// キャッシュフロー計算書出力
        /// </summary>
        /// <param name="accCondition">会計共通出力条件</param>
        /// <returns></returns>
        BICashFlowStatementResult CalculateOutput(BEAccCondition accCondition);
    }
}
