/*
 * On Add only, rejects an edit item whose display type is not allowed on the layout it targets,
 * judged by that layout's own display type and parent. It loads layouts with RetrieveLayoutList,
 * finds the target's layout and applies the rule for the edit type. A rejected case throws a
 * warning-level TormetoBCException naming the edit type. The check passes when layouts cannot be
 * loaded, when the layout is not found, and for edit types with no rule.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System.Diagnostics;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 指定した転記先科目または金額区分に、指定出力区分の情報は作成できません。
    /// </summary>
    internal sealed class ExceptionConstraintSelectedWrongAxis : IBusinessConstraint
    {
        /// <summary>
        /// Only Add triggers the check.
        /// </summary>
        private OperationType m_OperationType;

        internal ExceptionConstraintSelectedWrongAxis(OperationType operationType)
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

            // A false result from RetrieveLayoutList, or a missing layout below, ends the check
            // with no error.
            if (!context.RetrieveLayoutList())
            {
                return;
            }

            // 操作対象項目の試算表集計軸
            var targetLayout = context.TrialBalanceLayoutList.Find(layout => layout.Id == targetItem.TrialBalanceLayoutId);
            if (targetLayout == null)
            {
                return;
            }

            switch (targetItem.DisplayItemType)
            {
                // Combine is allowed only on a layout of type Kmk; any other layout type throws.
                case DisplayItemType.Combine: // 「合算」情報

                    // 金額設定区分が "金額" ならチェックしない
                    if (targetLayout.DisplayItemType == DisplayItemType.Kmk)
                    {
                        return;
                    }

                    strDisplayItemTypeName = "合算";
                    break;

                // Borrow is refused only on a Calc layout that has a parent. For example, a Calc
                // layout with ParentId 3 throws, while one with ParentId 0, or any non-Calc
                // layout, passes.
                case DisplayItemType.Borrow: // 「縮小」情報

                    // 金額設定区分が "集計" 以外、または 親ID が 0 ならチェックしない
                    if (targetLayout.DisplayItemType != DisplayItemType.Calc || targetLayout.ParentId == 0)
                    {
                        return;
                    }

                    strDisplayItemTypeName = "縮小";
                    break;

                // Rename is allowed only on a Calc layout; every other layout type throws.
                case DisplayItemType.Rename: // 「名称変更」情報

                    // 金額設定区分が "集計" ならチェックしない
                    if (targetLayout.DisplayItemType == DisplayItemType.Calc)
                    {
                        return;
                    }

                    strDisplayItemTypeName = "名称変更";
                    break;

                // ExpandHojo follows the same rule as Combine: only a Kmk layout accepts it.
                case DisplayItemType.ExpandHojo: // 「補助展開」情報

                    // 金額設定区分が "金額" ならチェックしない
                    if (targetLayout.DisplayItemType == DisplayItemType.Kmk)
                    {
                        return;
                    }

                    strDisplayItemTypeName = "補助展開";
                    break;

                default:
                    return;
            }

            // エラー：指定した試算表集計軸に [<x1>] 情報を作成できません。
            throw new TormetoBCException(string.Format("指定した試算表集計軸に [{0}] 情報を作成できません。", strDisplayItemTypeName), EventLogEntryType.Warning);
        }
    }
}
