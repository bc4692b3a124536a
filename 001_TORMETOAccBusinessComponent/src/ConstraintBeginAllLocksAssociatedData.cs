/*
 * Takes exclusive locks on five accounting masters before report-output or
 * representative-organisation settings are updated. Check expects a BCCombinationAreaMethodContext
 * and hands it to CheckCore for each key in a fixed order. The first lock that cannot be obtained
 * records constraint error "002", and the keys after it are not tried.
 */
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.DataAccess;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Services;


namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 帳表アウトプットや代表組織の設定を更新する時、会計データテーブル関連のロックを取ります。
    /// </summary>
    internal sealed class ConstraintBeginAllLocksAssociatedData : IBusinessConstraint
    {
        public void Check( BCMethodContext methodContext )
        {
            BCCombinationAreaMethodContext comp = methodContext as BCCombinationAreaMethodContext;

            if ( !this.CheckCore( "DateZan", "日次発生データ", comp ) )
            {
                return;
            }
            if ( !this.CheckCore( "Kmk", "勘定科目", comp ) )
            {
                return;
            }
            if ( !this.CheckCore( "Bu", "部門", comp ) )
            {
                return;
            }

            if ( !this.CheckCore( "DateZanFCInfo", "日次発生データ外貨情報", comp ) )
            {
                return;
            }

            if ( !this.CheckCore( "ForeignCurrency", "外貨", comp ) )
            {
                return;
            }
        }

        private bool CheckCore( string targetKey, string masterName, BCCombinationAreaMethodContext methodContext )
        {
            // [Result] 
            bool result = true;

            // Set before Lock so that the following Lock call, which is given only an empty key,
            // applies to this master.
            methodContext.LockMasterName = targetKey;

            // 排他処理
            if ( methodContext.Lock( MultipleKey.Empty ) )
            {
                result = false;
            }

            // result stays true only when Lock returned false, meaning the lock was not obtained.
            // The message names the master and the user returned for ExclusiveLockUser.
            if ( result )
            {
                // ロック失敗
                string lockMessage = ErrorMessageConstraint.GetLockMessage1( masterName, BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal( methodContext.ExclusiveLockUser ) );

                methodContext.SetConstraintError( "002", lockMessage );
                return false;
            }

            return true;
        }
    }
}
