/*
 * Captures one thread's Dispatcher in a static field through Initialize, then lets any thread
 * queue delegates onto it with the InvokeAsync overloads. Initialize must run first, because both
 * overloads throw InvalidOperationException until it has. A later call to Initialize replaces the
 * stored dispatcher.
 */
using System.Threading;

namespace System.Windows.Threading
{
    /// <summary>
    /// ディスパッチャのユーティリティクラス。
    /// </summary>
    internal static class DispatcherHelper
    {
        /// <summary>
        /// スレッドの <see cref="Windows.Threading.Dispatcher"/> オブジェクトを格納する変数。
        /// </summary>
        private static Dispatcher? _dispatcher;

        /// <summary>
        /// ディスパッチャを初期化します。
        /// </summary>
        public static void Initialize()
        {
            // Only background threads are rejected. Dispatcher.CurrentDispatcher returns or
            // creates a dispatcher for whatever thread calls it, so any foreground thread passes.
            if (Thread.CurrentThread.IsBackground)
                throw new InvalidOperationException($"メインスレッドからのみ実行できます。");

            // ディスパッチャを初期化
            _dispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// ディスパッチャオブジェクトに代わってメソッドを呼び出します。
        /// </summary>
        /// <param name="callback">呼び出されるメソッドを表すデリゲート</param>
        /// <returns>操作が結果を返す場合は<see cref="DispatcherOperation{TResult}"/>。操作が値を返さない場合は <see cref="DispatcherOperation"/></returns>
        /// <exception cref="InvalidOperationException">Initializeメソッドが実行されていない</exception>
        public static DispatcherOperation InvokeAsync(Action callback)
        {
            if (_dispatcher is null)
                throw new InvalidOperationException($"{nameof(Initialize)} を実行してください。");

            // Returns at once without waiting. The callback runs later on the stored dispatcher's
            // thread at Normal priority.
            return _dispatcher.InvokeAsync(callback);
        }

        /// <summary>
        /// ディスパッチャオブジェクトに代わってメソッドを呼び出します。
        /// </summary>
        /// <typeparam name="TResult">操作によって返される戻り値の型</typeparam>
        /// <param name="func">呼び出されるメソッドを表すデリゲート</param>
        /// <returns>返り値を持ったオブジェクト</returns>
        /// <exception cref="InvalidOperationException">Initializeメソッドが実行されていない</exception>
        public static DispatcherOperation<TResult> InvokeAsync<TResult>(Func<TResult> func)
        {
            if (_dispatcher is null)
                throw new InvalidOperationException($"{nameof(Initialize)} を実行してください。");

            // Works the same way, with the delegate's return value exposed through the operation's
            // Result or by awaiting it.
            return _dispatcher.InvokeAsync(func);
        }
    }
}
