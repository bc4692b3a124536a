/*
 * Rejects a journal whose detail lines already carry a partly cleared amount. Check throws when
 * the target is not a journal, and otherwise sets constraint error 011.
 */
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    /// <summary>
    /// 登録する伝票の明細が消込されていない（非消込金額が金額と消費税額の合計のまま）ことをチェックします。
    /// </summary>
    internal sealed class ConstraintNonVanishMoney : IBusinessConstraint
    {
        /// <summary>エラー種類コード</summary>
        private const string ErrorCode = "011";

        /// <summary>エラーメッセージ</summary>
        private const string ErrorMessage = "消込済みの金額を持つ明細は登録できません。";

        /// <summary>
        /// 非消込金額を設定した明細で、非消込金額が金額と消費税額の合計と違えば制約エラーを設定します。
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            var journal = methodContext.Target as BEJournal;
            if (journal == null)
            {
                throw AccExceptionFactory.CreateArgumentException("methodContext");
            }
            // A NonVanishMoney of 0 counts as not set and passes; otherwise it must equal Money +
            // TaxMoney, e.g. 1000 + 100 requires exactly 1100. One offending line is enough to set
            // a single error.
            if (journal.JournalDataList.Exists(data => data.NonVanishMoney != 0 && data.NonVanishMoney != data.Money + data.TaxMoney))
            {
                methodContext.SetConstraintError(ErrorCode, ErrorMessage);
            }
        }
    }
}
