/*
 * Drives the transfer of reserve data. It registers three cores, for reserves, their entries and
 * their users. It reads the reserves to export through the reserve business component and hands
 * the parsed reserves to the internal component for updating.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
	internal class TransferDetailReserve : XTransferDetailBase<BEReserve>
	{
		public override String ProgressDetails
		{
			get { return "マスターデータ(予約伝票)を登録中..."; }
		}

		public override String TargetTableName
		{
			get { return "Reserve"; }
		}

		protected override void InitializeCoreList()
		{
			// The reserve core is listed first. The entry and user cores' merges attach children
			// only to reserves already in the shared list.
			CoreList.Add(new TransferDetailCoreReserve());
			CoreList.Add(new TransferDetailCoreReserveEntry());
			CoreList.Add(new TransferDetailCoreReserveUser());
		}

		protected override BusinessEntityResult<List<BEReserve>> ReadTargetDataForDatabase()
		{
			return BCFactory.Instance.CreateBCReserve().Find(null);
		}

		protected override BusinessResult UpdateCore(List<BEReserve> targetEntityList, BCTransferMethodContextBase methodContext)
		{
			// The second argument is the negation of NewDataArea, so it is true when the context
			// is not for a new data area.
			return BCFactory.Instance.CreateBCReserveInternal().UpdateAnnual_Internal(targetEntityList,
				!methodContext.NewDataArea, methodContext.UpdateDataAreaComp, methodContext.UpdateAreaKmkList,
				methodContext.UpdateAreaHojoList, methodContext.UpdateAreaBuList, methodContext.AreaUserInfo,
				methodContext.GetUpdateMasterTaxClass(), methodContext.UpdateTaxClassDictionary);
		}
	}
}
