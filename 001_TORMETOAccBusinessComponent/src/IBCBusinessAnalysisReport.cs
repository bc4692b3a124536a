using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 経営分析表の出力用 IBCClass
    /// </summary>
    public interface IBCBusinessAnalysisReport
    {
        /// <summary>
        /// 経営分析表出力
        /// </summary>
        /// <param name="beCondition">出力条件</param>
        /// <returns></returns>
        BIBusinessAnalysisReportResult CalculateOutput(BEAccCondition  beCondition);

        /// <summary>
        /// 経営分析表（月次推移）出力
        /// </summary>
        /// <param name="beCondition">出力条件</param>
        /// <returns></returns>
        BIBusinessAnalysisMonthlyResult CalculateOutput_Monthly(BEAccCondition beCondition);

        /// <summary>
        /// 経営分析表（年度推移）出力
        /// </summary>
        /// <param name="beCondition">出力条件</param>
        /// <returns></returns>
        BIBusinessAnalysisMonthlyResult CalculateOutput_Yearly(BEAccCondition beCondition);
    }
}
