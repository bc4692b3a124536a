/*
 * Gives a conversion tool access to the accounting components of one named database at a time.
 * Nearly every public method uses WrapHelper, which opens a session on the BP context taken from
 * the call context and switches it to the database. It then runs a single delegated component call
 * in a lambda that captures the result, and closes the session in a finally block. The backup
 * methods use WrapLegacyHelper instead, which turns on legacy session mode and opens a master
 * session around the same pattern. ConvertDataArea and UpdateData are the multi-step paths: each
 * builds a BCConvertMethodContext and calls its steps in a fixed order, returning early when a
 * step reports failure. The data-area Create, CompleteCreation, ConvertDataArea and
 * ValidateConvertTarget open no session here and call their components directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.DataAccess;
using TORMETO.Services;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// The class and method attributes declare the exception context, the session requirement,
	/// operation logging and how each method takes part in a transaction. The class derives from
	/// ContextBoundObject and holds only constants, no instance fields. Every call therefore builds
	/// fresh components and nothing is carried from one call to the next inside this object.
	/// </summary>
	[ExceptionContext("データ領域", "BCDAR", ServerLayerType.BusinessComponent)]
	[SessionContext(SessionMode.Required)]
	[OperationLogContext]
	public class BCConvert : ContextBoundObject
	{
		/// <summary>
		/// Info and ErrCode are internal, so other types in the assembly can read them. ErrCode
		/// matches the five-character prefix that every method code below begins with.
		/// </summary>
		internal const string Info = "コンバート";
		internal const string ErrCode = "BCCNV";
		/// <summary>
		/// Suffix appended to a method code in each MethodException attribute. For example,
		/// MethodCode_Find "BCCNV050" plus "900" gives the eleven-character code "BCCNV050900".
		/// </summary>
		internal const string ExpErrCode = "900";

		/// <summary>
		/// Eight-character method codes, each combined with ExpErrCode to make an error code. Some
		/// values repeat. MethodCode_Create and MethodCode_Entry are both "BCCNV010", and
		/// MethodCode_Unlock and MethodCode_Erase are both "BCCNV100", so errors from methods using
		/// either name of a pair report the same code.
		/// </summary>
		private const string MethodCode_Find = "BCCNV050";
		private const string MethodCode_Get = "BCCNV060";
		private const string MethodCode_Create = "BCCNV010";
		private const string MethodCode_BatchCreate = "BCCNV601";
		private const string MethodCode_Modify = "BCCNV020";
		private const string MethodCode_ChangeCode = "BCCNV040";
		private const string MethodCode_Initialize = "BCCNV703";
		private const string MethodCode_Lock = "BCCNV090";
		private const string MethodCode_Unlock = "BCCNV100";
		private const string MethodCode_Erase = "BCCNV100";
		private const string MethodCode_Entry = "BCCNV010";
		private const string MethodCode_Transfer = "BCCNV949";
		private const string MethodCode_CalculateDateZan = "BCCNV650";
		private const string MethodCode_BeginBackup = "BCCNV300";
		private const string MethodCode_FindAllTables = "BCCNV310";
		private const string MethodCode_ExportTable = "BCCNV320";
		private const string MethodCode_GetTableBlock = "BCCNV330";
		private const string MethodCode_CleanupTable = "BCCNV340";
		private const string MethodCode_EndBackup = "BCCNV350";
		private const string MethodCode_ConvertDataArea = "BCCNV967";
		private const string MethodCode_UpdateData = "BCCNV669";
		private const string MethodCode_ValidateConvertTarget = "BCCNV969";

		/// <summary>
		/// Runs one action inside a normal session bound to databaseName. Callers pass a lambda
		/// that assigns to a captured local, and that local is how the delegated result gets back
		/// out, since the helper itself returns nothing. Sessions are not nested here: each public
		/// call opens and closes its own.
		/// </summary>
		private void WrapHelper(string databaseName, Action action)
		{
			// The context comes from the call context rather than from a field. The session
			// opened, the database chosen and the action all work through the same object for the
			// duration of this call.
			var bpContext = CallContextAccessor.GetBPContext();
			bpContext.OpenSession();

			try
			{
				// The database switch is inside the try block, so if ChangeDatabase throws, the
				// session that was just opened is still closed by the finally block.
				bpContext.ChangeDatabase(databaseName);
				action();
			}
			finally
			{
				// CloseSession runs whether the action returns normally or throws. An exception
				// still propagates to the caller after the session has been closed.
				bpContext.CloseSession();
			}
		}

		/// <summary>
		/// Variant of WrapHelper for the backup operations. It marks the shared context as legacy
		/// and opens a master session instead of a normal one, then switches database and runs the
		/// action the same way.
		/// </summary>
		private void WrapLegacyHelper(string databaseName, Action action)
		{
			var bpContext = CallContextAccessor.GetBPContext();
			// The flag is set before the master session is opened and stays set for the whole
			// action, so everything the action does on this context runs in legacy mode.
			bpContext.LegacySessionMode = true;
			bpContext.OpenMasterSession();

			try
			{
				bpContext.ChangeDatabase(databaseName);
				action();
			}
			finally
			{
				bpContext.CloseSession();
				// The flag is cleared only after the session is closed. The context is left in
				// normal mode for later work on the same call context.
				bpContext.LegacySessionMode = false;
			}
		}

		#region Find

		/// <summary>
		/// The Find overloads are told apart only by the condition type. Each forwards the
		/// condition unchanged to the matching component inside a session on databaseName. All of
		/// them report MethodCode_Find plus ExpErrCode and run with TransactionMode.Supported.
		/// </summary>
		[MethodException(ExceptionVerbType.Find, ErrCode = BCConvert.MethodCode_Find + BCConvert.ExpErrCode)]
		[TransactionSupport(TransactionMode.Supported)]
		public BusinessEntityResult<List<BETaxClass>> Find(string databaseName, BETaxClassCondition beCondition)
		{
			// The empty result is always replaced by the component's result when the lambda runs.
			// If the component throws, the exception leaves through WrapHelper after the session
			// closes, and this initial value is never returned.
			var result = new BusinessEntityResult<List<BETaxClass>>();
			this.WrapHelper(databaseName, () => result = new BCTaxClass().Find(beCondition));

			return result;
		}

		[MethodException(ExceptionVerbType.Find, ErrCode = BCConvert.MethodCode_Find + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Supported)]
		public BusinessEntityResult<List<BEKmkAttribute>> Find(string databaseName, BEKmkAttributeCondition beCondition)
		{
			var result = new BusinessEntityResult<List<BEKmkAttribute>>();
			this.WrapHelper(databaseName, () => result = new BCKmkAttribute().Find(beCondition));

			return result;
		}

		[MethodException(ExceptionVerbType.Find, ErrCode = BCConvert.MethodCode_Find + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Supported)]
		public BusinessEntityResult<List<BECashFlowItem>> Find(string databaseName, BECashFlowItemCondition beCondition)
		{
			var result = new BusinessEntityResult<List<BECashFlowItem>>();
			this.WrapHelper(databaseName, () => result = new BCCashFlowItem().Find(beCondition));

			return result;
		}

		[MethodException(ExceptionVerbType.Find, ErrCode = BCConvert.MethodCode_Find + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Supported)]
		public BusinessEntityResult<List<BECashFlowLayout>> Find(string databaseName, BECashFlowLayoutAndEditCondition beCondition)
		{
			var result = new BusinessEntityResult<List<BECashFlowLayout>>();
			// Layout lookups call FindLayout on the pattern component rather than Find. The
			// cash-flow, financing, trial-balance and financial-statements overloads all work this
			// way.
			this.WrapHelper(databaseName, () => result = new BCCashFlowPattern().FindLayout(beCondition));

			return result;
		}

		[MethodException(ExceptionVerbType.Find, ErrCode = BCConvert.MethodCode_Find + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Supported)]
		public BusinessEntityResult<List<BEFinancingItem>> Find(string databaseName, BEFinancingItemCondition beCondition)
		{
			var result = new BusinessEntityResult<List<BEFinancingItem>>();
			this.WrapHelper(databaseName, () => result = new BCFinancingItem().Find(beCondition));

			return result;
		}

		[MethodException(ExceptionVerbType.Find, ErrCode = BCConvert.MethodCode_Find + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Supported)]
		public BusinessEntityResult<List<BEFinancingLayout>> Find(string databaseName, BEFinancingLayoutAndEditCondition beCondition)
		{
			var result = new BusinessEntityResult<List<BEFinancingLayout>>();
			this.WrapHelper(databaseName, () => result = new BCFinancingPattern().FindLayout(beCondition));

			return result;
		}

		[MethodException(ExceptionVerbType.Find, ErrCode = BCConvert.MethodCode_Find + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Supported)]
		public BusinessEntityResult<List<BEKmk>> Find(string databaseName, BEKmkCondition beCondition)
		{
			var result = new BusinessEntityResult<List<BEKmk>>();
			this.WrapHelper(databaseName, () => result = new BCKmk().Find(beCondition));

			return result;
		}

		[MethodException(ExceptionVerbType.Find, ErrCode = BCConvert.MethodCode_Find + BCConvert.ExpErrCode)]
		[TransactionSupport(TransactionMode.Supported)]
		public BusinessEntityResult<List<BECommonProgramLevel>> Find(string databaseName, BECommonProgramLevelCondition beCondition)
		{
			var result = new BusinessEntityResult<List<BECommonProgramLevel>>();
			this.WrapHelper(databaseName, () => result = new BCCommonProgramLevel().Find(beCondition));

			return result;
		}

		[MethodException(ExceptionVerbType.Find, ErrCode = BCConvert.MethodCode_Find + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Supported)]
		public BusinessEntityResult<List<BECommonSystemUser>> Find(string databaseName, BECommonSystemUserCondition beCondition)
		{
			var result = new BusinessEntityResult<List<BECommonSystemUser>>();
			this.WrapHelper(databaseName, () => result = new BCCommonSystemUser().Find(beCondition));

			return result;
		}

		[MethodException(ExceptionVerbType.Find, ErrCode = BCConvert.MethodCode_Find + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Supported)]
		public BusinessEntityResult<List<BEAreaUser>> Find(string databaseName, BEAreaUserCondition beCondition)
		{
			var result = new BusinessEntityResult<List<BEAreaUser>>();
			this.WrapHelper(databaseName, () => result = new BCAreaUser().Find(beCondition));

			return result;
		}

		[MethodException(ExceptionVerbType.Find, ErrCode = BCConvert.MethodCode_Find + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Supported)]
		public BusinessEntityResult<List<BEBusinessAnalysisExpression>> FindBusinessAnalysisExpression(string databaseName)
		{
			var result = new BusinessEntityResult<List<BEBusinessAnalysisExpression>>();
			// Takes no condition. It returns every expression that Find_Expression yields for the
			// selected database.
			this.WrapHelper(databaseName, () => result = new BCBusinessAnalysisExpression().Find_Expression());

			return result;
		}

		[MethodException(ExceptionVerbType.Find, ErrCode = BCConvert.MethodCode_Find + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Supported)]
		public BusinessEntityResult<List<BEBusinessAnalysisItem>> FindBusinessAnalysisItem(string databaseName)
		{
			var result = new BusinessEntityResult<List<BEBusinessAnalysisItem>>();
			// Uses the same component as FindBusinessAnalysisExpression but calls its plain Find,
			// which returns the analysis items rather than the expressions.
			this.WrapHelper(databaseName, () => result = new BCBusinessAnalysisExpression().Find());

			return result;
		}

		[MethodException(ExceptionVerbType.Find, ErrCode = BCConvert.MethodCode_Find + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Supported)]
		public BusinessEntityResult<List<BEJournalNumber>> Find(string databaseName, BEJournalNumberCondition beCondition)
		{
			var result = new BusinessEntityResult<List<BEJournalNumber>>();
			this.WrapHelper(databaseName, () => result = new BCJournalNumber().Find(beCondition));

			return result;
		}

		[MethodException(ExceptionVerbType.Find, ErrCode = BCConvert.MethodCode_Find + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Supported)]
		public BusinessEntityResult<List<BETitleSet>> Find(string databaseName, BETitleSetCondition beCondition)
		{
			var result = new BusinessEntityResult<List<BETitleSet>>();
			this.WrapHelper(databaseName, () => result = new BCTitleSet().Find(beCondition));

			return result;
		}

		[MethodException(ExceptionVerbType.Find, ErrCode = BCConvert.MethodCode_Find + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Supported)]
		public BusinessEntityResult<List<BEValuationOut>> Find(string databaseName, BEValuationOutCondition beCondition)
		{
			var result = new BusinessEntityResult<List<BEValuationOut>>();
			this.WrapHelper(databaseName, () => result = new BCValuationOut().Find(beCondition));

			return result;
		}

		[MethodException(ExceptionVerbType.Find, ErrCode = BCConvert.MethodCode_Find + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Supported)]
		public BusinessEntityResult<List<BETaxInfo>> Find(string databaseName, BETaxInfoCondition beCondition)
		{
			var result = new BusinessEntityResult<List<BETaxInfo>>();
			this.WrapHelper(databaseName, () => result = new BCTaxInfo().Find(beCondition));

			return result;
		}

		[MethodException(ExceptionVerbType.Find, ErrCode = BCConvert.MethodCode_Find + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Supported)]
		public BusinessEntityResult<List<BETrialBalanceLayout>> Find(string databaseName, BETrialBalanceLayoutAndEditCondition beCondition)
		{
			var result = new BusinessEntityResult<List<BETrialBalanceLayout>>();
			this.WrapHelper(databaseName, () => result = new BCTrialBalancePattern().FindLayout(beCondition));

			return result;
		}

		[MethodException(ExceptionVerbType.Find, ErrCode = BCConvert.MethodCode_Find + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Supported)]
		public BusinessEntityResult<List<BEFinancialStatementsLayout>> Find(string databaseName, BEFinancialStatementsLayoutAndEditCondition beCondition)
		{
			var result = new BusinessEntityResult<List<BEFinancialStatementsLayout>>();
			this.WrapHelper(databaseName, () => result = new BCFinancialStatementsPattern().FindLayout(beCondition));

			return result;
		}

		[MethodException(ExceptionVerbType.Find, ErrCode = BCConvert.MethodCode_Find + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Supported)]
		public BusinessEntityResult<List<BEHs>> Find(string databaseName, BEHsCondition beCondition)
		{
			var result = new BusinessEntityResult<List<BEHs>>();
			this.WrapHelper(databaseName, () => result = new BCHs().Find(beCondition));

			return result;
		}

		[MethodException(ExceptionVerbType.Find, ErrCode = BCConvert.MethodCode_Find + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Supported)]
		public BusinessEntityResult<List<BEBudgetClass>> Find(string databaseName, BEBudgetClassCondition beCondition)
		{
			var result = new BusinessEntityResult<List<BEBudgetClass>>();
			this.WrapHelper(databaseName, () => result = new BCBudgetClass().Find(beCondition));

			return result;
		}

		#endregion

		#region Get

		/// <summary>
		/// The Get methods run with TransactionMode.Required and return results that carry lock
		/// information. forUpdate is passed straight through to the component, which decides what
		/// locking it asks for.
		/// </summary>
		[MethodException(ExceptionVerbType.Get, ErrCode = BCConvert.MethodCode_Get + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityWithLockResult<BEXComp> GetXComp(string databaseName, bool forUpdate)
		{
			var result = new BusinessEntityWithLockResult<BEXComp>();
			// With forUpdate, the lookup runs under a Required transaction, so any lock it takes
			// is held inside that transaction.
			this.WrapHelper(databaseName, () => result = new BPXComp().Get(forUpdate));

			return result;
		}

		/// <summary>
		/// The header id is forwarded unchanged. This method does no checking of id before the
		/// component call; the financing, trial-balance and financial-statement header methods
		/// below follow the same pattern.
		/// </summary>
		[MethodException(ExceptionVerbType.Get, ErrCode = BCConvert.MethodCode_Get + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityWithLockResult<BECashFlowHeader> GetCashFlowHeader(string databaseName, int id, bool forUpdate)
		{
			var result = new BusinessEntityWithLockResult<BECashFlowHeader>();
			this.WrapHelper(databaseName, () => result = new BCCashFlowPattern().GetHeader(id, forUpdate));

			return result;
		}

		[MethodException(ExceptionVerbType.Get, ErrCode = BCConvert.MethodCode_Get + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityWithLockResult<BEFinancingHeader> GetFinancingHeader(string databaseName, int id, bool forUpdate)
		{
			var result = new BusinessEntityWithLockResult<BEFinancingHeader>();
			this.WrapHelper(databaseName, () => result = new BCFinancingPattern().GetHeader(id, forUpdate));

			return result;
		}

		[MethodException(ExceptionVerbType.Get, ErrCode = BCConvert.MethodCode_Get + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityWithLockResult<BETrialBalanceHeader> GetTrialBalanceHeader(string databaseName, int id, bool forUpdate)
		{
			var result = new BusinessEntityWithLockResult<BETrialBalanceHeader>();
			this.WrapHelper(databaseName, () => result = new BCTrialBalancePattern().GetHeader(id, forUpdate));

			return result;
		}

		[MethodException(ExceptionVerbType.Get, ErrCode = BCConvert.MethodCode_Get + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityWithLockResult<BEFinancialStatementsHeader> GetFinancialStatementHeader(string databaseName, int id, bool forUpdate)
		{
			var result = new BusinessEntityWithLockResult<BEFinancialStatementsHeader>();
			this.WrapHelper(databaseName, () => result = new BCFinancialStatementsPattern().GetHeader(id, forUpdate));

			return result;
		}

		[MethodException(ExceptionVerbType.Get, ErrCode = BCConvert.MethodCode_Get + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityWithLockResult<List<BEMcaBusinessAnalysisLayout>> GetMcaBusinessAnalysisLayout(string databaseName, bool forUpdate)
		{
			var result = new BusinessEntityWithLockResult<List<BEMcaBusinessAnalysisLayout>>();
			// Returns the whole layout list in one lock result. There is no id or condition, only
			// the forUpdate flag.
			this.WrapHelper(databaseName, () => result = new BCMcaBusinessAnalysisLayout().Get(forUpdate));

			return result;
		}

		[MethodException(ExceptionVerbType.Get, ErrCode = BCConvert.MethodCode_Get + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityWithLockResult<List<BEMcaBusinessAnalysisInputItem>> GetMcaBusinessAnalysisInputItem(string databaseName, bool forUpdate)
		{
			var result = new BusinessEntityWithLockResult<List<BEMcaBusinessAnalysisInputItem>>();
			this.WrapHelper(databaseName, () => result = new BCMcaBusinessAnalysisInputItem().Get(forUpdate));

			return result;
		}

		#endregion

		#region Create

		/// <summary>
		/// The BatchCreate overloads are selected by the element type of the list argument, and
		/// some also take a BEComp that is passed alongside the list. All use
		/// MethodCode_BatchCreate and a Required transaction, so a batch is handled inside a single
		/// transaction per call.
		/// </summary>
		[MethodException(ExceptionVerbType.Create, ErrCode = BCConvert.MethodCode_BatchCreate + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<List<BEHs>> BatchCreate(string databaseName, List<BEHs> beHsList)
		{
			var result = new BusinessEntityResult<List<BEHs>>();
			this.WrapHelper(databaseName, () => result = new BCHs().BatchCreate(beHsList));

			return result;
		}

		[MethodException(ExceptionVerbType.Create, ErrCode = BCConvert.MethodCode_BatchCreate + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<List<BEBu>> BatchCreate(string databaseName, BEComp beComp, List<BEBu> beBuList)
		{
			var result = new BusinessEntityResult<List<BEBu>>();
			// Business units, accounts and sub-accounts are created through internal components
			// obtained from BCFactory.Instance, calling their BatchCreate_Internal entry points,
			// rather than through a directly constructed component.
			this.WrapHelper(databaseName, () => result = BCFactory.Instance.CreateBCBuInternal().BatchCreate_Internal(beComp, beBuList));

			return result;
		}

		[MethodException(ExceptionVerbType.Create, ErrCode = BCConvert.MethodCode_BatchCreate + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<List<BEKmk>> BatchCreate(string databaseName, BEComp beComp, List<BEKmk> beKmkList)
		{
			var result = new BusinessEntityResult<List<BEKmk>>();
			this.WrapHelper(databaseName, () => result = BCFactory.Instance.CreateBCKmkInternal().BatchCreate_Internal(beComp, beKmkList));

			return result;
		}

		[MethodException(ExceptionVerbType.Create, ErrCode = BCConvert.MethodCode_BatchCreate + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<List<BEHojo>> BatchCreate(string databaseName, BEComp beComp, List<BEHojo> beHojoList)
		{
			var result = new BusinessEntityResult<List<BEHojo>>();
			this.WrapHelper(databaseName, () => result = BCFactory.Instance.CreateBCHojoInternal().BatchCreate_Internal(beComp, beHojoList));

			return result;
		}

		/// <summary>
		/// Beginning balances return a plain BusinessResult with no entity list. A caller can read
		/// only the status and error information, not the created rows.
		/// </summary>
		[MethodException(ExceptionVerbType.Create, ErrCode = BCConvert.MethodCode_BatchCreate + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessResult BatchCreate(string databaseName, BEComp beComp, List<BEBeginningBalance> beBeginningBalanceList)
		{
			var result = new BusinessResult();
			this.WrapHelper(databaseName, () => result = new BCBeginningBalance().BatchCreate(beComp, beBeginningBalanceList));

			return result;
		}

		[MethodException(ExceptionVerbType.Create, ErrCode = BCConvert.MethodCode_BatchCreate + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<List<BERem>> BatchCreate(string databaseName, List<BERem> beRemList)
		{
			var result = new BusinessEntityResult<List<BERem>>();
			this.WrapHelper(databaseName, () => result = new BCRem().BatchCreate(beRemList));

			return result;
		}

		[MethodException(ExceptionVerbType.Create, ErrCode = BCConvert.MethodCode_BatchCreate + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<List<BEAuto>> BatchCreate(string databaseName, List<BEAuto> beAutoList)
		{
			var result = new BusinessEntityResult<List<BEAuto>>();
			this.WrapHelper(databaseName, () => result = new BCAuto().BatchCreate(beAutoList));

			return result;
		}

		[MethodException(ExceptionVerbType.Create, ErrCode = BCConvert.MethodCode_BatchCreate + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<List<BEReserve>> BatchCreate(string databaseName, List<BEReserve> beReserveList)
		{
			var result = new BusinessEntityResult<List<BEReserve>>();
			this.WrapHelper(databaseName, () => result = new BCReserve().BatchCreate(beReserveList));

			return result;
		}

		[MethodException(ExceptionVerbType.Create, ErrCode = BCConvert.MethodCode_BatchCreate + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<List<BEBuGroup>> BatchCreate(string databaseName, BEComp beComp, List<BEBuGroup> beBuGroupList)
		{
			var result = new BusinessEntityResult<List<BEBuGroup>>();
			this.WrapHelper(databaseName, () => result = new BCBuGroup().BatchCreate(beComp, beBuGroupList));

			return result;
		}

		[MethodException(ExceptionVerbType.Create, ErrCode = BCConvert.MethodCode_BatchCreate + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessResult BatchCreate(string databaseName, BEComp beComp, List<BEBudgetRemItem> beBudgetRemItemList, List<BEBudget> beBudgetList)
		{
			var result = new BusinessResult();
			// Two lists are passed together, budget rem items and budgets. The component receives
			// both in one call inside the same session, with beComp passed alongside.
			this.WrapHelper(databaseName, () => result = new BCBudget().BatchCreate(beComp, beBudgetRemItemList, beBudgetList));

			return result;
		}

		[MethodException(ExceptionVerbType.Create, ErrCode = BCConvert.MethodCode_BatchCreate + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessResult BatchCreate(string databaseName, BEComp beComp, List<BEPastZan> bePastZanList)
		{
			var result = new BusinessResult();
			this.WrapHelper(databaseName, () => result = new BCPastZan().BatchCreate(beComp, bePastZanList));

			return result;
		}

		[MethodException(ExceptionVerbType.Create, ErrCode = BCConvert.MethodCode_BatchCreate + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<List<BEHsJournalHeaderLinkInfo>> BatchCreate(string databaseName, List<BEHsJournalHeaderLinkInfo> beHsJournalHeaderLinkInfo)
		{
			var result = new BusinessEntityResult<List<BEHsJournalHeaderLinkInfo>>();
			this.WrapHelper(databaseName, () => result = new BCHsJournalHeaderLinkInfo().BatchCreate(beHsJournalHeaderLinkInfo));

			return result;
		}

		[MethodException(ExceptionVerbType.Create, ErrCode = BCConvert.MethodCode_BatchCreate + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<List<BEBankTransfer>> BatchCreate(string databaseName, List<BEBankTransfer> beBankTransferList)
		{
			var result = new BusinessEntityResult<List<BEBankTransfer>>();
			// Bank transfers go through UnSafeBatchCreate on BCBank's sibling component. The
			// method name is kept as it stands, and the list is forwarded as received.
			this.WrapHelper(databaseName, () => result = new BCBankTransfer().UnSafeBatchCreate(beBankTransferList));

			return result;
		}

		[MethodException(ExceptionVerbType.Create, ErrCode = BCConvert.MethodCode_BatchCreate + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<List<BEBankInformation>> BatchCreate(string databaseName, List<BEBankInformation> beBankInformationList)
		{
			var result = new BusinessEntityResult<List<BEBankInformation>>();
			// Bank information is stored through BatchCreateBankInformationWithoutOpLog, so this
			// path uses a different component entry point than the ordinary bank create.
			this.WrapHelper(databaseName, () => result = new BCBank().BatchCreateBankInformationWithoutOpLog(beBankInformationList));

			return result;
		}

		/// <summary>
		/// Single-entity Create overloads, again chosen by argument type. The cash-flow,
		/// financing-item and area-user ones construct their component directly and report
		/// MethodCode_Create.
		/// </summary>
		[MethodException(ExceptionVerbType.Create, ErrCode = BCConvert.MethodCode_Create + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<BECashFlowItem> Create(string databaseName, BECashFlowItem beCashFlowItem)
		{
			var result = new BusinessEntityResult<BECashFlowItem>();
			this.WrapHelper(databaseName, () => result = new BCCashFlowItem().Create(beCashFlowItem));

			return result;
		}

		[MethodException(ExceptionVerbType.Create, ErrCode = BCConvert.MethodCode_Create + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<BEFinancingItem> Create(string databaseName, BEFinancingItem beFinancingItem)
		{
			var result = new BusinessEntityResult<BEFinancingItem>();
			this.WrapHelper(databaseName, () => result = new BCFinancingItem().Create(beFinancingItem));

			return result;
		}

		[MethodException(ExceptionVerbType.Create, ErrCode = BCConvert.MethodCode_Create + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<BEAreaUser> Create(string databaseName, BEAreaUser beAreaUser)
		{
			var result = new BusinessEntityResult<BEAreaUser>();
			this.WrapHelper(databaseName, () => result = new BCAreaUser().Create(beAreaUser));

			return result;
		}

		[MethodException(ExceptionVerbType.Create, ErrCode = BCConvert.MethodCode_Create + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<List<BEMasterLog>> Create(string databaseName, List<BEMasterLog> beMasterLogList)
		{
			var result = new BusinessEntityResult<List<BEMasterLog>>();
			// Master-log entries are written through the internal component's Create_Internal with
			// false as its second argument, and the list is returned in the result.
			this.WrapHelper(databaseName, () => result = BCFactory.Instance.CreateBCMasterLogInternal().Create_Internal(beMasterLogList, false));

			return result;
		}

		[MethodException(ExceptionVerbType.Create, ErrCode = BCConvert.MethodCode_Create + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<List<BEAreaUser>> UnSafeCreate(string databaseName, List<BEAreaUser> beAreaUserList)
		{
			var result = new BusinessEntityResult<List<BEAreaUser>>();
			// Area users in bulk go through UnSafeCreate_Internal on the internal area-user
			// component, unlike the single-user Create above, which uses BCAreaUser.Create.
			this.WrapHelper(databaseName, () => result = BCFactory.Instance.CreateBCAreaUserInternal().UnSafeCreate_Internal(beAreaUserList));

			return result;
		}

		[MethodException(ExceptionVerbType.Create, ErrCode = BCConvert.MethodCode_Create + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<BEBankAccountInformation> Create(string databaseName, BEBankAccount beBankAccount, string bankCode, string branchName, string branchCode)
		{
			var result = new BusinessEntityResult<BEBankAccountInformation>();
			// Besides the account entity, the bank code, branch name and branch code are passed as
			// separate strings. The result type is BEBankAccountInformation, not the BEBankAccount
			// that was passed in.
			this.WrapHelper(databaseName, () => result = new BCBank().CreateAccount(beBankAccount, bankCode, branchName, branchCode));

			return result;
		}

		/// <summary>
		/// Although this creates one title set, the error code is built from MethodCode_BatchCreate
		/// ("BCCNV601" plus "900"). The list-condition and reserve overloads below do the same.
		/// </summary>
		[MethodException(ExceptionVerbType.Create, ErrCode = BCConvert.MethodCode_BatchCreate + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<BETitleSet> Create(string databaseName, BETitleSet beTitleSet)
		{
			var result = new BusinessEntityResult<BETitleSet>();
			this.WrapHelper(databaseName, () => result = new BCTitleSet().Create(beTitleSet));

			return result;
		}

		[MethodException(ExceptionVerbType.Create, ErrCode = BCConvert.MethodCode_BatchCreate + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<BEListCondition> Create(string databaseName, BEListCondition beListCondition)
		{
			var result = new BusinessEntityResult<BEListCondition>();
			this.WrapHelper(databaseName, () => result = BCFactory.Instance.CreateBCListCondition().Create(beListCondition));

			return result;
		}

		[MethodException(ExceptionVerbType.Create, ErrCode = BCConvert.MethodCode_BatchCreate + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<List<BEReserveKmkHojo>> Create(string databaseName, ReserveKmkHojoType type, List<BEReserveKmkHojo> beReserveKmkHojoList)
		{
			var result = new BusinessEntityResult<List<BEReserveKmkHojo>>();
			// Despite the Create name and verb, this overload calls BatchModify on the reserve
			// component, passing the ReserveKmkHojoType first and then the list.
			this.WrapHelper(databaseName, () => result = new BCReserveKmkHojo().BatchModify(type, beReserveKmkHojoList));

			return result;
		}

		[MethodException(ExceptionVerbType.Create, ErrCode = BCConvert.MethodCode_Create + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<List<BEDateZan>> Create(string databaseName, List<BEDateZan> beDateZanList)
		{
			var result = new BusinessEntityResult<List<BEDateZan>>();
			// Daily balance rows are created through the internal date-zan component's
			// Create_Internal. It is the one list Create here that reports MethodCode_Create.
			this.WrapHelper(databaseName, () => result = BCFactory.Instance.CreateBCDateZanInternal().Create_Internal(beDateZanList));

			return result;
		}

		/// <summary>
		/// Creates a data area from its setup without WrapHelper. No databaseName is taken and no
		/// session is opened here; the component is called in whatever context the caller is
		/// already in.
		/// </summary>
		[MethodException(ExceptionVerbType.Create, ErrCode = BCConvert.MethodCode_Create + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<BECommonDataArea> Create(BECommonDataAreaSetup beSetup)
		{
			var bc = new BCCommonDataArea();
			return bc.Create(beSetup);
		}

		/// <summary>
		/// Finishes creating a data area, also without WrapHelper. databaseName is passed directly
		/// to the two component calls, and the area users are corrected before the state change, in
		/// that order.
		/// </summary>
		[MethodException(ExceptionVerbType.Create, ErrCode = BCConvert.MethodCode_Create + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<BECommonDataArea> CompleteCreation(string databaseName)
		{
			BCCommonDataArea bc = new BCCommonDataArea();

			// データ領域の生成で使用するAreaUserテーブルはPCAサービスの仕様に合わせて整備する
			bc.CorrectAreaUsers_Internal(databaseName, adjustUnUser: true);

			// データ領域の状態を「生成中」から「生成完了」へ変更する
			return bc.CompleteCreation(databaseName);
		}
		#endregion

		#region Modify

		/// <summary>
		/// Applies a modified company record and then keeps related data in step, in this order.
		/// First the company itself is updated. Then the common data area's IntegrationId is
		/// pointed at the company Guid, the caller's data version is restored and saved, and
		/// finally the month ranges are updated. Each step returns early on error, so later steps
		/// are skipped once one fails.
		/// </summary>
		[MethodException(ExceptionVerbType.Modify, ErrCode = BCConvert.MethodCode_Modify + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<BEComp> Modify(string databaseName, BEXComp beXComp)
		{
			var result = new BusinessEntityResult<BEComp>();
			this.WrapHelper(databaseName, () =>
			{
				// The incoming DataVersion is saved before Modify_Internal runs. It is written
				// back onto the result target before UpdateDataVersion_Internal, so the stored
				// version is the one the caller sent.
				string currentDataVersion = beXComp.Comp.DataVersion;
				result = BCFactory.Instance.CreateBCCompInternal().Modify_Internal(beXComp.Comp, false);
				// A return inside the lambda leaves only the lambda. WrapHelper still closes the
				// session, and the outer method returns whatever result holds at that point.
				if (result.Status == BusinessStatus.Error)
					return;

				BCCommonDataArea commonBc = new BCCommonDataArea();

				BECommonDataArea currentData = commonBc.GetByName_Internal(databaseName, null, false);
				// The common data area record found by name is linked to the company by copying
				// the Guid of the company returned by Modify_Internal into its IntegrationId.
				currentData.IntegrationId = result.Target.Guid;

				var updateResult = commonBc.Modify(currentData);
				if (updateResult.Status == BusinessStatus.Error)
				{
					// Only three characters of the inner error code are copied, and the whole
					// inner result is kept in InnerResult. For a code shaped like this class's
					// own, such as "BCCNV020900", Substring(8, 3) gives "900". A code shorter than
					// eleven characters would make Substring throw.
					result.SetErrorInfo(updateResult.ErrorCode.Substring(8, 3), updateResult.ErrorMessage);
					result.InnerResult = updateResult;
					return;
				}

				result.Target.DataVersion = currentDataVersion;
				// result is replaced here, so from this point it holds the outcome of the
				// data-version update rather than the earlier company modify.
				result = BCFactory.Instance.CreateBCCompInternal().UpdateDataVersion_Internal(result.Target);
				if (result.Status == BusinessStatus.Error)
					return;

				// The month ranges are checked against the start and end dates of the Comp the
				// caller passed in, not against the target returned by the earlier steps.
				var monthRangesResult = BCFactory.Instance.CreateBCMonthRangeInternal().Modify_Internal(beXComp.MonthRanges, beXComp.Comp.StartDate, beXComp.Comp.EndDate);
				if (monthRangesResult.Status == BusinessStatus.Error)
				{
					// Same error mapping as for the data-area update: characters 8 to 10 of the
					// month-range error code become the outer error code, and the month-range
					// result is kept in InnerResult.
					result.SetErrorInfo(monthRangesResult.ErrorCode.Substring(8, 3), monthRangesResult.ErrorMessage);
					result.InnerResult = monthRangesResult;
					return;
				}
			});
			return result;
		}

		/// <summary>
		/// The remaining Modify overloads are chosen by argument type and forward the entity or
		/// list unchanged to one component call, all under MethodCode_Modify and a Required
		/// transaction.
		/// </summary>
		[MethodException(ExceptionVerbType.Modify, ErrCode = BCConvert.MethodCode_Modify + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<BEBuGroup> Modify(string databaseName, BEBuGroup beBuGroup)
		{
			var result = new BusinessEntityResult<BEBuGroup>();
			this.WrapHelper(databaseName, () => result = new BCBuGroup().Modify(beBuGroup));

			return result;
		}

		[MethodException(ExceptionVerbType.Modify, ErrCode = BCConvert.MethodCode_Modify + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<BECashFlowItem> Modify(string databaseName, BECashFlowItem beCashFlowItem)
		{
			var result = new BusinessEntityResult<BECashFlowItem>();
			this.WrapHelper(databaseName, () => result = new BCCashFlowItem().Modify(beCashFlowItem));

			return result;
		}

		[MethodException(ExceptionVerbType.Modify, ErrCode = BCConvert.MethodCode_Modify + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<BEFinancingItem> Modify(string databaseName, BEFinancingItem beFinancingItem)
		{
			var result = new BusinessEntityResult<BEFinancingItem>();
			this.WrapHelper(databaseName, () => result = new BCFinancingItem().Modify(beFinancingItem));

			return result;
		}

		[MethodException(ExceptionVerbType.Modify, ErrCode = BCConvert.MethodCode_Modify + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<BECommonProgramLevel> Modify(string databaseName, BECommonProgramLevel beCommonPrgramLevel)
		{
			var result = new BusinessEntityResult<BECommonProgramLevel>();
			this.WrapHelper(databaseName, () => result = new BCCommonProgramLevel().Modify(beCommonPrgramLevel));

			return result;
		}

		[MethodException(ExceptionVerbType.Modify, ErrCode = BCConvert.MethodCode_Modify + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<BEAreaUser> Modify(string databaseName, BEAreaUser beAreaUser)
		{
			var result = new BusinessEntityResult<BEAreaUser>();
			this.WrapHelper(databaseName, () => result = new BCAreaUser().Modify(beAreaUser));

			return result;
		}

		[MethodException(ExceptionVerbType.Modify, ErrCode = BCConvert.MethodCode_Modify + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<List<BEBusinessAnalysisExpression>> Modify(string databaseName, List<BEBusinessAnalysisExpression> beBusinessAnalysisExpressionList)
		{
			var result = new BusinessEntityResult<List<BEBusinessAnalysisExpression>>();
			this.WrapHelper(databaseName, () => result = new BCBusinessAnalysisExpression().ModifyExpression(beBusinessAnalysisExpressionList));

			return result;
		}

		[MethodException(ExceptionVerbType.Modify, ErrCode = BCConvert.MethodCode_Modify + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<BEBusinessAnalysisItem> Modify(string databaseName, BEBusinessAnalysisItem beBusinessAnalysisItem)
		{
			var result = new BusinessEntityResult<BEBusinessAnalysisItem>();
			this.WrapHelper(databaseName, () => result = new BCBusinessAnalysisExpression().Modify(beBusinessAnalysisItem));

			return result;
		}

		[MethodException(ExceptionVerbType.Modify, ErrCode = BCConvert.MethodCode_Modify + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<BEJournalNumber> Modify(string databaseName, BEJournalNumber beJournalNumber)
		{
			var result = new BusinessEntityResult<BEJournalNumber>();
			// Journal numbers go through the internal component's Modify_Internal with false as
			// the second argument, in the same way the company modify above calls its internal
			// component.
			this.WrapHelper(databaseName, () => result = BCFactory.Instance.CreateBCJournalNumberInternal().Modify_Internal(beJournalNumber, false));

			return result;
		}

		[MethodException(ExceptionVerbType.Modify, ErrCode = BCConvert.MethodCode_Modify + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<BETitleSet> Modify(string databaseName, BETitleSet beTitleSet)
		{
			var result = new BusinessEntityResult<BETitleSet>();
			this.WrapHelper(databaseName, () => result = new BCTitleSet().Modify(beTitleSet));

			return result;
		}

		[MethodException(ExceptionVerbType.Modify, ErrCode = BCConvert.MethodCode_Modify + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<BEValuationOut> Modify(string databaseName, BEValuationOut beValuationOut)
		{
			var result = new BusinessEntityResult<BEValuationOut>();
			this.WrapHelper(databaseName, () => result = new BCValuationOut().Modify(beValuationOut));

			return result;
		}

		[MethodException(ExceptionVerbType.Modify, ErrCode = BCConvert.MethodCode_Modify + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<List<BETaxInfo>> Modify(string databaseName, List<BETaxInfo> beTaxInfoList)
		{
			var result = new BusinessEntityResult<List<BETaxInfo>>();
			this.WrapHelper(databaseName, () => result = new BCTaxInfo().Modify(beTaxInfoList));

			return result;
		}

		/// <summary>
		/// The pattern overloads for trial balance, financial statements, cash flow and financing
		/// pass an OperationType with a header and an edit item. The component decides what that
		/// operation does; the financial-statements one also passes a BookType.
		/// </summary>
		[MethodException(ExceptionVerbType.Modify, ErrCode = BCConvert.MethodCode_Modify + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<BETrialBalancePattern> Modify(string databaseName, OperationType operationType, BETrialBalanceHeader beHeader, BETrialBalanceEditItem beEditItem)
		{
			var result = new BusinessEntityResult<BETrialBalancePattern>();
			this.WrapHelper(databaseName, () => result = new BCTrialBalancePattern().Modify(operationType, beHeader, beEditItem));

			return result;
		}

		[MethodException(ExceptionVerbType.Modify, ErrCode = BCConvert.MethodCode_Modify + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<BEFinancialStatementsPattern> Modify(string databaseName, OperationType operationType, BEFinancialStatementsHeader beHeader, BEFinancialStatementsEditItem beEditItem, BookType bookType)
		{
			var result = new BusinessEntityResult<BEFinancialStatementsPattern>();
			this.WrapHelper(databaseName, () => result = new BCFinancialStatementsPattern().Modify(operationType, beHeader, beEditItem, bookType));

			return result;
		}

		[MethodException(ExceptionVerbType.Modify, ErrCode = BCConvert.MethodCode_Modify + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<BECashFlowPattern> Modify(string databaseName, OperationType operationType, BECashFlowHeader beHeader, BECashFlowEdit beEditItem)
		{
			var result = new BusinessEntityResult<BECashFlowPattern>();
			this.WrapHelper(databaseName, () => result = new BCCashFlowPattern().Modify(operationType, beHeader, beEditItem));

			return result;
		}

		[MethodException(ExceptionVerbType.Modify, ErrCode = BCConvert.MethodCode_Modify + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<BEFinancingPattern> Modify(string databaseName, OperationType operationType, BEFinancingHeader beHeader, BEFinancingEdit beEditItem)
		{
			var result = new BusinessEntityResult<BEFinancingPattern>();
			this.WrapHelper(databaseName, () => result = new BCFinancingPattern().Modify(operationType, beHeader, beEditItem));

			return result;
		}

		/// <summary>
		/// Unlike the other methods, the result object is kept and only its BusinessValue is set.
		/// The value comes from the id generator's NewInCurrentSession for tableName and id, run
		/// inside the session opened on databaseName, and the result's other fields stay as
		/// constructed.
		/// </summary>
		[MethodException(ExceptionVerbType.Modify, ErrCode = BCConvert.MethodCode_Modify + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessIntResult ModifyMaxId(string databaseName, string tableName, int id)
		{
			var result = new BusinessIntResult();
			this.WrapHelper(databaseName, () => result.BusinessValue = new DAIdGenerator().NewInCurrentSession(tableName, id));

			return result;
		}

		[MethodException(ExceptionVerbType.Modify, ErrCode = BCConvert.MethodCode_Modify + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<BEHs> ModifyOutputTimeCount(string databaseName, BEHs beHs)
		{
			var result = new BusinessEntityResult<BEHs>();
			// Only the output time count of the given entity is updated, through
			// BCHs.ModifyOutputTimeCount; other fields are not passed to a general Modify here.
			this.WrapHelper(databaseName, () => result = new BCHs().ModifyOutputTimeCount(beHs));

			return result;
		}

		[MethodException(ExceptionVerbType.Modify, ErrCode = BCConvert.MethodCode_Modify + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<BEBudgetClass> Modify(string databaseName, BEBudgetClass beBudgetClass)
		{
			var result = new BusinessEntityResult<BEBudgetClass>();
			this.WrapHelper(databaseName, () => result = new BCBudgetClass().Modify(beBudgetClass));

			return result;
		}

		[MethodException(ExceptionVerbType.Modify, ErrCode = BCConvert.MethodCode_Modify + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<List<BEMcaBusinessAnalysisLayout>> Modify(string databaseName, List<BEMcaBusinessAnalysisLayout> mcaBusinessAnalysisLayoutList)
		{
			var result = new BusinessEntityResult<List<BEMcaBusinessAnalysisLayout>>();
			this.WrapHelper(databaseName, () => result = new BCMcaBusinessAnalysisLayout().Modify(mcaBusinessAnalysisLayoutList));

			return result;
		}

		[MethodException(ExceptionVerbType.Modify, ErrCode = BCConvert.MethodCode_Modify + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<List<BEMcaBusinessAnalysisInputItem>> Modify(string databaseName, List<BEMcaBusinessAnalysisInputItem> mcaBusinessAnalysisInputItemList)
		{
			var result = new BusinessEntityResult<List<BEMcaBusinessAnalysisInputItem>>();
			this.WrapHelper(databaseName, () => result = new BCMcaBusinessAnalysisInputItem().Modify(mcaBusinessAnalysisInputItemList));

			return result;
		}

		#endregion

		#region ChangeCode

		[MethodException(ExceptionVerbType.ChangeCode, ErrCode = BCConvert.MethodCode_ChangeCode + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<BECashFlowItem> ChangeCode(string databaseName, BECashFlowItem beCashFlowItem)
		{
			var result = new BusinessEntityResult<BECashFlowItem>();
			this.WrapHelper(databaseName, () => result = new BCCashFlowItem().ChangeCode(beCashFlowItem));

			return result;
		}

		[MethodException(ExceptionVerbType.ChangeCode, ErrCode = BCConvert.MethodCode_ChangeCode + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<BEFinancingItem> ChangeCode(string databaseName, BEFinancingItem beFinancingItem)
		{
			var result = new BusinessEntityResult<BEFinancingItem>();
			this.WrapHelper(databaseName, () => result = new BCFinancingItem().ChangeCode(beFinancingItem));

			return result;
		}
		#endregion

		#region Initialize

		/// <summary>
		/// The Initialize methods take only a database name and report MethodCode_Initialize with
		/// the Create verb. Each runs one component Initialize inside a session.
		/// </summary>
		[MethodException(ExceptionVerbType.Create, ErrCode = BCConvert.MethodCode_Initialize + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<List<BEPastCompTerm>> InitializePastCompTerm(string databaseName)
		{
			var result = new BusinessEntityResult<List<BEPastCompTerm>>();
			this.WrapHelper(databaseName, () => result = new BCPastCompTerm().Initialize());

			return result;
		}

		[MethodException(ExceptionVerbType.Create, ErrCode = BCConvert.MethodCode_Initialize + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessResult InitializeBusinessAnalysisItem(string databaseName)
		{
			var result = new BusinessResult();
			this.WrapHelper(databaseName, () => result = new BCBusinessAnalysisExpression().Initialize());

			return result;
		}
		#endregion

		#region Exclusive

		/// <summary>
		/// Locking and unlocking an exclusive record both report MethodCode_Unlock, so their error
		/// codes are both "BCCNV100900".
		/// </summary>
		[MethodException(ExceptionVerbType.Erase, ErrCode = BCConvert.MethodCode_Unlock + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BIExclusiveRecordResult LockExclusiveRecord(string databaseName, BEExclusiveRecord beExclusiveRecord)
		{
			var result = new BIExclusiveRecordResult();
			// The lock outcome comes back as a BIExclusiveRecordResult from BCExclusiveRecord.Lock
			// and is returned unchanged.
			this.WrapHelper(databaseName, () => result = new BCExclusiveRecord().Lock(beExclusiveRecord));

			return result;
		}

		[MethodException(ExceptionVerbType.Lock, ErrCode = BCConvert.MethodCode_Unlock + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessResult UnlockExclusiveRecord(string databaseName, BEExclusiveRecord beExclusiveRecord)
		{
			var result = new BusinessResult();
			this.WrapHelper(databaseName, () => result = new BCExclusiveRecord().Unlock(beExclusiveRecord));

			return result;
		}

		[MethodException(ExceptionVerbType.Lock, ErrCode = BCConvert.MethodCode_Unlock + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessResult UnlockCommonDataArea(string databaseName)
		{
			var result = new BusinessResult();
			// The lambda does not assign result, so the caller always gets the BusinessResult
			// built above. Only an exception from Unlock reaches the caller.
			this.WrapHelper(databaseName, () => new BCCommonDataArea().Unlock(databaseName));

			return result;
		}

		#endregion

		#region Erase

		/// <summary>
		/// Erases operation-log entries up to the current time inside a session on databaseName.
		/// After that session has closed, it shrinks the database's transaction log.
		/// </summary>
		[MethodException(ExceptionVerbType.Erase, ErrCode = BCConvert.MethodCode_Erase + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessIntResult EraseLog(string databaseName)
		{
			var result = new BusinessIntResult();
			// DateTime.Now is read when the lambda runs, inside the session, and is passed to the
			// erase as its cut-off.
			this.WrapHelper(databaseName, () => result = new BCOperationLog().Erase(DateTime.Now));

			// The shrink runs after the session has closed, and only when a database name is
			// given. It does not look at the erase status, so it still runs after an erase that
			// reported an error.
			if (!string.IsNullOrEmpty(databaseName))
			{
				var db = new BCDatabaseManager();
				db.ShrinkTransactionLog(databaseName);
			}

			return result;
		}

		#endregion

		#region Entry

		/// <summary>
		/// isSystem picks the component entry point: EntryForSystem when true, Entry otherwise.
		/// Both go through the same session handling on databaseName.
		/// </summary>
		[MethodException(ExceptionVerbType.Create, ErrCode = BCConvert.MethodCode_Entry + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessEntityResult<BEOperationLog> CreateOperationLog(string databaseName, BEOperationLog beOperationLog, bool isSystem)
		{
			var result = new BusinessEntityResult<BEOperationLog>();
			if (isSystem)
				this.WrapHelper(databaseName, () => result = new BCOperationLog().EntryForSystem(beOperationLog));
			else
				this.WrapHelper(databaseName, () => result = new BCOperationLog().Entry(beOperationLog));
			return result;
		}
		#endregion

		#region Transfer

		/// <summary>
		/// Journals are posted through BCJournal.UnSafeTransfer, with writeLog forwarded unchanged,
		/// as one call inside a Required transaction.
		/// </summary>
		[MethodException(ExceptionVerbType.Execute, ErrCode = BCConvert.MethodCode_Transfer + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessResult UnSafeTransfer(string databaseName, List<BEJournal> beJournalList, bool writeLog)
		{
			var result = new BusinessResult();
			this.WrapHelper(databaseName, () => result = new BCJournal().UnSafeTransfer(beJournalList, writeLog));

			return result;
		}

		#endregion

		#region CalculateDateZan
		/// <summary>
		/// Recomputes daily balance data between fromDate and toDate through BCMaintenance. The
		/// dates are forwarded as given, and the Subject names the data for error messages.
		/// </summary>
		[MethodException(ExceptionVerbType.Modify, ErrCode = BCConvert.MethodCode_CalculateDateZan + BCConvert.ExpErrCode, Subject = "日次発生データ")]
		[TransactionSupportAttribute(TransactionMode.Required)]
		public BusinessResult CalculateDateZan(string databaseName, IntDate fromDate, IntDate toDate)
		{
			var result = new BusinessResult();
			this.WrapHelper(databaseName, () => result = new BCMaintenance().CalculateDateZan(fromDate, toDate));

			return result;
		}

		#endregion

		#region Backup

		/// <summary>
		/// The backup methods each open and close their own legacy master session, so no session
		/// spans two calls. Apart from BeginBackup, which takes a condition, each is addressed by a
		/// backupKey string, and this class carries nothing else between them.
		/// </summary>
		[MethodException(ExceptionVerbType.Other, ErrCode = BCConvert.MethodCode_BeginBackup + BCConvert.ExpErrCode)]
		[TransactionSupportAttribute(TransactionMode.NotSupported)]
		public BIBackupResult BeginBackup(string databaseName, BEBackupCondition beCondition)
		{
			// Starts as null rather than an empty result. A null is returned only if the lambda
			// never assigns, which here happens only when the component throws, and then the
			// exception propagates instead.
			BIBackupResult result = null;
			this.WrapLegacyHelper(databaseName, () => result = new BCBackup().BeginBackup(beCondition));

			return result;
		}

		/// <summary>
		/// Unlike most backup methods, FindAllTables and EndBackup have no TransactionSupport
		/// attribute; the other four declare NotSupported.
		/// </summary>
		[MethodException(ExceptionVerbType.Find, ErrCode = BCConvert.MethodCode_FindAllTables + BCConvert.ExpErrCode, Subject = "バックアップテーブル")]
		public BIBackupResult FindAllTables(string databaseName, string backupKey)
		{
			BIBackupResult result = null;
			this.WrapLegacyHelper(databaseName, () => result = new BCBackup().FindAllTables(backupKey));

			return result;
		}

		[MethodException(ExceptionVerbType.Execute, ErrCode = BCConvert.MethodCode_ExportTable + BCConvert.ExpErrCode, Subject = "バックアップテーブルの抽出")]
		[TransactionSupportAttribute(TransactionMode.NotSupported)]
		public BIBackupResult ExportTable(string databaseName, string backupKey, string tableName)
		{
			BIBackupResult result = null;
			this.WrapLegacyHelper(databaseName, () => result = new BCBackup().ExportTable(backupKey, tableName));

			return result;
		}

		[MethodException(ExceptionVerbType.Get, ErrCode = BCConvert.MethodCode_GetTableBlock + BCConvert.ExpErrCode, Subject = "バックアップデータ")]
		[TransactionSupportAttribute(TransactionMode.NotSupported)]
		public BIBackupResult GetTableBlock(string databaseName, string backupKey, string tableName, long dataOffset, long dataSize)
		{
			BIBackupResult result = null;
			// dataOffset and dataSize are forwarded as given, with no range checking here. Reading
			// a table in pieces means the caller chooses each offset and size.
			this.WrapLegacyHelper(databaseName, () => result = new BCBackup().GetTableBlock(backupKey, tableName, dataOffset, dataSize));

			return result;
		}

		[MethodException(ExceptionVerbType.Erase, ErrCode = BCConvert.MethodCode_CleanupTable + BCConvert.ExpErrCode, Subject = "バックアップデータ")]
		[TransactionSupportAttribute(TransactionMode.NotSupported)]
		public BusinessResult CleanupTable(string databaseName, string backupKey, string tableName)
		{
			BusinessResult result = null;
			// Cleans up one exported table for a backup key; the result type is a plain
			// BusinessResult without backup data.
			this.WrapLegacyHelper(databaseName, () => result = new BCBackup().CleanupTable(backupKey, tableName));

			return result;
		}

		[MethodException(ExceptionVerbType.Other, ErrCode = BCConvert.MethodCode_EndBackup + BCConvert.ExpErrCode)]
		public BusinessResult EndBackup(string databaseName, string backupKey)
		{
			BusinessResult result = null;
			this.WrapLegacyHelper(databaseName, () => result = new BCBackup().EndBackup(backupKey));

			return result;
		}

		#endregion

		#region データ領域変換

		/// <summary>
		///     データ領域をコンバートする
		/// </summary>
		/// <param name="beSetup"></param>
		[MethodException(ExceptionVerbType.Execute, ErrCode = BCConvert.MethodCode_ConvertDataArea + BCConvert.ExpErrCode)]
		[TransactionSupport(TransactionMode.NotSupported)]
		public BusinessResult ConvertDataArea(BECommonDataAreaSetup beSetup)
		{
			// Runs the conversion as four steps on one method context: validate, lock the target
			// data area, convert, unlock. Each step's result replaces result, and an error returns
			// at once. An error from Convert therefore returns before UnlockTargetDataArea runs,
			// so unlocking happens only after a successful conversion.
			var result = new BusinessResult();

			// The context is created with the initial result and receives the setup and the method
			// code through the object initializer, before any step is called.
			var methodContext = new BCConvertMethodContext(result) { CommonDataAreaSetup = beSetup, MethodCode = BCConvert.MethodCode_ConvertDataArea };

			result = methodContext.ValidateForConvertDataArea();
			if (result.Status == BusinessStatus.Error) return result;
			
			result = methodContext.LockTargetDataArea();
            if (result.Status == BusinessStatus.Error) return result;
			
			result = methodContext.Convert(); 
            if (result.Status == BusinessStatus.Error) return result;

			// The unlock result is returned directly without a status check, so it decides the
			// outcome of a conversion whose earlier steps all succeeded.
			return methodContext.UnlockTargetDataArea();
		}

		#endregion

		#region 会社情報・レジストリ関連の更新

		/// <summary>
		/// 会社情報リストア後の処理
		/// </summary>
		/// <param name="databaseName"></param>
		/// <param name="dataVersion"></param>
		/// <returns></returns>
		[MethodException(ExceptionVerbType.Modify, ErrCode = BCConvert.MethodCode_UpdateData + BCConvert.ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		public BusinessEntityResult<List<string>> UpdateData(string databaseName, string dataVersion)
		{
			// Runs after a company restore. Validation happens outside any session; the update
			// steps then run in one session on databaseName, and the log list is attached only if
			// the context still reports Completed.
			var result = new BusinessEntityResult<List<string>>();
			var methodContext = new BCConvertMethodContext(result) { DatabaseName = databaseName, DataVersion = dataVersion, MethodCode = BCConvert.MethodCode_UpdateData };

			// ValidateForUpdateData returns a BusinessResult, which is cast to the entity-result
			// type. The cast throws if a different result type is returned.
			result = (BusinessEntityResult<List<string>>)methodContext.ValidateForUpdateData();
			if (result.Status == BusinessStatus.Error)
				return result;

			WrapHelper(databaseName, () =>
			{
				// Steps that return bool stop the chain when they return false. The others, such
				// as erasing the financial-statements edits, always let the chain continue to the
				// next step.
				if (!methodContext.UpdateAppIdColumnValue()) return;

				if (!methodContext.UpdateUnitIdColumnValue()) return;

				methodContext.EraseFinancialStatementsEdit();

				if (!methodContext.ChangeBankAccountCode()) return;

				methodContext.ModifyInvalidJournalHeader();

				methodContext.UpdateCashFlowItemId();

				methodContext.UpdateKmkAttributeFinancingId();
			});

			// エラーがなければログリストを戻り値にセットする
			if (methodContext.BusinessResult.Status == BusinessStatus.Completed)
				result.Target = methodContext.GetConvertLogList();

			return result;
		}

		#endregion

		#region コンバート対象会社情報チェック

		/// <summary>
		/// コンバート対象会社情報チェック
		/// </summary>
		/// <param name="beLegacyDatabaseInformation"></param>
		/// <returns></returns>
		[MethodException(ExceptionVerbType.Execute, ErrCode = BCConvert.MethodCode_ValidateConvertTarget + BCConvert.ExpErrCode)]
		[TransactionSupport(TransactionMode.Supported)]
		public BusinessResult ValidateConvertTarget(BELegacyDatabaseInformation beLegacyDatabaseInformation)
		{
			// Uses the parameterless constructor, since no outer result exists yet. The legacy
			// database information goes into ConvertTaget as that property is named, and no
			// session is opened here.
			var methodContext = new BCConvertMethodContext { ConvertTaget = beLegacyDatabaseInformation, MethodCode = BCConvert.MethodCode_ValidateConvertTarget };

			return methodContext.ValidateConvertTarget();
		}

		#endregion
	}
}
