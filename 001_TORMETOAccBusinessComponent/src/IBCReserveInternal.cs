namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 摘要（領域またぎ）ビジネスコンポーネント （内部用）
    /// </summary>
    internal interface IBCReserveInternal : IBCReserve
    {
        #region メソッド
        /// <summary>
        /// 科目の摘要マスタについて、資金免除フラグを設定する。
        /// </summary>
        /// <param name="entryItemType">項目種別</param>
        /// <param name="idList">IDリスト</param>
        /// <param name="denial">項目否認フラグ</param>
        /// <returns>処理結果</returns>
        AccBusinessResult ModifyEntry_Internal(EntryItemType entryItemType, List<int> idList, bool denial = false);

        /// <summary>
        /// 摘要マスタから利用者情報を削除する
        /// </summary>
        /// <param name="areaUserUniqueId">利用者ID（一意）</param>
        /// <returns>処理結果</returns>
        AccBusinessResult EraseReserveUser_Internal(int areaUserUniqueId);

        /// <summary>
        /// 摘要（領域またぎ）情報状態を更新
        /// </summary>
        /// <param name="beReserve">摘要（領域またぎ）エンティティ</param>
        /// <returns>処理結果を返します。</returns>
        BusinessEntityResult<BEReserve> UpdateState_Internal(BEReserve beReserve);

        /// <summary>
        /// 摘要マスタデータの年度更新
        /// </summary>
        /// <param name="beReserveList">更新対象の摘要マスタリスト</param>
        /// <param name="reUpdate">実行状態（繰越 => True, 追加更新 => False）</param>
        /// <param name="beComp">領域情報</param>
        /// <param name="beKmkList">科目マスタリスト</param>
        /// <param name="beHojoList">補助マスタリスト</param>
        /// <param name="beBuList">部門マスタリスト</param>
        /// <param name="areaUserInfoList">利用者情報リスト</param>
        /// <param name="updateTaxClass">更新種別区分。未使用はNone。税対象額は税込処理を含む場合は税込がOrの関係で使用します。</param>
        /// <param name="taxClassDict">評価区分情報</param>
        /// <returns>処理結果を返します。</returns>
        BusinessEntityResult<List<BEReserve>> UpdateAnnual_Internal(List<BEReserve> beReserveList, bool reUpdate, BEComp beComp,
                                                                    List<BEKmk> beKmkList, List<BEHojo> beHojoList, List<BEBu> beBuList,
                                                                    List<AreaUserInfo> areaUserInfoList, UpdateTaxClass updateTaxClass, Dictionary<int, BETaxClass> taxClassDict);

        /// <summary>
        /// 摘要一括消去
        /// </summary>
        /// <returns>処理結果</returns>
        AccBusinessResult BatchErase_Internal();

        #region 評価区分
        /// <summary>
        /// 摘要マスタの「課税取引等の税込対象額」に含まれる軽減税率「税込」の評価区分を「標準税率（旧8%）」に、「標準税率（10%）」を「10%」に更新する。
        /// </summary>
        /// <returns>処理結果</returns>
        AccBusinessResult Update5PercentTaxClass_Internal();

        /// <summary>
        /// 摘要マスタの「課税取引等の税込対象額」に含まれる軽減税率の評価区分を「標準税率（旧8%）」に更新する。
        /// </summary>
        /// <returns>処理結果</returns>
        AccBusinessResult Update8PercentTaxClass_Internal();
        #endregion
        #endregion
    }
}
