/*
 * Reads the list of approval-user IDs from the data area that existed before the start-of-period
 * update. It opens a session on the current BP context, points that session at
 * PreviousDataArea.Name, queries through the journal data access object, and closes the session
 * whichever way the method exits.
 */
using System.Collections.Generic;

using TORMETO.BaseFramework;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 指定の期首更新前データ領域から承認者一覧を取得します。
    /// 期首更新前データ領域がなかったら、例外です。
    /// </summary>
    internal class BCJournalMethodContextGetPreviousApprovalUserList : BCJournalMethodContextPreviousDataAccess
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCJournalMethodContextGetPreviousApprovalUserList()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">インナークラス</param>
        public BCJournalMethodContextGetPreviousApprovalUserList(BusinessResult result)
            : base(result)
        {
        }

        public BCJournalMethodContextGetPreviousApprovalUserList(BusinessResult result, JournalMasterContainer masterContainer)
            : base(result, masterContainer)
        {
        }

        public List<int> GetPreviousApprovalUserList()
        {
            //現在のBPコンテクストの取得
            BPContext context = CallContextAccessor.GetBPContext();

            // The session is opened before the database switch so that the switch and the query
            // run on it. PreviousDataArea must already be set, for example by
            // RetrievePreviousDataArea, because its Name is read inside the try.
            context.OpenSession();
            try
            {
                // bpcontext override changeDB
                context.ChangeDatabase(this.PreviousDataArea.Name);

                // The list is returned from inside the try, so the finally block still runs after
                // the query.
                return DAFactory.Instance.CreateDAJournal().GetApprovalUserListList();
            }
            finally
            {
                // Runs even when the switch or the query throws, so the session opened above is
                // closed on every path.
                context.CloseSession();
            }
        }
    }
}
