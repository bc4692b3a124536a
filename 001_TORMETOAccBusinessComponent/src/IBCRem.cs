namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// コードサポートビジネスコンポーネント
    /// </summary>
    public interface IBCRem
    {
        #region メソッド
        /// <summary>
        /// コードサポート情報を新規作成
        /// </summary>
        /// <param name="beRem">コードサポートエンティティ</param>
        /// <returns>返します。</returns>
        BusinessEntityResult<BERem> Create(BERem beRem);

        /// <summary>
        /// コードサポート情報を新規作成(権限を確認しない)
        /// </summary>
        /// <param name="beRem">コードサポートエンティティ</param>
        /// <returns>返します。</returns>
        BusinessEntityResult<BERem> CreateHavePermission(BERem beRem);

        /// <summary>
        /// コードサポート情報を更新
        /// </summary>
        /// <param name="beRem">コードサポートエンティティ</param>
        /// <returns>返します。</returns>
        BusinessEntityResult<BERem> Modify(BERem beRem);

        /// <summary>
        /// コードサポート情報を更新(権限を確認しない)
        /// </summary>
        /// <param name="beRem">コードサポートエンティティ</param>
        /// <returns>返します。</returns>
        BusinessEntityResult<BERem> ModifyHavePermission(BERem beRem);

        /// <summary>
        /// コードサポート情報を削除
        /// </summary>
        /// <param name="beRem">コードサポートエンティティ</param>
        /// <returns>返します。</returns>
        BusinessResult Erase(BERem beRem);

        /// <summary>
        /// コードサポート情報を取得
        /// </summary>
        /// <param name="beCondition">コードサポート検索条件エンティティ</param>
        /// <returns>返します。</returns>
        BusinessEntityResult<List<BERem>> Find(BERemCondition beCondition);

        /// <summary>
        /// 取得
        /// </summary>
        /// <param name="id">コードサポートID</param>
        /// <param name="forUpdate">更新要否</param>
        /// <returns>処理結果</returns>
        BusinessEntityWithLockResult<BERem> Get(int id, bool forUpdate);

        /// <summary>
        /// コードサポート情報の件数を取得
        /// </summary>
        /// <param name="beCondition">コードサポート条件エンティティ</param>
        /// <returns>返します。</returns>
        BusinessIntResult GetCount(BERemCondition beCondition);

        /// <summary>
        /// コードサポート情報を新規作成/更新/削除
        /// </summary>
        /// <param name="beRem">コードサポートエンティティ</param>
        /// <returns>返します。</returns>
        BusinessEntityResult<BERem> ChangeCode(BERem beRem);

        /// <summary>
        /// 指定科目に含まれるコードサポート件数取得
        /// </summary>
        /// <param name="kmkId">科目ID</param>
        /// <returns>返します。</returns>
        BusinessIntResult GetContainMasterCount(int kmkId);

        /// <summary>
        /// キャッシュを同期する。
        /// </summary>
        /// <returns>処理結果</returns>
        BusinessIntResult SyncCache();

        /// <summary>
        /// コードサポート情報を新規作成(授入仕訳入力で使用)
        /// </summary>
        /// <param name="beRemList">コードサポートリスト</param>
        /// <param name="continueInError">連続実行するか</param>
        /// <returns>処理結果</returns>
        BERemResultList BatchCreateForReceive(List<BERem> beRemList, bool continueInError);


        /// <summary>
        /// コードサポートを新規作成する。
        /// </summary>
        /// <param name="beRemList">コードサポートの依存エンティティリスト</param>
        /// <returns>処理結果を返します。</returns>
        BusinessEntityResult<List<BERem>> BatchCreate(List<BERem> beRemList);

        /// <summary>
        /// コードサポートに存在するIDに対して科目の存在チェック。
        /// </summary>
        /// <param name="beRemList">コードサポートの依存エンティティリスト</param>
        /// <param name="isExistCheck">存在チェック処理フラグ</param>
        /// <returns>処理結果を返します。</returns>
        BILockRemResult BatchLockIntegration(List<BERem> beRemList, bool isExistCheck);
        #endregion
    }
}
