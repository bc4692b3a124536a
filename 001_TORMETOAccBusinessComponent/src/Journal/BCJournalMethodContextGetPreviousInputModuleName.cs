/*
 * Returns the input-module names recorded in the pre-update data area. A session is opened on the
 * current BP context and switched to PreviousDataArea.Name. The journal data access object reads
 * the names, and the session is closed in a finally block.
 */
using System.Collections.Generic;

using TORMETO.BaseFramework;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 指定の期首更新前データ領域から入力モジュール一覧を取得します。
    /// 期首更新前データ領域がなかったら、例外です。
    /// </summary>
    internal class BCJournalMethodContextGetPreviousInputModuleName : BCJournalMethodContextPreviousDataAccess
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCJournalMethodContextGetPreviousInputModuleName()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">インナークラス</param>
        public BCJournalMethodContextGetPreviousInputModuleName(BusinessResult result)
            : base(result)
        {
        }

        public BCJournalMethodContextGetPreviousInputModuleName(BusinessResult result, JournalMasterContainer masterContainer)
            : base(result, masterContainer)
        {
        }

        public List<string> GetPreviousInputModuleName()
        {
            //現在のBPコンテクストの取得
            BPContext context = CallContextAccessor.GetBPContext();

            // Opening comes first so the database switch and the query share one session.
            // PreviousDataArea has to be resolved beforehand, since its Name is read here without
            // a check.
            context.OpenSession();
            try
            {
                // bpcontext override changeDB
                context.ChangeDatabase(this.PreviousDataArea.Name);

                // The result comes straight from the data access object, with no filtering or
                // copying here.
                return DAFactory.Instance.CreateDAJournal().GetInputModuleName();
            }
            finally
            {
                // Closing in finally keeps the session from staying open when ChangeDatabase or
                // the query throws.
                context.CloseSession();
            }
        }
    }
}
