using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// キャッシュフロー表（月次推移）の出力用 IBCClass
    /// </summary>
    public interface IBCCashFlowMonthly
    {
        /// <summary>
        /// キャッシュフロー表（月次推移）出力
        /// </summary>
        /// <param name="accCondition">会計共通出力条件</param>
        /// <returns></returns>
        BICashFlowMonthlyResult CalculateOutput(BEAccCondition accCondition);
    }
}
