namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 領域科目補助マスタビジネスコンポーネント（内部用）
    /// </summary>
    internal interface IBCReserveKmkHojoInternal : IBCReserveKmkHojo
    {
        #region メソッド
        /// <summary>
        /// 科目/補助マスタの領域科目補助マスタを利用している所のエンティティ更新
        /// </summary>
        /// <param name="type">エンティティ種別</param>
        /// <param name="idList">Createの対象ID</param>
        /// <returns>処理結果を返します。</returns>
        AccBusinessResult ModifyEntry_Internal(EntryItemType type, List<int> idList);

        /// <summary>
        /// 利用者マスタから利用者情報を削除する
        /// </summary>
        /// <param name="userUniqueId">利用者ID（一意）</param>
        /// <returns>処理結果</returns>
        AccBusinessResult EraseUser_Internal(int userUniqueId);

        /// <summary>
        /// 領域科目補助マスタ情報を新規作成(授受用)
        /// </summary>
        /// <param name="type">領域科目補助種別</param>
        /// <param name="beReserveKmkHojoList">領域科目補助マスタエンティティ</param>
        /// <param name="areaUserInfo">領域使用情報</param>
        /// <returns>返します。</returns>
        BusinessEntityResult<List<BEReserveKmkHojo>> BatchCreate_Internal(ReserveKmkHojoType type, List<BEReserveKmkHojo> beReserveKmkHojoList, List<AreaUserInfo> areaUserInfo);
        #endregion
    }
}
