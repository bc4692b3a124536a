using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// ビジネスロジックの処理結果の状態を表します。成功を表す値はひとつ、失敗を表す値はひとつです。
    /// </summary>
    public enum BusinessStatus
    {
        #region 値

        /// <summary>正常終了</summary>
        Completed = 0,

        /// <summary>エラー終了</summary>
        Error = 1,

        #endregion

        #region 別名

        /// <summary>Error の別名。</summary>
        ApplicationError = Error,

        /// <summary>Error の別名。</summary>
        ERROR = Error,

        /// <summary>Error の別名。</summary>
        Invalid = Error,

        /// <summary>Completed の別名。</summary>
        Normal = Completed,

        /// <summary>Error の別名。</summary>
        Abnormal = Error,

        /// <summary>Error の別名。</summary>
        ExceptionError = Error,

        /// <summary>Error の別名。</summary>
        Constraint = Error,

        /// <summary>Error の別名。</summary>
        ConstraintError = Error,

        /// <summary>Error の別名。</summary>
        FatalError = Error,

        /// <summary>Error の別名。</summary>
        Failed = Error,

        /// <summary>Error の別名。</summary>
        Failure = Error,

        /// <summary>Completed の別名。</summary>
        Ok = Completed,

        /// <summary>Completed の別名。</summary>
        Success = Completed,

        /// <summary>Error の別名。</summary>
        SystemError = Error,

        /// <summary>Error の別名。</summary>
        ProcError = Error,

        /// <summary>Error の別名。</summary>
        Internal = Error,

        /// <summary>Error の別名。</summary>
        FALT = Error,

        /// <summary>Error の別名。</summary>
        ProblemsExists = Error,

        /// <summary>Error の別名。</summary>
        Abend = Error,

        /// <summary>Error の別名。</summary>
        Warning = Error,

        /// <summary>Error の別名。</summary>
        Severe = Error,

        /// <summary>Error の別名。</summary>
        Fatal = Error,

        /// <summary>Error の別名。</summary>
        Fail = Error,

        /// <summary>Error の別名。</summary>
        ValidateError = Error,

        /// <summary>Error の別名。</summary>
        Exception = Error,

        /// <summary>Error の別名。</summary>
        ErrorInfo = Error,

        /// <summary>Error の別名。</summary>
        UserError = Error,

        /// <summary>Error の別名。</summary>
        NG = Error,

        /// <summary>Error の別名。</summary>
        InvalidInput = Error,

        /// <summary>Error の別名。</summary>
        InternalError = Error,

        /// <summary>Error の別名。</summary>
        Errors = Error,

        /// <summary>Completed の別名。</summary>
        Successful = Completed,

        /// <summary>Completed の別名。</summary>
        Succeed = Completed,

        /// <summary>Error の別名。</summary>
        BusinessError = Error,

        /// <summary>Completed の別名。</summary>
        Valid = Completed,

        /// <summary>Completed の別名。</summary>
        Succeeded = Completed,

        /// <summary>Completed の別名。</summary>
        NORMAL = Completed,

        /// <summary>Error の別名。</summary>
        CANCEL = Error,

        /// <summary>Error の別名。</summary>
        ServerError = Error,

        /// <summary>Error の別名。</summary>
        OperationHalted = Error,

        /// <summary>Completed の別名。</summary>
        OK = Completed,

        /// <summary>Error の別名。</summary>
        Notice = Error,

        /// <summary>Completed の別名。</summary>
        NoError = Completed,

        /// <summary>Error の別名。</summary>
        ErrorConstraint = Error,

        /// <summary>Error の別名。</summary>
        ErrorBusinessConstraint = Error,

        /// <summary>Completed の別名。</summary>
        Done = Completed,

        #endregion
    }
}
