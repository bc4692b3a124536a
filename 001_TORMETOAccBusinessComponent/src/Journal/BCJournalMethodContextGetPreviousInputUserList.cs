/*
 * Returns the input-user IDs held in the pre-update data area. The method opens a session on the
 * current BP context and switches it to PreviousDataArea.Name. It then reads through the journal
 * data access object and closes the session in a finally block.
 */
using System.Collections.Generic;

using TORMETO.BaseFramework;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 指定の期首更新前データ領域から入力者一覧を取得します。
    /// 期首更新前データ領域がなかったら、例外です。
    /// </summary>
    internal class BCJournalMethodContextGetPreviousInputUserList : BCJournalMethodContextPreviousDataAccess
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCJournalMethodContextGetPreviousInputUserList()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">インナークラス</param>
        public BCJournalMethodContextGetPreviousInputUserList(BusinessResult result)
            : base(result)
        {
        }

        public BCJournalMethodContextGetPreviousInputUserList(BusinessResult result, JournalMasterContainer masterContainer)
            : base(result, masterContainer)
        {
        }

        public List<int> GetPreviousInputUserList()
        {
            //現在のBPコンテクストの取得
            BPContext context = CallContextAccessor.GetBPContext();

            // The session must be open before ChangeDatabase, and PreviousDataArea must be
            // resolved first, because its Name is read without a null check.
            context.OpenSession();
            try
            {
                // bpcontext override changeDB
                context.ChangeDatabase(this.PreviousDataArea.Name);

                // Returned as the data access object produced it, while still inside the switched
                // session.
                return DAFactory.Instance.CreateDAJournal().GetInputUserList();
            }
            finally
            {
                // Always reached, so a failing switch or query does not leave the session open.
                context.CloseSession();
            }
        }
    }
}
