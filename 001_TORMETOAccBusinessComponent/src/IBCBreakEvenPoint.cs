using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 損益分岐点図を操作する業務コンポーネントが派生するIoC用interface
    /// </summary>
    public interface IBCBreakEvenPoint
    {
        /// <summary>
        /// 損益分岐点図を作成する
        /// </summary>
        /// <param name="beCondition">会計条件ビジネスエンティティ</param>
        /// <param name="isOmitKmk">最下層科目を出力対象外にする場合にtrue</param>
        BusinessEntityResult<List<BEBreakEvenPoint>> CalculateOutput(BEAccCondition beCondition, bool isOmitKmk);


        /// <summary>
        /// 出力候補を検索する
        /// </summary>
        /// <param name="beCondition">会計条件ビジネスエンティティ</param>
        /// <param name="buOutputCondition">部門出力条件ビジネスエンティティ</param>
        BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition);

    }
}
