/*
 * Holds the state for deleting or cancelling a journal: RetrieveMaster loads the masters the
 * checks need, SatisfiesConstraints runs the erase-specific constraint list, and
 * AdjustAutoProperty then rewrites the journal's state and deletion stamps. AdjustAutoProperty
 * reads LogOnAreaUser, which RetrieveMaster requests through RetrieveLogOnAreaUser.
 * NeedsRegistDateZan tests the state that AdjustAutoProperty writes, so it belongs after that
 * call.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints.Journal;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 削除・取消用のコンテキストです
    /// </summary>
    class BCJournalMethodContextJournalErase : BCJournalMethodContextJournalWithRegistDateZan
    {
        /// <summary>
        /// Fixed at construction; when true, the constraints expect the journal to be locked
        /// already and fail with code "023", otherwise a constraint that begins the lock is used
        /// instead.
        /// </summary>
        private bool BeforeLocked { get; set; }

        /// <summary>
        /// Each constructor only records beforeLocked, which defaults to false, and hands any
        /// result or master container to the base.
        /// </summary>
        public BCJournalMethodContextJournalErase(bool beforeLocked = false)
        {
            this.BeforeLocked = beforeLocked;
        }

        public BCJournalMethodContextJournalErase(BusinessResult result, bool beforeLocked = false) : base(result)
        {
            this.BeforeLocked = beforeLocked;
        }

        public BCJournalMethodContextJournalErase(BusinessResult result, JournalMasterContainer masterContainer, bool beforeLocked = false) : base(result, masterContainer)
        {
            this.BeforeLocked = beforeLocked;
        }

        /// <summary>
        /// マスタ情報を読み込みます
        /// </summary>
        /// <returns></returns>
        public bool RetrieveMaster()
        {
            var target = base.Target as BEJournal;
            var source = base.Source as BEJournal;
            // Short-circuit order: each retrieval runs only if the earlier ones succeeded, and
            // XComp and AreaUserList are fetched only while still null. Kmk is loaded for both
            // target and source, but the tax class only for target.
            if (this.XComp == null && !this.RetrieveXComp() ||
                this.AreaUserList == null && !this.RetrieveAreaUser() ||
                !this.RetrieveLogOnAreaUser(true) ||
                !this.RetrieveKmk(target) ||
                !this.RetrieveKmk(source) ||
                !this.RetrieveTaxClass(target) ||
                !this.RetrieveTaxKmk())
            {
                // One failed retrieval makes the whole load fail, and masters already loaded stay
                // loaded.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 制約リストを基底クラスのチェック処理へ渡します
        /// </summary>
        /// <typeparam name="TResult">制約チェックの戻り値の型</typeparam>
        /// <returns>制約チェックの結果</returns>
        public override TResult SatisfiesConstraints<TResult>()
        {
            List<IBusinessConstraint> constraintList = new List<IBusinessConstraint>();

            // 制約を追加
            constraintList.Add(new ExceptionConstraintNotNull());
            if (this.BeforeLocked)
            {
                constraintList.Add(new ConstraintLocked("023", ErrorMessageConstraint.GetLockedMessage("仕訳")));
            }
            else
            {
                constraintList.Add(new ConstraintBeginLock());
            }
            // The remaining constraints are the same in both cases and are handed to
            // CheckConstraints in this order.
            constraintList.Add(new ConstraintExistJournal(true));
            constraintList.Add(new ConstraintUpdate());
            constraintList.Add(new ConstraintBeforeJournalLockDate("030"));
            constraintList.Add(new ConstraintJournalDateRestriction("030"));
            constraintList.Add(new ExceptionConstraintVanish());
            constraintList.Add(new ConstraintAlterRight());
            constraintList.Add(new ConstraintApprovalRightCompareForErase());
            constraintList.Add(new ConstraintJournalInputLockEntity(ConstraintCheckType.Erase,
                ConstraintInputLockEntity.MessageType.Detailed));

            // チェックを実施
            return base.CheckConstraints<TResult>(constraintList);
        }

        public void AdjustAutoProperty(BEJournal beJournal)
        {
            // サーバー処理後の状態を設定する
            if (beJournal.JournalHeader.State == JournalState.Rgt)
            {
                // Rgt becomes Erase and Unrgt becomes Cancel; any other state is left unchanged.
                beJournal.JournalHeader.State = JournalState.Erase;
            }
            else if (beJournal.JournalHeader.State == JournalState.Unrgt)
            {
                beJournal.JournalHeader.State = JournalState.Cancel;
            }

            // 削除用自動プロパティを設定
            beJournal.JournalHeader.DeleteAreaUserId = this.LogOnAreaUser.Id;
            beJournal.JournalHeader.DeleteUserBuId = this.LogOnAreaUser.BuId;
            // Stamped with the local clock at the moment of the call.
            beJournal.JournalHeader.DeleteDateTime = DateTime.Now;
            beJournal.JournalHeader.HsId = 0;
            // Runs after the header change so that every data row copies the new header state.
            beJournal.JournalDataList.ForEach(data => data.State = beJournal.JournalHeader.State);
        }

        public bool NeedsRegistDateZan(BEJournal beJournal)
        {
            // True only for Erase, so a journal that was Rgt before AdjustAutoProperty answers
            // true, while one that was Unrgt (now Cancel) answers false.
            return (beJournal.JournalHeader.State == JournalState.Erase);
        }
    }
}
