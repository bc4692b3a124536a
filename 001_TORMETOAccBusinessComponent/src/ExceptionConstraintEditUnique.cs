/*
 * On Add only, rejects a new edit item when its trial balance layout already holds an edit of the
 * same kind, for kinds that may appear only once there. It loads the existing edits with
 * RetrieveEditList and keeps those on the target's layout. For Borrow or Rename it looks for any
 * edit of the same type; for ExpandHojo it looks for one with the same expand account. A duplicate
 * throws a warning-level TormetoBCException naming the type, while other types and layouts with no
 * edits pass.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System.Collections.Generic;
using System.Diagnostics;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 指定した試算表集計軸には既に編集情報が存在します。
    /// </summary>
    internal sealed class ExceptionConstraintEditUnique : IBusinessConstraint
    {
        /// <summary>
        /// Check does nothing unless this is Add.
        /// </summary>
        private OperationType m_OperationType;

        internal ExceptionConstraintEditUnique(OperationType operationType)
        {
            this.m_OperationType = operationType;
        }

        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            if (this.m_OperationType != OperationType.Add)
            {
                return;
            }

            string strDisplayItemTypeName = string.Empty;

            var context = methodContext as Acc.BusinessComponent.BCTrialBalancePatternMethodContext;
            if (context == null)
            {
                throw AccExceptionFactory.CreateArgumentException("試算表パターンの実行コンテキスト");
            }

            var targetItem = context.Target as BETrialBalanceEditItem;
            if (targetItem == null)
            {
                throw AccExceptionFactory.CreateArgumentException("試算表パターン");
            }

            // A false result from RetrieveEditList ends the check with no error.
            if (!context.RetrieveEditList())
            {
                return;
            }

            // Only edits on the same layout are compared; edits on other layouts never conflict.
            List<BETrialBalanceEdit> targetEditList = context.TrialBalanceEditList.FindAll(edit => edit.TrialBalanceLayoutId == targetItem.TrialBalanceLayoutId);

            if (targetEditList.Count == 0)
            {
                return;
            }

            switch (targetItem.DisplayItemType)
            {
                case DisplayItemType.Borrow: // 縮小

                    // 重複チェック
                    if (!targetEditList.Exists(edit => edit.DisplayItemType == DisplayItemType.Borrow))
                    {
                        return;
                    }

                    strDisplayItemTypeName = "縮小";
                    break;

                case DisplayItemType.Rename: // 名称変更

                    // 重複チェック
                    if (!targetEditList.Exists(edit => edit.DisplayItemType == DisplayItemType.Rename))
                    {
                        return;
                    }

                    strDisplayItemTypeName = "名称変更";
                    break;

                // ExpandHojo is unique per layout and expand account. For example, an existing
                // ExpandHojo for account 5 blocks another one for 5 on that layout but allows one
                // for 6.
                case DisplayItemType.ExpandHojo: // 補助展開

                    // 重複チェック
                    if (!targetEditList.Exists(edit => edit.DisplayItemType == DisplayItemType.ExpandHojo && edit.ExpandKmkId == targetItem.ExpandKmkId))
                    {
                        return;
                    }

                    strDisplayItemTypeName = "補助展開";
                    break;

                // Other types, such as Combine or Calc, may appear any number of times on a
                // layout.
                default:
                    return;
            }

            // エラー：指定した試算表集計軸には既に [<x1>] 情報が存在します。 
            throw new TormetoBCException(string.Format("指定した試算表集計軸には既に [{0}] 情報が存在します。", strDisplayItemTypeName), EventLogEntryType.Warning);
        }
    }
}
