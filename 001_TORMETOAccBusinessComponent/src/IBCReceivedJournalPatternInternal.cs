namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 授受仕訳パターンビジネスコンポーネント 内部用
    /// </summary>
    internal interface IBCReceivedJournalPatternInternal
    {
        #region メソッド
        /// <summary>
        /// パターン情報を新規作成
        /// </summary>
        /// <param name="target">登録対象として渡す授受仕訳パターンエンティティ</param>
        /// <returns>処理結果</returns>
        BusinessEntityResult<BEReceivedJournalPattern> Create_Internal(BEReceivedJournalPattern target);

        /// <summary>
        /// 授受仕訳パターンエンティティを更新する
        /// </summary>
        /// <param name="target">登録対象として渡す授受仕訳パターンエンティティ</param>
        /// <returns>処理結果</returns>
        BusinessEntityResult<BEReceivedJournalPattern> Modify_Internal(BEReceivedJournalPattern target);

        /// <summary>
        /// 授受仕訳パターンエンティティを削除する
        /// </summary>
        /// <param name="target">登録対象として渡す授受仕訳パターンエンティティ</param>
        /// <returns>処理結果</returns>
        BusinessResult Erase_Internal(BEReceivedJournalPattern target);

        /// <summary>
        /// 授受仕訳パターンエンティティ取得
        /// </summary>
        /// <param name="condition">検索条件</param>
        /// <returns>結果</returns>
        BusinessEntityResult<List<BEReceivedJournalPattern>> Find_Internal(BEReceivedJournalPatternCondition condition);

        /// <summary>
        /// 年度更新
        /// </summary>
        /// <param name="targets">年度更新対象のエンティティ一覧</param>
        /// <param name="kmkCollection">科目一覧</param>
        /// <param name="hojoCollection">補助一覧</param>
        /// <param name="buCollection">部門一覧</param>
        /// <returns>処理結果</returns>
        BusinessEntityResult<List<BEReceivedJournalPattern>> UpdateAnnual_Internal(IEnumerable<BEReceivedJournalPattern> targets, IEnumerable<BEKmk> kmkCollection, IEnumerable<BEHojo> hojoCollection, IEnumerable<BEBu> buCollection);
        #endregion

        #region 評価区分
        /// <summary>
        /// 授受仕訳パターンに登録された「課税取引等の税込対象額」に含まれる軽減税率の評価区分を「標準税率（旧8%）」に更新する。
        /// </summary>
        /// <returns>処理結果</returns>
        AccBusinessResult Update8PercentTaxClass_Internal();
        #endregion
    }
}
