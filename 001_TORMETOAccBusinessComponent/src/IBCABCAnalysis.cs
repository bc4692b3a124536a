using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.BusinessComponent.Constraints;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// ABCAnalysisのinterface
    /// </summary>
    public interface IBCABCAnalysis
    {
        /// <summary>
        /// 集計結果計算メソッド
        /// </summary>
        /// <param name="beCondition">ABC分析用の入力パラメータ(検索条件のみ使用)</param>
        /// <returns>ABC分析用の出力パラメータ</returns>
        BIABCAnalysisResult CalculateOutput(BEAccCondition beCondition);

        /// <summary>
        /// 出力対象取得検索メソッド
        /// </summary>
        /// <param name="beCondition">ABC分析用の入力パラメータ(検索条件のみ使用)</param>
        /// <param name="buOutputCondition">ABC分析用の出力指示</param>
        /// <param name="kmkOutputCondition">ABC分析用の出力指示</param>
        /// <returns>出力対象情報リスト</returns>
        BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition, KmkOutputCondition kmkOutputCondition);
    }
}
