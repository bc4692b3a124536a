/*
 * Handles the beginning-of-term balance rows (BEDateZanFCInfo) in a transfer step. The constructor
 * fixes the BEComp and the tax flag that are later passed to GetBalanceBroughtForward_Internal
 * when rows are read. UpdateCore hands the incoming rows, together with the update-area lists from
 * the method context, to UpdateAnnual_Internal. The text-file schema and the field conversion come
 * from TransferDetailDateZanFCInfoBase.
 */
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
	internal class TransferDetailBeginningBalanceFC : TransferDetailDateZanFCInfoBase
	{
		public override string ProgressDetails { get { return "残高設定(期首残高)を登録中..."; } }

		protected override bool IsTargetCountZeroUpdate { get { return true; } }

		private TORMETO.Acc.BusinessEntity.BEComp BEComp { get; set; }

		private bool IsInTax { get; set; }

		public TransferDetailBeginningBalanceFC( TORMETO.Acc.BusinessEntity.BEComp beComp, bool isInTax )
		{
			this.BEComp = beComp;
			this.IsInTax = isInTax;
		}

		protected override TORMETO.BaseFramework.BusinessEntityResult<System.Collections.Generic.List<TORMETO.Acc.BusinessEntity.BEDateZanFCInfo>> ReadTargetDataForDatabase()
		{
			return BCFactory.Instance.CreateBCDateZanFCInfoInternal().GetBalanceBroughtForward_Internal( this.BEComp, this.IsInTax );
		}

		protected override TORMETO.BaseFramework.BusinessResult UpdateCore( System.Collections.Generic.List<TORMETO.Acc.BusinessEntity.BEDateZanFCInfo> targetEntityList, BCTransferMethodContextBase methodContext )
		{
			// The second argument is the negation of NewDataArea, so it is true when the target
			// area is not newly created and false when it is.
			return BCFactory.Instance.CreateBCDateZanFCInfoInternal().UpdateAnnual_Internal( targetEntityList, ( !methodContext.NewDataArea ),
																							 methodContext.UpdateAreaKmkList, methodContext.UpdateAreaHojoList, methodContext.UpdateAreaBuList,
																							 methodContext.UpdateAreaForeignCurrencyList, methodContext.OriginAreaKmkList );
		}
	}
}
