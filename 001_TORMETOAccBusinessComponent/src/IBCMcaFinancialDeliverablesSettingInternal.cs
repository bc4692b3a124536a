namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 決算書（法人）設定登録ビジネスコンポーネント 内部用
    /// </summary>
    internal interface IBCMcaFinancialDeliverablesSettingInternal : IBCMcaFinancialDeliverablesSetting
    {
        #region メソッド
        /// <summary>
        /// 決算書（法人）設定を更新する
        /// </summary>
        /// <param name="beMcaFinancialDeliverablesSettingList">決算書（法人）設定登録エンティティ</param>
        /// <returns>更新した結果を持つ決算書（法人）設定登録のエンティティ</returns>
        BusinessEntityResult<List<BEMcaFinancialDeliverablesSetting>> UpdateAnnual_Internal(List<BEMcaFinancialDeliverablesSetting> beMcaFinancialDeliverablesSettingList);

        #endregion
    }
}
