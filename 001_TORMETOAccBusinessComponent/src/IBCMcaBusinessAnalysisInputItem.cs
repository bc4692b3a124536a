namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 事業活動内訳表入力項目ビジネスコンポーネント
    /// </summary>
    public interface IBCMcaBusinessAnalysisInputItem
    {
        #region メソッド
        /// <summary>
        /// 入力項目を更新する
        /// </summary>
        /// <param name="list">入力項目エンティティリスト</param>
        /// <returns>処理結果</returns>
        BusinessEntityResult<List<BEMcaBusinessAnalysisInputItem>> Modify(List<BEMcaBusinessAnalysisInputItem> list);

        /// <summary>
        /// 入力項目を取得する
        /// </summary>
        /// <param name="forUpdate">更新要否</param>
        /// <returns>入力項目エンティティリスト</returns>
        BusinessEntityWithLockResult<List<BEMcaBusinessAnalysisInputItem>> Get(bool forUpdate);
        #endregion
    }
}
