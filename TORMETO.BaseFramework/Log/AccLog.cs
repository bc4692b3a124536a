/*
 * Writes elapsed-time traces with a per-thread stack of stopwatches. Start pushes a watch, Lap
 * reports the innermost watch, and End reports it and then pops it. Start and End have to be
 * called in pairs on the same thread, or the nesting drifts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 処理時間のトレースです。Start から End までの経過時間と、Lap ごとの区間の時間をトレースに書きます。
    /// </summary>
    public static class AccLog
    {
        #region フィールド

        /// <summary>
        /// Each thread gets its own stack. A ThreadStatic field initializer would run on only one
        /// thread, so the Watches getter creates the stack lazily instead.
        /// </summary>
        [ThreadStatic]
        private static Stack<Stopwatch> s_Watches;

        #endregion

        #region メソッド

        /// <summary>
        /// 計測を始めます。
        /// </summary>
        /// <param name="name">処理の名前</param>
        /// <param name="className">クラス名</param>
        /// <param name="methodName">メソッド名</param>
        /// <param name="message">メッセージ</param>
        public static void Start(string name, string className, string methodName, string message)
        {
            Watches.Push(Stopwatch.StartNew());
            // This is written after the push, so indentation follows the new depth: depth 1 has no
            // indent and depth 2 has two spaces.
            Write(className + "." + methodName + " " + name + " " + message, 0);
        }

        /// <summary>
        /// 区間の時間を書きます。
        /// </summary>
        /// <param name="message">メッセージ</param>
        public static void Lap(string message)
        {
            // The watch is never reset, so each Lap shows the time since the matching Start, not
            // since the previous Lap.
            Write(message, Elapsed());
        }

        /// <summary>
        /// 区間の時間を書きます。
        /// </summary>
        /// <param name="className">クラス名</param>
        /// <param name="methodName">メソッド名</param>
        /// <param name="message">メッセージ</param>
        public static void Lap(string className, string methodName, string message)
        {
            Lap(className + "." + methodName + " " + message);
        }

        /// <summary>
        /// 計測を終えて経過時間を書きます。
        /// </summary>
        /// <param name="className">クラス名</param>
        /// <param name="methodName">メソッド名</param>
        /// <param name="message">メッセージ</param>
        public static void End(string className, string methodName, string message)
        {
            // The time is read before the pop so that it belongs to the level being ended. An End
            // with no open Start writes 0 ms and pops nothing.
            long elapsed = Elapsed();
            if (Watches.Count > 0)
            {
                Watches.Pop();
            }
            // This is written after the pop, so a nested End is indented one level less than its
            // Start: Start at depth 2 is indented two spaces, and its End is not indented.
            Write(className + "." + methodName + " " + message, elapsed);
        }

        private static Stack<Stopwatch> Watches
        {
            get { return s_Watches ?? (s_Watches = new Stack<Stopwatch>()); }
        }

        private static long Elapsed()
        {
            return Watches.Count > 0 ? Watches.Peek().ElapsedMilliseconds : 0;
        }

        private static void Write(string message, long elapsed)
        {
            // The depth minus one, times two, gives the number of spaces, with a floor of 0. The
            // line is sent to Trace under the category "AccLog".
            Trace.WriteLine(new string(' ', Math.Max(0, Watches.Count - 1) * 2) + message + " (" + elapsed + "ms)", "AccLog");
        }

        #endregion
    }
}
