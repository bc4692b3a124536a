/*
 * Rejects a journal whose header date falls outside the range the logged-on area user may enter.
 * Check takes the journal from Target for function 010 and from Source otherwise, loads the
 * logged-on user, and reads that user's restriction state. None passes, Forbid blocks dates up to
 * the end date, and Allow blocks dates outside the start-to-end range. A blocked date sets error
 * 320 with the formatted date and the verb from FunctionName.
 */
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    /// <summary>
    /// 伝票日付に制限が設定されているかのチェックを行います。
    /// </summary>
    internal class ConstraintJournalDateRestriction : IBusinessConstraint
    {
        const string MessageFormat = "伝票日付 '{0}' の入力は許可されていないため、{1}できません。";

        private string m_FunctionNumber = string.Empty;

        public ConstraintJournalDateRestriction(string functionNumber)
        {
            // The number is stored unchecked. GetCheckTarget treats any value other than 010 as
            // Source, and an unknown value only surfaces as an exception from FunctionName when an
            // error message is built.
            m_FunctionNumber = functionNumber;
        }

        /// <summary>
        /// [禁止する日付を設定する] が選択されていた場合の制限の判定を行います。
        /// </summary>
        /// <param name="journalDate">伝票日付</param>
        /// <param name="endDate">制限日付</param>
        /// <returns>判定結果</returns>
        private bool IsRestrictedByForbid( IntDate journalDate, IntDate endDate )
        {
            // The comparison is inclusive: a journal dated on the end date itself is restricted,
            // and only later dates pass.
            return ( journalDate <= endDate );
        }

        /// <summary>
        /// [許可する日付を設定する] が選択されていた場合の制限を行います。
        /// </summary>
        /// <param name="journalDate">伝票日付</param>
        /// <param name="startDate">制限開始日付</param>
        /// <param name="endDate">制限終了日付</param>
        /// <returns>判定結果</returns>
        private bool IsRestrictedByAllowSetting( IntDate journalDate, IntDate startDate, IntDate endDate )
        {
            // Both bounds are allowed days. A journal on the start date or the end date passes,
            // while one dated a day before the start or a day after the end is restricted.
            return ( journalDate < startDate || endDate < journalDate );
        }

        private string FunctionName
        {
            get
            {
                switch( m_FunctionNumber )
                {
                    case "010":
                        return "登録";

                    case "030":
                        return "削除";

                    case "500":
                        return "承認・承認解除";

                    default:
                        throw new TormetoException( "不正な機能番号が渡されました。" );
                }
            }
        }

        /// <summary>
        /// 伝票日付を確認する対象となるデータを取得します。
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        /// <returns>チェック対象となるデータ</returns>
        private BEJournal GetCheckTarget( BCMethodContext methodContext )
        {
            if( m_FunctionNumber == "010")
            {
                return methodContext.Target as BEJournal;
            }
            else
            {
                return methodContext.Source as BEJournal;
            }
        }

        /// <summary>
        /// チェックを実行します。
        /// </summary>
        /// <param name="methodContext">メソッドオブジェクト</param>
        public void Check(BCMethodContext methodContext)
        {
            // GetCheckTarget runs before the logged-on user is loaded, so the journal is chosen
            // even when the check later passes early.
            var journal = GetCheckTarget( methodContext );

            var journalContext = methodContext as BCJournalMethodContextJournalBase;

            // If the logged-on user cannot be loaded, the check passes without restriction.
            if ( !journalContext.RetrieveLogOnAreaUser( true ) )
            {
                return;
            }

            JournalRestrictionState restrictionState =
                journalContext.LogOnAreaUser.GetJournalRestrictionState();

            bool isRestricted = false;
            // There is no default branch, so a state other than these three leaves isRestricted
            // false and passes.
            switch( restrictionState ) {
                case JournalRestrictionState.None :
                    return;

                case JournalRestrictionState.Forbid :
                    isRestricted = IsRestrictedByForbid(
                        journal.JournalHeader.Date,
                        journalContext.LogOnAreaUser.JournalRestrictionEndDate );
                    break;

                case JournalRestrictionState.Allow :
                    isRestricted = IsRestrictedByAllowSetting(
                        journal.JournalHeader.Date,
                        journalContext.LogOnAreaUser.JournalRestrictionStartDate,
                        journalContext.LogOnAreaUser.JournalRestrictionEndDate );
                    break;
            }
            if( isRestricted ) {
                // The verb comes from FunctionName, which throws for a function number other than
                // 010, 030 or 500, and the date is formatted with the company's KoyomiMode.
                journalContext.SetConstraintError(
                    "320",
                    string.Format(
                        MessageFormat,
                        journal.JournalHeader.Date.ToDisplayString(
                            journalContext.XComp.Comp.KoyomiMode,
                            IntDateDisplayStyle.Full ),
                        FunctionName ) );
            }
        }
    }
}
