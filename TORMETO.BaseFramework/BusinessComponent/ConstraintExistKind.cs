using System;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 存在チェックの向きを表します。
    /// </summary>
    public enum ConstraintExistKind
    {
        #region 値

        /// <summary>存在すること</summary>
        Exist = 0,

        /// <summary>存在しないこと</summary>
        NotExist = 1,

        #endregion
    }
}
