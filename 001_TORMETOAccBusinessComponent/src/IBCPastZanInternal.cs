namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 過年度残高ビジネスコンポーネント 内部用
    /// </summary>
    internal interface IBCPastZanInternal : IBCPastZan
    {
        #region メソッド
        /// <summary>
        /// 過年度残高マスタの抽出 （過年度残高集計表用）
        /// </summary>
        /// <param name="beCondition">過年度残高集計表抽出条件エンティティ</param>
        /// <param name="kmkId">科目ID</param>
        /// <param name="hojoId">補助ID</param>
        /// <returns>調査結果を返します。</returns>
        BusinessEntityResult<List<BEPastZan>> Find_Internal(BEPastZanReportCondition beCondition, int kmkId, int hojoId);

        /// <summary>
        /// 過年度残高マスタの一括消去
        /// </summary>
        /// <param name="buId">部門ID</param>
        /// <param name="kmkId">科目ID</param>
        /// <param name="hojoId">補助ID</param>
        /// <param name="compTerm">会社会計期間情報エンティティ</param>
        /// <param name="manageClassList">過年度決算仕訳管理区分条件リスト</param>
        /// <returns>処理結果を返します。</returns>
        AccBusinessResult BatchErase_Internal(int buId, int kmkId, int hojoId, BEPastCompTerm compTerm, List<ManageClass> manageClassList);

        /// <summary>
        /// 過年度残高情報データの年度更新
        /// </summary>
        /// <param name="bePastZanList">更新対象の過年度残高情報リスト</param>
        /// <param name="isInTax">過年度処理対象区分が過年度に関連する科目かどうか</param>
        /// <param name="reUpdate">At the year-end closing,true,atthe beginning of the year ,false</param>
        /// <param name="beKmkList">科目マスタリスト</param>
        /// <param name="beHojoList">補助マスタリスト</param>
        /// <param name="beBuList">部門マスタリスト</param>
        /// <param name="pastAreaBEXComp">過年度仕訳帳の会社情報</param>
        /// <returns>年度更新の処理結果</returns>
        BusinessResult UpdateAnnual_Internal(List<BEPastZan> bePastZanList, bool isInTax, bool reUpdate, List<BEKmk> beKmkList, List<BEHojo> beHojoList, List<BEBu> beBuList, BEXComp pastAreaBEXComp);

        #region 吸収合併

        /// <summary>
        /// （吸収合併）過年度金額を調整金額に調整する。
        /// </summary>
        /// <param name="kmkIdList">科目IDのリスト</param>
        /// <returns>処理結果</returns>
        BusinessResult AdjustTaxKmkPastZan_Internal(List<int> kmkIdList);

        #endregion
        #endregion
    }
}
