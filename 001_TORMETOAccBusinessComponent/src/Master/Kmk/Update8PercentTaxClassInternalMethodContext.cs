/*
 * Runs the bulk update that switches the tax classes of accounts to the reduced 8% classes,
 * through the shared executor that first takes every lock. The delegate updates the rows and then
 * calls WriteSynclog_AllRecordUpdate.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent.Master.Kmk
{
    /// <summary>
    /// 勘定科目の消費税区分を8％軽減税率対応の区分に更新するメソッドコンテキストです。
    /// </summary>
    internal class Update8PercentTaxClassInternalMethodContext : BCKmkMethodContext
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
            // If a lock cannot be taken, the update is skipped and the result names the user
            // holding the lock.
            return Update8PercentTaxClassExecutor.Execute(this, () =>
            {
                DAKmk da = DAFactory.Instance.CreateDAKmk();
                da.Update8PercentTaxClass();
                // The log call follows the update and runs while the locks are still held.
                da.WriteSynclog_AllRecordUpdate();
            });
        }
    }
}
