/*
 * Writes operation log headers to Common_OperationLog and their detail rows to
 * Common_OperationLogDetail, and counts or deletes headers of the current data area. Entry,
 * EntryForSystem and BatchEntry all go through Insert. Insert fills missing fields from the call
 * context, inserts the header, then uses the returned Id as the link for each detail row. The
 * entity passed in is updated in place and returned as Target.
 */
using System;
using System.Collections.Generic;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 操作ログのビジネスコンポーネントです。操作ログは public.operation_log と public.operation_log_detail に、
    /// 呼び出しのトランザクションの中で書きます (ロールバックすれば操作ログも残りません)。
    /// </summary>
    public class BCOperationLog : IBCOperationLog
    {
        #region メソッド

        /// <summary>
        /// 現在のデータ領域の操作ログを書きます。
        /// </summary>
        /// <param name="log">操作ログ</param>
        /// <returns>書いた操作ログ</returns>
        public BusinessEntityResult<BEOperationLog> Entry(BEOperationLog log)
        {
            Insert(log, false);
            return new BusinessEntityResult<BEOperationLog> { Target = log };
        }

        /// <summary>
        /// システム (データ領域をまたぐ処理) の操作ログを書きます。
        /// </summary>
        /// <param name="log">操作ログ</param>
        /// <returns>書いた操作ログ</returns>
        public BusinessEntityResult<BEOperationLog> EntryForSystem(BEOperationLog log)
        {
            Insert(log, true);
            return new BusinessEntityResult<BEOperationLog> { Target = log };
        }

        /// <summary>
        /// 複数の操作ログを書きます。
        /// </summary>
        /// <param name="logs">操作ログ</param>
        /// <returns>書いた操作ログ</returns>
        public BusinessEntityResult<List<BEOperationLog>> BatchEntry(List<BEOperationLog> logs)
        {
            foreach (BEOperationLog log in logs)
            {
                Insert(log, false);
            }
            return new BusinessEntityResult<List<BEOperationLog>> { Target = logs };
        }

        /// <summary>
        /// 現在のデータ領域の操作ログの件数を取得します。
        /// </summary>
        /// <param name="before">この日時より前の操作ログだけを数える場合の日時 (null ならすべて)</param>
        /// <returns>件数</returns>
        public BusinessIntResult GetCount(DateTime? before)
        {
            // Casting @p1 to timestamp lets a null before be tested with IS NULL, so passing no
            // date counts every row of the data area.
            object count = CommonDb.Scalar(false, "SELECT count(*) FROM public.\"Common_OperationLog\" WHERE \"DataArea\" = @p0 AND (@p1::timestamp IS NULL OR \"EntryTime\" < @p1)",
                GetDataArea(), before);
            return new BusinessIntResult { BusinessValue = Convert.ToInt32(count) };
        }

        /// <summary>
        /// 現在のデータ領域の、指定した日時より前の操作ログを削除します。
        /// </summary>
        /// <param name="before">日時</param>
        /// <returns>削除した件数</returns>
        public BusinessIntResult Erase(DateTime before)
        {
            // Only the header table is named in this delete.
            int count = CommonDb.Execute(false, "DELETE FROM public.\"Common_OperationLog\" WHERE \"DataArea\" = @p0 AND \"EntryTime\" < @p1", GetDataArea(), before);
            return new BusinessIntResult { BusinessValue = count };
        }

        /// <summary>
        /// The data area here is the context's DatabaseName, not LogOnDataArea as in
        /// BCExclusiveRecord. Null becomes empty.
        /// </summary>
        private static string GetDataArea()
        {
            return CallContextAccessor.GetBPContext().DatabaseName ?? string.Empty;
        }

        private static void Insert(BEOperationLog log, bool forSystem)
        {
            BPContext context = CallContextAccessor.GetBPContext();
            // EntryTime is always overwritten with local time. UserId, DataArea and ProgramId keep
            // any value already set.
            log.EntryTime = DateTime.Now;
            log.UserId = log.UserId ?? context.LogOnUserId;
            log.DataArea = log.DataArea ?? GetDataArea();
            // ProgramId comes from the ProgramId item of the session CallerId, e.g.
            // "ProgramId=P1;Machine=M" gives "P1". A CallerId without that item gives the empty
            // string.
            log.ProgramId = log.ProgramId ?? CallerIdSettings.Parse(context.Session.CallerId)["ProgramId"];
            log.Id = Convert.ToInt32(CommonDb.Scalar(false,
                "INSERT INTO public.\"Common_OperationLog\" (\"EntryTime\", \"UserId\", \"DataArea\", \"ProgramId\", \"Type\", \"Level\", \"Summary\", \"TargetEntityName\", \"ForSystem\") " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8) RETURNING \"Id\"",
                log.EntryTime, log.UserId, log.DataArea, log.ProgramId, (int)log.Type, (int)log.Level, log.Summary, log.TargetEntityName, forSystem));
            // Details are written after the header because they need its Id. An empty Details list
            // writes only the header.
            foreach (BEOperationLogDetail detail in log.Details)
            {
                CommonDb.Execute(false, "INSERT INTO public.\"Common_OperationLogDetail\" (\"OperationLogId\", \"RowNo\", \"ItemName\", \"OldValue\", \"NewValue\") VALUES (@p0, @p1, @p2, @p3, @p4)",
                    log.Id, detail.RowNo, detail.ItemName, detail.OldValue, detail.NewValue);
            }
        }

        #endregion
    }
}
