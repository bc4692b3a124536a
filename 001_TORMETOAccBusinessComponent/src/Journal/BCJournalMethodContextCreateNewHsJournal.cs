/*
 * Checks, prepares and inserts a new journal in a method context built on
 * BCJournalMethodContextJournalWithRegistDateZan, and records a link between that journal and a
 * partner journal header. SatisfiesConstraints runs the same field checks and constraint list as
 * BCJorunalMethodContextCreateDeletedHsJournal, and CreateAdjustedValueJournal restamps a clone in
 * the same way, except that no deletion fields are touched. Execute inserts the journal it
 * receives and maps recognized key violations to a constraint error on the shared BusinessResult.
 * NeedsRegistDateZan tests the header state, and RegistHsLinkInfo stores an HsId link row through
 * another business component, copying any failure into BusinessResult.
 */
using System;
using System.Collections.Generic;

using TORMETO.ApplicationIntegration;
using TORMETO.TaxProcessor;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints.Journal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 相殺仕訳伝票作成メソッドコンテキストです。
    /// </summary>
    class BCJournalMethodContextCreateNewHsJournal : BCJournalMethodContextJournalWithRegistDateZan
    {
        /// <summary>BCJournalMethodContextCreateNewHsJournalのデフォルトコンストラクタです。</summary>
        public BCJournalMethodContextCreateNewHsJournal()
        {
        }
        /// <summary>BCJournalMethodContextCreateNewHsJournalの初期化コンストラクタです。</summary>
        public BCJournalMethodContextCreateNewHsJournal(BusinessEntityResult<BEJournal> result)
            : base(result)
        {
        }
        /// <summary>BCJournalMethodContextCreateNewHsJournalの初期化コンストラクタです。</summary>
        public BCJournalMethodContextCreateNewHsJournal(BusinessEntityResult<BEJournal> result, JournalMasterContainer masterContainer)
            : base(result, masterContainer)
        {
        }

        #region Implementation of BCMethodContextBase<BusinessPartner>
        /// <summary>
        /// Validation fails fast: the first header or detail row whose ValidateForAs is false
        /// raises TormetoBEException carrying that object's message, and the constraint list below
        /// is only evaluated once all of them pass.
        /// </summary>
        public override TResult SatisfiesConstraints<TResult>()
        {
            BEJournal journal = this.Target as BEJournal;

            // 入力チェック
            if (!journal.JournalHeader.ValidateForAs())
            {
                throw new TormetoBEException(journal.JournalHeader.GetInvalidMessage());
            }
            // Rows are tested in list order; an empty JournalDataList passes this step.
            journal.JournalDataList.ForEach(data => { if (!data.ValidateForAs()) { throw new TormetoBEException(data.GetInvalidMessage()); } });

            // Fifteen constraints are always added, in the order CheckConstraints receives them.
            List<IBusinessConstraint> checkConstraints = new List<IBusinessConstraint>();
            checkConstraints.Add(new ExceptionConstraintOutOfCompTerm());
            checkConstraints.Add(new ConstraintJournalNumberUnique());
            checkConstraints.Add(new ExceptionConstraintNotSetKmkId());
            checkConstraints.Add(new ExceptionConstraintNotSetBuId());
            checkConstraints.Add(new ExceptionConstraintNotSetTaxClassId());
            checkConstraints.Add(new ExceptionConstraintTorihikiUnique());
            checkConstraints.Add(new ExceptionConstraintNotSameBu());
            checkConstraints.Add(new ExceptionConstraintTorihikiTaxCalcMode());
            checkConstraints.Add(new ExceptionConstraintDrCrTaxMoney());
            checkConstraints.Add(new ExceptionConstraintTaxCalcMode());
            checkConstraints.Add(new ExceptionConstraintTaxMoney());
            // Register mode is used for the input-lock check, matching the deleting context.
            checkConstraints.Add(new ConstraintJournalInputLockEntity(ConstraintCheckType.Register));
            checkConstraints.Add(new ConstraintExistHojoCombination());
            checkConstraints.Add(new ConstraintKmkUseMode());
            checkConstraints.Add(new ExceptionConstraintDrCrDiscrepancy());
            // The four allocation checks apply only to 春秋開始残高入力 journals, making nineteen
            // constraints for them.
            if (journal != null && journal.JournalHeader.InputProgramClass == InputProgramClass.春秋開始残高入力)
            {
                checkConstraints.Add(new ExceptionConstraintAllocationTerm());
                checkConstraints.Add(new ExceptionConstraintAllocationTermIsOutOfCompTerm());
                checkConstraints.Add(new ExceptionConstraintAllocationNotSetKmkId());
                checkConstraints.Add(new ExceptionConstraintAllocationNotSetBuId());
            }
            // The TResult comes straight from the inherited CheckConstraints; this method adds
            // nothing to it.
            return this.CheckConstraints<TResult>(checkConstraints);
        }
        #endregion  //Implementation of BCMethodContextBase<BusinessPartner>

        /// <summary>
        /// Returns a modified clone and assigns nothing on the argument itself; input user, BuId
        /// and approval slots come from MasterContainer.InputUser, dates from IntDate.Today and
        /// DateTime.Now. Unlike the deleting context, deletion user and time are not set here.
        /// </summary>
        public BEJournal CreateAdjustedValueJournal(BEJournal journal)
        {
            // 必要な調整をしているクローンを準備
            BEJournal clonedJournal = journal.Clone();

            // DateClass is derived from the date and JournalClass before the row loop copies it
            // into each detail row.
            clonedJournal.JournalHeader.DateClass = BEJournalTool.GetDateClass(clonedJournal.JournalHeader.Date, clonedJournal.JournalHeader.JournalClass);
            clonedJournal.JournalHeader.AccProcessDate = IntDate.Today;
            clonedJournal.JournalHeader.InputDateTime = DateTime.Now;
            clonedJournal.JournalHeader.InputAreaUserId = this.MasterContainer.InputUser.Id;
            clonedJournal.JournalHeader.InputUserBuId = this.MasterContainer.InputUser.BuId;
            // AuxiliaryInputMode is reset to None on every clone.
            clonedJournal.JournalHeader.AuxiliaryInputMode = AuxiliaryInputMode.None;

            //承認情報の再設定
            if (clonedJournal.JournalHeader.ApprovalAreaUserId1 != 0)
            {
                // Filled approval slots are reassigned to the input user and empty ones (0) stay
                // empty, so which slots are filled does not change.
                clonedJournal.JournalHeader.ApprovalAreaUserId1 = this.MasterContainer.InputUser.Id;
            }
            if (clonedJournal.JournalHeader.ApprovalAreaUserId2 != 0)
            {
                clonedJournal.JournalHeader.ApprovalAreaUserId2 = this.MasterContainer.InputUser.Id;
            }
            if (clonedJournal.JournalHeader.ApprovalAreaUserId3 != 0)
            {
                clonedJournal.JournalHeader.ApprovalAreaUserId3 = this.MasterContainer.InputUser.Id;
            }
            if (clonedJournal.JournalHeader.ApprovalAreaUserId4 != 0)
            {
                clonedJournal.JournalHeader.ApprovalAreaUserId4 = this.MasterContainer.InputUser.Id;
            }
            //承認ランクの再設定
            if (clonedJournal.JournalHeader.ApprovalAreaUserId1 != 0)
            {
                // Rank is taken from the first filled slot in order 1 to 4: for example, slots 3
                // and 4 filled gives Manager, and none filled gives None.
                clonedJournal.JournalHeader.ApprovalRank = ApprovalRank.Kaikei;
            }
            else if (clonedJournal.JournalHeader.ApprovalAreaUserId2 != 0)
            {
                clonedJournal.JournalHeader.ApprovalRank = ApprovalRank.Buchou;
            }
            else if (clonedJournal.JournalHeader.ApprovalAreaUserId3 != 0)
            {
                clonedJournal.JournalHeader.ApprovalRank = ApprovalRank.Manager;
            }
            else if (clonedJournal.JournalHeader.ApprovalAreaUserId4 != 0)
            {
                clonedJournal.JournalHeader.ApprovalRank = ApprovalRank.Section;
            }
            else if (clonedJournal.JournalHeader.ApprovalAreaUserId1 == 0
                && clonedJournal.JournalHeader.ApprovalAreaUserId2 == 0
                && clonedJournal.JournalHeader.ApprovalAreaUserId3 == 0
                && clonedJournal.JournalHeader.ApprovalAreaUserId4 == 0)
            {
                clonedJournal.JournalHeader.ApprovalRank = ApprovalRank.None;
            }
            //承認日時の再設定
            if (clonedJournal.JournalHeader.ApprovalAreaUserId1 != 0)
            {
                // Only filled slots get a new approval time, each read from DateTime.Now on its
                // own.
                clonedJournal.JournalHeader.ApprovalDateTime1 = DateTime.Now;
            }
            if (clonedJournal.JournalHeader.ApprovalAreaUserId2 != 0)
            {
                clonedJournal.JournalHeader.ApprovalDateTime2 = DateTime.Now;
            }
            if (clonedJournal.JournalHeader.ApprovalAreaUserId3 != 0)
            {
                clonedJournal.JournalHeader.ApprovalDateTime3 = DateTime.Now;
            }
            if (clonedJournal.JournalHeader.ApprovalAreaUserId4 != 0)
            {
                clonedJournal.JournalHeader.ApprovalDateTime4 = DateTime.Now;
            }

            // OldId is always 0 on the returned clone.
            clonedJournal.JournalHeader.OldId = 0;

            // 子エンティティのラインナンバーは、BJL サーバ側で振りなおされる(つまり信用してよい)。
            // 子エンティティの参照関係を復旧する
            clonedJournal.JournalDataList.ForEach(
                data =>
                {
                    // Header Id, DateClass, State, Number and ManageClass are pushed down to each
                    // detail row, so they must already hold their final values.
                    data.JournalHeaderId = clonedJournal.JournalHeader.Id;
                    data.DateClass = clonedJournal.JournalHeader.DateClass;
                    data.State = clonedJournal.JournalHeader.State;
                    data.Number = clonedJournal.JournalHeader.Number;
                    data.ManageClass = clonedJournal.JournalHeader.ManageClass;
                    string taxClassCode = string.Empty;
                    string matchTaxClassCode = string.Empty;
                    if (this.TaxClassDictionary.ContainsKey(data.TaxClassId))
                    {
                        taxClassCode = this.TaxClassDictionary[data.TaxClassId].Code;
                    }
                    if (this.TaxClassDictionary.ContainsKey(data.MatchTaxClassId))
                    {
                        // Only the first character of the matching tax class code, upper-cased, is
                        // used for the lookup; an id not in TaxClassDictionary keeps the code
                        // empty.
                        matchTaxClassCode = this.TaxClassDictionary[data.MatchTaxClassId].Code[0].ToString().ToUpper();
                    }
                    // Zero tax money sets TaxKmkId to 0 without calling GetTaxKmkId; nonzero money
                    // resolves it from the code. The matching pair on the next line follows the
                    // same rule.
                    data.TaxKmkId = data.TaxMoney == decimal.Zero ? 0 : BCJournalTool.GetTaxKmkId(this, taxClassCode);
                    data.MatchTaxKmkId = data.MatchTaxMoney == decimal.Zero ? 0 : BCJournalTool.GetTaxKmkId(this, matchTaxClassCode);
                });

            // 子エンティティの参照関係を復旧する
            clonedJournal.JournalRemList.ForEach(
                rem =>
                {
                    // JournalRemList rows take the header Id too, so they follow the clone's
                    // header.
                    rem.JournalHeaderId = clonedJournal.JournalHeader.Id;
                });

            return clonedJournal;
        }
        /// <summary>
        /// No validation or adjustment is done here; the journal is inserted as passed and
        /// InsertWrapper's return value becomes result.Target, with the second argument true only
        /// for 春秋開始残高入力.
        /// </summary>
        public BusinessEntityResult<BEJournal> Execute(BEJournal journal)
        {
            // 親リソースを準備
            BusinessEntityResult<BEJournal> result = (BusinessEntityResult<BEJournal>)this.BusinessResult;

            try
            {
                // 作成処理
                result.Target = DAFactory.Instance.CreateDAJournal().InsertWrapper(journal,
                    journal.JournalHeader.InputProgramClass == InputProgramClass.春秋開始残高入力);
            }
            catch (DuplicateKeyConstraintException constraintException)
            {
                // DataMapper が発生させた例外から伝票番号別のエラーのみ拾い出し、はじき出しコードに変換
                ConstraintUnique constraint = GetConstraintUnique(constraintException.Constraint, journal.JournalHeader.Id);
                // Unmapped duplicate keys propagate unchanged; mapped ones are returned as a
                // constraint error on BusinessResult.
                if (constraint == null)
                {
                    throw;
                }
                return this.SetConstraintError(constraint) as BusinessEntityResult<BEJournal>;
            }
            catch (ReferenceConstraintException constraintException)
            {
                // DataMapper が発生させた RefTo の間違いから RefTo エラーのみ拾い出し、はじき出しコードに変換
                ConstraintReferenceTo constraint = GetConstraintRefTo(constraintException.Constraint);
                // Reference violations follow the same rule: rethrown unless GetConstraintRefTo
                // maps them.
                if (constraint == null)
                {
                    throw;
                }
                return this.SetConstraintError(constraint) as BusinessEntityResult<BEJournal>;
            }
            // 作成した剥がした仕訳の数が任意に与えられるので、件数アサートはなしとした（bug6839修正）。
            return result;
        }

        /// <summary>
        /// 仮登録日時が必要である場合はTrueを返す。
        /// </summary>
        /// <param name="journal"></param>
        /// <returns></returns>
        public bool NeedsRegistDateZan(BEJournal journal)
        {
            // True only for state 暫定仕訳; every other state returns false.
            return journal.JournalHeader.State == JournalState.暫定仕訳;
        }

        /// <summary>
        /// Builds a link record from the journal's HsId and header Id plus the given partner header
        /// Id and creates it through the BCHsJournalHeaderLinkInfo component. The journal's header
        /// Id is read as it stands at the call.
        /// </summary>
        public BusinessEntityResult<BEJournal> RegistHsLinkInfo(BEJournal journal, int partnerJournalHeaderId)
        {
            BEHsJournalHeaderLinkInfo linkInfo = new BEHsJournalHeaderLinkInfo
            {
                HsId = journal.JournalHeader.HsId,
                JournalHeaderId = journal.JournalHeader.Id,
                PartnerJournalHeaderId = partnerJournalHeaderId,
            };
            BusinessEntityResult<BEHsJournalHeaderLinkInfo> result = BCFactory.Instance.CreateBCHsJournalHeaderLinkInfo().Create(linkInfo);
            // On failure the inner error code and message are copied onto this context's
            // BusinessResult and the inner result is attached as InnerResult; on success
            // BusinessResult is left as it was.
            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCodeInfo.ConstraintCode, result.ErrorMessage);
                this.BusinessResult.InnerResult = result;
            }
            // The shared BusinessResult is returned in both cases, cast with as, so a result of
            // another type yields null.
            return this.BusinessResult as BusinessEntityResult<BEJournal>;
        }
    }
}
