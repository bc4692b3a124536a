using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 開始日と終了日で表す期間です。
    /// </summary>
    [Serializable]
    public class PeriodDate
    {
        #region プロパティ

        /// <summary>
        /// 開始日を取得または設定します。
        /// </summary>
        public IntDate DateFrom { get; set; }

        /// <summary>
        /// 終了日を取得または設定します。
        /// </summary>
        public IntDate DateTo { get; set; }

        #endregion
    }
}
