/*
 * Runs the bulk update that switches the tax classes of reserved journal entries to the reduced 8%
 * classes, through the shared executor that first takes every lock. The delegate updates the rows
 * and then calls WriteSyncLog_AllRecordUpdate.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent.Master.Reserve
{
    /// <summary>
    /// 予約仕訳の消費税区分を8％軽減税率対応の区分に更新するメソッドコンテキストです。
    /// </summary>
    internal class Update8PercentTaxClassInternalMethodContext : BCReserveMethodContext
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        public Update8PercentTaxClassInternalMethodContext(string methodCode)
            : base(new AccBusinessResult())
        {
            this.MethodCode = methodCode;
        }

        /// <summary>
        /// 更新を実行します。
        /// </summary>
        /// <returns>実行結果</returns>
        public AccBusinessResult Execute()
        {
            // The update is skipped entirely when any lock is refused. In that case the result
            // carries the user holding it.
            return Update8PercentTaxClassExecutor.Execute(this, () =>
            {
                DAReserve da = DAFactory.Instance.CreateDAReserve();
                da.Update8PercentTaxClass();
                // This is called while the locks are still held, because Unlock runs only after
                // the delegate returns.
                da.WriteSyncLog_AllRecordUpdate();
            });
        }
    }
}
