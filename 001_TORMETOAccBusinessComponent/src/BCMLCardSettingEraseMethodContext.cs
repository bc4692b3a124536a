/*
 * Deletes a MoneyLook card account setting by converting it to an external master relational
 * setting and passing it to the internal external-master component's Erase_Internal.
 * ValidateConstraints gathers null, spec, write-lock, existence and master-lock constraints and
 * checks them before Execute runs. Execute erases first. Only when the returned result is not in
 * Error status does it call Unlock and write the operation-log summary from Source, the entity as
 * it was before deletion.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessComponent.MoneyLook;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// MoneyLookカード口座設定削除メソッドの実行コンテキスト。
	/// </summary>
	class BCMLCardSettingEraseMethodContext : BCMLCardSettingMethodContextBase<BusinessResult>
	{
		/// <summary>
		/// 登録対象とする、情報を持つ業務エンティティ。
		/// （本実行コンテキスト実行時の更新データを保持する。実行時に途中で差し替わる場合がある。）
		/// </summary>
		protected new BEMLCardSetting Target
		{
			// Explicit cast of the base Target: storing a different entity type there makes this
			// getter throw InvalidCastException.
			get { return (BEMLCardSetting)base.Target; }
			set { base.Target = value; }
		}

		/// <summary>
		/// 更新前の値を持つ、業務エンティティ。
		/// </summary>
		protected new BEMLCardSetting Source
		{
			get { return (BEMLCardSetting)base.Source; }
		}

		/// <summary>
		/// MoneyLookカード口座設定削除メソッドの実行コンテキスト。
		/// 本クラスのコンストラクタです。
		/// </summary>
		public BCMLCardSettingEraseMethodContext()
		{
			// DO NOTHING
		}

		/// <summary>
		/// MoneyLookカード口座設定削除メソッドの実行コンテキスト。
		/// この実行コンテキストを初期化します。
		/// </summary>
		/// <param name="methodCode">呼出し元のメソッドコード。</param>
		/// <param name="beMLCardSetting">情報を持つ業務エンティティ。
		/// （本実行コンテキスト実行時の更新データを保持する。実行時に途中で差し替わる場合がある。）</param>
		public BCMLCardSettingEraseMethodContext(string methodCode, BEMLCardSetting beMLCardSetting)
			: base(methodCode)
		{
			Target = beMLCardSetting;
		}

		/// <summary>
		/// 業務制約を検証します｡
		/// </summary>
		/// <returns>業務実行結果。業務実行がエラーになった時は、業務実行結果に<br/>
		/// エラーメッセージが格納されます。</returns>
		public override BusinessResult ValidateConstraints()
		{
			List<IBusinessConstraint> constraints = new List<IBusinessConstraint>();
			constraints.Add(new ExceptionConstraintNotNull());
			constraints.Add(new ExceptionConstraintSpec());
			constraints.Add(new Constraint書き込みロック1MoneyLook口座());
			// Existence check with error code 003, whose message says the MoneyLook card account
			// setting does not exist.
			constraints.Add(new ConstraintExist(true, "003",
				ErrorMessageConstraint.GetNotExistMessage1("MoneyLookカード口座設定")));
			constraints.Add(new Constraintマスターロック2MoneyLook口座_勘定科目("削除"));

			return CheckConstraints(constraints);
		}

		/// <summary>
		/// 業務ロジックを実行し結果を返します｡
		/// </summary>
		/// <returns>業務実行結果。業務実行がエラーになった時は、業務実行結果に<br/>
		/// エラーメッセージが格納されます。</returns>
		public override BusinessResult Execute()
		{
			BusinessResult result = Erase(Target);
			if (result.Status == BusinessStatus.Error)
				return result;

			this.Unlock();

			// Source, not Target, supplies the logged type and name. This class never assigns
			// Source and SetOperationLog dereferences it, so Source must not be null by this
			// point.
			SetOperationLog(Source);

			return BusinessResult;
		}

		BusinessResult Erase(BEMLCardSetting beMLCardSetting)
		{
			BusinessResult result = BCFactory.Instance.CreateBCExternalMasterRelationalSettingInternal().Erase_Internal(beMLCardSetting.ConvertToExternalMasterRelationalSetting());
			if (result.Status == BusinessStatus.Error)
			{
				// Copies the internal component's error into this context's result; both branches
				// then return the context's own BusinessResult, not the internal result.
				this.SetAccConstraintError(result);
				return BusinessResult;
			}
			return BusinessResult;
		}

		void SetOperationLog(BEMLCardSetting source)
		{
			BPContext bpContext = CallContextAccessor.GetBPContext();

			bpContext.SetOpLogSummary("@Type", source.Type);
			bpContext.SetOpLogSummary("@Name", source.Name);
		}
	}
}
