namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// コードサポートビジネスコンポーネント（内部用）
    /// </summary>
    internal interface IBCRemInternal : IBCRem
    {
        #region メソッド
        /// <summary>
        /// 科目のコードサポートについて、資金免除フラグを設定する。
        /// </summary>
        /// <param name="kmkId">科目ID</param>
        /// <returns>処理結果</returns>
        AccBusinessResult ModifyEntry_Internal(int kmkId);

        /// <summary>
        /// コードサポート情報を一括削除
        /// </summary>
        /// <returns>処理結果を返します。</returns>
        BusinessResult BatchErase_Internal();

        /// <summary>
        /// 初期設定
        /// </summary>
        /// <returns>処理結果</returns>
        BusinessResult Initialize_Internal();

        /// <summary>
        /// コードサポートの年度更新
        /// </summary>
        /// <param name="beKmkList">科目マスタリストリスト</param>
        /// <param name="beRemList">更新対象のコードサポートリスト</param>
        /// <param name="reUpdate">実行状態（繰越 => True, 追加更新 => False）</param>
        /// <returns>処理結果を返します。</returns>
        BusinessEntityResult<List<BERem>> UpdateAnnual_Internal(List<BEKmk> beKmkList, List<BERem> beRemList, bool reUpdate);
        #endregion
    }
}
