/*
 * Runs the bulk update that switches the tax classes of automatic journal entries to the reduced
 * 8% classes, through the shared executor that first takes every lock. The delegate it passes
 * updates the rows and then calls WriteSyncLog_AllRecordUpdate.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent.Master.Auto
{
    /// <summary>
    /// 自動仕訳の消費税区分を8％軽減税率対応の区分に更新するメソッドコンテキストです。
    /// </summary>
    internal class Update8PercentTaxClassInternalMethodContext : BCAutoMethodContext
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
            // The delegate runs only when the executor's lock check passes. On a lock error,
            // nothing is updated and the returned result carries the locking user.
            return Update8PercentTaxClassExecutor.Execute(this, () =>
            {
                DAAuto da = DAFactory.Instance.CreateDAAuto();
                da.Update8PercentTaxClass();
                // This still runs inside the locked section, because the executor releases the
                // locks only after the delegate returns.
                da.WriteSyncLog_AllRecordUpdate();
            });
        }
    }
}
