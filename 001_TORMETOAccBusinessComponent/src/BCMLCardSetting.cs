/*
 * Handles requests to change, delete, search, fetch and count MoneyLook card account settings, one
 * at a time or as lists, and also the internal annual update. Each public entry point builds an
 * operation-specific context object. It calls ValidateConstraints and returns that result when its
 * Status is Error; otherwise it returns context.Execute(). The abstract context bases supply the
 * master name, the lock name and record lookup through the external master relational setting
 * component. They also supply an account-subject master-lock check, a duplicate count by SystemId,
 * and two constraints that set error "011" when a matching subject lock exists. The collection
 * base adds Targets and Sources lists and a batch lookup that succeeds only when every requested
 * id is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BusinessComponent;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.MoneyLook;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// MoneyLookカード口座設定を管理します。
	/// </summary>
	[ExceptionContext("MoneyLookカード口座設定", "BCMLC", ServerLayerType.BusinessComponent)]
	[LoggingContext]
	[SessionContext(SessionMode.Required)]
	[OperationLogContext]
	public class BCMLCardSetting : ContextBoundObject, IBCMLCardSettingInternal, IBCMLCardSetting
	{
		#region 定数

		/// <summary>
		/// Info and ErrCode match the ExceptionContext attribute values above. ExpErrCode is
		/// appended to each method code to form the attribute ErrCode, for example "BCMLC020" +
		/// "900" gives "BCMLC020900".
		/// </summary>
		internal const string Info = "MoneyLookカード口座設定";
		internal const string ErrCode = "BCMLC";
		internal const string ExpErrCode = "900";

		/// <summary>
		/// Each operation has its own code. The same constant is passed to the context constructor
		/// and used as the prefix of that method's ErrCode, so editing one changes both.
		/// </summary>
		private const string MethodCode_Modify      = "BCMLC020";
		private const string MethodCode_Erase       = "BCMLC030";
		private const string MethodCode_Find        = "BCMLC050";
		private const string MethodCode_Get         = "BCMLC060";
		private const string MethodCode_GetCount    = "BCMLC070";
		private const string MethodCode_BatchModify = "BCMLC603";
		private const string MethodCode_BatchErase  = "BCMLC701";
		private const string MethodCode_UpdateAnnual = "BCMLC951";

		#endregion

		#region Public メソッド
		/// <summary>
		/// MoneyLookカード口座設定を修正します。
		/// </summary>
		/// <param name="beMLCardSetting">MoneyLookカード口座設定。登録の場合は識別子に 0（または、未設定）を指定。</param>
		/// <returns>業務に関するエラー情報が格納された、MoneyLookカード口座設定の Result クラス。</returns>
		[MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		[OperationLogEntryAttribute(TORMETO.BaseFramework.OperationLogType.Modify, "MoneyLookカード口座設定[@Type @Name]を修正")]
		public BusinessEntityResult<BEMLCardSetting> Modify(BEMLCardSetting beMLCardSetting)
		{
			// The context carries the entity through validation and execution, so Execute must run
			// on the same instance that was validated.
			var context = new BCMLCardSettingModifyMethodContext(MethodCode_Modify, beMLCardSetting);
			var result = context.ValidateConstraints();
			// Only the Error status stops processing; any other status from validation still goes
			// on to Execute, and that earlier result is not returned.
			if (result.Status == BusinessStatus.Error)
			{   // 制約チェック時エラー
				return result;
			}
			// Execute runs only after ValidateConstraints has produced a non-Error status.
			return context.Execute();
		}

		/// <summary>
		/// MoneyLookカード口座設定を削除します。
		/// </summary>
		/// <param name="beMLCardSetting">MoneyLookカード口座設定。識別子と会社グループ識別子を設定してください。</param>
		/// <returns>業務に関するエラー情報が格納された、TORMETO.BaseFramework.BusinessResult。</returns>
		[MethodExceptionAttribute(ExceptionVerbType.Erase, ErrCode = MethodCode_Erase + ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		[OperationLogEntryAttribute(TORMETO.BaseFramework.OperationLogType.Erase, "MoneyLookカード口座設定[@Type @Name]を削除")]
		public BusinessResult Erase(BEMLCardSetting beMLCardSetting)
		{
			// Erase uses the same validate-then-execute order as Modify, returning a plain
			// BusinessResult instead of an entity result.
			var context = new BCMLCardSettingEraseMethodContext(MethodCode_Erase, beMLCardSetting);
			var result = context.ValidateConstraints();
			if (result.Status == BusinessStatus.Error)
			{   // 制約チェック時エラー
				return result;
			}
			return context.Execute();
		}

		/// <summary>
		/// 条件を指定して、MoneyLookカード口座設定の一覧を検索します。
		/// </summary>
		/// <param name="beCondition">検索条件。</param>
		/// <returns>条件に合致するMoneyLookカード口座設定の Result クラス。</returns>
		[MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<List<BEMLCardSetting>> Find(BEMLCardSettingCondition beCondition)
		{
			// Validation runs on the search condition before any lookup is performed.
			var context = new BCMLCardSettingFindMethodContext(MethodCode_Find, beCondition);
			var result = context.ValidateConstraints();
			if (result.Status == BusinessStatus.Error)
			{   // 制約チェック時エラー
				return result;
			}
			return context.Execute();
		}

		/// <summary>
		/// 指定した識別子に該当する MoneyLookカード口座設定を取得します。
		/// </summary>
		/// <param name="id">MoneyLookカード口座設定の識別子。</param>
		/// <param name="systemId">システム区分。</param>
		/// <param name="forUpdate">排他を行う場合 true。行わない場合 false。</param>
		/// <returns>指定した識別子に該当する MoneyLookカード口座設定と結果を格納する Result クラス</returns>
		[MethodExceptionAttribute(ExceptionVerbType.Get, ErrCode = MethodCode_Get + ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityWithLockResult<BEMLCardSetting> Get(int id, int systemId, bool forUpdate)
		{
			// The id, systemId and forUpdate flag are all handed to the context; this method
			// itself does not read them.
			var context = new BCMLCardSettingGetMethodContext(MethodCode_Get, id, systemId, forUpdate);
			var result = context.ValidateConstraints();
			if (result.Status == BusinessStatus.Error)
			{   // 制約チェック時エラー
				return result;
			}
			return context.Execute();
		}

		/// <summary>
		/// 条件を指定し、条件に合致する MoneyLookカード口座設定の件数を取得します。
		/// </summary>
		/// <param name="beCondition">検索条件。</param>
		/// <returns>検索条件に合致する件数。</returns>
		[MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = MethodCode_GetCount + ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessIntResult GetCount(BEMLCardSettingCondition beCondition)
		{
			// Counting uses the same condition type as Find, so a condition accepted by one is
			// shaped the same for the other.
			var context = new BCMLCardSettingGetCountMethodContext(MethodCode_GetCount, beCondition);
			var result = context.ValidateConstraints();
			if (result.Status == BusinessStatus.Error)
			{   // 制約チェック時エラー
				return result;
			}
			return context.Execute();
		}

		/// <summary>
		/// MoneyLookカード口座設定を修正します。
		/// </summary>
		/// <param name="beMLCardSettingList">MoneyLookカード口座設定のリスト。登録の場合は識別子に 0（または、未設定）を指定。</param>
		/// <returns>業務に関するエラー情報が格納された、MoneyLookカード口座設定の Result クラス。</returns>
		[MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = MethodCode_BatchModify + ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<List<BEMLCardSetting>> BatchModify(List<BEMLCardSetting> beMLCardSettingList)
		{
			// The whole list goes to one context, so one Error status from validation blocks the
			// entire batch.
			var context = new BCMLCardSettingBatchModifyMethodContext(MethodCode_BatchModify, beMLCardSettingList);
			var result = context.ValidateConstraints();
			if (result.Status == BusinessStatus.Error)
			{   // 制約チェック時エラー
				return result;
			}
			return context.Execute();
		}

		/// <summary>
		/// MoneyLookカード口座設定を削除します。
		/// </summary>
		/// <param name="beMLCardSettingList">MoneyLookカード口座設定。識別子と会社グループ識別子を設定してください。</param>
		/// <returns>業務に関するエラー情報が格納された、TORMETO.BaseFramework.BusinessResult。</returns>
		[MethodExceptionAttribute(ExceptionVerbType.Erase, ErrCode = MethodCode_BatchErase + ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessResult BatchErase(List<BEMLCardSetting> beMLCardSettingList)
		{
			// Batch delete follows the same rule: the list is validated as a unit before Execute
			// runs.
			var context = new BCMLCardSettingBatchEraseMethodContext(MethodCode_BatchErase, beMLCardSettingList);
			var result = context.ValidateConstraints();
			if (result.Status == BusinessStatus.Error)
			{   // 制約チェック時エラー
				return result;
			}
			return context.Execute();
		}
		#endregion

		#region 年次移行

		/// <summary>
		/// 指定した年次更新をします。（ 内部メソッド ）
		/// </summary>
		/// <param name="beMLCardSettingList">年次更新する MoneyLookカード口座設定のリスト。登録の場合は識別子に 0（または、未設定）を指定。</param>
		/// <param name="kmkList">該当勘定科目リスト</param>
		/// <param name="hojoList">該当補助科目リスト</param>
		/// <returns>業務に関するエラー情報が格納された、MoneyLookカード口座設定の Result クラス。</returns>
		[MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = MethodCode_UpdateAnnual + ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		BusinessEntityResult<List<BEMLCardSetting>> IBCMLCardSettingInternal.UpdateAnnual_Internal(List<BEMLCardSetting> beMLCardSettingList, List<BEKmk> kmkList, List<BEHojo> hojoList)
		{
			// The subject and sub-subject lists travel with the settings list into the
			// annual-update context. This entry point is reachable only through the internal
			// interface, because it is an explicit interface implementation.
			var context = new BCMLCardSettingUpdateAnnualMethodContext(MethodCode_UpdateAnnual, beMLCardSettingList, kmkList, hojoList);
			var result = context.ValidateConstraints();
			if (result.Status == BusinessStatus.Error)
			{   // 制約チェック時エラー
				return result;
			}
			return context.Execute();
		}

		#endregion
	}

	/// <summary>
	/// MoneyLookカード口座設定BusinessComponentメソッドベースコンテキスト
	/// </summary>
	internal abstract class BCMLCardSettingMethodContextBase<T> : BCMLAccountIdMasterMethodContextBase<T>
		where T : BusinessResult, new()
	{
		#region コンストラクタ

		public BCMLCardSettingMethodContextBase()
		{
		}

		public BCMLCardSettingMethodContextBase(string methodCode)
			: base(methodCode)
		{
		}

		#endregion

		#region protected メソッド

		public override string MasterName
		{
			// Used as the master name in error messages, for example by the master-lock
			// constraints below.
			get { return "MoneyLookカード口座設定"; }
		}

		public override string LockName
		{
			get { return "MLCardSetting"; }
		}

		/// <summary>
		/// 指定したMoneyLookカード口座設定を取得します。 
		/// </summary>
		/// <param name="id">取得したいMoneyLookカード口座設定の識別子</param>
		/// <param name="forUpdate">排他を行う場合 true。行わない場合 false。</param>
		/// <returns></returns>
		public override bool Retrieve(int id, bool forUpdate)
		{
			// Only Id is set on the condition, so the lookup matches by identifier alone.
			var condition = new BEMLCardSettingCondition();
			condition.Id = id;

			var result = BCFactory.Instance.CreateBCExternalMasterRelationalSettingInternal()
				.Find_Internal(condition.ConvertToExternalMasterRelationalSettingCondition());
			// A failed lookup is copied into the context's constraint errors, and false is
			// returned without touching Source.
			if (result.Status == BusinessStatus.Error)
			{
				this.SetAccConstraintError(result);
				return false;
			}
			// When one or more rows match, the first row becomes Source. No match returns false
			// with no error recorded, leaving the caller to decide what that means.
			if (result.Target.Count > 0)
			{
				this.Source = new BEMLCardSetting(result.Target[0]);
				return true;
			}
			return false;
		}

		#endregion

		#region マスターロック

		protected override MasterLockItemType GetMasterLockSelectType
		{
			// Master locks are selected by identifier and account subject, matching the
			// subject-only comparison in GetKmkLockType.
			get { return MasterLockItemType.IdAndKmkId; }
		}

		/// <summary>
		/// MoneyLookカード口座設定のマスターロック情報をチェックし、エンティティに結果を設定する
		/// </summary>
		/// <param name="entity">MoneyLookカード口座設定エンティティ</param>
		protected override void CheckMasterLockCore(IKmkMasterLock entity)
		{
			// マスターロック情報取得
			if (this.MasterLocks == null && !RetrieveMasterLocks())
			{   // マスターロック情報の取得に失敗したら処理を抜ける
				// MasterLocks is loaded once and reused; a load is attempted only while it is
				// null. If that load fails, the entity's KmkLockType is left as it was.
				return;
			}
			// Entities of any other type are silently ignored rather than rejected.
			var beMLCardSetting = entity as BEMLCardSetting;
			if (beMLCardSetting == null)
			{
				return;
			}
			beMLCardSetting.KmkLockType = GetKmkLockType(beMLCardSetting, this.MasterLocks);
		}

		/// <summary>
		/// 勘定科目のマスターロック情報から取得したロック情報を、マスターロック情報リストから設定する
		/// </summary>
		/// <param name="beMLCardSetting">MoneyLookカード口座設定エンティティ</param>
		/// <param name="masterLockList">マスターロック情報リスト</param>
		/// <returns>マスターロック種別</returns>
		private MasterLockType GetKmkLockType(BEMLCardSetting beMLCardSetting, List<BEMasterLock> masterLockList)
		{
			if (beMLCardSetting == null || masterLockList == null)
			{
				throw AccExceptionFactory.CreateArgumentNullException(string.Empty);
			}

			// Starting from the entity's current value means the result can only stay the same or
			// rise, never drop below what was already set.
			MasterLockType type = beMLCardSetting.KmkLockType;
			// A KmkId of 0 means no subject is assigned, so no lock list entry can apply.
			if (beMLCardSetting.KmkId == 0)
			{   // 勘定科目が設定されていない
				return type;
			}

			masterLockList.ForEach(masterLock =>
			{
				// Lock entries without a subject id are skipped, so they never raise the lock
				// type.
				if (masterLock.LockKmkId == 0)
				{
					return;
				}

				if (masterLock.LockKmkId == beMLCardSetting.KmkId)
				{   // 勘定科目ID比較
					// Keeps the highest lock type among entries for the same subject. For example,
					// starting at None with two matching entries, the value ends as the greater of
					// the two entries' types.
					if (type.CompareTo(masterLock.LockType) == -1)
					{
						type = masterLock.LockType;
					}
				}
			});

			return type;
		}

		protected override void CheckMasterLockCore(IBuMasterLock entity)
		{
			// MoneyLookカード口座設定は、部門のマスターロック対象外。何もしない。
		}
		#endregion

		#region 独自メソッド

		/// <summary>
		/// 指定したMLAccountIdに該当するエンティティが存在した場合の件数を取得する。
		/// </summary>
		/// <param name="entity">検索条件</param>
		/// <returns>該当件数を格納したResult</returns>
		public override BusinessIntResult GetDuplicateMLAccountCount(IMLAccountId entity)
		{
			var beMLCardSetting = entity as BEMLCardSetting;
			// Unlike CheckMasterLockCore, a wrong entity type here throws an exception instead of
			// being ignored.
			if (beMLCardSetting == null)
			{
				throw AccExceptionFactory.CreateArgumentException("entity");
			}
			BEMLCardSettingCondition condition = new BEMLCardSettingCondition();
			// The NotEqual operator excludes the entity's own row, so only other rows with the
			// same SystemId are counted. For a new entity with Id 0, every existing row with that
			// SystemId counts.
			condition.Id = beMLCardSetting.Id;
			condition.IdOperator = WhereQueryOperator.NotEqual;
			condition.SystemId = beMLCardSetting.MLAccountId.SystemId;
			return BCFactory.Instance.CreateBCExternalMasterRelationalSettingInternal()
				.GetCount_Internal(condition.ConvertToExternalMasterRelationalSettingCondition());
		}
		#endregion

		#region 独自制約
		/// <summary>
		/// マスターロック2 [MoneyLook口座 - 勘定科目] (TORMETO.Acc.BusinessComponent.BCMLCardSetting)
		/// </summary>
		protected sealed class Constraintマスターロック2MoneyLook口座_勘定科目 : IBusinessConstraint
		{
			/// <summary>
			/// Operation text inserted into the lock error message, naming the action being
			/// blocked.
			/// </summary>
			private string m_Operation = string.Empty;

			public Constraintマスターロック2MoneyLook口座_勘定科目(string operation)
			{
				m_Operation = operation;
			}

			public void Check(BCMethodContext methodContext)
			{
				// This constraint accepts any master-lock context, not only the card setting
				// contexts.
				var context = methodContext as BCMasterLockMasterMethodContextBase;
				if (context == null)
				{
					throw new TormetoArgumentException("実行コンテキストに想定外のオブジェクトが設定されています。BCMasterLockMasterMethodContextBase を設定してください。");
				}
				var entity = context.Target as BEMLCardSetting;
				if (entity == null)
				{
					throw new TormetoArgumentException("実行コンテキストの Target に想定外のオブジェクトが設定されています。BEMLCardSetting を設定してください。");
				}
				// This runs before the comparison below, which reads the entity's KmkLockType and
				// the context's MasterLocks.
				context.CheckMasterLock(entity);

				// 勘定科目の比較
				if ((entity.KmkLockType != MasterLockType.None) && (context.MasterLocks.Exists(masterLock => masterLock.LockKmkId == entity.KmkId && masterLock.LockType != MasterLockType.None)))
				{
					// The error is set only when the entity's lock type is not None and some lock
					// entry for the same subject also has a type other than None.
					context.SetConstraintError("011", ErrorMessageConstraint.GetMasterLockMessage2(context.MasterName, "勘定科目", m_Operation));
				}
			}
		}
	}

	#endregion

	/// <summary>
	/// MoneyLookカード口座設定BusinessComponentメソッドベースコンテキスト
	/// </summary>
	internal abstract class BCMLCardSettingCollectionMethodContextBase<T> : BCMLCardSettingMethodContextBase<T>, ISourceCollectionMethodContext<BEMLCardSetting>, ICollectionMethodContext<BEMLCardSetting>
		where T : BusinessResult, new()
	{
		#region プロパティ

		public List<BEMLCardSetting> Targets { get; set; }

		public List<BEMLCardSetting> Sources { get; set; }

		#endregion

		#region コンストラクタ

		public BCMLCardSettingCollectionMethodContextBase()
		{
		}

		public BCMLCardSettingCollectionMethodContextBase(string methodCode)
			: base(methodCode)
		{
		}

		#endregion

		#region protected メソッド

		/// <summary>
		/// 指定したMoneyLookカード口座設定を取得します。 
		/// </summary>
		/// <param name="idList">取得したいMoneyLookカード口座設定の識別子のリスト</param>
		/// <param name="forUpdate">排他を行う場合 true。行わない場合 false。</param>
		/// <returns></returns>
		public bool RetrieveCollection(IEnumerable<int> idList, bool forUpdate)
		{
			var condition = new BEMLCardSettingCondition();
			// All requested identifiers go into one condition, so one lookup covers the whole
			// batch.
			condition.IdCollection = idList.ToList();
			condition.IdOperator = WhereQueryOperator.Like;

			var result = BCFactory.Instance.CreateBCExternalMasterRelationalSettingInternal()
				.Find_Internal(condition.ConvertToExternalMasterRelationalSettingCondition());
			if (result.Status == BusinessStatus.Error)
			{
				this.SetAccConstraintError(result);
				return false;
			}
			// Succeeds only when the number of rows returned equals the number of ids requested.
			// For example, asking for ids 1, 2 and 3 and getting two rows returns false and leaves
			// Sources unchanged, with no error recorded.
			if (idList.Count() == result.Target.Count)
			{
				// Each returned row is wrapped in a new BEMLCardSetting, and the wrapped list is
				// stored as Sources.
				this.Sources = result.Target.ConvertAll(target => new BEMLCardSetting(target));
				return true;
			}
			return false;
		}

		#endregion

		#region 独自制約
		/// <summary>
		/// マスターロック2 [MoneyLook口座コレクション - 勘定科目] (TORMETO.Acc.BusinessComponent.BCMLCardSetting)
		/// </summary>
		protected sealed class ConstraintCollectionマスターロック2MoneyLook口座_勘定科目 : IBusinessConstraint
		{
			/// <summary>
			/// Operation text used in the lock error message for the batch.
			/// </summary>
			private string m_Operation = string.Empty;

			public ConstraintCollectionマスターロック2MoneyLook口座_勘定科目(string operation)
			{
				m_Operation = operation;
			}

			public void Check(BCMethodContext methodContext)
			{
				// The cast uses the same generic result type T as the enclosing class, so the
				// constraint only works with contexts built for that result type.
				var context = methodContext as BCMLCardSettingCollectionMethodContextBase<T>;
				if (context == null)
				{
					throw new TormetoArgumentException("実行コンテキストに想定外のオブジェクトが設定されています。BCMLCardSettingCollectionMethodContextBase を設定してください。");
				}

				// Targets must be set before this check runs, since foreach on a null list throws.
				foreach (var target in context.Targets)
				{
					// Each target's lock state is checked one by one, in list order.
					context.CheckMasterLock(target);

					// 勘定科目の比較
					if (target.KmkLockType != MasterLockType.None && context.MasterLocks.Exists(masterLock => masterLock.LockKmkId == target.KmkId && masterLock.LockType != MasterLockType.None))
					{
						context.SetConstraintError("011", ErrorMessageConstraint.GetMasterLockMessage2(context.MasterName, "勘定科目", m_Operation));
						// Stops at the first locked target, so a batch records at most one "011"
						// error and later targets are not checked.
						return;
					}
				}
			}
		}
	}

	#endregion
}
