/*
 * Loads one MoneyLook bank's stored setting into the given BEMLBank, optionally for update. When
 * Target.Id is non-zero, the setting is read directly by Id and SystemId, passing the forUpdate
 * flag. When Id is 0, settings are searched by SystemId alone and the first match, if any, is
 * applied. The result holds the same Target instance plus the context's ExclusiveRecord.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// MoneyLook金融機関取得メソッドコンテキスト
    /// </summary>
    internal class BPMLBankGetMethodContext : BPMLBankMethodContextBase<BusinessEntityWithLockResult<BEMLBank>>
    {
        /// <summary>
        /// Set by the caller. It adds the write-lock constraint in ValidateConstraints and is
        /// passed to the setting Get call in Execute.
        /// </summary>
        private bool m_ForUpdate;
        /// <summary>処理対象</summary>
        protected new BEMLBank Target
        {
            get { return (BEMLBank)base.Target; }
            set { base.Target = value; }
        }
        public BPMLBankGetMethodContext()
        {
        }
        public BPMLBankGetMethodContext(string methodCode, BEMLBank beMLBank, bool forUpdate)
            : base(methodCode)
        {
            Target = beMLBank;
            m_ForUpdate = forUpdate;
        }
        /// <summary>
        /// 制約タスクを実行する。
        /// </summary>
        /// <returns></returns>
        public override BusinessEntityWithLockResult<BEMLBank> ValidateConstraints()
        {
            var constraints = new List<IBusinessConstraint>
            {
                new ExceptionConstraintNotNull(),         // 処理対象の無いロック解除禁止
                new ExceptionConstraintSpec()             // 処理対象のValidate禁止
            };
            // Without forUpdate the write-lock constraint is left out, so a read-only get is not
            // checked against it.
            if(m_ForUpdate)
            {
                constraints.Add(new MoneyLook.Constraint書き込みロック1MoneyLook口座());    //登録時以外は書き込みロック中は登録不可能な制約
            }
            return CheckConstraints(constraints);
        }
        /// <summary>
        /// 詳細取得処理を実行する。
        /// </summary>
        /// <returns></returns>
        public override BusinessEntityWithLockResult<BEMLBank> Execute()
        {
            // An Id of 0 is treated as having no stored id, so the lookup falls back to searching
            // by SystemId.
            if (Target.Id != 0)
            {
                //銀行IDと、システムIDでMoneyLook銀行設定を取得する。
                var result = BCFactory.Instance.CreateBCMLBankSetting().Get(Target.Id, Target.MLAccountId.SystemId, m_ForUpdate);
                if (result.Status == BusinessStatus.Error)
                {
                    this.SetAccConstraintError(result);
                    return BusinessResult;
                }
                //MoneyLook銀行設定を反映したMoneyLook銀行を生成し、BusinessResultに格納する。
                Target.UpdateBankSetting(result.Target);
            }
            else
            {
                var condition = new BEMLBankSettingCondition
                {
                    SystemId = Target.MLAccountId.SystemId
                };
                var result = BCFactory.Instance.CreateBCMLBankSetting().Find(condition);
                if (result.Status == BusinessStatus.Error)
                {
                    this.SetAccConstraintError(result);
                    return BusinessResult;
                }
                //MoneyLook銀行設定を反映したMoneyLook銀行を生成し、BusinessResultに格納する。
                if(result.Target.Count > 0)
                {
                    // When the search finds nothing, Target is returned with no setting applied
                    // and no error. When there are several matches, only the first is used.
                    Target.UpdateBankSetting(result.Target[0]);
                }
                
            }

            BusinessResult.Target = Target;
            // ExclusiveRecord is copied from the context so the caller receives it together with
            // the target.
            BusinessResult.ExclusiveRecord = ExclusiveRecord;
            return BusinessResult;
        }
    }
}
