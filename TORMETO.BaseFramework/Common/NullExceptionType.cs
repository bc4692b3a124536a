using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// null 検出時に投げる例外の種類を表します。
    /// </summary>
    public enum NullExceptionType
    {
        #region 値

        /// <summary>TormetoException</summary>
        Normal = 0,

        /// <summary>TormetoBCException</summary>
        BCValidation = 1,

        /// <summary>TormetoArgumentException</summary>
        TormetoArgument = 2,

        /// <summary>ArgumentNullException</summary>
        ArgumentNull = 3,

        /// <summary>NullReferenceException</summary>
        NullReference = 4,

        #endregion
    }
}
