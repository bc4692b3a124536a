/*
 * Holds the two lookups shared by the transaction detail key contexts: finding stored rows whose
 * key equals a given key, and loading one row by ID into a context's Source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BusinessComponentTransactionDetailKey
{
    /// <summary>
    /// 取引明細キーのメソッドコンテキストが共通で使う検索です。
    /// </summary>
    internal static class TransactionDetailKeyFinder
    {
        /// <summary>
        /// 同じ取引明細キーの登録済みデータを返します。
        /// </summary>
        /// <param name="target">対象</param>
        /// <returns>同じキーのデータ</returns>
        internal static List<BETransactionDetailKey> FindSameKey(BETransactionDetailKey target)
        {
            // The query narrows by the target's source detail type, then whole keys are compared
            // in memory with Equals.
            var condition = new BETransactionDetailKeyCondition(target.TransactionDetailKey.SourceDetailType);
            return DAFactory.Instance.CreateDATransactionDetailKey().Select(condition, false)
                .FindAll(key => target.TransactionDetailKey.Equals(key.TransactionDetailKey));
        }

        /// <summary>
        /// IDを指定して取得し、メソッドコンテキストの Source に設定します。
        /// </summary>
        /// <returns>あれば true</returns>
        internal static bool Retrieve(BCMethodContext methodContext, int id, bool forUpdate)
        {
            // Selects by a one-element ID list, passing forUpdate straight through to the data
            // access call.
            var list = DAFactory.Instance.CreateDATransactionDetailKey().Select(new BETransactionDetailKeyCondition(new[] { id }), forUpdate);
            // No row returns false and leaves Source untouched.
            if (list.Count == 0)
            {
                return false;
            }
            methodContext.Source = list[0];
            return true;
        }
    }
}
