namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 決算書（法人）設定登録ビジネスコンポーネント
    /// </summary>
    public interface IBCMcaFinancialDeliverablesSetting
    {
        #region メソッド
        /// <summary>
        /// 決算書（法人）設定を更新する
        /// </summary>
        /// <param name="biSetting">決算書（法人）設定登録エンティティ</param>
        /// <returns>更新した結果を持つ決算書（法人）設定登録のエンティティ</returns>
        BusinessEntityResult<BIMcaFinancialDeliverablesSetting> Modify(BIMcaFinancialDeliverablesSetting biSetting);

        /// <summary>
        /// 決算書（法人）設定を取得する
        /// </summary>
        /// <param name="settingFlags">決算書（法人）設定を表すフラグ</param>
        /// <param name="forUpdate">open排他をかける場合はtrue</param>
        /// <returns>決算書（法人）設定登録のエンティティ</returns>
        BusinessEntityWithLockResult<BIMcaFinancialDeliverablesSetting> Get(McaFinancialDeliverablesSettingFlags settingFlags, bool forUpdate);
        #endregion
    }
}
