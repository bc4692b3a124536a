using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 連結集計指定科目パターンマスター IBCClass
    /// </summary>
    public interface IBCCombinationKmkPattern
    {
        /// <summary>
        /// 変更
        /// </summary>
        /// <param name="beCombinationKmkPattern"></param>
        /// <returns></returns>
        BusinessEntityResult<BECombinationKmkPattern> Modify(BECombinationKmkPattern beCombinationKmkPattern);

        /// <summary>
        /// 検索
        /// </summary>
        /// <param name="beCondition"></param>
        /// <returns></returns>
        BusinessEntityResult<List<BECombinationKmkPattern>> Find(BECombinationKmkPatternCondition beCondition = null);

        /// <summary>
        /// 取得
        /// </summary>
        /// <param name="buId"></param>
        /// <returns></returns>
        BusinessEntityResult<BECombinationKmkPattern> Get(int buId);
    }

    /// <summary>
    /// 連結集計指定科目パターンマスター IBC interface internal用
    /// </summary>
    internal interface IBCCombinationKmkPatternInternal : IBCCombinationKmkPattern
    {
        /// <summary>
        /// 年次更新
        /// </summary>
        /// <param name="targetEntityList">連結集計指定科目パターンリスト</param>
        /// <param name="useIdWithoutCreatingNewIdBu">部門リスト</param>
        /// <param name="useIdWithoutCreatingNewIdKmk">科目リスト</param>
        /// <returns>連結集計指定科目パターンリスト</returns>
        BusinessEntityResult<List<BECombinationKmkPattern>> UpdateAnnual_Internal(
            List<BECombinationKmkPattern> targetEntityList,
            List<BEBu> useIdWithoutCreatingNewIdBu,
            List<BEKmk> useIdWithoutCreatingNewIdKmk);
    }
}
