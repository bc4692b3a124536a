using System;
namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 予想している日付形式にするための定数
    /// </summary>
    [Flags]
    public enum IntDateDisplayStyle
    {
        /// <summary>
        /// 年まで
        /// </summary>
        Year = 0x01,
        /// <summary>
        /// 月まで
        /// </summary>
        Month = 0x02,
        /// <summary>
        /// 日まで
        /// </summary>
        Day = 0x04,
        /// <summary>
        /// 年月日
        /// </summary>
        Full = 0x07,
    }
}
