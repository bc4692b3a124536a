using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// ビジネスコンポーネントのメソッドのトランザクション属性を指定します。
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class TransactionSupportAttribute : Attribute
    {
        /// <summary>
        /// 既定のトランザクション属性 (Required) を指定します。
        /// </summary>
        public TransactionSupportAttribute()
            : this(TransactionMode.Required)
        {
        }

        /// <summary>
        /// トランザクション属性を指定します。
        /// </summary>
        /// <param name="mode">トランザクション属性</param>
        public TransactionSupportAttribute(TransactionMode mode)
        {
            Mode = mode;
        }

        /// <summary>
        /// トランザクション属性を取得します。
        /// </summary>
        public TransactionMode Mode { get; private set; }
    }
}
