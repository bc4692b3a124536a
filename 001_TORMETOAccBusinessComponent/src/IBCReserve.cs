namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 摘要（領域またぎ）ビジネスコンポーネント
    /// </summary>
    public interface IBCReserve
    {
        #region メソッド
        /// <summary>
        /// 摘要（領域またぎ）情報更新
        /// </summary>
        /// <param name="beReserve">摘要（領域またぎ）エンティティ</param>
        /// <returns>返します。</returns>
        BusinessEntityResult<BEReserve> Create(BEReserve beReserve);

        /// <summary>
        /// 摘要（領域またぎ）情報新規登録（授受用）
        /// </summary>
        /// <param name="beReserveList">摘要（領域またぎ）リスト</param>
        /// <param name="continueInError">連続実行するか</param>
        /// <returns>摘要（領域またぎ）結果リスト</returns>
        BEReserveResultList BatchCreateForReceive(List<BEReserve> beReserveList, bool continueInError);

        /// <summary>
        /// 摘要マスタの新規作成
        /// </summary>
        /// <param name="beReserveList">摘要（領域またぎ）の依存エンティティリスト</param>
        /// <returns>処理結果を返します。</returns>
        BusinessEntityResult<List<BEReserve>> BatchCreate(List<BEReserve> beReserveList);

        /// <summary>
        /// 摘要（領域またぎ）情報変更
        /// </summary>
        /// <param name="beReserve">摘要（領域またぎ）エンティティ</param>
        /// <returns>返します。</returns>
        BusinessEntityResult<BEReserve> Modify(BEReserve beReserve);

        /// <summary>
        /// 摘要（領域またぎ）情報削除
        /// </summary>
        /// <param name="beReserve">摘要（領域またぎ）エンティティ</param>
        /// <returns>返します。</returns>
        BusinessResult Erase(BEReserve beReserve);

        /// <summary>
        /// 摘要（領域またぎ）情報取得
        /// </summary>
        /// <param name="beCondition">摘要（領域またぎ）検索条件</param>
        /// <returns>返します。</returns>
        BusinessEntityResult<List<BEReserve>> Find(BEReserveCondition beCondition);

        /// <summary>
        /// 摘要（領域またぎ）エンティティの取得
        /// </summary>
        /// <param name="id">摘要（領域またぎ）ID</param>
        /// <param name="forUpdate">更新要否</param>
        /// <returns>抽出結果取得エンティティ</returns>
        BusinessEntityWithLockResult<BEReserve> Get(int id, bool forUpdate);

        /// <summary>
        /// 摘要（領域またぎ）情報取得件数
        /// </summary>
        /// <param name="beCondition">摘要（領域またぎ）検索条件</param>
        /// <returns>返します。</returns>
        BusinessIntResult GetCount(BEReserveCondition beCondition);

        /// <summary>
        /// データ件数の取得
        /// </summary>
        /// <returns>共有摘要のデータ件数取得エンティティ</returns>
        BusinessEntityResult<EntityDataCount> GetDataCount();

        /// <summary>
        /// 摘要コード変更
        /// </summary>
        /// <param name="beReserve">摘要（領域またぎ）エンティティ</param>
        /// <returns>返します。</returns>
        BusinessEntityResult<BEReserve> ChangeCode(BEReserve beReserve);

        /// <summary>
        /// 指定エンティティが適用されている総数
        ///  </summary>
        /// <param name="entryItemType">摘要区分</param>
        /// <param name="id">ID</param>
        /// <returns>返します。</returns>
        BusinessIntResult GetContainMasterCount(EntryItemType entryItemType, int id);

        /// <summary>
        /// キャッシュを同期する。
        /// </summary>
        /// <returns>処理結果</returns>
        BusinessIntResult SyncCache();

        #region 領域間対応

        /// <summary>
        /// 申受けリストを取得する。
        /// </summary>
        /// <returns>申受けリスト</returns>
        BusinessEntityResult<List<BEReserve>> GetReserveAnnounceList();

        #endregion
        #endregion
    }
}
