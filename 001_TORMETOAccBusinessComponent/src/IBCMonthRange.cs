namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 月範囲特例ビジネスコンポーネント
    /// </summary>
    public interface IBCMonthRange
    {
        #region メソッド
        /// <summary>
        /// 取得
        /// </summary>
        /// <param name="beCondition">月範囲特例の抽出条件エンティティ</param>
        /// <returns>処理結果</returns>
        BusinessEntityResult<List<BEMonthRange>> Find(BEMonthRangeCondition beCondition);

        /// <summary>
        /// キャッシュを同期する。
        /// </summary>
        /// <returns>処理結果</returns>
        BusinessIntResult SyncCache();
        #endregion
    }
}
