/*
 * Deletes one MoneyLook bank account setting by converting it to the shared external master
 * relational setting form and erasing that through the internal relational-setting component.
 * ValidateConstraints builds an ordered list of checks and hands it to the base CheckConstraints:
 * not-null, spec, write lock, existence, then master lock. Execute erases the row, calls the base
 * Unlock and writes the operation log summary from Source. Target and Source re-expose the base
 * properties as BEMLBankSetting, so either cast throws InvalidCastException if the base holds a
 * different non-null entity type.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.MoneyLook;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>削除のビジネスロジック実行クラス</summary>
    internal class BCMLBankSettingEraseMethodContext : BCMLBankSettingMethodContextBase<BusinessResult>
    {
        #region プロパティ

        /// <summary>処理対象のエンティティを取得、設定する</summary>
        new protected BEMLBankSetting Target
        {
            get { return (BEMLBankSetting)base.Target; }
            set { base.Target = value; }
        }

        /// <summary>削除元のエンティティを取得する</summary>
        new protected BEMLBankSetting Source
        {
            get { return (BEMLBankSetting)base.Source; }
        }

        #endregion

        #region コンストラクタ

        /// <summary>コンストラクタ</summary>
        public BCMLBankSettingEraseMethodContext()
        {
        }

        /// <summary>コンストラクタ</summary>
        /// <param name="methodCode">処理メソッドのコード</param>
        /// <param name="beMLBankSetting">処理対象のエンティティ</param>
        public BCMLBankSettingEraseMethodContext(string methodCode, BEMLBankSetting beMLBankSetting)
            :
            base(methodCode)
        {
            // The entity is stored through the base Target, which is where Execute and the base
            // class read it back.
            Target = beMLBankSetting;
        }

        #endregion

        #region 制約チェックメソッド

        /// <summary>制約チェックを実行する</summary>
        /// <returns>制約チェック結果の型</returns>
        public override BusinessResult ValidateConstraints()
        {
            List<IBusinessConstraint> constraints;

            // 制約チェックの実施

            constraints = new List<IBusinessConstraint>();

            /***** "ExceptionConstraint_NotNull" ********************/
            constraints.Add(new ExceptionConstraintNotNull());
            /***** "ExceptionConstraint_exception_spec" *************/
            constraints.Add(new ExceptionConstraintSpec());

            constraints.Add(new Constraint書き込みロック1MoneyLook口座());
            // Error code "003" is raised when the record to delete is not found; it is checked
            // after the write lock check because of its place in the list.
            constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage1("MoneyLook銀行口座設定")));
            constraints.Add(new Constraintマスターロック2MoneyLook口座_勘定科目("削除"));

            return base.CheckConstraints(constraints);
        }

        #endregion

        #region 実行メソッド
        /// <summary>削除処理を実行する</summary>
        /// <returns>処理結果の型</returns>
        public override BusinessResult Execute()
        {
            // On failure, Erase has already copied the error into BusinessResult and returns that
            // same object, so returning it here skips both Unlock and the log.
            BusinessResult result = Erase(Target);
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            Unlock();

            // The log summary fields come from Source rather than from the caller's Target.
            SetOperationLog(Source);

            return BusinessResult;
        }

        private BusinessResult Erase(BEMLBankSetting beMLBankSetting)
        {
            // The MoneyLook entity is converted because Erase_Internal takes the generic external
            // master relational setting; any error it reports is copied into this context's result
            // by SetAccConstraintError.
            BusinessResult result = BCFactory.Instance.CreateBCExternalMasterRelationalSettingInternal().Erase_Internal(beMLBankSetting.ConvertToExternalMasterRelationalSetting());
            if (result.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(result);
                return BusinessResult;
            }

            return BusinessResult;
        }

        private void SetOperationLog(BEMLBankSetting source)
        {
            BPContext bpContext = CallContextAccessor.GetBPContext();
            bpContext.SetOpLogSummary("@Name", source.BankName);
            bpContext.SetOpLogSummary("@BranchName", source.BranchName);
            bpContext.SetOpLogSummary("@Type", Tool.GetEnumFieldText<AccountKind>(source.DepositType));
            bpContext.SetOpLogSummary("@Number", source.Number);
        }

        #endregion
    }
}
