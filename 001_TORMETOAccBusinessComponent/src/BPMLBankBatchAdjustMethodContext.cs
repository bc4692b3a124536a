/*
 * Applies a batch of MoneyLook bank adjustments in one call. Entries whose MatchState is
 * NotRegisted have their RegistTargetBankSetting batch-modified, and entries marked
 * NoLongerInExternalData have their EraseTargetBankSetting batch-erased. ValidateConstraints is
 * meant to run first. Execute finishes by storing the remaining Targets in the result and calling
 * Unlock. For example, targets A (NotRegisted), B (NoLongerInExternalData) and C (any other state)
 * lead to A being modified and refreshed, B being erased, and a result list of A and C.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// MoneyLook銀行一括調整メソッドコンテキスト。
    /// </summary>
    internal class BPMLBankBatchAdjustMethodContext
        : BPMLBankCollectionMethodContextBase<BusinessEntityResult<List<BEMLBank>>>
    {
        public BPMLBankBatchAdjustMethodContext()
        {
        }
        public BPMLBankBatchAdjustMethodContext(
            string methodCode,
            List<BEMLBank> beMLBankList)
            : base(methodCode)
        {
            Targets = beMLBankList;
        }
        /// <summary>
        /// 制約メソッドを実行する。
        /// </summary>
        /// <returns></returns>
        public override BusinessEntityResult<List<BEMLBank>> ValidateConstraints()
        {
            // The constraints are listed in this order: presence of the list, validity of its
            // entries, then the batch lock.
            var constraints = new List<IBusinessConstraint>
            {
                new ExceptionConstraintCollectionNotNull<BEMLBank>(),         // 更新対象の無いロック解除禁止
                new ExceptionConstraintCollectionSpec<BEMLBank>(),            // 更新対象のValidate禁止
                new ConstraintBeginAllLocks()          //　一括ロック
            };
            return CheckConstraints(constraints);
        }
        /// <summary>
        /// 更新処理を実行する。
        /// </summary>
        /// <returns></returns>
        public override BusinessEntityResult<List<BEMLBank>> Execute()
        {
            //追加と更新を行うMoneyLook銀行設定情報リスト
            var addModifyList = Targets.Where(target => target.MatchState == ExternalMatchState.NotRegisted)
                .Select(target => target.RegistTargetBankSetting)    //更新
                .ToList();
            // An empty list skips the BatchModify call entirely, so a batch with nothing to
            // register goes straight to the erase step.
            if (addModifyList.Count != 0)
            {
                //MoneyLook銀行設定の一括追加更新
                var addModifyResult = BCFactory.Instance.CreateBCMLBankSetting().BatchModify(addModifyList);
                // On a modify error the method returns at once with the error set by
                // SetAccConstraintError, and the erase step is not attempted.
                if (addModifyResult.Status == BusinessStatus.Error)
                {
                    this.SetAccConstraintError(addModifyResult);
                    return BusinessResult;
                }
                //更新したMoneyLook銀行設定を反映したMoneyLook銀行これくしょんを生成
                addModifyResult.Target.ForEach(updateEntity =>
                    {
                        // Each returned setting is matched back to the first target with the same
                        // MLAccountId; a returned setting with no matching target is ignored.
                        var target = Targets.FirstOrDefault(mlBank => mlBank.MLAccountId == updateEntity.MLAccountId);
                        if (target != null)
                        {
                            target.UpdateBankSetting(updateEntity);
                        }
                    });
            }
            //削除を行う対象
            var eraseList = Targets.Where(target => target.MatchState == ExternalMatchState.NoLongerInExternalData)
                .Select(target => target.EraseTargetBankSetting)
                .ToList();
            // The removal below matches on the settings that were sent to BatchErase, not on
            // anything the erase result returns.
            if (eraseList.Count != 0)
            {
                //MoneyLook銀行設定の一括削除
                var eraseResult = BCFactory.Instance.CreateBCMLBankSetting().BatchErase(eraseList);
                if (eraseResult.Status == BusinessStatus.Error)
                {
                    this.SetAccConstraintError(eraseResult);
                    return BusinessResult;
                }
                //削除したMoneyLook銀行設定IDを一致する、MoneyLook銀行コレクションから削除する。
                Targets.RemoveAll(target =>eraseList.Exists(eraseEntity => eraseEntity.MLAccountId == target.MLAccountId));
            }
            // Targets is the list object passed to the constructor, so a caller holding that list
            // also sees the erased entries removed from it.
            BusinessResult.Target = Targets;
            // ロック解除
            this.Unlock();
            return BusinessResult;
        }
    }
}
