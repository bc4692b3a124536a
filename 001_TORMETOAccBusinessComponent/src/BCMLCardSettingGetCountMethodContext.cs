/*
 * Counts MoneyLook card account settings that match a condition, along the same path as the list
 * lookup. It validates the condition spec, converts the condition (or builds a MoneyLook-only one
 * when it is null) and calls the internal component's GetCount_Internal. The integer value from
 * that call is copied into this context's result. No entities are loaded and no master-lock check
 * is made.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// MoneyLookカード口座設定件数取得メソッドの実行コンテキスト。
	/// </summary>
	class BCMLCardSettingGetCountMethodContext : BCMLCardSettingMethodContextBase<BusinessIntResult>
	{
		/// <summary>
		/// 件数取得の対象とする、情報を持つ業務エンティティ。
		/// （本実行コンテキスト実行時の条件を保持する。実行時に途中で差し替わる場合がある。）
		/// </summary>
		protected new BEMLCardSettingCondition Condition
		{
			get { return (BEMLCardSettingCondition)base.Condition; }
			set { base.Condition = value; }
		}

		/// <summary>
		/// MoneyLookカード口座設定件数取得メソッドの実行コンテキスト。
		/// 本クラスのコンストラクタです。
		/// </summary>
		public BCMLCardSettingGetCountMethodContext()
		{
			// DO NOTHING
		}

		/// <summary>
		/// MoneyLookカード口座設定件数取得メソッドの実行コンテキスト。
		/// この実行コンテキストを初期化します。
		/// </summary>
		/// <param name="methodCode">呼出し元のメソッドコード。</param>
		/// <param name="beCondition">件数取得の対象とする、条件情報を持つ業務エンティティ。
		/// （本実行コンテキスト実行時の条件を保持する。実行時に途中で差し替わる場合がある。）</param>
		public BCMLCardSettingGetCountMethodContext(string methodCode, BEMLCardSettingCondition beCondition)
			: base(methodCode)
		{
			Condition = beCondition;
		}

		/// <summary>
		/// 業務制約を検証します｡
		/// </summary>
		/// <returns>業務実行結果。業務実行がエラーになった時は、業務実行結果に<br/>
		/// エラーメッセージが格納されます。</returns>
		/// <value>件数。</value>
		public override BusinessIntResult ValidateConstraints()
		{
			return CheckConstraint(new ExceptionConstraintConditionSpec());
		}

		/// <summary>
		/// 業務ロジックを実行し結果を返します｡
		/// </summary>
		/// <returns>業務実行結果。業務実行がエラーになった時は、業務実行結果に<br/>
		/// エラーメッセージが格納されます。</returns>
		/// <value>件数。</value>
		public override BusinessIntResult Execute()
		{
			BEExternalMasterRelationalSettingCondition beCondition;
			// A null condition means the count covers the MoneyLook external master type alone; a
			// non-null condition is converted instead.
			if (Condition == null)
			{
				beCondition = new BEExternalMasterRelationalSettingCondition { ExternalMasterType = ExternalMasterType.MoneyLook };
			}
			else
			{
				beCondition = Condition.ConvertToExternalMasterRelationalSettingCondition();
			}

			// Uses the same internal component and converted condition type as the Find context,
			// so count and list are built from the same kind of condition.
			BusinessIntResult result = BCFactory.Instance.CreateBCExternalMasterRelationalSettingInternal().GetCount_Internal(beCondition);
			if ((result.Status == BusinessStatus.Error))
			{
				// On error only the copied error is carried; BusinessValue is not assigned on this
				// path.
				this.SetAccConstraintError(result);
				return BusinessResult;
			}

			// 結果設定
			BusinessResult.BusinessValue = result.BusinessValue;
			return BusinessResult;
		}
	}
}
