/*
 * Checks whether a journal stamp change may proceed and loads the journal the stamp belongs to.
 * SatisfiesConstraints passes a fixed set of constraint objects to the inherited CheckConstraints
 * and returns the result typed for BEJournalStamp. Retrieve fills Source from the data layer,
 * using the stamp held in Target.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessComponent.Constraints.Journal;
namespace TORMETO.Acc.BusinessComponent.Journal
{
	internal class BCJournalMethodContextModifyStamp : BCJournalMethodContextBase
	{
		public BCJournalMethodContextModifyStamp()
		{
		}

		public BCJournalMethodContextModifyStamp( BusinessResult result )
			: base( result )
		{
		}

		public BCJournalMethodContextModifyStamp( BusinessResult result, JournalMasterContainer masterContainer )
			: base( result, masterContainer )
		{
		}

		//制約チェック
		public BusinessEntityResult<BEJournalStamp> SatisfiesConstraints()
		{
			List<IBusinessConstraint> constraints = new List<IBusinessConstraint>()
			{
				new ExceptionConstraintNotNull(),
				new ExceptionConstraintSpec(),
				new ConstraintBeginLock(),
				new ConstraintExistJournal(),
				new ConstraintUpdate(),
				new ConstraintDeleteState()
			};
			return this.CheckConstraints< BusinessEntityResult<BEJournalStamp> >( constraints );
		}

		public override bool Retrieve( int id, bool forUpdate )
		{
			// Target must already hold a BEJournalStamp; any other type, or null, is an invalid
			// operation rather than a false return.
			var bejournalStamp = this.Target as BEJournalStamp;
			if ( bejournalStamp == null )
			{
				throw AccExceptionFactory.CreateInvalidOperationException( string.Empty );
			}

			var daJournal = DAFactory.Instance.CreateDAJournal();
			var bejournal = daJournal.SelectJournalDataAndHeader( bejournalStamp.Id, forUpdate );
			if ( bejournal == null )
			{
				return false;
			}

			// A journal that is found by the stamp's Id but sits under a different header counts
			// as not found, so Source is left unset.
			if ( bejournal.JournalHeader.Id != bejournalStamp.JournalHeaderId )
			{
				return false;
			}
			
			this.Source = bejournal;
			return true;
		}
	}
}
