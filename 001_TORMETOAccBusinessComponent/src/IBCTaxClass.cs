namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 評価区分ビジネスコンポーネント
    /// </summary>
    public interface IBCTaxClass
    {
        #region メソッド
        /// <summary>
        /// 評価区分の新規登録及び全体更新
        /// </summary>
        /// <param name="beTaxClass">評価区分情報エンティティ</param>
        /// <returns>処理結果を返します。</returns>
        BusinessEntityResult<BETaxClass> Modify(BETaxClass beTaxClass);

        /// <summary>
        /// 評価区分マスタの抽出
        /// </summary>
        /// <param name="beCondition">評価区分マスタ抽出条件エンティティ</param>
        /// <returns>抽出結果取得エンティティ リスト</returns>
        BusinessEntityResult<List<BETaxClass>> Find(BETaxClassCondition beCondition);

        /// <summary>
        /// 評価区分マスタの取得
        /// </summary>
        /// <param name="Id">抽出条件の評価区分マスタ.ID</param>
        /// <param name="forUpdate">更新確認有無</param>
        /// <returns>抽出結果取得エンティティ</returns>
        BusinessEntityWithLockResult<BETaxClass> Get(int Id, bool forUpdate);

        /// <summary>
        /// キャッシュを同期する。
        /// </summary>
        /// <returns>処理結果</returns>
        BusinessIntResult SyncCache();
        #endregion
    }
}
