using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// システムユーザーの権限レベルを表します。
    /// </summary>
    public enum SystemUserLevel
    {
        #region 値

        /// <summary>一般</summary>
        General = 0,

        /// <summary>管理者</summary>
        Administrator = 1,

        #endregion
    }
}
