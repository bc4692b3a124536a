/*
 * Class attribute that only stores a subject name, a class code and a server layer under the fixed
 * context name "TORMETO.ExceptionContext". The two-argument constructor chains to the
 * three-argument one with BusinessComponent as the layer.
 */
using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// メソッドで発生した例外を MethodException の結果に変換します。
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class ExceptionContextAttribute : BusinessComponentContextAttribute
    {
        #region コンストラクタ

        /// <summary>
        /// 対象の名前とクラスコードを指定して作成します。
        /// </summary>
        /// <param name="info">対象の名前 (例外メッセージに使います)</param>
        /// <param name="code">クラスコード</param>
        public ExceptionContextAttribute(string info, string code)
            : this(info, code, ServerLayerType.BusinessComponent)
        {
        }

        /// <summary>
        /// 対象の名前、クラスコード、層を指定して作成します。
        /// </summary>
        /// <param name="info">対象の名前 (例外メッセージに使います)</param>
        /// <param name="code">クラスコード</param>
        /// <param name="layer">層</param>
        public ExceptionContextAttribute(string info, string code, ServerLayerType layer)
            : base("TORMETO.ExceptionContext")
        {
            // These are the only assignments, because the setters are private, so the values never
            // change after construction.
            Info = info;
            Code = code;
            Layer = layer;
        }

        #endregion

        #region プロパティ

        /// <summary>対象の名前を取得します。</summary>
        public string Info { get; private set; }

        /// <summary>クラスコードを取得します。</summary>
        public string Code { get; private set; }

        /// <summary>層を取得します。</summary>
        public ServerLayerType Layer { get; private set; }

        #endregion
    }
}
