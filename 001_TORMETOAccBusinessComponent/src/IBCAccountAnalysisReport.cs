using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 勘定分析表ビジネスコンポーネントのinterface
    /// </summary>
    public interface IBCAccountAnalysisReport
    {
        /// <summary>勘定分析表出力データ算出処理</summary>
        /// <param name="beCondition">条件</param>
        /// <returns>勘定分析表情報Beクラスのリスト</returns>
        BusinessEntityResult<List<BEAccountAnalysisReport>> CalculateOutput(BEAccCondition beCondition);

        /// <summary>勘定分析表出力対象候補取得処理</summary>
        /// <param name="beCondition">条件</param>
        /// <param name="buOutputCondition">部門出力条件</param>
        /// <param name="kmkOutputCondition">科目出力条件</param>
        /// <returns>勘定分析表科目出力対象候補Beクラスのリスト</returns>
        BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition, KmkOutputCondition kmkOutputCondition);
    }
}
