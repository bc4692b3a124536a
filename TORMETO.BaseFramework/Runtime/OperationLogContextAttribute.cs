using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// OperationLogEntry のメソッドが成功したときに操作ログを書きます。
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class OperationLogContextAttribute : BusinessComponentContextAttribute
    {
        /// <summary>
        /// 作成します。
        /// </summary>
        public OperationLogContextAttribute()
            : base("TORMETO.OperationLogContext")
        {
        }
    }
}
