namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 事業活動計算書表示項目ビジネスコンポーネント
    /// </summary>
    public interface IBCMcaBusinessAnalysisCalculationItem
    {
        #region メソッド
        /// <summary>
        /// 表示項目を更新する
        /// </summary>
        /// <param name="beCalculationItem">表示項目エンティティ</param>
        /// <returns>処理結果</returns>
        BusinessEntityResult<BEMcaBusinessAnalysisCalculationItem> Modify(BEMcaBusinessAnalysisCalculationItem beCalculationItem);

        /// <summary>
        /// 表示項目の一覧を取得する
        /// </summary>
        /// <returns>表示項目エンティティリスト</returns>
        BusinessEntityResult<List<BEMcaBusinessAnalysisCalculationItem>> Find();

        /// <summary>
        /// 表示項目を取得する
        /// </summary>
        /// <param name="id">表示項目ID</param>
        /// <param name="forUpdate">更新要否</param>
        /// <returns>表示項目エンティティ</returns>
        BusinessEntityWithLockResult<BEMcaBusinessAnalysisCalculationItem> Get(int id, bool forUpdate);
        #endregion
    }
}
