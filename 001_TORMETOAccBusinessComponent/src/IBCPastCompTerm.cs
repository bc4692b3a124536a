namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 過年度会計期間ビジネスコンポーネント
    /// </summary>
    public interface IBCPastCompTerm
    {
        #region メソッド
        /// <summary>
        /// 新規登録及び全体更新
        /// </summary>
        /// <param name="bePastCompTerm">過年度会計期間情報エンティティ</param>
        /// <returns>処理結果を返します。</returns>
        BusinessEntityResult<BEPastCompTerm> Modify(BEPastCompTerm bePastCompTerm);

        /// <summary>
        /// 過年度会計期間マスタの抽出
        /// </summary>
        /// <param name="beCondition">過年度会計期間マスタ抽出条件エンティティ</param>
        /// <returns>抽出結果取得エンティティ リスト</returns>
        BusinessEntityResult<List<BEPastCompTerm>> Find(BEPastCompTermCondition beCondition);

        /// <summary>
        /// 過年度会計期間マスタの取得
        /// </summary>
        /// <param name="id">抽出条件の過年度会計期間マスタ.ID</param>
        /// <param name="forUpdate">更新確認有無</param>
        /// <returns>抽出結果取得エンティティ</returns>
        BusinessEntityWithLockResult<BEPastCompTerm> Get(int id, bool forUpdate);

        /// <summary>
        /// 過年度会計期間マスタの初期化
        /// </summary>
        /// <returns>処理結果を返します。</returns>
        BusinessEntityResult<List<BEPastCompTerm>> Initialize();

        #endregion
    }
}
