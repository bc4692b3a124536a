/*
 * Serves as the base for context attributes on business component classes. Because IsContextOK
 * returns false, the remoting runtime creates each instance in a new context. As an
 * IContributeServerContextSink, the attribute adds a BusinessComponentSink to that context, so
 * calls into the object pass through it.
 */
using System;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Messaging;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// ビジネスコンポーネント (ContextBoundObject) のクラスに付けるコンテキスト属性の基本クラスです。
    /// オブジェクトは常に自分のコンテキストに作られ、呼び出しは BusinessComponentSink を通ります。
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public abstract class BusinessComponentContextAttribute : ContextAttribute, IContributeServerContextSink
    {
        #region コンストラクタ

        /// <summary>
        /// コンテキストプロパティの名前を指定して作成します。
        /// </summary>
        /// <param name="name">名前</param>
        protected BusinessComponentContextAttribute(string name)
            : base(name)
        {
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 呼び出し元のコンテキストは使わず、常に新しいコンテキストに作ります。
        /// 入れ子の呼び出しもシンクを通すためです。
        /// </summary>
        /// <param name="ctx">呼び出し元のコンテキスト</param>
        /// <param name="ctorMsg">構築メッセージ</param>
        /// <returns>常に false</returns>
        public override bool IsContextOK(System.Runtime.Remoting.Contexts.Context ctx, IConstructionCallMessage ctorMsg)
        {
            // Returning true would put the object in the caller's context, and calls from there
            // would skip this object's server context sink.
            return false;
        }

        /// <summary>
        /// サーバーコンテキストシンクを作成します。
        /// </summary>
        /// <param name="nextSink">次のシンク</param>
        /// <returns>シンク</returns>
        public IMessageSink GetServerContextSink(IMessageSink nextSink)
        {
            // The runtime calls this while building the new context's sink chain, and nextSink is
            // passed to the new sink.
            return new BusinessComponentSink(nextSink);
        }

        #endregion
    }
}
