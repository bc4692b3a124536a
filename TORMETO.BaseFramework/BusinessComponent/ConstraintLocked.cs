/*
 * Verifies that the caller already holds the exclusive lock on the method's target and, if not,
 * sets the stored code and message as a constraint error. The static IsCallerLocking asks about
 * one lock record first and, when all ids are required, falls back to checking each target of a
 * collection context; the private overload turns the lock component's result into a bool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 呼び出し元が対象のロック (AllIdLocked ならすべての対象のロック) を持っていることをチェックします。
    /// 持っていなければ制約エラーにします。
    /// </summary>
    public class ConstraintLocked : IBusinessConstraint
    {
        private readonly string m_Code;
        private readonly string m_Message;

        /// <summary>制約コードとメッセージを指定して作成します。</summary>
        /// <param name="code">制約コード</param>
        /// <param name="message">メッセージ</param>
        public ConstraintLocked(string code, string message)
        {
            m_Code = code;
            m_Message = message;
        }

        /// <summary>すべての対象のロックを求めるかどうかを取得または設定します。</summary>
        public bool AllIdLocked { get; set; }

        /// <summary>制約をチェックします。</summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            if (!IsCallerLocking(methodContext, AllIdLocked))
            {
                methodContext.SetConstraintError(m_Code, m_Message);
            }
        }

        /// <summary>
        /// 呼び出し元がメソッドコンテキストの対象のロックを持っているかどうかを返します。
        /// allIdLocked では、すべての対象のロックか、対象のリスト (ICollectionMethodContext.Targets) のそれぞれのロックを持っていることです。
        /// </summary>
        internal static bool IsCallerLocking(BCMethodContext methodContext, bool allIdLocked)
        {
            BEExclusiveRecord record = new BEExclusiveRecord(methodContext.LockName, methodContext.GetLockTargetId());
            // With allIdLocked the record uses the shared all-key instead of the context's own
            // key, so a single whole-set lock satisfies the check.
            record.TargetMultipleKey = allIdLocked ? BCExclusiveRecord.AllKey : methodContext.GetLockTargetKey();
            if (IsCallerLocking(record))
            {
                return true;
            }
            Type collection = methodContext.GetType().GetInterfaces().FirstOrDefault(type => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(ICollectionMethodContext<>));
            IEnumerable targets = allIdLocked && collection != null ? collection.GetProperty("Targets").GetValue(methodContext, null) as IEnumerable : null;
            // Targets without IEntityId count as id 0. Example: ids 3 and 7 mean two lock queries,
            // and holding only 3 gives false.
            List<int> ids = targets == null ? new List<int>() : targets.Cast<object>().Select(target => target is IEntityId ? ((IEntityId)target).Id : 0).ToList();
            // An empty id list yields false, so a collection context with no targets never passes
            // through this branch.
            return ids.Count > 0 && ids.All(id => IsCallerLocking(new BEExclusiveRecord(methodContext.LockName, id)));
        }

        private static bool IsCallerLocking(BEExclusiveRecord record)
        {
            BusinessBoolResult result = BCCommonFactory.Instance.CreateBCExclusiveRecord().IsCallerLocking(record, true);
            // An Error status counts as not locked, regardless of BusinessValue.
            return result.Status != BusinessStatus.Error && result.BusinessValue;
        }
    }
}
