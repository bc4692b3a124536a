namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 過年度会計期間ビジネスコンポーネント 内部用
    /// </summary>
    internal interface IBCPastCompTermInternal : IBCPastCompTerm
    {
        #region メソッド
        /// <summary>
        /// 年度更新
        /// </summary>
        /// <param name="bePastCompTermList">過年度会計期間情報エンティティリスト</param>
        /// <param name="beComp">会社情報エンティティ</param>
        /// <returns>処理結果を返します。</returns>
        BusinessEntityResult<List<BEPastCompTerm>> UpdateAnnual_Internal(List<BEPastCompTerm> bePastCompTermList, BEXComp beComp);

        #endregion
    }
}
