/*
 * On Modify only, forbids changing an edit item's display type. It loads the stored edits with
 * RetrieveEditList and finds the one whose Id matches the target. It throws a warning-level
 * TormetoBCException if the two display types differ. Add and Delete pass without loading
 * anything.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System.Diagnostics;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// すでに試算表編集情報が作成してある場合、
    /// 試算表編集情報の出力区分を変更できない
    /// </summary>
    internal sealed class ExceptionConstraintNotChangeTrialBalanceDisplayItemType : IBusinessConstraint
    {
        private OperationType m_OperationType;

        /// <summary>
        /// すでに試算表編集情報が作成してある場合、試算表編集情報の出力区分を変更できない制約クラスのコンストラクタ
        /// </summary>
        /// <param name="operationType">処理タイプ</param>
        internal ExceptionConstraintNotChangeTrialBalanceDisplayItemType(OperationType operationType)
        {
            this.m_OperationType = operationType;
        }

        /// <summary>
        /// すでに試算表編集情報が作成してある場合、試算表編集情報の出力区分を変更できないチェック
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            if (this.m_OperationType != OperationType.Modify)
            {
                return;
            }

            var context = methodContext as Acc.BusinessComponent.BCTrialBalancePatternMethodContext;
            var target = context.Target as BETrialBalanceEditItem;

            context.RetrieveEditList();
            // The stored edit is matched by Id, so the item being modified is expected to be
            // present in TrialBalanceEditList.
            BETrialBalanceEdit dbTarget = context.TrialBalanceEditList.Find(edit => edit.Id == target.Id);

            // For example, a stored Rename item sent back as Borrow throws, while one sent back as
            // Rename passes whatever else changed.
            if (target.DisplayItemType != dbTarget.DisplayItemType)
            {
                throw new TormetoBCException("更新時は試算表編集情報の出力区分を変更できません。", EventLogEntryType.Warning);
            }
        }
    }
}
