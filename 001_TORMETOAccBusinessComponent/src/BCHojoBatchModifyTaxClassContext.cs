/*
 * Changes the debit and credit tax classes of a set of sub-accounts in one batch and records one
 * operation-log entry for each sub-account whose tax class actually changed. The constraint checks
 * run first. They load the sub-accounts, their parent accounts and the before and after tax
 * classes into this context's cached properties, and Execute reuses those caches. Execute
 * snapshots the sub-accounts, calls the data-access batch update, then reloads them. It hands the
 * before and after snapshots to LogCreator, which compares them field by field. Every Retrieve
 * method records its failure in BusinessResult and returns false, so each caller simply stops and
 * returns BusinessResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// A context object is stateful: each Retrieve method fills a property once and later calls
	/// reuse it, so one instance serves one validate-then-execute sequence.
	/// </summary>
	class BCHojoBatchModifyTaxClassContext : BCMasterMethodContext
	{
		public override string MasterName
		{
			get
			{
				return "補助科目";
			}
		}

		public BCHojoBatchModifyTaxClassContext( BusinessResult result ) : base( result ) { }

		/// <summary>
		/// 制約チェックを行います。
		/// </summary>
		/// <returns>エラーが発生したか</returns>
		public BusinessResult ValidateConstraints()
		{
			// The order matters: the tax-class check reads Condition.ModifyInfo, which the earlier
			// null and Validate checks have already vetted.
			List<IBusinessConstraint> constraintList = new List<IBusinessConstraint>();

			constraintList.Add( new ExceptionConstraintConditionNotNull() );
			constraintList.Add( new ExceptionConstraintCondition(() => Condition.Validate()) );
			constraintList.Add( new ExceptionConstraintExistsRefTaxClassId() );
			constraintList.Add( new ExceptionConstraintUnmodifiableHojo() );

			// The base CheckConstraints runs the list and gathers any thrown constraint exception
			// into the returned BusinessResult instead of letting it escape.
			return CheckConstraints(constraintList);
		}

		public BusinessResult Execute( BEHojoBatchModifyTaxClassCondition condition )
		{
			// ログ更新用
			LogCreator creator = new LogCreator();

			// 処理前の補助データを取得
			if (!RetrieveHojoList(condition.IdList))
			{
				return BusinessResult;
			}
			creator.SetBeforeHojo(HojoList);

			// 一括変更処理
			DAHojo daHojo = DAFactory.Instance.CreateDAHojo();
			if (!daHojo.BatchModifyTaxClass(condition))
			{
				return BusinessResult;
			}

			// 処理後の補助データを取得
			HojoList = null;
			// HojoList was cleared just above because RetrieveHojoList returns early whenever a
			// non-empty list is already cached. Without that reset, the "after" snapshot would
			// repeat the pre-update data and no log would be produced.
			if (!RetrieveHojoList(condition.IdList))
			{
				return BusinessResult;
			}
			creator.SetAfterHojo(HojoList);

			// 勘定科目データを取得
			IEnumerable<int> kmkIdList = HojoList.Select(hojo => hojo.KmkId).Distinct();
			// The list of parent accounts is usually already cached by
			// ExceptionConstraintUnmodifiableHojo, so this call normally does not query again.
			if (!RetrieveKmkList(kmkIdList))
			{
				return BusinessResult;
			}
			creator.SetKmk(KmkList);

			// 税区分データを取得
			if (condition.ModifyInfo.BeforeTaxClassId != 0)	// 指定の税区分から
			{
				if (!RetrieveTaxClass(condition.ModifyInfo))
				{
					return BusinessResult;
				}
				// Duplicates are removed by Id because SetTaxClass uses ToDictionary, which throws
				// on a repeated key. If before and after are both id 5, the list {5, 5} becomes
				// {5}.
				creator.SetTaxClass(new List<BETaxClass> { BeforeTaxClass, AfterTaxClass }.GroupBy(taxClass => taxClass.Id).Select(group => group.First()));
			}
			else	// 任意の税区分から
			{
				// When no source tax class is given, each sub-account's old tax class can be any
				// class, so every class is loaded and none is missing from the lookup.
				if (!RetrieveTaxClassList())
				{
					return BusinessResult;
				}
				creator.SetTaxClass(TaxClassList);
			}

			// 操作履歴をDBに登録
			List<BEOperationLog> logList = creator.CreateOperationLog();
			// An empty list means no sub-account's debit or credit tax class differs, so nothing
			// is written to the operation history.
			if (0 < logList.Count)
			{
				RegisterOperationLog(logList);
				return BusinessResult;
			}

			return BusinessResult;
		}

		/// <summary>
		/// 勘定科目データを取得します。
		/// </summary>
		/// <param name="idList">勘定科目ID</param>
		/// <returns>エラー有無</returns>
		public bool RetrieveKmkList( IEnumerable<int> idList )
		{
			// An empty cached list counts as not loaded and triggers another query.
			if (KmkList != null && 0 < KmkList.Count)
			{
				return true;
			}

			// Ids are queried one chunk at a time, as produced by DACommonTool.SplitCollection,
			// and the results are concatenated. KmkList is assigned only after every chunk
			// succeeds.
			var splitIds = DACommonTool.SplitCollection(idList);
			List<BEKmk> kmkList = new List<BEKmk>();
			foreach (var ids in splitIds)
			{
				BusinessEntityResult<List<BEKmk>> result = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition
				{
					IdCollection = new List<int>(ids),
					IdOperator = WhereQueryOperator.In,
				});
				if (result.Status == BusinessStatus.Error)
				{
					// The three characters starting at index 8 are taken from the inner error
					// code. For a code built like BCKmkAttributeGroup's "BCKAG050" + "900", this
					// gives "900".
					SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
					BusinessResult.InnerResult = result;
					return false;
				}
				kmkList.AddRange(result.Target);
			}
			KmkList = kmkList;
			return true;
		}

		public List<BEKmk> KmkList { get; private set; }

		/// <summary>
		/// 補助科目データを取得します。
		/// </summary>
		/// <param name="idList">補助ID</param>
		/// <returns>エラー有無</returns>
		protected bool RetrieveHojoList( IEnumerable<int> idList )
		{
			// The same caching rule as RetrieveKmkList applies. Execute depends on it by nulling
			// HojoList before it reloads.
			if (HojoList != null && 0 < HojoList.Count)
			{
				return true;
			}

			var splitIds = DACommonTool.SplitCollection(idList);
			List<BEHojoSimple> hojoList = new List<BEHojoSimple>();
			foreach (var ids in splitIds)
			{
				BusinessEntityResult<List<BEHojoSimple>> result = BCFactory.Instance.CreateBCHojo().FindSimple(new BEHojoCondition
				{
					IdCollection = new List<int>(ids),
					IdOperator = WhereQueryOperator.In,
				});
				if (result.Status == BusinessStatus.Error)
				{
					SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
					BusinessResult.InnerResult = result;
					return false;
				}
				hojoList.AddRange(result.Target);
			}
			HojoList = hojoList;
			return true;
		}

		protected List<BEHojoSimple> HojoList { get; private set; }

		/// <summary>
		/// 税区分データを取得します。
		/// </summary>
		/// <param name="modifyInfo"></param>
		/// <returns>エラー有無</returns>
		public bool RetrieveTaxClass( TaxClassModifyInfo modifyInfo )
		{
			// The cache counts as complete when the after class is loaded and the before class was
			// either not requested (id 0) or is also loaded.
			if ((modifyInfo.BeforeTaxClassId == 0 || BeforeTaxClass != null)
					&& AfterTaxClass != null)
			{
				return true;
			}

			// 変更前・変更後のデータを取得
			List<int> idList = new List<int> { modifyInfo.BeforeTaxClassId, modifyInfo.AfterTaxClassId };
			// Id 0 means "no specific class". For Before=0 and After=7, only 7 is queried.
			idList.RemoveAll(id => id == 0);
			// With both ids at 0, nothing is queried and both properties stay null. The existence
			// constraint then reports the after class as invalid.
			if (idList.Count == 0)	// 特にやることは無い
			{
				return true;
			}
			BusinessEntityResult<List<BETaxClass>> result = BCFactory.Instance.CreateBCTaxClass().Find(new BETaxClassCondition
			{
				IdCollection = idList,
				IdOperator = WhereQueryOperator.In,
			});
			if (result.Status == BusinessStatus.Error)
			{
				SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
				BusinessResult.InnerResult = result;
				return false;
			}

			// 取得したデータから対象を探し出す
			BeforeTaxClass = result.Target.Find(target => target.Id == modifyInfo.BeforeTaxClassId);
			AfterTaxClass = result.Target.Find(target => target.Id == modifyInfo.AfterTaxClassId);

			return true;
		}

		public BETaxClass BeforeTaxClass { get; private set; }

		public BETaxClass AfterTaxClass { get; private set; }

		/// <summary>
		/// 税区分データを取得します。
		/// </summary>
		/// <returns>エラー有無</returns>
		protected bool RetrieveTaxClassList()
		{
			if (TaxClassList != null && 0 < TaxClassList.Count)
			{
				return true;
			}

			// 全件取得
			BusinessEntityResult<List<BETaxClass>> result = BCFactory.Instance.CreateBCTaxClass().Find(null);
			if (result.Status == BusinessStatus.Error)
			{
				SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
				BusinessResult.InnerResult = result;
				return false;
			}
			TaxClassList = result.Target;

			return true;
		}

		protected List<BETaxClass> TaxClassList { get; private set; }

		/// <summary>
		/// 操作履歴データを登録します。
		/// </summary>
		/// <param name="logList">操作履歴</param>
		/// <returns>エラー有無</returns>
		protected bool RegisterOperationLog( List<BEOperationLog> logList )
		{
			// One BatchEntry call writes all the log entries.
			BusinessEntityResult<List<BEOperationLog>> result =
					TORMETO.BaseFramework.BusinessComponent.BCCommonFactory.Instance.CreateBCOperationLog().BatchEntry(logList);
			if (result.Status == BusinessStatus.Error)
			{
				SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
				BusinessResult.InnerResult = result;
				return false;
			}
			return true;
		}

		/// <summary>
		/// 操作履歴作成クラスです。
		/// </summary>
		protected class LogCreator
		{
			/// <summary>
			/// Lookup tables are keyed by entity Id. Only the after-list stays a list, because it
			/// drives the iteration order of the log.
			/// </summary>
			private Dictionary<int, BEKmk> m_KmkDict;
			private Dictionary<int, BEHojoSimple> m_HojoDictBefore;
			private List<BEHojoSimple> m_HojoListAfter;
			private Dictionary<int, BETaxClass> m_TaxClassDict;

			public LogCreator()
			{
			}

			public void SetBeforeHojo( IEnumerable<BEHojoSimple> hojoList )
			{
				if (hojoList != null)
				{
					// ToDictionary throws on a duplicate sub-account Id, so the before list must
					// hold each id once.
					m_HojoDictBefore = hojoList.ToDictionary(hojo => hojo.Id);
				}
			}

			public void SetAfterHojo( IEnumerable<BEHojoSimple> hojoList )
			{
				if (hojoList != null)
				{
					m_HojoListAfter = new List<BEHojoSimple>(hojoList);
				}
			}

			public void SetKmk( IEnumerable<BEKmk> kmkList )
			{
				if (kmkList != null)
				{
					m_KmkDict = kmkList.ToDictionary( kmk => kmk.Id );
				}
			}

			public void SetTaxClass( IEnumerable<BETaxClass> taxClassList )
			{
				if (taxClassList != null)
				{
					m_TaxClassDict = taxClassList.ToDictionary(taxClass => taxClass.Id);
				}
			}

			public List<BEOperationLog> CreateOperationLog()
			{
				// All four setters must have been called with non-null data before this method
				// runs.
				if (m_TaxClassDict == null || m_KmkDict == null
						|| m_HojoDictBefore == null || m_HojoListAfter == null)
				{
					throw AccExceptionFactory.CreateInvalidOperationException("CreateOperationLog");
				}

				List<BEOperationLog> logList = new List<BEOperationLog>();

				m_HojoListAfter.ForEach(
						afterHojo =>
						{
							BEHojoSimple beforeHojo;
							// An after-row with no matching before-row is skipped, so no entry is
							// logged for it.
							if (!m_HojoDictBefore.TryGetValue(afterHojo.Id, out beforeHojo))
							{
								return;
							}

							// 変更内容
							List<BEOperationLogDetail> detailList = CreateLogDetailList(beforeHojo, afterHojo);
							if (0 < detailList.Count)
							{
								BEKmk kmk;
								// When the parent account cannot be found, the change goes
								// unlogged and no exception is raised.
								if (!m_KmkDict.TryGetValue(afterHojo.KmkId, out kmk))
								{
									return;
								}
								BEOperationLog log = new BEOperationLog();
								log.TargetEntityName = "補助科目";
								log.Type = OperationLogType.Modify;
								log.Summary = string.Format("補助科目[{0} {1} {2} {3}]の[税区分の一括変更]を実行",
										kmk.Code, kmk.Name, beforeHojo.Code, beforeHojo.Name);
								log.Details.AddRange(detailList);
								logList.Add(log);
							}
						});

				return logList;
			}

			private List<BEOperationLogDetail> CreateLogDetailList( BEHojoSimple beforeHojo, BEHojoSimple afterHojo )
			{
				List<BEOperationLogDetail> logDetailList = new List<BEOperationLogDetail>();

				// 借方
				if (beforeHojo.DrTaxClassId != afterHojo.DrTaxClassId)
				{
					// The dictionary indexer throws KeyNotFoundException for any id that
					// SetTaxClass did not supply, so the dictionary must contain every old and new
					// class id that differs.
					BETaxClass oldTaxClass = m_TaxClassDict[beforeHojo.DrTaxClassId];
					BETaxClass newTaxClass = m_TaxClassDict[afterHojo.DrTaxClassId];

					logDetailList.Add(new BEOperationLogDetail
					{
						ItemName = "借方税区分",
						OldValue = oldTaxClass.Caption,
						NewValue = newTaxClass.Caption,
					});
				}
				// 貸方
				if (beforeHojo.CrTaxClassId != afterHojo.CrTaxClassId)
				{
					BETaxClass oldTaxClass = m_TaxClassDict[beforeHojo.CrTaxClassId];
					BETaxClass newTaxClass = m_TaxClassDict[afterHojo.CrTaxClassId];

					logDetailList.Add(new BEOperationLogDetail
					{
						ItemName = "貸方税区分",
						OldValue = oldTaxClass.Caption,
						NewValue = newTaxClass.Caption,
					});
				}

				return logDetailList;
			}
		}

		/// <summary>
		/// 指定された税区分IDがDBに存在しない場合の制約チェッククラスです。
		/// </summary>
		private class ExceptionConstraintExistsRefTaxClassId : IBusinessConstraint
		{
			public ExceptionConstraintExistsRefTaxClassId()
			{
			}

			#region 制約チェックメソッド

			/// <summary>
			/// 指定された税区分IDがDBに存在しない場合に、TormetoBCExceptionを送出します。
			/// </summary>
			/// <param name="methodContext">チェック対象とするメソッドコンテキスト。</param>
			public void Check( BCMethodContext methodContext )
			{
				// The check only works against this context type, because it reads that type's
				// cached tax-class properties.
				BCHojoBatchModifyTaxClassContext context = methodContext as BCHojoBatchModifyTaxClassContext;
				if (context == null)
				{
					throw AccExceptionFactory.CreateArgumentException("methodContext");
				}

				BEHojoBatchModifyTaxClassCondition condition = methodContext.Condition as BEHojoBatchModifyTaxClassCondition;
				if (condition == null)
				{
					throw AccExceptionFactory.CreateArgumentException("methodContext.Condition");
				}

				// 変更対象の税区分を取得
				if (!context.RetrieveTaxClass(condition.ModifyInfo))
				{
					// A failed retrieval has already recorded its error in BusinessResult, so the
					// check returns without throwing a second error.
					return;
				}
				// A nonzero before id that resolves to null means the id does not exist in the
				// database.
				if (condition.ModifyInfo.BeforeTaxClassId != 0 && context.BeforeTaxClass == null)
				{
					throw new TormetoBCException("変更前税区分に不正な税区分が指定されました。", System.Diagnostics.EventLogEntryType.Warning);
				}
				if (context.AfterTaxClass == null)
				{
					throw new TormetoBCException("変更後税区分に不正な税区分が指定されました。", System.Diagnostics.EventLogEntryType.Warning);
				}
			}

			#endregion
		}

		/// <summary>
		/// 補助科目の更新に関する制約チェッククラスです。
		/// </summary>
		private class ExceptionConstraintUnmodifiableHojo : IBusinessConstraint
		{
			public ExceptionConstraintUnmodifiableHojo()
			{
			}

			#region 制約チェックメソッド

			/// <summary>
			/// 更新無効な補助科目の場合に、TormetoBCExceptionを送出します。
			/// </summary>
			/// <param name="methodContext">チェック対象とするメソッドコンテキスト。</param>
			public void Check( BCMethodContext methodContext )
			{
				BCHojoBatchModifyTaxClassContext context = methodContext as BCHojoBatchModifyTaxClassContext;
				if (context == null)
				{
					throw AccExceptionFactory.CreateArgumentException("methodContext");
				}

				BEHojoBatchModifyTaxClassCondition condition = methodContext.Condition as BEHojoBatchModifyTaxClassCondition;
				if (condition == null)
				{
					throw AccExceptionFactory.CreateArgumentException("methodContext.Condition");
				}

				// 指定の補助科目情報を取得
				if (!context.RetrieveHojoList(condition.IdList))
				{
					// The same reasoning applies here: the retrieval error is already recorded. A
					// successful call leaves HojoList cached for Execute.
					return;
				}

				// 指定の勘定科目情報を取得
				IEnumerable<int> kmkIdList = context.HojoList.Select(hojo => hojo.KmkId).Distinct();
				if (!context.RetrieveKmkList(kmkIdList))
				{
					return;
				}

				// 勘定科目属性（売掛金、買掛金、または損益科目）を含んでいるか
				if (context.KmkList.Exists(kmk => kmk.IsGroupType(KmkAttributeGroupType.損益科目)
						|| kmk.IsGroupType(KmkAttributeGroupType.売掛金)
						|| kmk.IsGroupType(KmkAttributeGroupType.買掛金)))
				{
					// A single restricted account among the parents rejects the whole batch, so no
					// sub-account in it is changed.
					throw new TormetoBCException("税区分を変更できない補助科目が指定されました。", System.Diagnostics.EventLogEntryType.Warning);
				}
			}

			#endregion
		}
	}
}
