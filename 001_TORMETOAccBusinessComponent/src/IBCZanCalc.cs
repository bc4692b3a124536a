using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// [ZanCalc] 各勘定科目の残高を計算するビジネスロジックです。
    /// </summary>
    public interface IBCZanCalc
    {
        /// <summary>
        /// [ZanCalc] 指定した条件で、集計単位別の残高を計算します。
        /// </summary>
        /// <param name="beZanCalcCondition">計算条件</param>
        /// <returns>計算結果の集計単位別残高のエンティティリスト</returns>
        BusinessEntityResult<List<BEZanCalc>> Calculate(BEZanCalcCondition beZanCalcCondition);

        /// <summary>
        /// [ZanCalc] 指定した条件で、集計単位別の残高を月次で計算します。
        /// </summary>
        /// <returns>計算結果の勘定科目月次残高テーブル名称を格納した、勘定科目月次残高計算エンティティリスト</returns>
        BusinessEntityResult<List<BEZanCalcMonthlyOccur>> CalculateMonthly(BEZanCalcSimpleCondition beZanCalcSimpleCondition);
    }
}
