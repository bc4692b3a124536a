/*
 * Transfer step for past fiscal terms. It reads every BEPastCompTerm through Find with a null
 * condition and registers two cores, one for the terms and one for their month ranges. UpdateCore
 * writes the combined list through UpdateAnnual_Internal with the context's XComp.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;

namespace TORMETO.Acc.BusinessComponent
{
	internal class TransferDetailPastCompTerm : XTransferDetailBase<BEPastCompTerm>
	{
		public override string ProgressDetails { get { return "残高設定(過年度会計期間)を登録中..."; } }

		public override string TargetTableName { get { return "PastCompTerm"; } }

		protected override bool IsTargetCountZeroUpdate { get { return true; } }

		protected override void InitializeCoreList()
		{
			// The term core is added before the month-range core, so the terms are in the shared
			// list when the range core attaches ranges to them.
			CoreList.Add( new TransferDetailCorePastCompTerm() );
			CoreList.Add( new TransferDetailCorePastMonthRange() );
		}

		protected override BusinessEntityResult<List<BEPastCompTerm>> ReadTargetDataForDatabase()
		{
			BEPastCompTermCondition condition = null;
			return BCFactory.Instance.CreateBCPastCompTerm().Find( condition );
		}

		protected override BusinessResult UpdateCore( List<BEPastCompTerm> targetEntityList, BCTransferMethodContextBase methodContext )
		{
			// XComp from the method context is passed along with the whole term list, including
			// the month ranges attached to each term.
			return BCFactory.Instance.CreateBCPastCompTermInternal().UpdateAnnual_Internal( targetEntityList, methodContext.XComp );
		}
	}
}
