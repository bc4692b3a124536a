/*
 * Registers a MoneyLook bank account setting: it creates a new external master relational row when
 * the Id is 0 and modifies the existing row otherwise. ValidateConstraints runs the not-null and
 * spec checks first and stops on their error. It then adds lock, existence, duplicate, master lock
 * and 勘定科目/補助科目 reference checks. The two nested reference constraints call back into LoadKmk and
 * LoadHojo on this context to confirm that the referenced masters exist. Execute takes the Kmk and
 * Hojo sync locks, registers the entity, calls Unlock and logs old and new values, and the
 * register step sets BusinessResult.Target to the entity rebuilt from the returned row.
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
    /// <summary>修正のビジネスロジック実行クラス</summary>
    internal class BCMLBankSettingModifyMethodContext : BCMLBankSettingMethodContextBase<BusinessEntityResult<BEMLBankSetting>>
    {
        #region プロパティ

        /// <summary>処理対象のエンティティを取得、設定する</summary>
        new protected BEMLBankSetting Target
        {
            get { return (BEMLBankSetting)base.Target; }
            set { base.Target = value; }
        }

        /// <summary>修正元のエンティティを取得する</summary>
        new protected BEMLBankSetting Source
        {
            get { return (BEMLBankSetting)base.Source; }
        }

        #endregion

        #region コンストラクタ

        /// <summary>コンストラクタ</summary>
        public BCMLBankSettingModifyMethodContext()
        {
        }

        /// <summary>コンストラクタ</summary>
        /// <param name="methodCode">処理メソッドのコード</param>
        /// <param name="beMLBankSetting">処理対象のエンティティ</param>
        public BCMLBankSettingModifyMethodContext(string methodCode, BEMLBankSetting beMLBankSetting)
            :
            base(methodCode)
        {
            Target = beMLBankSetting;
        }

        #endregion

        #region 制約チェックメソッド

        /// <summary>制約チェックを実行する</summary>
        /// <returns>制約チェック結果の型</returns>
        public override BusinessEntityResult<BEMLBankSetting> ValidateConstraints()
        {
            List<IBusinessConstraint> constraints;

            // 制約チェックの実施

            constraints = new List<IBusinessConstraint>();

            /***** "ExceptionConstraint_NotNull" ********************/
            constraints.Add(new ExceptionConstraintNotNull());
            /***** "ExceptionConstraint_exception_spec" *************/
            constraints.Add(new ExceptionConstraintSpec());

            // This first pass must end early on error because later steps read Target.Id, which
            // would throw a NullReferenceException if Target were null.
            BusinessResult checkResult = base.CheckConstraints(constraints);

            if (checkResult.Status == BusinessStatus.Error)
            {
                // The cast requires the object returned by CheckConstraints to be a
                // BusinessEntityResult<BEMLBankSetting>; otherwise it throws InvalidCastException.
                return (BusinessEntityResult<BEMLBankSetting>)checkResult;
            }

            // The list is not cleared, so the second CheckConstraints call runs the not-null and
            // spec checks again, ahead of the added ones.
            constraints.Add(new Constraint書き込みロック1MoneyLook口座());

            // Id 0 marks a new record, which RegisterEntity sends to Create, so the existence
            // check is added only for an existing record.
            if (Target.Id != 0)
            {
                constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage1("MoneyLook銀行口座設定")));
            }
            constraints.Add(new Constraint重複ID2_MoneyLook口座ID());
            constraints.Add(new Constraintマスターロック2MoneyLook口座_勘定科目("登録"));
            constraints.Add(new Constraint参照先1_勘定科目());
            constraints.Add(new Constraint参照先1_補助科目());

            return base.CheckConstraints(constraints);
        }

        #endregion

        #region 実行メソッド
        /// <summary>修正処理を実行する</summary>
        /// <returns>処理結果の型</returns>
        public override BusinessEntityResult<BEMLBankSetting> Execute()
        {
            // The Kmk and Hojo sync locks are taken, in that order, before the row is written.
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Kmk");
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Hojo");

            // On failure, Create or Modify has already put the error into BusinessResult, which is
            // returned here without Unlock or logging.
            BusinessEntityResult<BEMLBankSetting> result = RegisterEntity(Target);
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            Unlock();

            SetOperationLog(Source, Target);

            return BusinessResult;
        }

        private BusinessEntityResult<BEMLBankSetting> RegisterEntity(BEMLBankSetting beMLBankSetting)
        {
            // Example: an entity with Id 0 goes to Create_Internal, and one with Id 42 goes to
            // Modify_Internal.
            if (beMLBankSetting.Id == 0)
            {
                return Create(beMLBankSetting);
            }
            else
            {
                return Modify(beMLBankSetting);
            }
        }

        private BusinessEntityResult<BEMLBankSetting> Create(BEMLBankSetting beMLBankSetting)
        {
            BusinessEntityResult<BEExternalMasterRelationalSetting> result = BCFactory.Instance.CreateBCExternalMasterRelationalSettingInternal().Create_Internal(beMLBankSetting.ConvertToExternalMasterRelationalSetting());
            if (result.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(result);
                return BusinessResult;
            }
            // The returned row is wrapped again, so BusinessResult.Target holds the values from
            // the internal result rather than the caller's input object.
            BusinessResult.Target = new BEMLBankSetting(result.Target);

            return BusinessResult;
        }

        private BusinessEntityResult<BEMLBankSetting> Modify(BEMLBankSetting beMLBankSetting)
        {
            BusinessEntityResult<BEExternalMasterRelationalSetting> result = BCFactory.Instance.CreateBCExternalMasterRelationalSettingInternal().Modify_Internal(beMLBankSetting.ConvertToExternalMasterRelationalSetting());
            if (result.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(result);
                return BusinessResult;
            }
            BusinessResult.Target = new BEMLBankSetting(result.Target);

            return BusinessResult;
        }

        private void SetOperationLog(BEMLBankSetting source, BEMLBankSetting target)
        {
            BPContext bpContext = CallContextAccessor.GetBPContext();
            bpContext.SetOpLogSummary("@Name", target.BankName);
            bpContext.SetOpLogSummary("@BranchName", target.BranchName);
            bpContext.SetOpLogSummary("@Type", Tool.GetEnumFieldText<AccountKind>(target.DepositType));
            bpContext.SetOpLogSummary("@Number", target.Number);
            // Detail entries pair an old value with a new one. With a null source the old side is
            // an empty string; for example, 銀行名 is logged as "" followed by the new bank name.
            bpContext.CurrentOpLog.AddDetailValue("銀行名", source != null ? source.BankName : String.Empty, target.BankName);
            bpContext.CurrentOpLog.AddDetailValue("支店名", source != null ? source.BranchName : String.Empty, target.BranchName);
            bpContext.CurrentOpLog.AddDetailValue("預金種目", source != null ? Tool.GetEnumFieldText<AccountKind>(source.DepositType) : String.Empty, Tool.GetEnumFieldText<AccountKind>(target.DepositType));
            bpContext.CurrentOpLog.AddDetailValue("口座番号", source != null ? source.Number : String.Empty, target.Number);
        }
        #endregion

        #region private

        /// <summary>
        /// Returns a fresh result without querying when no ids are collected; otherwise it finds
        /// the Kmk rows whose Id is in the set, using an In condition.
        /// </summary>
        protected BusinessEntityResult<List<BEKmk>> LoadKmk(BEMLBankSetting beMLBankSetting)
        {
            HashSet<int> id = CreateTargetKmkId(beMLBankSetting);
            if (id.Count == 0)
            {
                return new BusinessEntityResult<List<BEKmk>>();
            }

            var condition = new BEKmkCondition()
            {
                UseMode = true,
                IdCollection = new List<int>(id),
                IdOperator = WhereQueryOperator.In
            };
            return BCFactory.Instance.CreateBCKmk().Find(condition);
        }

        /// <summary>
        /// Works like LoadKmk but for the simple Hojo rows, with ids taken from CreateTargetHojoId.
        /// </summary>
        protected BusinessEntityResult<List<BEHojoSimple>> LoadHojo(BEMLBankSetting beMLBankSetting)
        {
            HashSet<int> id = CreateTargetHojoId(beMLBankSetting);
            if (id.Count == 0)
            {
                return new BusinessEntityResult<List<BEHojoSimple>>();
            }

            var condition = new BEHojoCondition()
            {
                IdCollection = new List<int>(id),
                IdOperator = WhereQueryOperator.In
            };
            return BCFactory.Instance.CreateBCHojo().FindSimple(condition);
        }

        #endregion
        
        #region ChechConstraints

        /// <summary>
        /// Puts HojoId into a set and then removes 0. So HojoId 5 gives {5}, while HojoId 0 or a
        /// null entity gives an empty set, which makes LoadHojo skip its query.
        /// </summary>
        protected HashSet<int> CreateTargetHojoId(BEMLBankSetting beMLBankSetting)
        {
            var hojoId = new HashSet<int>();
            if (beMLBankSetting == null)
            {
                return hojoId;
            }

            hojoId.Add(beMLBankSetting.HojoId);
            hojoId.Remove(0);

            return hojoId;
        }

        /// <summary>
        /// Raises error 007 when a nonzero KmkId is not among the rows LoadKmk returns; for
        /// example, KmkId 12 with loaded ids {7} fails.
        /// </summary>
        protected sealed class Constraint参照先1_勘定科目 : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                var concreateMethodContext = methodContext as BCMLBankSettingModifyMethodContext;
                // The context must be this class because LoadKmk is reached through it; any other
                // context type throws.
                if (!(methodContext is BCMLBankSettingModifyMethodContext))
                {
                    throw new TormetoArgumentException("実行コンテキストに想定外のオブジェクトが設定されています。BCMLBankSettingMethodContextBase を設定してください。");
                }

                var beMLBankSetting = methodContext.Target as BEMLBankSetting;
                if (beMLBankSetting == null)
                {
                    throw new TormetoArgumentException("実行コンテキストの Target に想定外のオブジェクトが設定されています。BEMLBankSetting を設定してください。");
                }

                BusinessEntityResult<List<BEKmk>> result = concreateMethodContext.LoadKmk(beMLBankSetting);
                if (result.Status == BusinessStatus.Error)
                {
                    methodContext.SetAccConstraintError(result);
                    return;
                }

                /***** "1" *****/
                if (beMLBankSetting.KmkId != 0)
                {
                    if (result.Target.Exists(kmk => kmk.Id == beMLBankSetting.KmkId) == false)
                    {
                        methodContext.SetConstraintError("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("MoneyLook銀行口座設定", "勘定科目"));
                    }
                }
            }
        }

        /// <summary>
        /// Runs the same check for HojoId against LoadHojo. When HojoId is 0, LoadHojo returns a
        /// fresh result without querying, and the Exists call below is never reached.
        /// </summary>
        protected sealed class Constraint参照先1_補助科目 : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                var concreateMethodContext = methodContext as BCMLBankSettingModifyMethodContext;
                if (!(methodContext is BCMLBankSettingModifyMethodContext))
                {
                    throw new TormetoArgumentException("実行コンテキストに想定外のオブジェクトが設定されています。BCMLBankSettingMethodContextBase を設定してください。");
                }

                var beMLBankSetting = methodContext.Target as BEMLBankSetting;
                if (beMLBankSetting == null)
                {
                    throw new TormetoArgumentException("実行コンテキストの Target に想定外のオブジェクトが設定されています。BEMLBankSetting を設定してください。");
                }

                BusinessEntityResult<List<BEHojoSimple>> result = concreateMethodContext.LoadHojo(beMLBankSetting);
                if (result.Status == BusinessStatus.Error)
                {
                    methodContext.SetAccConstraintError(result);
                    return;
                }

                /***** "1" *****/
                if (beMLBankSetting.HojoId != 0)
                {
                    if (result.Target.Exists(hojo => hojo.Id == beMLBankSetting.HojoId) == false)
                    {
                        methodContext.SetConstraintError("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("MoneyLook銀行口座設定", "補助科目"));
                    }
                }
            }
        }

        #endregion
    }
}
