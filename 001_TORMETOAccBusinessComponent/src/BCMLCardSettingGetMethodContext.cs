/*
 * Fetches one MoneyLook card account setting by ID through the internal component's Get_Internal,
 * wraps it in a BEMLCardSetting, runs the master-lock helper on it and returns it with this
 * context's ExclusiveRecord. The system ID and the for-update flag matter only during validation.
 * There, a write-lock constraint for that system ID is checked when the flag is set.
 */
using TORMETO.Acc.BusinessComponent.MoneyLook;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// MoneyLookカード口座設定取得メソッドの実行コンテキスト。
	/// </summary>
	class BCMLCardSettingGetMethodContext : BCMLCardSettingMethodContextBase<BusinessEntityWithLockResult<BEMLCardSetting>>
	{
		/// <summary>
		/// 取得対象とする、IDを保持する変数。
		/// （本実行コンテキスト実行時の検索先を保持する。実行時に途中で差し替わる場合がある。）
		/// </summary>
		private int m_Id;
		/// <summary>
		/// Passed to the write-lock constraint only; Execute looks up by m_Id alone.
		/// </summary>
		private int m_SystemId;
		private bool m_ForUpdate;

		/// <summary>
		/// MoneyLookカード口座設定取得メソッドの実行コンテキスト。
		/// 本クラスのコンストラクタです。
		/// </summary>
		public BCMLCardSettingGetMethodContext()
		{
			// DO NOTHING
		}

		/// <summary>
		/// MoneyLookカード口座設定取得メソッドの実行コンテキスト。
		/// この実行コンテキストを初期化します。
		/// </summary>
		/// <param name="methodCode">呼出し元のメソッドコード。</param>
		/// <param name="id">取得対象とする別のシステムのID。</param>
		/// <param name="systemId">コード。</param>
		/// <param name="forUpdate">更新のため取得するフラグ。</param>
		public BCMLCardSettingGetMethodContext(string methodCode, int id, int systemId, bool forUpdate)
			: base(methodCode)
		{
			m_Id = id;
			m_SystemId = systemId;
			m_ForUpdate = forUpdate;
		}

		/// <summary>
		/// 業務制約を検証します｡
		/// </summary>
		/// <returns>業務実行結果。業務実行がエラーになった時は、業務実行結果に<br/>
		/// エラーメッセージが格納されます。</returns>
		public override BusinessEntityWithLockResult<BEMLCardSetting> ValidateConstraints()
		{
			// Read-only fetches skip all constraints and return this context's result unchanged.
			if(m_ForUpdate)
			{
				return CheckConstraint(new Constraint書き込みロック1MoneyLook口座(m_SystemId));
			}
			else
			{
				return BusinessResult;
			}
		}

		/// <summary>
		/// 業務ロジックを実行し結果を返します｡
		/// </summary>
		/// <returns>業務実行結果。業務実行がエラーになった時は、業務実行結果に<br/>
		/// エラーメッセージが格納されます。</returns>
		public override BusinessEntityWithLockResult<BEMLCardSetting> Execute()
		{
			BusinessEntityWithLockResult<BEExternalMasterRelationalSetting> result
				= BCFactory.Instance.CreateBCExternalMasterRelationalSettingInternal().Get_Internal(m_Id);
			if ((result.Status == BusinessStatus.Error))
			{
				this.SetAccConstraintError(result);
				return BusinessResult;
			}

			// エンティティを返却する（マスターロックの確認も行う）
			BEMLCardSetting setting = new BEMLCardSetting(result.Target);
			CheckMasterLockHelper(setting);
			BusinessResult.Target = setting;
			// ExclusiveRecord is taken from this context, not from the Get_Internal result, whose
			// own lock data is not copied here.
			BusinessResult.ExclusiveRecord = this.ExclusiveRecord;

			return BusinessResult;
		}
	}
}
