/*
 * Erases an accounting journal by building an adjusted copy of the stored journal, marked with a
 * deletion state, and writing that state through the data access layer. RetrieveSource loads the
 * existing journal through an existence constraint, and SatisfiesConstraints runs a fixed list of
 * input checks. CreateAdjustedValueJournal and NeedsRegistReverseDateZan both read the stored
 * journal from Source, so it must already hold a BEJournal when they are called. The caller's
 * journal supplies approver IDs, the HsId and the detail and remark lists, while the header comes
 * from the stored journal. Execute returns a constraint error instead of throwing when a
 * duplicate-key or reference failure maps to a known constraint.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.Common;
using TORMETO.Acc.BusinessComponent.Constraints.Journal;
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.CommonForApplication;
using TORMETO.BaseFramework.Context;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 会計伝票消去（消費税を取り扱うため、取消＋再登録を行う）
    /// </summary>
    internal class BCJournalMethodContextEraseHsJournal : BCJournalMethodContextJournalWithRegistDateZan
    {
        /// <summary>
        /// コンストラクタ１
        /// </summary>
        public BCJournalMethodContextEraseHsJournal()
            : base()
        {
        }

        /// <summary>
        /// コンストラクタ２
        /// </summary>
        /// <param name="result">処理結果オブジェクト</param>
        public BCJournalMethodContextEraseHsJournal(BusinessResult result)
            : base(result)
        {
        }

        /// <summary>
        /// コンストラクタ３
        /// </summary>
        /// <param name="result">処理結果オブジェクト</param>
        /// <param name="masterContainer">入力者情報を含んだマスターコンテナ</param>
        public BCJournalMethodContextEraseHsJournal(BusinessResult result
                                        , JournalMasterContainer masterContainer)
            : base(result, masterContainer)
        {
        }

        /// <summary>
        /// 既存データを取得する。
        /// </summary>
        /// <returns></returns>
        public BusinessEntityResult<BEJournal> RetrieveSource()
        {
            // Runs the single existence constraint and returns its result typed as a journal
            // result.
            return this.CheckConstraint<BusinessEntityResult<BEJournal>>(
                new ConstraintExist());
        }

        /// <summary>
        /// 制約チェック。
        /// </summary>
        /// <typeparam name="TResult">制約チェック結果オブジェクトの型</typeparam>
        /// <returns>制約チェック結果</returns>
        public override TResult SatisfiesConstraints<TResult>()
        {
            // The checks cover required account, department and tax class IDs, transaction
            // uniqueness, department sameness, tax calculation modes and amounts, an input lock
            // checked in Register mode, auxiliary combinations, account use mode and debit/credit
            // balance.
            List<IBusinessConstraint> constraints = new List<IBusinessConstraint>() 
            {
                new ExceptionConstraintNotSetKmkId()
                , new ExceptionConstraintNotSetBuId()
                , new ExceptionConstraintNotSetTaxClassId()
                , new ExceptionConstraintTorihikiUnique()
                , new ExceptionConstraintNotSameBu()
                , new ExceptionConstraintTorihikiTaxCalcMode()
                , new ExceptionConstraintDrCrTaxMoney()
                , new ExceptionConstraintTaxCalcMode()
                , new ExceptionConstraintTaxMoney()
    			, new ConstraintJournalInputLockEntity(ConstraintCheckType.Register)
                , new ConstraintExistHojoCombination()
                , new ConstraintKmkUseMode()
                , new ExceptionConstraintDrCrDiscrepancy()
            };

            // TResult is passed straight through, so the caller chooses the result type.
            var result = this.CheckConstraints<TResult>(constraints);

            return result;
        }

        /// <summary>
        /// 訂正伝票を取得する。
        /// </summary>
        /// <param name="journal">対象会計伝票</param>
        /// <returns></returns>
        public BEJournal CreateAdjustedValueJournal(BEJournal journal)
        {
            // The as cast yields null if Source is not a BEJournal, and the header clone below
            // then throws, so Source must be loaded before this call.
            BEJournal sourceJournal = this.Source as BEJournal;
            // The copy keeps the caller's detail and remark lists, but its header is replaced on
            // the next line by a clone of the stored header.
            BEJournal clonedJournal = journal.Clone();

            // ヘッダ
            clonedJournal.JournalHeader = sourceJournal.JournalHeader.Clone();

            // Only Temporary and Regular are remapped, to AmendTempDelete and AmendNormalDelete;
            // any other stored state is kept as it is.
            if (clonedJournal.JournalHeader.State == Acc.BusinessEntity.JournalState.Temporary)
            {
                // 訂正伝票（訂正含む）
                clonedJournal.JournalHeader.State = Acc.BusinessEntity.JournalState.AmendTempDelete;
            }
            else if (clonedJournal.JournalHeader.State == Acc.BusinessEntity.JournalState.Regular)
            {
                // 訂正伝票（訂正含む）
                clonedJournal.JournalHeader.State = Acc.BusinessEntity.JournalState.AmendNormalDelete;
            }

            // 削除者エリア担当者ID
            clonedJournal.JournalHeader.DeleteAreaUserId = this.MasterContainer.InputUser.Id;
            // 削除者部門ID
            clonedJournal.JournalHeader.DeleteUserBuId = this.MasterContainer.InputUser.BuId;
            // 削除日時
            clonedJournal.JournalHeader.DeleteDateTime = DateTime.Now;
            // 日付区分を再計算
            clonedJournal.JournalHeader.DateClass = clonedJournal.JournalHeader.Date.GetDateClass(clonedJournal.JournalHeader.JournalClass);
            // 入力者エリア担当者ID
            clonedJournal.JournalHeader.InputAreaUserId = this.MasterContainer.InputUser.Id;
            // 入力者部門ID
            clonedJournal.JournalHeader.InputUserBuId = this.MasterContainer.InputUser.BuId;
            // 補助入力方式
            clonedJournal.JournalHeader.AuxiliaryInputMode = AuxiliaryInputMode.None;

            // 承認者エリア担当者１ＩＤ（入力ユーザIDへの入替え
            if (journal.JournalHeader.ApprovalAreaUserId1 != 0)
            {
                // 承認者の値のみ入れ替え
                clonedJournal.JournalHeader.ApprovalAreaUserId1 = this.MasterContainer.InputUser.Id;
            }
            // 承認者エリア担当者２ＩＤ（入力ユーザIDへの入替え
            if (journal.JournalHeader.ApprovalAreaUserId2 != 0)
            {
                // 承認者の値のみ入れ替え
                clonedJournal.JournalHeader.ApprovalAreaUserId2 = this.MasterContainer.InputUser.Id;
            }
            // 承認者エリア担当者３ＩＤ（入力ユーザIDへの入替え
            if (journal.JournalHeader.ApprovalAreaUserId3 != 0)
            {
                // 承認者の値のみ入れ替え
                clonedJournal.JournalHeader.ApprovalAreaUserId3 = this.MasterContainer.InputUser.Id;
            }
            // 承認者エリア担当者４ＩＤ（入力ユーザIDへの入替え
            if (journal.JournalHeader.ApprovalAreaUserId4 != 0)
            {
                // 承認者の値のみ入れ替え
                clonedJournal.JournalHeader.ApprovalAreaUserId4 = this.MasterContainer.InputUser.Id;
            }

            //--------------------------
            // 承認ランクを再計算
            //--------------------------
            // 係長
            if (journal.JournalHeader.ApprovalAreaUserId1 != 0)
            {
                // The rank follows the first nonzero approver slot of the caller's journal; for
                // example, slots 0, 7, 3, 0 give Manager, because slot 1 is empty and slot 2 is
                // set.
                clonedJournal.JournalHeader.ApprovalRank = ApprovalRank.Section;
            }
            // 課長
            else if (journal.JournalHeader.ApprovalAreaUserId2 != 0)
            {
                clonedJournal.JournalHeader.ApprovalRank = ApprovalRank.Manager;
            }
            // 部門管理者
            else if (journal.JournalHeader.ApprovalAreaUserId3 != 0)
            {
                clonedJournal.JournalHeader.ApprovalRank = ApprovalRank.Buchou;
            }
            // 経理担当者
            else if (journal.JournalHeader.ApprovalAreaUserId4 != 0)
            {
                clonedJournal.JournalHeader.ApprovalRank = ApprovalRank.Kaikei;
            }
            // 承認者なし
            else if (journal.JournalHeader.ApprovalAreaUserId1 == 0 && journal.JournalHeader.ApprovalAreaUserId2 == 0
                    && journal.JournalHeader.ApprovalAreaUserId3 == 0 && journal.JournalHeader.ApprovalAreaUserId4 == 0)
            {
                // This branch is reached only when all four slots are zero, which is the only case
                // left after the branches above.
                clonedJournal.JournalHeader.ApprovalRank = ApprovalRank.None;
            }

            //--------------------------------
            // 承認日時を正しく入力
            //--------------------------------
            // 係長
            if (journal.JournalHeader.ApprovalAreaUserId1 != 0)
            {
                // Each slot is checked on its own, so several approval times can be stamped; a
                // zero slot keeps the time cloned from the stored header.
                clonedJournal.JournalHeader.ApprovalDateTime1 = DateTime.Now;
            }
            // 課長
            if (journal.JournalHeader.ApprovalAreaUserId2 != 0)
            {
                clonedJournal.JournalHeader.ApprovalDateTime2 = DateTime.Now;
            }
            // 部門管理者
            if (journal.JournalHeader.ApprovalAreaUserId3 != 0)
            {
                clonedJournal.JournalHeader.ApprovalDateTime3 = DateTime.Now;
            }
            // 経理担当者
            if (journal.JournalHeader.ApprovalAreaUserId4 != 0)
            {
                clonedJournal.JournalHeader.ApprovalDateTime4 = DateTime.Now;
            }

            // HsId comes from the caller's journal, not from the stored header that was cloned
            // above.
            clonedJournal.JournalHeader.HsId = journal.JournalHeader.HsId;

            // Each detail row is given the new header's ID, date class, state, number and manage
            // class, so the rows agree with the header that was just rebuilt.
            clonedJournal.JournalDataList.ForEach(data =>
            {
                // 会計伝票ヘッダID
                data.JournalHeaderId = clonedJournal.JournalHeader.Id;
                // 日付区分
                data.DateClass = clonedJournal.JournalHeader.DateClass;
                // 状態
                data.State = clonedJournal.JournalHeader.State;
                // 番号
                data.Number = clonedJournal.JournalHeader.Number;
                // 管理区分ByKanri
                data.ManageClass = clonedJournal.JournalHeader.ManageClass;

                // Both codes stay empty when their tax class ID is not in TaxClassDictionary, and
                // that empty code is what is passed to GetTaxKmkId.
                string taxClassCode = string.Empty;  // M_TAXCLASSを換算区分に変換したもの
                string matchTaxClassCode = string.Empty;  // M_TAXCLASSを換算区分に変換したもの
                if (this.TaxClassDictionary.ContainsKey(data.TaxClassId))
                {
                    taxClassCode = this.TaxClassDictionary[data.TaxClassId].Code;
                }
                // For the matching side, only the first character of the code, upper-cased, is
                // kept; for example, a code starting with "z" becomes "Z".
                if (this.TaxClassDictionary.ContainsKey(data.MatchTaxClassId))
                {
                    // コードではZを区別するため
                    matchTaxClassCode = this.TaxClassDictionary[data.MatchTaxClassId].Code[0].ToString().ToUpper();
                }

                // A tax account is looked up only for a nonzero amount; a TaxMoney of 0 gives
                // TaxKmkId 0 without calling GetTaxKmkId, and the matching side is handled the
                // same way.
                data.TaxKmkId = data.TaxMoney == decimal.Zero ? 0 : BCJournalTool.GetTaxKmkId(this, taxClassCode);
                data.MatchTaxKmkId = data.MatchTaxMoney == decimal.Zero ? 0 : BCJournalTool.GetTaxKmkId(this, matchTaxClassCode);
            });

            // Remarks are re-pointed to the same header ID as the detail rows.
            clonedJournal.JournalRemList.ForEach(rem =>
            {
                // 会計伝票ヘッダID
                rem.JournalHeaderId = clonedJournal.JournalHeader.Id;
            });

            // The copy is only returned here; nothing is saved until it is passed to Execute.
            return clonedJournal;
        }

        /// <summary>
        /// 仮データ削除日付データを登録するか判定する
        /// </summary>
        /// <returns></returns>
        public bool NeedsRegistReverseDateZan()
        {
            // True only when the stored journal, not the caller's copy, is Temporary; the same
            // Source precondition as in CreateAdjustedValueJournal applies.
            return (this.Source as BEJournal).JournalHeader.State == Acc.BusinessEntity.JournalState.Temporary;
        }

        /// <summary>
        /// 会計伝票消去処理を実行する。
        /// </summary>
        /// <param name="journal">会計伝票</param>
        /// <returns>処理結果</returns>
        public BusinessEntityResult<BEJournal> Execute(BEJournal journal)
        {
            // The result object comes from the constructor, and Target is set on it only when the
            // update succeeds.
            BusinessEntityResult<BEJournal> result = this.BusinessResult as BusinessEntityResult<BEJournal>;

            try
            {
                int count;
                // The updated-row count from the out parameter is not used.
                result.Target = DAFactory.Instance.CreateDAJournal().UpdateJournalState(journal, out count);
            }
            catch (DuplicateKeyConstraintException e)
            {
                // The failing database constraint and the header ID are mapped to a unique
                // constraint; when nothing matches, the bare throw rethrows the original exception
                // with its stack.
                ConstraintUnique constraint = GetConstraintUnique(e.Constraint, journal.JournalHeader.Id);

                if (constraint == null)
                {
                    throw;
                }

                // A mapped failure returns the constraint error result instead of the result
                // holding Target.
                return this.SetConstraintError(constraint);
            }
            catch (ReferenceConstraintException e)
            {
                // Reference failures follow the same pattern, but the lookup uses only the
                // constraint and not the header ID.
                ConstraintReferenceTo constraint = GetConstraintRefTo(e.Constraint);

                if (constraint == null)
                {
                    throw;
                }

                return this.SetConstraintError(constraint);
            }

            // Reached only on success, with Target holding whatever UpdateJournalState returned.
            return result;
        }
    }
}
