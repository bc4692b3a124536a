/*
 * Class attribute that records a SessionMode under the context name "TORMETO.SessionContext"; the
 * parameterless constructor chains with Required.
 */
using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// セッションを管理します。呼び出し時にセッションが無ければ開き、終わったら閉じます。
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class SessionContextAttribute : BusinessComponentContextAttribute
    {
        #region コンストラクタ

        /// <summary>
        /// 既定のセッションの扱いで作成します。
        /// </summary>
        public SessionContextAttribute()
            : this(SessionMode.Required)
        {
        }

        /// <summary>
        /// セッションの扱いを指定して作成します。
        /// </summary>
        /// <param name="mode">セッションの扱い</param>
        public SessionContextAttribute(SessionMode mode)
            : base("TORMETO.SessionContext")
        {
            // Mode also has a public setter, so it can be given as a named argument or changed
            // after construction.
            Mode = mode;
        }

        #endregion

        #region プロパティ

        /// <summary>セッションの扱いを取得または設定します。</summary>
        public SessionMode Mode { get; set; }

        #endregion
    }
}
