/*
 * Method attribute that records a SessionMode fixed at construction; because SessionMode is a
 * flags enum, one value can combine several modes.
 */
using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// メソッドが自分でセッションを管理することを指定します。呼び出し時にセッションを開きません。
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class MethodSessionAttribute : Attribute
    {
        /// <summary>
        /// セッションの扱いを指定します。
        /// </summary>
        /// <param name="mode">セッションの扱い</param>
        public MethodSessionAttribute(SessionMode mode)
        {
            Mode = mode;
        }

        /// <summary>
        /// セッションの扱いを取得します。
        /// </summary>
        public SessionMode Mode { get; private set; }
    }
}
