/*
 * Compares a journal's stored input program class (Source) with the incoming one (Target),
 * throwing a Warning-level TormetoBCException when the change is not allowed. A move into
 * KoteisisanKenkyu or Allocation from any other class is refused first; otherwise the switch on
 * the source class decides. Changes out of Keiri-family, NoAssign or unlisted classes are allowed.
 * Simple-family classes may not move to a Keiri-family class, and KoteisisanKenkyu or Allocation
 * sources may not leave their class. A missing context, source, target or XComp raises an argument
 * exception.
 */
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    /// <summary>
    /// 制約エラーのチェック( 入力プログラム区分が想定以外の値に変更されました )
    /// </summary>
    /// <remarks>
    /// <para>制約エラー条件：登録時点での入力プログラム区分から、それ以外には変更できない</para>
    /// <para>追加プログラムから経理に変更不可（法改正の関係で、経理から追加プログラムは可能）</para>
    /// </remarks>
    sealed class ExceptionConstraintInputProgramChanged : IBusinessConstraint
    {
        /// <summary>
        /// エラーメッセージ
        /// </summary>
        private const string ErrorMessage =
            "仕訳ヘッダーの入力プログラム区分を [{0}] から [{1}] に変更できません。";

        /// <summary>
        /// ビジネスポリシーをチェックします。
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            BCJournalMethodContextJournalBase context = methodContext as BCJournalMethodContextJournalBase;

            BEJournal target = methodContext.Target as BEJournal;

            BEJournal source = methodContext.Source as BEJournal;

            if (context == null || target == null || source == null || context.XComp == null)
            {
                throw AccExceptionFactory.CreateArgumentException("methodContext");
            }

            bool result = false;

            // For example, Simple to KoteisisanKenkyu is refused here. KoteisisanKenkyu to itself
            // fails this test and the next, then passes in the switch.
            if (source.JournalHeader.InputProgramClass != InputProgramClass.KoteisisanKenkyu &&
                target.JournalHeader.InputProgramClass == InputProgramClass.KoteisisanKenkyu)
            {
                result = true;
            }
            else if (source.JournalHeader.InputProgramClass != InputProgramClass.Allocation &&
                target.JournalHeader.InputProgramClass == InputProgramClass.Allocation)
            {
                result = true;
            }
            else
            {
                switch (source.JournalHeader.InputProgramClass)
                {
                    // A NoAssign source may change to any class not already refused by the two
                    // checks above.
                    case InputProgramClass.NoAssign:
                        {
                            //未設定のデータ

                            break;
                        }
                    // A Simple-family source moving to Keiri, KeiriFpcSlip or KeiriPcClose is
                    // refused. For example, Simple to Keiri throws, while Simple to
                    // SimpleInputMode passes.
                    case InputProgramClass.Simple:
                    case InputProgramClass.SimpleInputMode:
                    case InputProgramClass.GeneralSafeInputMode:
                    case InputProgramClass.TransportSlipCallUp:
                    case InputProgramClass.GeneralInputModeDay:
                    case InputProgramClass.GeneralInputModeMonth:
                    case InputProgramClass.SimpleInputModeHighSpeed:
                    case InputProgramClass.PickUpFromPreparation:
                    case InputProgramClass.PickUpFromOriginalSlip:
                    case InputProgramClass.PickUpFromPreparationRegPcClose:
                    case InputProgramClass.PickUpFromOriginalSlipRegPcClose:
                    {
                        if (target.JournalHeader.InputProgramClass == InputProgramClass.Keiri ||
                            target.JournalHeader.InputProgramClass == InputProgramClass.KeiriFpcSlip ||
                            target.JournalHeader.InputProgramClass == InputProgramClass.KeiriPcClose)
                        {
                            result = true;
                        }

                        break;
                    }
                    // A Keiri-family source may take any target class that passed the two checks
                    // above, e.g. Keiri to Simple.
                    case InputProgramClass.Keiri:
                    case InputProgramClass.KeiriFpcSlip:
                    case InputProgramClass.KeiriPcClose:
                        {
                            result = false;

                            break;
                        }
                    // Any move out of KoteisisanKenkyu to another class is refused, and so is any
                    // move out of Allocation in the next case.
                    case InputProgramClass.KoteisisanKenkyu:
                        {
                            if (target.JournalHeader.InputProgramClass != InputProgramClass.KoteisisanKenkyu)
                            {
                                result = true;
                            }

                            break;

                        }
                    case InputProgramClass.Allocation:
                        {
                            if (target.JournalHeader.InputProgramClass != InputProgramClass.Allocation)
                            {
                                result = true;
                            }

                            break;
                        }
                    // Source classes not listed above are allowed any change that passed the first
                    // two checks.
                    default:
                        {
                            break;
                        }
                }
            }

            if (result == true)
            {
                // Both the old and new classes are rendered through InputProgramClassEx.ToStringEx
                // for the message.
                string oldValue = InputProgramClassEx.ToStringEx(source.JournalHeader.InputProgramClass);

                string newValue = InputProgramClassEx.ToStringEx(target.JournalHeader.InputProgramClass);

                throw new TormetoBCException(string.Format(ErrorMessage,
                    oldValue, newValue), System.Diagnostics.EventLogEntryType.Warning);
            }
        }
    }
}
