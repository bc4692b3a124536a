/*
 * Holds one BPContext per logical call in the remoting logical call context under a fixed key;
 * GetBPContext creates and stores it on first use, and ClearBPContext closes its sessions and
 * frees the slot so the next get starts fresh.
 */
using System.Runtime.Remoting.Messaging;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 論理呼び出しごとの BPContext を取得します。
    /// BPContext は論理呼び出しコンテキストに置くので、コンテキスト境界を越えて引き継がれます。
    /// </summary>
    public static class CallContextAccessor
    {
        private const string BPContextKey = "TORMETO.BaseFramework.BPContext";

        /// <summary>
        /// 現在の論理呼び出しの BPContext を取得します。無ければ作成します。
        /// </summary>
        /// <returns>BPContext</returns>
        public static BPContext GetBPContext()
        {
            // The as-cast yields null for an empty slot or a value of another type, so either case
            // gets a new context.
            BPContext context = CallContext.LogicalGetData(BPContextKey) as BPContext;
            if (context == null)
            {
                context = new BPContext();
                // Logical data flows into calls made from this one, so they share this context.
                CallContext.LogicalSetData(BPContextKey, context);
            }
            return context;
        }

        /// <summary>
        /// 現在の論理呼び出しの BPContext を破棄します。次の GetBPContext で新しく作成されます。
        /// 破棄する BPContext に開いたままのセッションがあれば閉じます (終わっていないトランザクションはロールバックします)。
        /// </summary>
        public static void ClearBPContext()
        {
            BPContext context = CallContext.LogicalGetData(BPContextKey) as BPContext;
            if (context != null)
            {
                // Sessions are closed before the slot is freed, since nothing can reach this
                // context afterwards.
                context.CloseAllSessions();
            }
            CallContext.FreeNamedDataSlot(BPContextKey);
        }
    }
}
