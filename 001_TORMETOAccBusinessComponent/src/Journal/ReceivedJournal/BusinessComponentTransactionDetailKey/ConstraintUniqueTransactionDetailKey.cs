/*
 * Rejects a transaction detail key when another stored row holds an equal key. It works through
 * contexts implementing ITransactionDetailKeyUniqueMethodContext: the context first loads the
 * same-key rows, then reports whether each of them has the target's own ID.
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
    /// 同じ取引明細キーがほかに登録されていないことを確かめる制約です。
    /// </summary>
    internal sealed class ConstraintUniqueTransactionDetailKey : IBusinessConstraint
    {
        /// <summary>
        /// 同じキーがあれば制約エラー "010" を設定します。
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            var context = methodContext as ITransactionDetailKeyUniqueMethodContext;
            if (context == null)
            {
                // Any context without the uniqueness interface throws instead of being checked.
                throw new TormetoArgumentException();
            }
            // The load runs first because IsTargetUnique reads the list it fills.
            if (context.RetrieveBETransactionDetailKeyList() && !context.IsTargetUnique)
            {
                methodContext.SetConstraintError("010", ErrorMessageConstraint.GetUniqueIdMessage2(methodContext.EntityName));
            }
        }
    }
}
