namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 進捗データビジネスコンポーネント 内部用
    /// </summary>
    internal interface IBCProgressInternal : IBCProgress
    {
        #region メソッド
        /// <summary>
        /// 進捗データを新規作成/更新
        /// </summary>
        /// <param name="beProgress">進捗データエンティティ</param>
        /// <returns>処理結果</returns>
        BusinessEntityResult<BEProgress> Modify_Internal(BEProgress beProgress);

        /// <summary>
        /// 進捗データを削除
        /// </summary>
        /// <param name="beProgress">進捗データエンティティ</param>
        /// <returns>処理結果</returns>
        BusinessResult Erase_Internal(BEProgress beProgress);

        /// <summary>
        /// 進捗データを削除(種類で指定)
        /// </summary>
        /// <param name="type">進捗データ種別</param>
        /// <returns>処理結果</returns>
        BusinessResult Cancel_Internal(ProgressType type);

        /// <summary>
        /// 進捗データを新規作成する。
        /// </summary>
        /// <param name="type">進捗データ種別</param>
        void Initialize_Internal(ProgressType type);
        #endregion
    }
}
