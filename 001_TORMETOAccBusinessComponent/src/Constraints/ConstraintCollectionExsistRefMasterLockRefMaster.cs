using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
	#region コンストレイント クラス: ConstraintCollectionExsistRefMasterLockRefMaster

	/// <summary>
	/// 指定した条件のコレクションマスタのいずれかが排他マスタにロックされているかチェックするコンストレイント クラスです。
	/// </summary>
	/// <remarks>
	/// <b>帳簿のみレポート用：勘定科目可変項目は企業の仕訳情報とのみ排他制御を行うためコンストレイントを分割</b>
	/// </remarks>
	internal sealed class ConstraintCollectionExsistRefMasterLockRefMaster : IBusinessConstraint
	{
        #region IBusinessConstraint
        
        /// <summary>
		/// 指定した条件のコレクションマスタのいずれかが排他マスタにロックされているかチェックを行います。
		/// </summary>
		/// <param name="methodContext">コンストレイント実行コンテキスト。</param>
		void IBusinessConstraint.Check(TORMETO.BaseFramework.BusinessComponent.BCMethodContext methodContext)
		{
			// 会計帳簿クラスを取得
			BCReportMethodContext context = methodContext as BCReportMethodContext;
			// The condition is expected to carry the list of account IDs that drives the loop
			// below.
			BEAccCondition beCondition = context.Condition as BEAccCondition;

			// An empty account list skips the check entirely, so no account is tested and the
			// condition is left untouched.
			if (beCondition.KmkList.Count != 0)
			{
				// コレクションマスタが既に存在するかチェック
				ConstraintRefMasterLockRefMaster constraint = new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.Kmk, ConstraintRefMasterLockRefMaster.EntityType.Condition);

				// Exists stops at the first account for which the delegate returns true, meaning
				// the first whose lock check fails; later accounts are not checked.
				beCondition.KmkList.Exists(delegate(int kmkId)
				{
					// The inner constraint reads a single account from the condition, so each ID
					// is placed there in turn.
					beCondition.Kmk = kmkId;
					bool result = (context.CheckConstraint(constraint).Status == BusinessStatus.Completed);
					// Reset the condition account and the cached context account so the next
					// iteration retrieves fresh data.
					beCondition.Kmk = 0;
					context.Kmk = null;
					return !result;
				});
			}

		}

		#endregion IBusinessConstraint
    }

	#endregion コンストレイント クラス: ConstraintCollectionExsistRefMasterLockRefMaster
}
