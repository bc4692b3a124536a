/*
 * Builds InvalidOperationException messages, either naming a target or using a generic text.
 */
using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// フレームワークの例外を作成します。
    /// </summary>
    public static class ExceptionFactory
    {
        /// <summary>
        /// 現在の状態では実行できないことを示す例外を作成します。
        /// </summary>
        /// <param name="target">対象の名前</param>
        /// <returns>例外</returns>
        public static InvalidOperationException CreateInvalidOperationException(string target)
        {
            // A null or empty target gives the generic message; "伝票" gives "伝票 の状態では実行できません。".
            return new InvalidOperationException(string.IsNullOrEmpty(target) ? "現在の状態では実行できません。" : target + " の状態では実行できません。");
        }
    }
}
