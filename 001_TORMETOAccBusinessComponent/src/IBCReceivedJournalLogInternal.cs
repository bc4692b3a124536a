namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 授受仕訳履歴ビジネスコンポーネント
    /// </summary>
    internal interface IBCReceivedJournalLogInternal
    {
        #region メソッド
        /// <summary>
        /// 新規作成
        /// </summary>
        /// <param name="targets">登録対象として渡す授受仕訳履歴エンティティ</param>
        /// <returns>処理結果を返します。</returns>
        BusinessEntityResult<List<BEReceivedJournalLog>> Entry_Internal(IEnumerable<BEReceivedJournalLog> targets);

        /// <summary>
        /// 最新ID取得
        /// </summary>
        /// <param name="condition">検索条件</param>
        /// <returns>最新ID</returns>
        BusinessEntityResult<IEnumerable<MLAccountInfo>> FindLatestDetailId_Internal(BEReceivedJournalLogCondition condition);

        /// <summary>
        /// 抽出
        /// </summary>
        /// <param name="condition">検索条件</param>
        /// <returns>結果</returns>
        BusinessEntityResult<List<BEReceivedJournalLog>> Find_Internal(BEReceivedJournalLogCondition condition);

        /// <summary>
        /// 仕訳IDを指定して最新の授受仕訳エントリログを検索
        /// </summary>
        /// <param name="keyIds">仕訳Id</param>
        /// <returns>取得結果</returns>
        BusinessEntityResult<List<BEReceivedJournalLog>> FindLatestEachKey_Internal(IEnumerable<int> keyIds);

        /// <summary>
        /// 年度更新
        /// </summary>
        /// <param name="targets">年度更新対象のデータ</param>
        /// <param name="kmkCollection">科目マスタ</param>
        /// <param name="hojoCollection">補助マスタ</param>
        /// <param name="buCollection">部門マスタ</param>
        /// <returns>処理結果</returns>
        BusinessEntityResult<List<BEReceivedJournalLog>> UpdateAnnual_Internal(IEnumerable<BEReceivedJournalLog> targets, IEnumerable<BEKmk> kmkCollection, IEnumerable<BEHojo> hojoCollection, IEnumerable<BEBu> buCollection);
        #endregion
    }
}
