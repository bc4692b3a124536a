namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 決算書（法人）ビジネスコンポーネント 内部用
    /// </summary>
    internal interface IBCMcaFinancialDeliverablesInternal : IBCMcaFinancialDeliverables
    {
        #region メソッド
        /// <summary>
        /// 報告式と省令様式の２軸のデータを取得
        /// </summary>
        /// <param name="beCondition">条件エンティティ</param>
        /// <returns>算出した報告式と省令様式</returns>
        BIMcaFinancialDeliverablesAxis GetAxis_Internal(BEMcaFinancialDeliverablesAxisCondition beCondition);
        #endregion
    }
}
