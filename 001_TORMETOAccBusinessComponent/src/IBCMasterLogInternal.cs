namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// マスタ更新履歴ビジネスコンポーネント 内部用
    /// </summary>
    internal interface IBCMasterLogInternal : IBCMasterLog
    {
        #region マスタ更新履歴
        /// <summary>
        /// マスタ更新履歴新規作成
        /// </summary>
        /// <param name="beMasterLogList">作成対象のマスタ更新履歴</param>
        /// <param name="isAutoSetting">自動設定フラグ</param>
        /// <returns>処理結果</returns>
        BusinessEntityResult<List<BEMasterLog>> Create_Internal(List<BEMasterLog> beMasterLogList, bool isAutoSetting);

        /// <summary>
        /// マスタ更新履歴一括新規作成
        /// </summary>
        /// <param name="dataAreaName">取込先データ領域名</param>
        /// <param name="beKmkList">科目マスタ更新情報エンティティリスト</param>
        /// <param name="beHojoList">補助マスタ更新情報エンティティリスト</param>
        /// <param name="beBuList">部門マスタ更新情報エンティティリスト</param>
        /// <returns>処理結果</returns>
        BusinessEntityResult<List<BEMasterLog>> BatchCreate_Internal(string dataAreaName, List<BEKmk> beKmkList, List<BEHojo> beHojoList, List<BEBu> beBuList);
        #endregion

        #region 利用者情報
        /// <summary>
        /// 対象の利用者IDが使われているかどうかを確認する
        /// </summary>
        /// <param name="areaUserId">利用者ID（一意）</param>
        /// <returns>False：対象の利用者IDは、未処理を含んでいない or True：対象の利用者IDは、未処理を含んでいる</returns>
        BusinessBoolResult ContainsAreaUser_Internal(int areaUserId);
        #endregion
    }
}
