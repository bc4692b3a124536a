/*
 * Makes a name unique by adding "(2)", "(3)", … until it no longer matches an existing string,
 * using the equality rules of the given database collation.
 */
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// ほかと重ならない文字列を作ります。
    /// </summary>
    public static class UniqueTextCreator
    {
        /// <summary>
        /// text がすでにある文字列と重なれば、「text(2)」「text(3)」… のうち重ならない最初のものを返します。
        /// 比較はデータベースの照合順序に合わせます。
        /// </summary>
        /// <param name="existing">すでにある文字列</param>
        /// <param name="text">元の文字列</param>
        /// <param name="collation">照合順序</param>
        /// <returns>重ならない文字列</returns>
        public static string ExecuteAppendSerialNumber(IEnumerable<string> existing, string text, DatabaseCollationType collation)
        {
            // Null entries are skipped. The collation's comparer decides what counts as a match,
            // for example whether case differs.
            HashSet<string> set = new HashSet<string>(existing.Where(e => e != null), StringTool.CreateEqualityComparer(collation));
            string candidate = text;
            // If "x", "x(2)" and "x(3)" exist, the loop returns "x(4)". If text itself is free, it
            // is returned unchanged.
            for (int number = 2; set.Contains(candidate); number++)
            {
                candidate = text + "(" + number + ")";
            }
            return candidate;
        }
    }
}
