using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 操作ログの重要度を表します。
    /// </summary>
    public enum OperationLogLevel
    {
        #region 値

        /// <summary>通常</summary>
        Necessary = 0,

        /// <summary>重要</summary>
        Important = 1,

        #endregion
    }
}
