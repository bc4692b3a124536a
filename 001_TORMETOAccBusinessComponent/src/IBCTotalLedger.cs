using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// [TotalLedger] 総勘定元帳の更新・照会を行うビジネスロジックです。
    /// </summary>
    public interface IBCTotalLedger
    {
        /// <summary>
        /// [TotalLedger] 指定された条件で総勘定元帳を出力します。
        /// </summary>
        /// <param name="beCondition">取得の条件</param>
        /// <returns>作成した総勘定元帳ビジネスエンティティのリストを返します</returns>
        BITotalLedgerResult CalculateOutput(BEAccCondition beCondition);

        /// <summary>
        /// [TotalLedger] 指定された条件と帳票タイプによって帳簿の出力対象を照会します。
        /// </summary>
        /// <param name="beCondition"> 取得の条件</param>
        /// <param name="buOutputCondition">帳簿の出力条件</param>
        /// <param name="kmkOutputCondition">勘定科目の出力条件</param>
        /// <returns>[TotalLedger] 「BusinessEntityResult」型の値</returns>
        /// <returns>検索された帳簿の帳票タイプエンティティのリストを返します</returns>
        BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition, KmkOutputCondition kmkOutputCondition);

        /// <summary>
        /// [TotalLedger] 対象データが存在する会社を取得します。
        /// </summary>
        /// <param name="condition">検索条件</param>
        /// <param name="next">検索方向　false=前方 true=後方</param>
        /// <param name="reserveKmkHojoIdList">勘定科目補助ID（出力対象補助科目）</param>
        /// <returns>[TotalLedger] 「BusinessIntResult」型の値</returns>
        /// <returns>会社コードを返します</returns>
        BusinessIntResult FindNeighbor(BEAccCondition condition, bool next, List<int> reserveKmkHojoIdList);
    }
}
