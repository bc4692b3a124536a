/*
 * Saves a MoneyLook card account setting through the internal external-master component, creating
 * it when its Id is 0 and updating it otherwise. Validation runs in two passes: null and spec
 * checks first, then, only if those pass, the same list extended with write-lock, existence
 * (non-zero Id only), duplicate-ID, master-lock and account and sub-account reference checks.
 * Execute takes the Kmk and Hojo sync locks and registers the entity. On success it unlocks and
 * logs the old and new company and card names. The nested reference constraints call back into
 * LoadKmk and LoadHojo on this context.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessComponent.MoneyLook;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// MoneyLookカード口座設定更新メソッドの実行コンテキスト。
	/// </summary>
	class BCMLCardSettingModifyMethodContext : BCMLCardSettingMethodContextBase<BusinessEntityResult<BEMLCardSetting>>
	{
		/// <summary>
		/// 登録対象とする、情報を持つ業務エンティティ。
		/// （本実行コンテキスト実行時の更新データを保持する。実行時に途中で差し替わる場合がある。）
		/// </summary>
		protected new BEMLCardSetting Target
		{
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
		/// MoneyLookカード口座設定更新メソッドの実行コンテキスト。
		/// 本クラスのコンストラクタです。
		/// </summary>
		public BCMLCardSettingModifyMethodContext()
		{
			// DO NOTHING
		}

		/// <summary>
		/// MoneyLookカード口座設定更新メソッドの実行コンテキスト。
		/// この実行コンテキストを初期化します。
		/// </summary>
		/// <param name="methodCode">呼出し元のメソッドコード。</param>
		/// <param name="beMLCardSetting">情報を持つ業務エンティティ。
		/// （本実行コンテキスト実行時の更新データを保持する。実行時に途中で差し替わる場合がある。）</param>
		public BCMLCardSettingModifyMethodContext(string methodCode, BEMLCardSetting beMLCardSetting)
			: base(methodCode)
		{
			Target = beMLCardSetting;
		}

		/// <summary>
		/// 業務制約を検証します｡
		/// </summary>
		/// <returns>業務実行結果。業務実行がエラーになった時は、業務実行結果に<br/>
		/// エラーメッセージが格納されます。</returns>
		public override BusinessEntityResult<BEMLCardSetting> ValidateConstraints()
		{
			// One list is reused across both passes, so the second CheckConstraints call runs the
			// null and spec constraints again together with the later ones.
			List<IBusinessConstraint> constraints = new List<IBusinessConstraint>();

			// マスター存在チェックをここのみ必須チェックの後に行う
			constraints.Add(new ExceptionConstraintNotNull());
			constraints.Add(new ExceptionConstraintSpec());

			var isEssentialInputErrorResult = CheckConstraints(constraints);
			// The cast goes through object so it compiles whatever static type CheckConstraints
			// returns; at run time it throws if the object is not a
			// BusinessEntityResult<BEMLCardSetting>.
			if (isEssentialInputErrorResult.Status == BusinessStatus.Error) return (BusinessEntityResult<BEMLCardSetting>)(object)isEssentialInputErrorResult;

			constraints.Add(new Constraint書き込みロック1MoneyLook口座());

			// Id 0 marks a new setting, matching the Create branch in RegisterEntity. For example,
			// Id 0 skips this check, while Id 5 must already exist or error 003 is set.
			if (Target.Id != 0)
			{
				// 追加モードでないならば
				constraints.Add(new ConstraintExist(true, "003",
					ErrorMessageConstraint.GetNotExistMessage1("MoneyLookカード口座設定")));
			}
			constraints.Add(new Constraint重複ID2_MoneyLook口座ID());
			constraints.Add(new Constraintマスターロック2MoneyLook口座_勘定科目("登録"));

			constraints.Add(new Constraint参照先1_勘定科目());
			constraints.Add(new Constraint参照先1_補助科目());

			return (BusinessEntityResult<BEMLCardSetting>)(object)CheckConstraints(constraints);
		}

		/// <summary>
		/// 業務ロジックを実行し結果を返します｡
		/// </summary>
		/// <returns>業務実行結果。業務実行がエラーになった時は、業務実行結果に<br/>
		/// エラーメッセージが格納されます。</returns>
		public override BusinessEntityResult<BEMLCardSetting> Execute()
		{
			// Both sync locks are taken before RegisterEntity; an error from it returns before
			// this.Unlock is reached.
			BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Kmk"); // 登録前にロックをかけておく
			BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Hojo"); // 登録前にロックをかけておく

			BusinessEntityResult<BEMLCardSetting> result = RegisterEntity(Target);
			if (result.Status == BusinessStatus.Error)
				return result;

			this.Unlock();

			// Target here is still the entity passed in, not the saved copy placed on
			// BusinessResult.Target, so the log shows the submitted values.
			SetOperationLog(Source, Target);

			return BusinessResult;
		}

		/// <summary>
		/// 変動のあったエンティティを保存する
		/// </summary>
		/// <param name="beMLCardSetting">エンティティ</param>
		/// <returns>保存した新しいエンティティ</returns>
		BusinessEntityResult<BEMLCardSetting> RegisterEntity(BEMLCardSetting beMLCardSetting)
		{
			if (beMLCardSetting.Id == 0)
			{
				return Create(beMLCardSetting);
			}
			else
			{
				return Modify(beMLCardSetting);
			}
		}

		private BusinessEntityResult<BEMLCardSetting> Create(BEMLCardSetting beMLCardSetting)
		{
			var result = BCFactory.Instance.CreateBCExternalMasterRelationalSettingInternal().Create_Internal(beMLCardSetting.ConvertToExternalMasterRelationalSetting());
			if ((result.Status == BusinessStatus.Error))
			{
				this.SetAccConstraintError(result);
				return BusinessResult;
			}
			// The caller receives the entity the internal component returned, rebuilt as a
			// BEMLCardSetting, rather than the one passed in.
			BusinessResult.Target = new BEMLCardSetting(result.Target);
			return BusinessResult;
		}

		private BusinessEntityResult<BEMLCardSetting> Modify(BEMLCardSetting beMLCardSetting)
		{
			var result = BCFactory.Instance.CreateBCExternalMasterRelationalSettingInternal().Modify_Internal(beMLCardSetting.ConvertToExternalMasterRelationalSetting());
			if ((result.Status == BusinessStatus.Error))
			{
				this.SetAccConstraintError(result);
				return BusinessResult;
			}
			BusinessResult.Target = new BEMLCardSetting(result.Target);
			return BusinessResult;
		}

		void SetOperationLog(BEMLCardSetting source, BEMLCardSetting target)
		{
			BPContext bpContext = CallContextAccessor.GetBPContext();

			bpContext.SetOpLogSummary("@Type", target.Type);
			bpContext.SetOpLogSummary("@Name", target.Name);

			// 詳細情報を保存する
			bpContext.CurrentOpLog.AddDetailValue("会社名", source != null ? source.Type : string.Empty, target.Type);
			// As on the line above, a null source logs an empty string as the old value.
			bpContext.CurrentOpLog.AddDetailValue("カード名", source != null ? source.Name : string.Empty, target.Name);
		}

		protected BusinessEntityResult<List<BEKmk>> LoadKmk(BEMLCardSetting beMLCardSetting)
		{
			// KmkId 0 means no account is set. An empty result is returned without a query, and
			// the reference constraint never reads its Target because its check short-circuits on
			// KmkId 0.
			if (beMLCardSetting.KmkId == 0)
			{
				return new BusinessEntityResult<List<BEKmk>>();
			}
			BEKmkCondition beKmkCondition = new BEKmkCondition { UseMode = true, Id = beMLCardSetting.KmkId };
			return BCFactory.Instance.CreateBCKmk().Find(beKmkCondition);
		}

		protected BusinessEntityResult<List<BEHojoSimple>> LoadHojo(BEMLCardSetting beMLCardSetting)
		{
			// Same rule as LoadKmk, applied to HojoId 0.
			if (beMLCardSetting.HojoId == 0)
			{
				return new BusinessEntityResult<List<BEHojoSimple>>();
			}
			BEHojoCondition beHojoCondition = new BEHojoCondition { Id = beMLCardSetting.HojoId };
			return BCFactory.Instance.CreateBCHojo().FindSimple(beHojoCondition);
		}

		#region 業務制約クラス

		/// <summary>
		/// Sets error 007 when KmkId is non-zero and the lookup returns no account with that Id. If
		/// the lookup itself fails, that error is copied instead and the existence test is skipped.
		/// </summary>
		protected sealed class Constraint参照先1_勘定科目 : IBusinessConstraint
		{
			public void Check(BCMethodContext methodContext)
			{
				var typedMethodContext = methodContext as BCMLCardSettingModifyMethodContext;
				// The as-cast and this test check the same type, so typedMethodContext is non-null
				// once this test passes.
				if (!(methodContext is BCMLCardSettingModifyMethodContext))
				{
					throw new TormetoArgumentException("実行コンテキストに想定外のオブジェクトが設定されています。" +
						"BCMLCardSettingMethodContextBase を設定してください。");
				}
				var beMLCardSetting = methodContext.Target as BEMLCardSetting;
				if (beMLCardSetting == null)
				{
					throw new TormetoArgumentException("実行コンテキストの Target に想定外のオブジェクトが設定されています。"
						+ "BEMLCardSetting を設定してください。");
				}

				// 勘定科目の取得
				BusinessEntityResult<List<BEKmk>> resultLoadKmk = typedMethodContext.LoadKmk(beMLCardSetting);
				if (resultLoadKmk.Status == BusinessStatus.Error)
				{
					methodContext.SetAccConstraintError(resultLoadKmk);
					return;
				}

				// 勘定科目が登録されているのに該当がない場合エラー
				if (beMLCardSetting.KmkId != 0 && !resultLoadKmk.Target.Exists(kmk => kmk.Id == beMLCardSetting.KmkId))
				{
					// Example: KmkId 12 and a lookup returning only Id 7 sets error 007 naming the
					// account master.
					methodContext.SetConstraintError("007",
						ErrorMessageConstraint.GetNotExistRefMasterMessage1("MoneyLookカード口座設定", "勘定科目"));
				}
			}
		}

		/// <summary>
		/// Mirror of the account check for HojoId, using LoadHojo and the sub-account message.
		/// </summary>
		protected sealed class Constraint参照先1_補助科目 : IBusinessConstraint
		{
			public void Check(BCMethodContext methodContext)
			{
				var typedMethodContext = methodContext as BCMLCardSettingModifyMethodContext;
				if (!(methodContext is BCMLCardSettingModifyMethodContext))
				{
					throw new TormetoArgumentException("実行コンテキストに想定外のオブジェクトが設定されています。" +
						"BCMLCardSettingMethodContextBase を設定してください。");
				}
				var beMLCardSetting = methodContext.Target as BEMLCardSetting;
				if (beMLCardSetting == null)
				{
					throw new TormetoArgumentException("実行コンテキストの Target に想定外のオブジェクトが設定されています。"
						+ "BEMLCardSetting を設定してください。");
				}

				// 補助科目の取得
				BusinessEntityResult<List<BEHojoSimple>> resultLoadHojo = typedMethodContext.LoadHojo(beMLCardSetting);
				// A failed sub-account lookup is reported as that error alone; the existence test
				// below is not reached.
				if (resultLoadHojo.Status == BusinessStatus.Error)
				{
					methodContext.SetAccConstraintError(resultLoadHojo);
					return;
				}

				// 補助科目が登録されているのに該当がない場合エラー
				if (beMLCardSetting.HojoId != 0 && !resultLoadHojo.Target.Exists(hojo => hojo.Id == beMLCardSetting.HojoId))
				{
					methodContext.SetConstraintError("007",
						ErrorMessageConstraint.GetNotExistRefMasterMessage1("MoneyLookカード口座設定", "補助科目"));
				}
			}
		}

		#endregion 業務制約クラス

	}
}
