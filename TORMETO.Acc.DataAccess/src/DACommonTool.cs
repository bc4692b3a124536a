/*
 * Splits a sequence into consecutive blocks of at most a given size, 1000 by default, so that
 * large value sets can be sent to IN clauses in pieces. Both public overloads delegate to Split,
 * which always returns lists.
 */
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// データアクセスの共通ツールです。
    /// </summary>
    public static class DACommonTool
    {
        /// <summary>
        /// IN 句に渡す値の既定の最大件数
        /// </summary>
        public const int DefaultBlockCount = 1000;

        /// <summary>
        /// リストを既定の件数ずつのリストに分割する。
        /// </summary>
        public static List<List<T>> SplitCollection<T>(this List<T> source)
        {
            // The list overload always uses the default size.
            return Split(source, DefaultBlockCount);
        }

        /// <summary>
        /// コレクションを指定件数ずつに分割する。
        /// </summary>
        public static IEnumerable<IEnumerable<T>> SplitCollection<T>(this IEnumerable<T> source, int blockCount = DefaultBlockCount)
        {
            return Split(source, blockCount);
        }

        /// <summary>
        /// コレクションを指定件数ずつのリストに分割する。0 以下の件数は既定の件数とする。
        /// </summary>
        private static List<List<T>> Split<T>(IEnumerable<T> source, int blockCount)
        {
            // A size of zero or less falls back to 1000.
            if (blockCount <= 0)
            {
                blockCount = DefaultBlockCount;
            }
            List<List<T>> result = new List<List<T>>();
            List<T> block = null;
            // A null source gives an empty result rather than an exception.
            foreach (T item in source ?? Enumerable.Empty<T>())
            {
                // A new block starts when the current one is full. For example, 2500 items with
                // size 1000 give blocks of 1000, 1000 and 500; empty input gives no blocks at all.
                if (block == null || block.Count == blockCount)
                {
                    block = new List<T>();
                    result.Add(block);
                }
                block.Add(item);
            }
            return result;
        }
    }
}
