/*
 * Lists MoneyLook card account settings that match a condition. Execute translates the condition
 * into an external master relational setting condition and queries the internal component's
 * Find_Internal. It wraps each returned row in a BEMLCardSetting, runs the master-lock check over
 * the list and stores the list as the result Target. Validation applies only the condition spec
 * constraint.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// MoneyLookカード口座設定複数取得メソッドの実行コンテキスト。
	/// </summary>
	class BCMLCardSettingFindMethodContext : BCMLCardSettingMethodContextBase<BusinessEntityResult<List<BEMLCardSetting>>>
	{
		/// <summary>
		/// 条件とする、条件情報を持つ業務エンティティ。
		/// （本実行コンテキスト実行時の条件を保持する。実行時に途中で差し替わる場合がある。）
		/// </summary>
		protected new BEMLCardSettingCondition Condition
		{
			get { return (BEMLCardSettingCondition)base.Condition; }
			set { base.Condition = value; }
		}

		/// <summary>
		/// MoneyLookカード口座設定複数取得メソッドの実行コンテキスト。
		/// 本クラスのコンストラクタです。
		/// </summary>
		public BCMLCardSettingFindMethodContext()
		{
			// DO NOTHING
		}

		/// <summary>
		/// MoneyLookカード口座設定複数取得メソッドの実行コンテキスト。
		/// この実行コンテキストを初期化します。
		/// </summary>
		/// <param name="methodCode">呼出し元のメソッドコード。</param>
		/// <param name="beCondition">条件情報を持つ業務エンティティ。
		/// （本実行コンテキスト実行時の条件を保持する。実行時に途中で差し替わる場合がある。）</param>
		public BCMLCardSettingFindMethodContext(string methodCode, BEMLCardSettingCondition beCondition)
			: base(methodCode)
		{
			Condition = beCondition;
		}

		/// <summary>
		/// 業務制約を検証します｡
		/// </summary>
		/// <returns>業務実行結果。業務実行がエラーになった時は、業務実行結果に<br/>
		/// エラーメッセージが格納されます。</returns>
		public override BusinessEntityResult<List<BEMLCardSetting>> ValidateConstraints()
		{
			return CheckConstraint(new ExceptionConstraintConditionSpec());
		}

		/// <summary>
		/// 業務ロジックを実行し結果を返します｡
		/// </summary>
		/// <returns>業務実行結果。業務実行がエラーになった時は、業務実行結果に<br/>
		/// エラーメッセージが格納されます。</returns>
		public override BusinessEntityResult<List<BEMLCardSetting>> Execute()
		{
			BEExternalMasterRelationalSettingCondition beCondition;
			// A null condition is not an error: it becomes a condition whose only assigned
			// property is ExternalMasterType set to MoneyLook, so the query is narrowed by that
			// type alone.
			if (Condition == null)
			{
				beCondition = new BEExternalMasterRelationalSettingCondition { ExternalMasterType = ExternalMasterType.MoneyLook };
			}
			else
			{
				beCondition = Condition.ConvertToExternalMasterRelationalSettingCondition();
			}

			BusinessEntityResult<List<BEExternalMasterRelationalSetting>> result = BCFactory.Instance.CreateBCExternalMasterRelationalSettingInternal().Find_Internal(beCondition);
			if ((result.Status == BusinessStatus.Error))
			{
				// On error the internal result's errors are copied onto this context's result and
				// no Target is set.
				this.SetAccConstraintError(result);
				return BusinessResult;
			}
			// エンティティ変換
			List<BEMLCardSetting> EMLCardSettings = result.Target.ConvertAll(beExternalMasterRelationalSetting => new BEMLCardSetting(beExternalMasterRelationalSetting));

			// マスターロックの確認
			this.CheckMasterLock(EMLCardSettings);

			// 結果設定
			BusinessResult.Target = EMLCardSettings;
			// The entity list is assigned after CheckMasterLock, so the lock check sees the same
			// instances the caller receives.
			return BusinessResult;
		}
	}
}
