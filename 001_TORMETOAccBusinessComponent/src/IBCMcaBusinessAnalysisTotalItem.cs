namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 法人税事業活動内訳表集計区分ビジネスコンポーネント
    /// </summary>
    public interface IBCMcaBusinessAnalysisTotalItem
    {
        #region メソッド
        /// <summary>
        /// 法人税事業活動内訳表集計区分の取得
        /// </summary>
        /// <returns>法人税事業活動内訳表集計区分情報エンティティ リスト</returns>
        BusinessEntityResult<List<BEMcaBusinessAnalysisTotalAxis>> GetAxis();
        #endregion
    }
}
