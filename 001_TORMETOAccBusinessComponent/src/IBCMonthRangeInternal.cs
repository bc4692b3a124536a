namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 月範囲特例ビジネスコンポーネント 内部用
    /// </summary>
    internal interface IBCMonthRangeInternal : IBCMonthRange
    {
        #region メソッド
        /// <summary>
        /// 月範囲特例の登録、更新、削除
        /// </summary>
        /// <param name="beMonthRanges">B/S仕訳根拠月範囲特例リスト</param>
        /// <param name="startDate">開始処理年月</param>
        /// <param name="endDate">終了処理年月</param>
        /// <returns>処理結果</returns>
        BusinessEntityResult<List<BEMonthRange>> Modify_Internal(List<BEMonthRange> beMonthRanges, IntDate startDate, IntDate endDate);
        #endregion
    }
}
