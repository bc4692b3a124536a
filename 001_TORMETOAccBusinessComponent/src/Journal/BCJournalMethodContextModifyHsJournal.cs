/*
 * Updates an HS journal through a short call sequence on one context object. SatisfiesConstraints
 * checks the submitted journal, first with the entities' own validation and then with a list of
 * business constraints. CreateAdjustedValueJournal, NeedsRegistDateZan and
 * NeedsRegistReverseDateZan all cast this.Source to BEJournal and read the stored journal from it,
 * so Source must already hold one when they are called. RetrieveSource runs the existence
 * constraint for that stored journal. Execute writes the journal through the data-access factory
 * and turns key and reference violations into constraint errors on the shared business result.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.DAInterface;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessComponent.Constraints.Journal;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// HS伝票を更新するメソッドのコンテキストクラス
    /// </summary>
    internal class BCJournalMethodContextModifyHsJournal : BCJournalMethodContextJournalWithRegistDateZan
    {
        /// <summary>
        /// HS伝票を更新するメソッドのコンテキストの新しいインスタンスを初期化します。
        /// </summary>
        public BCJournalMethodContextModifyHsJournal() { }

        /// <summary>
        /// HS伝票を更新するメソッドのコンテキストの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="result">業務結果を指定します。</param>
        public BCJournalMethodContextModifyHsJournal(BusinessEntityResult<BEJournal> result)
            : base(result) { }

        /// <summary>
        /// HS伝票を更新するメソッドのコンテキストの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="result">業務結果を指定します。</param>
        /// <param name="masterContainer">マスタコンテナ（データアクセスのために使用する情報）を指定します。</param>
        public BCJournalMethodContextModifyHsJournal(BusinessEntityResult<BEJournal> result, JournalMasterContainer masterContainer) 
            : base(result, masterContainer) { }

        /// <summary>
        /// HS伝票を更新するメソッドのビジネス検証を行います。
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <returns></returns>
        public override TResult SatisfiesConstraints<TResult>()
        {
            //エンティティの事前チェック
            var journal = this.Target as BEJournal;

            // The header is checked before any detail line, and a failure throws with the entity's
            // own message, so the constraint list below is never built for an invalid entity.
            if (!journal.JournalHeader.ValidateForAs())
            {
                throw new TormetoBEException(journal.JournalHeader.GetInvalidMessage());
            }

            //エンティティの事前チェック
            journal.JournalDataList.ForEach(data =>
            {
                // Lines are checked in list order, and the exception thrown inside the lambda
                // leaves ForEach at once, so only the first invalid line is reported.
                if (!data.ValidateForAs())
                {
                    throw new TormetoBEException(data.GetInvalidMessage());
                }
            });

            // This list holds the checks that every update gets; the four allocation checks are
            // appended further down, and only when the header's input program is the allocation
            // input program.
            var constraints = new List<IBusinessConstraint>();

            // 会計期間外でないことの検証
            constraints.Add(new ExceptionConstraintOutOfCompTerm());

            // 伝票番号が一意であることの検証
            constraints.Add(new ConstraintJournalNumberUnique());

            // 勘定科目が未設定でないことの検証
            constraints.Add(new ExceptionConstraintNotSetKmkId());

            // 部門が未設定でないことの検証
            constraints.Add(new ExceptionConstraintNotSetBuId());

            // 税区分が未設定でないことの検証
            constraints.Add(new ExceptionConstraintNotSetTaxClassId());

            // 枝番が一意であることの検証
            constraints.Add(new ExceptionConstraintTorihikiUnique());
            constraints.Add(new ExceptionConstraintNotSameBu());

            // 取引の税計算区分の検証
            constraints.Add(new ExceptionConstraintTorihikiTaxCalcMode());
            // 借方消費税・貸方消費税の検証
            constraints.Add(new ExceptionConstraintDrCrTaxMoney());
            // 税計算区分の検証
            constraints.Add(new ExceptionConstraintTaxCalcMode());

            // 消費税額の検証
            constraints.Add(new ExceptionConstraintTaxMoney());
            
            // The input-lock check is built with ConstraintCheckType.Register although this
            // context updates, so it runs in its registration mode.
            constraints.Add(new ConstraintJournalInputLockEntity(ConstraintCheckType.Register)); // 入力途中のロックチェック

            // 補助の組み合わせが存在することの検証
            constraints.Add(new ConstraintExistHojoCombination());

            // 科目の使用区分の検証
            constraints.Add(new ConstraintKmkUseMode());

            // 貸借差額チェック
            constraints.Add(new ExceptionConstraintDrCrDiscrepancy());

            // 配賦入力の場合
            if (journal != null && journal.JournalHeader.InputProgramClass == InputProgramClass.AllocationInputProgram)
            {
                // 配賦の会計期間の検証
                constraints.Add(new ExceptionConstraintAllocationTerm());

                // 配賦の会計期間外の検証
                constraints.Add(new ExceptionConstraintAllocationTermIsOutOfCompTerm());

                // 配賦の勘定科目が未設定でないことの検証
                constraints.Add(new ExceptionConstraintAllocationNotSetKmkId());

                // 配賦の部門が未設定でないことの検証
                constraints.Add(new ExceptionConstraintAllocationNotSetBuId());
            }

            // The caller chooses TResult, and the outcome of the whole list is returned in that
            // type.
            return CheckConstraints<TResult>(constraints);
        }

        /// <summary>
        /// HS伝票を更新対象の伝票情報を取得します。
        /// </summary>
        /// <returns>検索結果。</returns>
        public BusinessEntityResult<BEJournal> RetrieveSource()
        {
            // 指定された伝票情報を存在確認する
            return this.CheckConstraint<BusinessEntityResult<BEJournal>>(new ConstraintExist());
        }
        
        /// <summary>
        /// 調整値ベースの伝票を生成します。
        /// </summary>
        /// <returns></returns>
        public BEJournal CreateAdjustedValueJournal(BEJournal journal)
        {
            // A Source that is not a BEJournal throws InvalidCastException here; the header of the
            // result comes from this stored journal, while the detail and remark lists come from
            // the submitted one.
            var source = (BEJournal)this.Source;
            // The submitted journal is cloned and its header is then replaced by a clone of the
            // stored header, so stored header values are kept except for the fields set below.
            var clonedJournal = journal.Clone();

            // ※ヘッダ
            clonedJournal.JournalHeader = source.JournalHeader.Clone();
            // 伝票状態を画面送信値から補正（登録か削除）
            clonedJournal.JournalHeader.State = journal.JournalHeader.State;
            // 入力日時
            clonedJournal.JournalHeader.InputDateTime = DateTime.Now;
            // 日付区分
            clonedJournal.JournalHeader.DateClass =
                BEJournalTool.GetDateClass(clonedJournal.JournalHeader.Date, clonedJournal.JournalHeader.JournalClass);
            // 入力者
            clonedJournal.JournalHeader.InputAreaUserId = MasterContainer.InputUser.Id;
            // 入力者の部門
            clonedJournal.JournalHeader.InputUserBuId = MasterContainer.InputUser.BuId;
            // 補助入力モード
            clonedJournal.JournalHeader.AuxiliaryInputMode = AuxiliaryInputMode.Manual;
            // 承認者
            if (journal.JournalHeader.ApprovalAreaUserId1 != 0)
                clonedJournal.JournalHeader.ApprovalAreaUserId1 = MasterContainer.InputUser.Id;
            // Each approval slot is tested on its own: every slot that is non-zero in the
            // submitted header is given the input user's id, whoever was there before.
            if (journal.JournalHeader.ApprovalAreaUserId2 != 0)
                clonedJournal.JournalHeader.ApprovalAreaUserId2 = MasterContainer.InputUser.Id;
            if (journal.JournalHeader.ApprovalAreaUserId3 != 0)
                clonedJournal.JournalHeader.ApprovalAreaUserId3 = MasterContainer.InputUser.Id;
            // For the rank, slot 1 is tested first, so with slots 1 and 3 set both get the input
            // user and the rank becomes Kaikei; with all four at zero it becomes None.
            if (journal.JournalHeader.ApprovalAreaUserId4 != 0)
                clonedJournal.JournalHeader.ApprovalAreaUserId4 = MasterContainer.InputUser.Id;
            // どれかに承認者情報があったら一番高位のランクに振り替え
            if (journal.JournalHeader.ApprovalAreaUserId1 != 0)
                clonedJournal.JournalHeader.ApprovalRank = ApprovalRank.Kaikei;
            else if (journal.JournalHeader.ApprovalAreaUserId2 != 0)
                clonedJournal.JournalHeader.ApprovalRank = ApprovalRank.Buchou;
            else if (journal.JournalHeader.ApprovalAreaUserId3 != 0)
                clonedJournal.JournalHeader.ApprovalRank = ApprovalRank.Manager;
            else if (journal.JournalHeader.ApprovalAreaUserId4 != 0)
                clonedJournal.JournalHeader.ApprovalRank = ApprovalRank.Section;
            else if ( journal.JournalHeader.ApprovalAreaUserId1 == 0 && journal.JournalHeader.ApprovalAreaUserId2 == 0 
                    && journal.JournalHeader.ApprovalAreaUserId3 == 0 && journal.JournalHeader.ApprovalAreaUserId4 == 0 )
                clonedJournal.JournalHeader.ApprovalRank= ApprovalRank.None;

            // 承認日付時
            if (journal.JournalHeader.ApprovalAreaUserId1 != 0)
                clonedJournal.JournalHeader.ApprovalDateTime1 = DateTime.Now;
            // Approval times follow the same per-slot test, and DateTime.Now is read again for
            // each slot, so the times can differ slightly from each other and from InputDateTime.
            if (journal.JournalHeader.ApprovalAreaUserId2 != 0)
                clonedJournal.JournalHeader.ApprovalDateTime2 = DateTime.Now;
            if (journal.JournalHeader.ApprovalAreaUserId3 != 0)
                clonedJournal.JournalHeader.ApprovalDateTime3 = DateTime.Now;
            if (journal.JournalHeader.ApprovalAreaUserId4 != 0)
                clonedJournal.JournalHeader.ApprovalDateTime4 = DateTime.Now;

            // HsId is taken from the submitted header, because the header copied from the stored
            // journal would otherwise carry its old value.
            clonedJournal.JournalHeader.HsId = journal.JournalHeader.HsId;
            
            // ※JournalData
            clonedJournal.JournalDataList.ForEach( data =>
                                                      {
                                                          // Each detail line copies the header id, date class,
                                                          // state, number and manage class from the composed
                                                          // header, so the lines match the header that will be
                                                          // written.
                                                          data.JournalHeaderId = clonedJournal.JournalHeader.Id;
                                                          data.DateClass = clonedJournal.JournalHeader.DateClass;
                                                          data.State = clonedJournal.JournalHeader.State;
                                                          data.Number = clonedJournal.JournalHeader.Number;
                                                          data.ManageClass = clonedJournal.JournalHeader.ManageClass;
            
                                                          // Both codes stay empty strings when the id is not
                                                          // in TaxClassDictionary.
                                                          var taxClass = string.Empty;
                                                          var matchTaxClass = string.Empty;
                                                          if (TaxClassDictionary.ContainsKey(data.TaxClassId)) taxClass = TaxClassDictionary[data.TaxClassId].Code;
                                                              // The line's own tax class passes its full code, but
                                                              // the matching side passes only the first character
                                                              // of its code, upper-cased.
                                                              if (TaxClassDictionary.ContainsKey(data.MatchTaxClassId)) matchTaxClass = TaxClassDictionary[data.MatchTaxClassId].Code[0].ToString().ToUpper();
                                                          // A line with zero tax money gets tax account id 0
                                                          // without a lookup; for example TaxMoney 0 gives
                                                          // TaxKmkId 0 whatever its tax class.
                                                          data.TaxKmkId = 0 == data.TaxMoney ? 0 : BCJournalTool.GetTaxKmkId(this, taxClass);
                                                          // The matching tax account follows the same rule,
                                                          // keyed on MatchTaxMoney and the one-character
                                                          // matching code.
                                                          data.MatchTaxKmkId = 0 == data.MatchTaxMoney ? 0 : BCJournalTool.GetTaxKmkId(this, matchTaxClass);
                                                      });

            // ※JournalRem
            clonedJournal.JournalRemList.ForEach(rem => rem.JournalHeaderId = clonedJournal.JournalHeader.Id);

            // Nothing is written here; the composed journal is only returned.
            return clonedJournal;
        }

        /// <summary>
        /// 登録日（暫定）を新規に発番する必要があるかを判定します。
        /// </summary>
        /// <param name="journal">更新後の伝票エンティティを指定します。</param>
        /// <returns>新規に発番する必要がある場合は true。</returns>
        public bool NeedsRegistDateZan(BEJournal journal)
        {
            // 登録日（暫定）未設定から登録へ変更する場合のみ、登録日（暫定）を新規に発番する
            return (((BEJournal)this.Source).JournalHeader.State == JournalState.Rgt) && (journal.JournalHeader.State == JournalState.Touroku);
        }

        /// <summary>
        /// 登録日（暫定）を反映した伝票エンティティを再度登録する必要があるかを判定します。
        /// </summary>
        /// <param name="journal">更新後の伝票エンティティを指定します。</param>
        /// <returns>再度、エンティティの登録日（暫定）も含めて登録する必要がある場合は true。</returns>
        public bool NeedsRegistReverseDateZan(BEJournal journal)
        {
            // 登録→削除に変更された
            return (((BEJournal)this.Source).JournalHeader.State == JournalState.Touroku) && (journal.JournalHeader.State == JournalState.Rgt);
        }

        /// <summary>
        /// 伝票を更新します。
        /// </summary>
        /// <param name="journal">対象の伝票エンティティ。</param>
        /// <returns>実行結果。</returns>
        public BusinessEntityResult<BEJournal> Execute(BEJournal journal)
        {
            // 業務結果取得
            var result = (BusinessEntityResult<BEJournal>)this.BusinessResult;

            // Only the two constraint exception types are handled; any other failure from the
            // update reaches the caller unchanged.
            try
            {
                // row is filled through UpdateJournal's out parameter and is not read anywhere
                // after this.
                int row;
                // On success the result's Target is replaced with the entity that UpdateJournal
                // returns.
                result.Target =
                        DAFactory.Instance.CreateDAJournal().UpdateJournal(journal, out row);
            }
            catch (DuplicateKeyConstraintException exception)
            {
                // キー重複制約に違反した場合。主キー or ユニークキー重複エラー。

                // 発生した制約情報を取得する
                ConstraintUnique constraint =
                    BCJournalMethodContextJournalBase.GetConstraintUnique(exception.Constraint,
                                                                          journal.JournalHeader.Id);
                // If the violated key cannot be mapped to a ConstraintUnique for this header id,
                // the original exception is rethrown with its stack trace intact.
                if (constraint == null) throw;

                // エラー情報をセットし処理を戻る
                return (BusinessEntityResult<BEJournal>)SetConstraintError(constraint);
            }
            catch (ReferenceConstraintException exception)
            {
                // 参照制約に違反した場合。

                // 発生した制約情報を取得する
                ConstraintReferenceTo constraint =
                    BCJournalMethodContextJournalBase.GetConstraintRefTo(exception.Constraint);
                // Likewise, a reference violation that maps to no ConstraintReferenceTo is
                // rethrown rather than turned into an error.
                if (constraint == null) throw;

                // エラー情報をセットし処理を戻る
                return (BusinessEntityResult<BEJournal>)SetConstraintError(constraint);
            }

            // The returned object is the context's own BusinessResult, now holding the updated
            // Target.
            return result;
        }
    }
}
