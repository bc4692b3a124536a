using System.Collections.Generic;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 排他レコード (業務ロック) のビジネスコンポーネントです。
    /// </summary>
    public interface IBCExclusiveRecord
    {
        /// <summary>対象をロックします。</summary>
        BIExclusiveRecordResult Lock(BEExclusiveRecord record);

        /// <summary>ロックを解除します。</summary>
        BusinessResult Unlock(BEExclusiveRecord record);

        /// <summary>だれかがロックしているかどうかを返します。</summary>
        BusinessBoolResult IsLocking(BEExclusiveRecord record);

        /// <summary>呼び出し元がロックしているかどうかを返します。</summary>
        BusinessBoolResult IsCallerLocking(BEExclusiveRecord record, bool includeAllLock);

        /// <summary>同じ名前の複数の対象をまとめてロックします。1 つでもロックできなければ何もロックしません。</summary>
        BIExclusiveRecordResult BatchLock(BEExclusiveRecord record, List<MultipleKey> keys);

        /// <summary>同じ名前の複数の対象をまとめてロックします (複合キーと ID を指定)。</summary>
        BIExclusiveRecordResult BatchLock3(BEExclusiveRecord record, IEnumerable<MultipleKey> keys, IEnumerable<int> targetIds, BatchLockBehavior behavior);

        /// <summary>まとめてロックを解除します。</summary>
        BusinessResult BatchUnlock(List<BEExclusiveRecord> records);

        /// <summary>指定した名前のすべての対象をまとめてロックします。</summary>
        BIExclusiveRecordResult BatchAllLocks_Internal(List<string> names);
    }
}
