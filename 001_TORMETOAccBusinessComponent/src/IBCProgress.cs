namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 進捗データビジネスコンポーネント
    /// </summary>
    public interface IBCProgress
    {
        #region メソッド
        /// <summary>
        /// 進捗データを取得
        /// </summary>
        /// <param name="progressType">進捗データ種別</param>
        /// <returns>取得結果</returns>
        BusinessEntityResult<BEProgress> Get(ProgressType progressType);
        #endregion
    }
}
