namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 領域科目補助マスタビジネスコンポーネント
    /// </summary>
    public interface IBCReserveKmkHojo
    {
        #region メソッド
        /// <summary>
        /// 領域科目補助マスタ情報を新規作成
        /// </summary>
        /// <param name="type">領域科目補助種別</param>
        /// <param name="beReserveKmkHojo">領域科目補助マスタエンティティ</param>
        /// <returns>返します。</returns>
        BusinessEntityResult<BEReserveKmkHojo> Create(ReserveKmkHojoType type, BEReserveKmkHojo beReserveKmkHojo);

        /// <summary>
        /// 領域科目補助マスタ情報を更新
        /// </summary>
        /// <param name="type">領域科目補助種別</param>
        /// <param name="beReserveKmkHojo">領域科目補助マスタエンティティ</param>
        /// <returns>返します。</returns>
        BusinessEntityResult<BEReserveKmkHojo> Modify(ReserveKmkHojoType type, BEReserveKmkHojo beReserveKmkHojo);

        /// <summary>
        /// 領域科目補助マスタ情報の状態変更
        /// </summary>
        /// <param name="type">領域科目補助種別</param>
        /// <param name="beReserveKmkHojoList">領域科目補助マスタエンティティ</param>
        /// <returns>返します。</returns>
        BusinessEntityResult<List<BEReserveKmkHojo>> BatchModify(ReserveKmkHojoType type, List<BEReserveKmkHojo> beReserveKmkHojoList);

        /// <summary>
        /// 領域科目補助マスタ情報取得
        /// </summary>
        /// <param name="type">領域科目補助種別</param>
        /// <param name="beCondition">領域科目補助検索条件</param>
        /// <returns>返します。</returns>
        BusinessEntityResult<List<BEReserveKmkHojo>> Find(ReserveKmkHojoType type, BEReserveKmkHojoCondition beCondition);

        /// <summary>
        /// 領域科目補助マスタエンティティの取得
        /// </summary>
        /// <param name="type">領域科目補助種別</param>
        /// <param name="areaUserId">領域科目補助ID</param>
        /// <param name="forUpdate">更新要否</param>
        /// <returns>抽出結果取得エンティティ</returns>
        BusinessEntityWithLockResult<List<BEReserveKmkHojo>> Get(ReserveKmkHojoType type, int areaUserId, bool forUpdate);

        /// <summary>
        /// 指定エンティティが含まれる件数を取得。
        /// </summary>
        /// <param name="type">領域科目補助種別</param>
        /// <param name="id">CreateId</param>
        /// <returns>返します。</returns>
        BusinessIntResult GetContainMasterCount(ReserveKmkHojoType type, int id);

        /// <summary>
        /// 指定エンティティの複写。領域科目補助一括複写機能。
        /// </summary>
        /// <param name="areaUserId">領域使用情報</param>
        /// <param name="typeList">領域科目補助種別</param>
        /// <returns>返します。</returns>
        BusinessResult Copy(int areaUserId, List<ReserveKmkHojoType> typeList);
        #endregion
    }
}
