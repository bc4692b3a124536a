/*
 * Saves one MoneyLook bank's setting. ValidateConstraints checks that the target is present and
 * valid and applies the write-lock constraint. Execute then sends RegistTargetBankSetting to the
 * setting component's Modify, applies the returned setting to the same BEMLBank, and calls Unlock.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// MoneyLook金融機関更新メソッドコンテキスト。
    /// </summary>
    internal class BPMLBankModifyMethodContext
        : BPMLBankMethodContextBase<BusinessEntityResult<BEMLBank>>
    {
        /// <summary>更新対象</summary>
        protected new BEMLBank Target
        {
            get { return (BEMLBank)base.Target; }
            set { base.Target = value; }
        }
        public BPMLBankModifyMethodContext()
        {
        }
        public BPMLBankModifyMethodContext(string methodCode, BEMLBank beMLBank)
            : base(methodCode)
        {
            Target = beMLBank;
        }
        /// <summary>
        /// 制約タスクを実行する。
        /// </summary>
        /// <returns></returns>
        public override BusinessEntityResult<BEMLBank> ValidateConstraints()
        {
            var constraints = new List<IBusinessConstraint>
            {
                new ExceptionConstraintNotNull(),         // 更新対象の無いロック解除禁止
                new ExceptionConstraintSpec(),            // 更新対象のValidate禁止
                new MoneyLook.Constraint書き込みロック1MoneyLook口座(),   //書き込みロック中は登録不可能な制約
            };
            return CheckConstraints(constraints);
        }
        /// <summary>
        /// 更新処理を実行する。
        /// </summary>
        /// <returns></returns>
        public override BusinessEntityResult<BEMLBank> Execute()
        {
            // MoneyLook銀行設定の更新
            var result = BCFactory.Instance.CreateBCMLBankSetting().Modify(Target.RegistTargetBankSetting);
            // On error the method returns before reaching Unlock, with the error recorded by
            // SetAccConstraintError.
            if (result.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(result);
                return BusinessResult;
            }
            // 更新したMoneyLook銀行設定を反映したMoneyLook金融機関を生成
            Target.UpdateBankSetting(result.Target);
            // The setting applied above is the one Modify returned, not the one sent, so the
            // target reflects what Modify produced.
            BusinessResult.Target = Target;
            //ロック解除
            this.Unlock();
            return BusinessResult;
        }
    }
}
