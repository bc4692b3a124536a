/*
 * Rejects registering, deleting or approving a journal whose date class is at or before the
 * company's journal lock. The constructor fixes the function number to 010, 030 or 500. Check uses
 * that number to take the journal from Target (010) or Source (030, 500) and compares its date
 * class with the one BEJournalTool.GetDateClass derives from the lock date and lock journal class.
 * On failure it sets error 304, naming the lock date, the lock class and the verb from
 * GetFunctionTypeText.
 */
using System;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc;
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal {
    /// <summary>
    /// 仕訳終了日より前なら、処理を中断します。
    /// </summary>
    class ConstraintBeforeJournalLockDate : IBusinessConstraint {
        const String ErrorCode = "304";
        readonly String ErrorMessage = "仕訳締切日付が設定されています。 "
            + Environment.NewLine + "'{0} {1}' 以前の仕訳は{2}できません。";

        // 機能番号 (伝票入力は 100 だけど、処理区分は 010 とかだから別で持つ必要ある)
        private String m_FunctionNumber = String.Empty;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="functionNumber">機能番号</param>
        public ConstraintBeforeJournalLockDate( String functionNumber ) {
            // Any other number throws here, so for a constructed instance GetFunctionTypeText
            // never reaches its default branch.
            if( functionNumber != "010"
                && functionNumber != "030"
                && functionNumber != "500" ) {

                throw new TormetoArgumentException();
            }

            m_FunctionNumber = functionNumber;
        }

        /// <summary>
        /// チェックを実行します。
        /// </summary>
        /// <param name="methodContext">メソッドオブジェクト</param>
        void IBusinessConstraint.Check( BCMethodContext methodContext ) {
            BCJournalMethodContextJournalBase context = methodContext as BCJournalMethodContextJournalBase;

            BEJournal target = null;
            // Function 010 checks the journal in Target, while 030 and 500 check the journal in
            // Source.
            if( m_FunctionNumber == "010" ) {
                target = context.Target as BEJournal;
            }
            else if( m_FunctionNumber == "030"
                || m_FunctionNumber == "500" ) {
                target = context.Source as BEJournal;
            }

            if( context == null || target == null ) {
                throw AccExceptionFactory.CreateArgumentException( "methodContext" );
            }

            // 事業所の取得に失敗した場合
            if( context.RetrieveXComp() == false ) {
                // Without the company data there is no lock date to compare, so the check passes.
                return;
            }

            // 仕訳締切日付が設定されていない場合
            IntDate lockdate = context.XComp.Comp.JournalLockDate;
            // IntDate.Empty means no lock date is set, so nothing is locked.
            if( lockdate == IntDate.Empty ) {
                return;
            }

            JournalClass lockJournalClass = context.XComp.Comp.JournalLockJournalClass;

            // 制約条件検索
            if( BEJournalTool.GetDateClass( lockdate, lockJournalClass ) < target.JournalHeader.DateClass ) {
                return;
            }

            string message = string.Format(
                ErrorMessage,
                lockdate.ToDisplayString( context.XComp.Comp.KoyomiMode, IntDateDisplayStyle.Full ),
                lockJournalClass.ToStringExLongText(),
                GetFunctionTypeText() );

            methodContext.SetConstraintError( ErrorCode, message );
        }


        /// <summary>
        /// 処理区分から文字列を取得
        /// </summary>
        /// <returns></returns>
        private String GetFunctionTypeText() {
            switch( m_FunctionNumber ) {
                case "010":
                    return "登録";

                case "030":
                    return "削除";

                case "500":
                    return "承認・承認解除";

                default:
                    // クラス内でチェックしているので ここに来るのはおかしい。
                    return String.Empty;
            }
        }
    }
}
