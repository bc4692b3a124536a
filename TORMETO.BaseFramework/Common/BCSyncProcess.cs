/*
 * Serializes work across transactions with PostgreSQL transaction-scoped advisory locks on hashed
 * names. Lock is BatchLock with one name.
 */
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 同期ロックのビジネスコンポーネントです。PostgreSQL のトランザクション単位のアドバイザリーロックを使うので、
    /// ロックはトランザクション (トランザクション外ならその文) の終わりまで持ち、明示的には解除しません。
    /// </summary>
    public class BCSyncProcess : IBCSyncProcess
    {
        /// <summary>
        /// 名前を指定してロックします。ほかのトランザクションが持っていれば、終わるまで待ちます。
        /// </summary>
        /// <param name="name">ロック名</param>
        /// <returns>処理結果</returns>
        public BusinessResult Lock(string name)
        {
            return BatchLock(new List<string> { name });
        }

        /// <summary>
        /// 複数の名前をまとめてロックします。デッドロックを避けるため名前の順に取ります。
        /// </summary>
        /// <param name="names">ロック名</param>
        /// <returns>処理結果</returns>
        public BusinessResult BatchLock(List<string> names)
        {
            // Removing duplicates and sorting ordinally make every caller take a set in the same
            // order, e.g. [b, a, b] locks a then b. The "sync:" prefix keeps these locks apart
            // from BCExclusiveRecord's locks on bare names.
            foreach (string name in names.Distinct().OrderBy(n => n, System.StringComparer.Ordinal))
            {
                CommonDb.Scalar(false, "SELECT pg_advisory_xact_lock(hashtext(@p0))", "sync:" + name);
            }
            return new BusinessResult();
        }
    }
}
