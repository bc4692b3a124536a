using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// [TaxReport] 消費税報告書の更新・照会を行うビジネスロジックです。
    /// </summary>
    public interface IBCTaxReport
    {
        /// <summary>
        /// [TaxReport] 指定された条件で消費税報告書を出力します。
        /// </summary>
        /// <param name="beCondition">取得の条件</param>
        /// <returns>作成した消費税報告書ビジネスエンティティのリストを返します</returns>
        BITaxReportResult CalculateOutput(BEAccCondition beCondition);

        /// <summary>
        /// [TaxReport] 指定された条件と帳票タイプによって帳簿の出力対象を照会します。
        /// </summary>
        /// <param name="beCondition"> 取得の条件</param>
        /// <param name="buOutputCondition">帳簿の出力対象の条件</param>
        /// <returns>[TrialBalance] 「BusinessEntityResult」型の値</returns>
        /// <returns>検索された帳簿の帳票タイプエンティティのリストを返します</returns>
        BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition);

        /// <summary>
        /// [TaxReport] 指定された条件で勘定科目別税分析を出力します。
        /// </summary>
        /// <param name="beCondition">取得の条件</param>
        /// <returns>デフォルト時 : 取得した勘定科目別税分析ビジネスエンティティのリストを返します <para />
        /// ページング時 : 全実行結果件数と取得した勘定科目別税分析ビジネスエンティティのリストを返します</returns>
        BusinessEntityResult<List<BETaxReport>> CalculateOutput_KmkTaxClass(BEAccCondition beCondition);

        /// <summary>
        /// [TaxReport] 指定された条件と勘定科目別税分析の出力条件で帳簿の出力対象を照会します。
        /// </summary>
        /// <param name="beCondition"> 取得の条件</param>
        /// <param name="buOutputCondition">帳簿の出力条件</param>
        /// <param name="kmkOutputCondition">勘定科目別税分析の出力条件</param>
        /// <returns>[TaxReport] 「BusinessEntityResult」型の値</returns>
        /// <returns>検索された帳簿の帳票タイプエンティティのリストを返します</returns>
        BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate_KmkTaxClass(BEAccCondition beCondition, BuOutputCondition buOutputCondition, KmkOutputCondition kmkOutputCondition);
    }
}
