/*
 * Keeps at most one lock per program id as a row in Common_ExclusiveProcess, and relies on the
 * table's conflict on ProgramId to decide who gets it. Lock_Internal inserts the row and returns
 * its Id, and Unlock_Internal later deletes the row by that Id. Each of them can add an operation
 * log entry through BCOperationLog. The row also stores the caller key from
 * BCExclusiveRecord.GetCallerKey.
 */
using System;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 排他処理 (public."Common_ExclusiveProcess"、プログラム単位のロック) のビジネスコンポーネントです。
    /// ロックは呼び出しのトランザクションと独立して記録します。
    /// </summary>
    public class BCExclusiveProcess : IBCExclusiveProcess
    {
        private const string ErrCode = "CMEXP";

        /// <summary>
        /// プログラムをロックします。ほかの利用者がロックしていればエラー (500) です。
        /// </summary>
        /// <param name="process">ロックするプログラム</param>
        /// <param name="writeLog">操作ログを書く場合 true</param>
        /// <returns>ロックの結果 (Id が解除に使う ID)</returns>
        public BIExclusiveProcessResult Lock_Internal(BEExclusiveProcess process, bool writeLog)
        {
            BIExclusiveProcessResult result = new BIExclusiveProcessResult();
            BPContext context = CallContextAccessor.GetBPContext();
            // When a row for this ProgramId already exists, the insert does nothing and returns no
            // Id. This also happens when the same user already holds it, so this lock has no
            // repeated locking.
            object id = CommonDb.Scalar(true, "INSERT INTO public.\"Common_ExclusiveProcess\" (\"ProgramId\", \"UserId\", \"CallerId\") VALUES (@p0, @p1, @p2) " +
                "ON CONFLICT (\"ProgramId\") DO NOTHING RETURNING \"Id\"", process.ProgramId, context.LogOnUserId, BCExclusiveRecord.GetCallerKey());
            if (id == null)
            {
                // The holder's user id is read only to put their name in the error message.
                string user = (string)CommonDb.Scalar(true, "SELECT \"UserId\" FROM public.\"Common_ExclusiveProcess\" WHERE \"ProgramId\" = @p0", process.ProgramId);
                result.SetErrorInfo(ErrCode + "010" + ConstraintBeginLock.LockErrorCode,
                    ErrorMessageConstraint.GetLockMessage1(process.ProgramId, new BCCommonSystemUser().GetUserName_Internal(user)));
                return result;
            }
            // The process entity is updated in place, so the caller's object also carries the new
            // Id and the logged-on user.
            process.Id = Convert.ToInt32(id);
            process.UserId = context.LogOnUserId;
            result.Id = process.Id;
            if (writeLog)
            {
                new BCOperationLog().Entry(new BEOperationLog { Type = OperationLogType.Other, Summary = "[" + process.ProgramId + "]を開始" });
            }
            return result;
        }

        /// <summary>
        /// ロックを解除します。
        /// </summary>
        /// <param name="id">ロックの ID</param>
        /// <param name="writeLog">操作ログを書く場合 true</param>
        /// <returns>処理結果</returns>
        public BusinessResult Unlock_Internal(int id, bool writeLog)
        {
            string programId = (string)CommonDb.Scalar(true, "DELETE FROM public.\"Common_ExclusiveProcess\" WHERE \"Id\" = @p0 RETURNING \"ProgramId\"", id);
            // A null ProgramId means no row had that Id, so nothing is logged.
            if (writeLog && programId != null)
            {
                new BCOperationLog().Entry(new BEOperationLog { Type = OperationLogType.Other, Summary = "[" + programId + "]を終了" });
            }
            return new BusinessResult();
        }
    }
}
