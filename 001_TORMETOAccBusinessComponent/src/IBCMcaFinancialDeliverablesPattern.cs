namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 決算書（法人）自由設定登録ビジネスコンポーネント
    /// </summary>
    public interface IBCMcaFinancialDeliverablesPattern
    {
        #region メソッド
        /// <summary>
        /// 決算書（法人）自由設定登録のヘッダマスタ情報取得
        /// </summary>
        /// <param name="beCondition">決算書（法人）自由設定ヘッダマスタ検索条件エンティティ</param>
        /// <returns>決算書（法人）自由設定ヘッダマスタエンティティリスト</returns>
        BusinessEntityResult<List<BEMcaFinancialDeliverablesHeader>> Find(BEMcaFinancialDeliverablesHeaderCondition beCondition = null);

        /// <summary>
        /// 決算書（法人）自由設定登録の情報取得
        /// </summary>
        /// <param name="headerId">作成した決算書（法人）自由設定のヘッダーマスタID</param>
        /// <param name="forUpdate">更新フラグ</param>
        /// <returns>決算書（法人）自由設定登録エンティティ</returns>
        BusinessEntityWithLockResult<BEMcaFinancialDeliverablesPattern> Get(int headerId, bool forUpdate);


        /// <summary>
        /// 決算書（法人）自由設定登録の集計表の付表情報を登録、更新
        /// </summary>
        /// <param name="bePattern">決算書（法人）自由設定の登録エンティティ</param>
        /// <returns>決算書（法人）自由設定登録エンティティ</returns>
        BusinessEntityResult<BEMcaFinancialDeliverablesPattern> ModifyNotes(BEMcaFinancialDeliverablesPattern bePattern);
        #endregion
    }
}
