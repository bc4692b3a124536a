/*
 * Saves one MoneyLook card's setting. ValidateConstraints checks that the target is present and
 * valid and applies the write-lock constraint. Execute then sends RegistTargetCardSetting to the
 * card setting component's Modify, applies the returned setting to the same BEMLCard, and calls
 * Unlock.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// MoneyLookカード更新メソッドコンテキスト。
    /// </summary>
    internal class BPMLCardModifyMethodContext
        : BPMLCardMethodContextBase<BusinessEntityResult<BEMLCard>>
    {
        /// <summary>更新対象</summary>
        protected new BEMLCard Target
        {
            get { return (BEMLCard)base.Target; }
            set { base.Target = value; }
        }
        public BPMLCardModifyMethodContext()
        {
        }
        public BPMLCardModifyMethodContext(string methodCode, BEMLCard beMLCard)
            : base(methodCode)
        {
            Target = beMLCard;
        }
        /// <summary>
        /// 制約タスクを実行する。
        /// </summary>
        /// <returns></returns>
        public override BusinessEntityResult<BEMLCard> ValidateConstraints()
        {
            var constraints = new System.Collections.Generic.List<IBusinessConstraint>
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
        public override BusinessEntityResult<BEMLCard> Execute()
        {
            // MoneyLookカード設定の更新
            var result = BCFactory.Instance.CreateBCMLCardSetting().Modify(Target.RegistTargetCardSetting);
            // On error the method returns before reaching Unlock, with the error recorded by
            // SetAccConstraintError.
            if (result.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(result);
                return BusinessResult;
            }
            // 更新したMoneyLookカード設定を反映したMoneyLookカードを生成
            Target.UpdateCardSetting(result.Target);
            // The setting applied above is the one Modify returned, not the one sent, so the
            // target reflects what Modify produced.
            BusinessResult.Target = Target;
            //ロック解除
            this.Unlock();
            return BusinessResult;
        }
    }
}
