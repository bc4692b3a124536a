/*
 * Sets the bank transfer state of journal data rows, either in the current database or in the
 * previous data area of the connection chain. Each Retrieve method loads one piece of context into
 * a property and returns true at once when it is already loaded, so repeated calls cost nothing.
 * Comp and PreviousDataAreaName read XComp, so RetrieveComp must succeed before them and before
 * RetrievePreviousAreaUser. ExecuteToPrevArea wraps Execute in its own session and transaction
 * against the previous area's database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent.Journal
{
	internal class BCJournalMethodContextUpdateBankTransferState : BCJournalMethodContextBase, IPreviousDataAreaMethodContext, ICompMethodContext, IPreviousAreaUserMethodContext, IPreviousAndCurrentDataAreaMethodContext, ICurrentDataAreaMethodContext, ICurrentAreaUserMethodContext
	{
		public string PreviousDataAreaName
		{
			get
			{
				// XComp is loaded by RetrieveComp; reading the name before that is treated as an
				// invalid operation.
				if ( this.XComp == null )
				{
					throw AccExceptionFactory.CreateInvalidOperationException( string.Empty );
				}
				return this.XComp.Comp.PreviousAreaName;
			}
		}

		public BCJournalMethodContextUpdateBankTransferState()
		{
		}

		public BCJournalMethodContextUpdateBankTransferState( BusinessResult result )
			: base( result )
		{
		}

		public BCJournalMethodContextUpdateBankTransferState( BusinessResult result, JournalMasterContainer masterContainer )
			: base( result, masterContainer )
		{
		}

		public BECommonAreaUser AreaUser { get; set; }

		public BECommonDataArea CurrentDataArea { get; set; }

		public BECommonDataArea PreviousDataArea { get; set; }

		public BEComp Comp
		{
			get
			{
				return this.XComp.Comp;
			}
			set
			{
				// The value always comes from XComp, so it cannot be assigned through this
				// property.
				throw new NotSupportedException();
			}
		}

		public BECommonAreaUser PreviousAreaUser { get; set; }

		//自分のエリアユーザー情報を取得する
		public bool RetrieveAreaUser()
		{
			if ( this.AreaUser != null )
			{
				return true;
			}

			IBCCommonAreaUser bcCommonAreaUser = BCCommonFactory.Instance.CreateBCCommonAreaUser();
			var condtion = new BECommonAreaUserCondition()
			{
				UserId = CallContextAccessor.GetBPContext().LogOnUserId
			};
			var result = bcCommonAreaUser.Find( condtion );
			if ( result.Status == BusinessStatus.Error )
			{
				// The error code is passed on from its ninth character onward, and the whole
				// result is kept as the inner result.
				this.SetConstraintError( result.ErrorCode.Substring( 8 ), result.ErrorMessage );
				this.BusinessResult.InnerResult = result;
				return false;
			}

			// Only the first user found is kept.
			this.AreaUser = result.Target[ 0 ];
			return true;
		}

		//対象のログイン先のデータエリア情報を取得する
		public bool RetrieveCurrentDataArea()
		{
			if ( this.CurrentDataArea != null )
			{
				return true;
			}

			var bpContext = CallContextAccessor.GetBPContext();
			if ( string.IsNullOrEmpty( bpContext.LogOnDataArea ) )
			{
				return false;
			}

			// Unlike the previous-area lookup, this one asks only for areas with status Normal.
			var commonDataArea = BCCommonFactory.Instance.CreateBCCommonDataArea().GetByName_Internal( bpContext.LogOnDataArea, DataAreaStatus.Normal, false );
			if ( commonDataArea == null )
			{
				return false;
			}

			this.CurrentDataArea = commonDataArea;
			return true;
		}

		//制約チェック
		public TResult SatisfiesConstraints< TResult >() where TResult : BusinessResult, new()
		{
			List<IBusinessConstraint> constraints = new List<IBusinessConstraint>()
			{
				new ConstraintExistPreviousDataArea( ConstraintExistPreviousDataArea.CheckType.None ),
				new ConstraintDifferenceChainId(),
				new ConstraintChainPreviousCompTerm(),
				new ConstraintPreviousAreaUser()
			};
			return this.CheckConstraints<TResult>( constraints );
		}

		public void Execute( IEnumerable<int> journalHeaderIdList, IEnumerable<int> journalDataIdList, BankTransferState transferState )
		{
			// A null or empty data id list returns before any header is touched, even when header
			// ids are given.
			if ( journalDataIdList == null || journalDataIdList.Count() == 0 )
			{
				return;
			}

			var daJournal = DAFactory.Instance.CreateDAJournal();
			var condition = new BEJournalHeaderCondition();
			// All header ids are matched in a single IN query.
			condition.IdCollection.AddRange( journalHeaderIdList );
			condition.IdOperator = WhereQueryOperator.In;
			
			// Each selected header gets HsId 0 and is written back one at a time.
			foreach ( var header in daJournal.SelectHeader( condition, true ) )
			{
				//ヘッダのHSIdは0に
				header.HsId = 0;
				int updatedCount;
				daJournal.UpdateHeader( header, out updatedCount );
			}
			// The state is set on the data rows by id after the headers are updated, through the
			// same data access object.
			daJournal.UpdateDataBankTransferState( journalDataIdList, transferState );
		}

		public void ExecuteToPrevArea( IEnumerable<int> journalHeaderIdList, IEnumerable<int> journalDataIdList, BankTransferState transferState )
		{
			if ( journalDataIdList == null || journalDataIdList.Count() == 0 )
			{
				return;
			}

			// The session and transaction are opened here, so Execute runs inside them once the
			// database is switched to the previous area. Any exception rolls the transaction back
			// and is rethrown, and the session is closed either way.
			var context = CallContextAccessor.GetBPContext();
			context.OpenSession();
			context.BeginTransaction();
			try
			{
				// Comp reads XComp, so RetrieveComp must have succeeded before this call.
				context.ChangeDatabase( this.Comp.PreviousAreaName );
				Execute( journalHeaderIdList, journalDataIdList, transferState );
				context.CommitTransaction();
			}
			catch
			{
				context.RollbackTransaction();
				throw;
			}
			finally
			{
				context.CloseSession();
			}
		}

		public bool RetrievePreviousDataArea()
		{
			if ( this.PreviousDataArea != null )
			{
				return true;
			}

			if ( !this.RetrieveComp() )
			{
				return false;
			}

			// Without a previous area name there is nothing to look up, so this returns false.
			if ( string.IsNullOrEmpty( this.PreviousDataAreaName ) )
			{
				return false;
			}

			// Null is passed here in place of the status that RetrieveCurrentDataArea supplies.
			var commonDataArea = BCCommonFactory.Instance.CreateBCCommonDataArea().GetByName_Internal( this.PreviousDataAreaName, null, false );
			if ( commonDataArea == null )
			{
				return false;
			}

			this.PreviousDataArea = commonDataArea;
			return true;
		}

		//接続チェーンの接続先情報を取得する
		public bool RetrieveComp()
		{
			return this.RetrieveXComp();
		}

		//接続チェーンの接続先エリアのユーザー情報を取得する
		public bool RetrievePreviousAreaUser()
		{
			if ( this.PreviousAreaUser != null )
			{
				return true;
			}

			// PreviousDataAreaName throws when XComp is not loaded, so RetrieveComp should run
			// first.
			var result = BCFactory.Instance.CreateBCAreaUser().IsAreaUser( this.PreviousDataAreaName );
			if ( result.Status == BusinessStatus.Error )
			{
				// Only three characters of the error code, starting at the ninth, are recorded.
				// Unlike RetrieveAreaUser, no inner result is set.
				this.SetConstraintError( result.ErrorCode.Substring( 8, 3 ), result.ErrorMessage );
				return false;
			}

			this.PreviousAreaUser = result.Target;
			return true;
		}
	}
}
