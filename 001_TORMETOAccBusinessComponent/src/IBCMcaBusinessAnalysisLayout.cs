namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 事業活動内訳表レイアウトビジネスコンポーネント
    /// </summary>
    public interface IBCMcaBusinessAnalysisLayout
    {
        #region メソッド
        /// <summary>
        /// レイアウトを更新する
        /// </summary>
        /// <param name="beMcaBusinessAnalysisLayout">レイアウトエンティティリスト</param>
        /// <returns>処理結果</returns>
        BusinessEntityResult<List<BEMcaBusinessAnalysisLayout>> Modify(List<BEMcaBusinessAnalysisLayout> beMcaBusinessAnalysisLayout);

        /// <summary>
        /// レイアウトを取得する
        /// </summary>
        /// <param name="forUpdate">更新要否</param>
        /// <returns>レイアウトエンティティリスト</returns>
        BusinessEntityWithLockResult<List<BEMcaBusinessAnalysisLayout>> Get(bool forUpdate);
        #endregion
    }
}
