namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 決算書（法人）自由設定登録ビジネスコンポーネント
    /// </summary>
    internal interface IBCMcaFinancialDeliverablesPatternInternal : IBCMcaFinancialDeliverablesPattern
    {
        #region メソッド
        /// <summary>
        /// 会計の決算書（法人）自由設定リストとレイアウトマスタのリビジョン番号を更新する
        /// </summary>
        /// <param name="newVersion">更新する決算書（法人）自由設定レイアウトマスタのリビジョン番号</param>
        /// <returns>処理結果</returns>
        BusinessResult UpdateLayoutVersion_Internal(string newVersion);

        /// <summary>
        /// 初期設定
        /// </summary>
        /// <returns>処理結果</returns>
        BusinessResult Initialize_Internal();

        /// <summary>
        /// 決算書（法人）自由設定レイアウト情報取得
        /// </summary>
        /// <param name="beCondition">レイアウト検索条件エンティティ</param>
        /// <returns>レイアウトエンティティリスト</returns>
        BusinessEntityResult<List<BEMcaFinancialDeliverablesLayout>> FindLayout_Internal(BEMcaFinancialDeliverablesLayoutCondition beCondition = null);

        /// <summary>
        /// 決算書（法人）自由設定付表情報取得
        /// </summary>
        /// <param name="beCondition">付表検索条件エンティティ</param>
        /// <returns>付表エンティティリスト</returns>
        BusinessEntityResult<List<BEMcaFinancialDeliverablesNotes>> FindNotes_Internal(BEMcaFinancialDeliverablesNotesCondition beCondition = null);

        /// <summary>
        /// 決算書（法人）自由設定ヘッダー登録情報データの年度更新
        /// </summary>
        /// <param name="beHeaderList">更新対象の決算書（法人）自由設定ヘッダー登録リスト</param>
        /// <param name="beLayoutList">更新対象のレイアウトリスト</param>
        /// <param name="beNotesList">更新対象の付表リスト</param>
        /// <returns>処理結果</returns>
        BusinessResult UpdateAnnual_Internal(List<BEMcaFinancialDeliverablesHeader> beHeaderList, List<BEMcaFinancialDeliverablesLayout> beLayoutList, List<BEMcaFinancialDeliverablesNotes> beNotesList);

        #endregion
    }
}
