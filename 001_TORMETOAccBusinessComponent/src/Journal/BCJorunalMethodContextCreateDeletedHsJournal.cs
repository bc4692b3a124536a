/*
 * Checks, prepares and inserts a journal as a method context whose shared state (Target,
 * BusinessResult, MasterContainer, TaxClassDictionary) is inherited from
 * BCJournalMethodContextJournalBase. SatisfiesConstraints validates the journal in Target field by
 * field, then hands a list of business constraints to the inherited CheckConstraints.
 * CreateAdjustedValueJournal returns a clone of a journal restamped with the current user and
 * time, with approval slots, approval rank and deletion stamps reset and every child row re-linked
 * to the header. Execute inserts the journal it is given and turns unique-key or reference
 * violations it can map into a constraint error on BusinessResult instead of an exception. None of
 * the three methods calls another here.
 */
using System;
using System.Collections.Generic;

using TORMETO.ApplicationIntegration;
using TORMETO.TaxProcessor;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.BusinessComponent.Constraints.Journal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 相殺仕訳削除伝票作成メソッドコンテキストです。
    /// </summary>
    class BCJorunalMethodContextCreateDeletedHsJournal : BCJournalMethodContextJournalBase
    {
        /// <summary>BCJorunalMethodContextCreateDeletedHsJournalのデフォルトコンストラクタです。</summary>
        public BCJorunalMethodContextCreateDeletedHsJournal()
            : base()
        {
        }
        /// <summary>BCJorunalMethodContextCreateDeletedHsJournalの初期化コンストラクタです。</summary>
        public BCJorunalMethodContextCreateDeletedHsJournal(BusinessEntityResult<BEJournal> result)
         : base(result)
        {
        }
        /// <summary>BCJorunalMethodContextCreateDeletedHsJournalの初期化コンストラクタです。</summary>
        public BCJorunalMethodContextCreateDeletedHsJournal(BusinessEntityResult<BEJournal> result, JournalMasterContainer masterContainer)
            : base(result, masterContainer)
        {
        }

        #region Implementation of BCMethodContextBase<BusinessPartner>
        /// <summary>
        /// Throws TormetoBEException at the first header or detail row whose ValidateForAs is
        /// false, so the constraint objects are only built and run for journals that pass those
        /// field checks; otherwise the TResult from CheckConstraints is returned.
        /// </summary>
        public override TResult SatisfiesConstraints<TResult>()
        {
            BEJournal journal = this.Target as BEJournal;
            // 入力チェック
            if (!journal.JournalHeader.ValidateForAs())
            {
                throw new TormetoBEException(journal.JournalHeader.GetInvalidMessage());
            }
            // Rows are checked in list order and only the first failing row's message is reported;
            // an empty JournalDataList passes.
            journal.JournalDataList.ForEach(data => { if (!data.ValidateForAs()) { throw new TormetoBEException(data.GetInvalidMessage()); } });
            // The order of the additions is the order handed to CheckConstraints; how the
            // individual results are combined is decided there.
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
            // The input-lock check runs in ConstraintCheckType.Register mode, the same mode
            // BCJournalMethodContextCreateNewHsJournal uses.
            checkConstraints.Add(new ConstraintJournalInputLockEntity(ConstraintCheckType.Register));
            checkConstraints.Add(new ConstraintExistHojoCombination());
            checkConstraints.Add(new ConstraintKmkUseMode());
            checkConstraints.Add(new ExceptionConstraintDrCrDiscrepancy());
            // Only journals whose InputProgramClass is 春秋開始残高入力 get the four allocation
            // constraints on top of the fifteen common ones; every other journal is checked
            // against the fifteen alone.
            if (journal != null && journal.JournalHeader.InputProgramClass == InputProgramClass.春秋開始残高入力)
            {
                checkConstraints.Add(new ExceptionConstraintAllocationTerm());
                checkConstraints.Add(new ExceptionConstraintAllocationTermIsOutOfCompTerm());
                checkConstraints.Add(new ExceptionConstraintAllocationNotSetKmkId());
                checkConstraints.Add(new ExceptionConstraintAllocationNotSetBuId());
            }
            return this.CheckConstraints<TResult>(checkConstraints);
        }
        #endregion  //Implementation of BCMethodContextBase<BusinessPartner>

        /// <summary>
        /// All changes are made on the result of journal.Clone(), not on the argument, and that
        /// clone is returned. Stamps come from MasterContainer.InputUser, IntDate.Today and
        /// DateTime.Now, so MasterContainer must hold an input user before this is called.
        /// </summary>
        public BEJournal CreateAdjustedValueJournal(BEJournal journal)
        {
            // 必要な調整をしているクローンを準備
            BEJournal clonedJournal = journal.Clone();

            // DateClass is recomputed from the header date and JournalClass; the row loop below
            // copies it into each detail row, so this must happen first.
            clonedJournal.JournalHeader.DateClass = BEJournalTool.GetDateClass(clonedJournal.JournalHeader.Date, clonedJournal.JournalHeader.JournalClass);
            clonedJournal.JournalHeader.AccProcessDate = IntDate.Today;
            clonedJournal.JournalHeader.InputDateTime = DateTime.Now;
            clonedJournal.JournalHeader.InputAreaUserId = this.MasterContainer.InputUser.Id;
            clonedJournal.JournalHeader.InputUserBuId = this.MasterContainer.InputUser.BuId;
            //削除日時
            if (clonedJournal.JournalHeader.State == JournalState.削除 || clonedJournal.JournalHeader.State == JournalState.自動削除)
            {
                // Deletion user id, BuId and time are stamped only when the state is 削除 or 自動削除;
                // for any other state the deletion fields keep whatever the clone carried.
                clonedJournal.JournalHeader.DeleteAreaUserId = this.MasterContainer.InputUser.Id;
                clonedJournal.JournalHeader.DeleteUserBuId = this.MasterContainer.InputUser.BuId;
                clonedJournal.JournalHeader.DeleteDateTime = DateTime.Now;
            }

            clonedJournal.JournalHeader.AuxiliaryInputMode = AuxiliaryInputMode.None;

            //承認情報の再設定
            if (clonedJournal.JournalHeader.ApprovalAreaUserId1 != 0)
            {
                // Each approval slot that was filled is handed to the current input user, while
                // empty slots (0) stay empty; the set of filled slots is therefore unchanged, and
                // the rank and time steps below depend on it.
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
                // The rank follows the lowest-numbered filled slot: slots 2 and 4 filled gives
                // Buchou, only slot 4 gives Section, and no filled slot gives None.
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
                // Approval times are refreshed only for filled slots; each reads DateTime.Now
                // separately, so the four values may differ by a few ticks.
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

            // OldId is always 0 on the clone that is returned.
            clonedJournal.JournalHeader.OldId = 0;

            // 子エンティティのラインナンバーは、BJL サーバ側で振りなおされる(つまり信用してよい)。
            // 子エンティティの参照関係を復旧する
            clonedJournal.JournalDataList.ForEach(
                data =>
                {
                    // Each detail row copies the header's Id, DateClass, State, Number and
                    // ManageClass, so the header must be final before this loop runs.
                    data.JournalHeaderId = clonedJournal.JournalHeader.Id;
                    data.DateClass = clonedJournal.JournalHeader.DateClass;
                    data.State = clonedJournal.JournalHeader.State;
                    data.Number = clonedJournal.JournalHeader.Number;
                    data.ManageClass = clonedJournal.JournalHeader.ManageClass;
                    string taxClassCode = string.Empty;
                    string matchTaxClassCode = string.Empty;
                    // A tax class id absent from TaxClassDictionary leaves the code empty rather
                    // than throwing.
                    if (this.TaxClassDictionary.ContainsKey(data.TaxClassId))
                    {
                        taxClassCode = this.TaxClassDictionary[data.TaxClassId].Code;
                    }
                    if (this.TaxClassDictionary.ContainsKey(data.MatchTaxClassId))
                    {
                        // For the matching side only the first character of the class code is
                        // kept, upper-cased; a code beginning with 'k' gives "K".
                        matchTaxClassCode = this.TaxClassDictionary[data.MatchTaxClassId].Code[0].ToString().ToUpper();
                    }
                    // A zero tax amount gives TaxKmkId 0 without a lookup; otherwise GetTaxKmkId
                    // resolves the id from the code found above, and the matching amount and code
                    // are handled the same way on the next line.
                    data.TaxKmkId = data.TaxMoney == decimal.Zero ? 0 : BCJournalTool.GetTaxKmkId(this, taxClassCode);
                    data.MatchTaxKmkId = data.MatchTaxMoney == decimal.Zero ? 0 : BCJournalTool.GetTaxKmkId(this, matchTaxClassCode);
                });

            // 子エンティティの参照関係を復旧する
            clonedJournal.JournalRemList.ForEach(
                rem =>
                {
                    // Every row in JournalRemList is pointed at the header Id as well.
                    rem.JournalHeaderId = clonedJournal.JournalHeader.Id;
                });

            return clonedJournal;
        }

        /// <summary>
        /// Inserts the journal exactly as passed, without running SatisfiesConstraints or
        /// CreateAdjustedValueJournal itself, and stores what InsertWrapper returns in
        /// result.Target. The flag passed to InsertWrapper is true only for 春秋開始残高入力 journals.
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
                // A duplicate key that GetConstraintUnique cannot map for this header Id is
                // rethrown unchanged; a mapped one is recorded with SetConstraintError and its
                // result returned instead of throwing.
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
                // Likewise, a reference violation that GetConstraintRefTo cannot map is rethrown,
                // and a mapped one becomes the returned constraint error.
                if (constraint == null)
                {
                    throw;
                }
                return this.SetConstraintError(constraint) as BusinessEntityResult<BEJournal>;
            }
            // 作成した剥がした仕訳の数が任意に与えられるので、件数アサートはなしとした（bug6839修正）。
            return result;
        }
    }
}
