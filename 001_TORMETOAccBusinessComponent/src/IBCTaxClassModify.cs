namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 評価区分を一括変更するビジネスコンポーネント
    /// </summary>
    public interface IBCTaxClassModify
    {
        #region メソッド
        /// <summary>
        /// 評価区分の一括変更対象となる仕訳帳IDリストを取得する。
        /// </summary>
        /// <param name="beCondition">条件エンティティ</param>
        /// <returns>仕訳帳IDリスト</returns>
        BusinessEntityResult<List<BEJournalBookId>> FindIdList(BEAccCondition beCondition);

        /// <summary>
        /// 評価区分の一括変更対象一覧のデータを取得する。
        /// </summary>
        /// <param name="journalBookIdList">出力対象の仕訳帳IDリスト</param>
        /// <param name="sortOrderType">出力順を表すフラグ</param>
        /// <returns>評価区分の一括変更対象一覧のデータエンティティ</returns>
        BusinessEntityResult<List<BETaxClassModifyDetail>> ReadOutput(List<BEJournalBookId> journalBookIdList, SortOrderTypeFlags sortOrderType);

        /// <summary>
        /// 評価区分の一括変更の変更対象行と変更情報から仕訳帳データの更新を行う。
        /// </summary>
        /// <param name="targetLineList">変更対象行リスト</param>
        /// <param name="modifyInfo">評価区分の一括更新処理の変更情報</param>
        /// <returns>評価区分の変更履歴一覧のデータエンティティ</returns>
        BEResultList<BEJournalBookDetail> BatchModifyTaxClass(List<BETaxClassModifyTargetLine> targetLineList, TaxClassModifyInfo modifyInfo);

        /// <summary>
        /// 評価区分変更処理の完了判定を取消、過年度決算仕訳の設定を処理開始前の状態に戻します。
        /// </summary>
        /// <returns>処理結果</returns>
        BusinessResult Cancel();
        #endregion

    }
}
