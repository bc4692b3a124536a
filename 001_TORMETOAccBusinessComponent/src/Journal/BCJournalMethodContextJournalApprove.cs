/*
 * Holds the state of one journal approve or approval-cancel call, chosen by IsApproved.
 * SatisfiesConstraints runs a fixed constraint list, and Retrieve records the journal's state as
 * loaded. NeedsRegistDateZan compares a later state against that record, so Retrieve must succeed
 * first. AdjustApprovalStateJournal applies the approval change, and OutputOpLog records it in the
 * operation log.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints.Journal;

namespace TORMETO.Acc.BusinessComponent.Journal
{
	/// <summary>
	/// 仕訳承認操作のためのメソッドコンテキスト
	/// </summary>
	/// <remarks>
	/// 仕訳承認と仕訳未承認の２つのビジネスメソッドのコンテキスト
	/// 生成は呼び出し側、利用はBCJournalのIJournalMethodContextAcceptorインターフェースの実装
	/// </remarks>
	class BCJournalMethodContextJournalApprove
		: BCJournalMethodContextJournalWithRegistDateZan
	{
		#region プロパティ

		/// <summary>
		/// Decides between approve and cancel in the constraint check type, the state change, the
		/// log wording and the log type.
		/// </summary>
		public bool IsApproved { get; set; }
		/// <summary>
		/// Set only by a successful Retrieve; before that it keeps the default enum value.
		/// </summary>
		private JournalState m_OldState;

		#endregion プロパティ

		#region コンストラクタ

		public BCJournalMethodContextJournalApprove(bool isApproved)
		{
			IsApproved = isApproved;
		}

		public BCJournalMethodContextJournalApprove(BusinessResult result, bool isApproved)
			: base(result)
		{
			IsApproved = isApproved;
		}
		public BCJournalMethodContextJournalApprove(BusinessResult result, JournalMasterContainer masterContainer, bool isApproved)
			: base(result, masterContainer)
		{
			IsApproved = isApproved;
		}

		#endregion コンストラクタ

		#region 制約の作成（オーバーライド）

		/// <summary>
		/// CheckConstraints receives the list in this order, with the lock constraint first.
		/// </summary>
		public override TResult SatisfiesConstraints<TResult>()
		{
			var constraintList = new List<IBusinessConstraint>();
			constraintList.Add(new ConstraintBeginLock());
			constraintList.Add(new ConstraintExistJournal(true));		// このコンテキストは削除されていない伝票は指定できないので、削除チェックを仕様を無視して行う。
			constraintList.Add(new ConstraintUpdate());
			constraintList.Add(new ConstraintBeforeJournalLockDate("500"));
			constraintList.Add(new ConstraintJournalDateRestriction("500"));
			constraintList.Add(new ConstraintDeleteState());
			constraintList.Add(new ConstraintApprovalRight());
			constraintList.Add(new ConstraintSelfApproval());
			constraintList.Add(new ConstraintApprovalRankCompare());
			constraintList.Add(new ConstraintApprovalRightCompareForApprove());
			// Approving checks the input lock as a create; cancelling checks it as a modify.
			constraintList.Add(new ConstraintJournalInputLockEntity
				(IsApproved ? ConstraintCheckType.Create : ConstraintCheckType.Modify, ConstraintInputLockEntity.MessageType.Detailed));
			return CheckConstraints<TResult>(constraintList);
		}

		public override bool Retrieve(Int32 id, bool forUpdate)
		{
			var result = base.Retrieve(id, forUpdate);
			// On failure m_OldState is left unchanged.
			if (result)
			{
				BEJournal e = (BEJournal)Source;
				// Captured before any approval change so that NeedsRegistDateZan can detect a
				// state change.
				m_OldState = e.JournalHeader.State;
			}
			return result;
		}

		#endregion 制約の作成（オーバーライド）

		#region 仕訳ビジネスメソッドコンテキスト（内部メソッド呼び出し用）

		public bool NeedsRegistDateZan(BEJournal beJournal)
		{
			// True only in Step approval mode and only when the state now differs from the state
			// at Retrieve; an unchanged state returns false.
			return XComp.Comp.JournalApprovalMode == JournalApprovalMode.Step && beJournal.JournalHeader.State != m_OldState;
		}

		public DateTime AdjustApprovalStateJournal(BEJournal beJournal, BEJournalApprove beJournalApprove)
		{
			beJournal.JournalHeader.HsId = 0;

			//改ページ管理ＩＤを０にしないと、仕訳を承認可能な状態にしないと行をコピーできないのですが
			//改ページ管理ＩＤが同じだとエラーメッセージを出すのでここに追加
			if (IsApproved)
				return beJournal.Approve(XComp.Comp, beJournalApprove.ApprovalRank, beJournalApprove.ApprovalAreaUserId);
			else
				return beJournal.UnApprove(XComp.Comp, beJournalApprove.ApprovalRank);

		}

		public void OutputOpLog(BEJournalApprove beJournalApprove, BEJournal beJournal)
		{
			//仕訳の操作ログを登録する
			//操作ログ・エンティティ
			BEOperationLog entity = new BEOperationLog();
			entity.TargetEntityName = "仕訳";
			// The summary joins the journal date, number and approval rank, then the approve or
			// cancel phrase.
			entity.Summary
				= string.Format("伝票[{0} {1} {2}]{3}",
				beJournal.JournalHeader.Date.ToAccSeirekiString(),
				beJournal.JournalHeader.Number.ToString(), beJournalApprove.ApprovalRank.ToStringEx(),
				IsApproved ? "を承認" : "の承認を取消");
			entity.Type = IsApproved ? OperationLogType.Approve : OperationLogType.ApproveCancel;
			BCCommonFactory.Instance.CreateBCOperationLog().Entry(entity);
		}

		#endregion 仕訳ビジネスメソッドコンテキスト（内部メソッド呼び出し用）
	}
}
