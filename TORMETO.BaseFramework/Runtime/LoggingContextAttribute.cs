using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// メソッドの呼び出しをトレースに書きます。
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class LoggingContextAttribute : BusinessComponentContextAttribute
    {
        /// <summary>
        /// 作成します。
        /// </summary>
        public LoggingContextAttribute()
            : base("TORMETO.LoggingContext")
        {
        }
    }
}
