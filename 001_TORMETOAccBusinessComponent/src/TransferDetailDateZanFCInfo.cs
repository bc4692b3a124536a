/*
 * Reads and writes dated balance rows for the "DateZanFCInfo" table. On read, it combines two
 * database queries into one list. The first gets the general rows, excluding the empty date, BuId
 * 0 and HojoId 0, and adds each of them twice: once as found and once as a clone with BuId 1. The
 * second gets the empty-date carry-forward rows and normalizes them before appending them. On
 * import, UpdateCore rewrites every nonzero BuId to the common Bu of the update area and then
 * creates the rows.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;

namespace TORMETO.Acc.BusinessComponent
{
	internal class TransferDetailDateZanFCInfo : TransferDetailDateZanFCInfoBase
	{
		public override string ProgressDetails { get { return "残高を登録中..."; } }

		protected override BusinessEntityResult<List<BEDateZanFCInfo>> ReadTargetDataForDatabase()
		{
			#region Note
			/* Note :
			* 連結日付テーブルの場合．
			* ファイル出力の時は連結日付テーブル(BuId=0)の情報と
			* 消去連結日付テーブル(BuId=1)の情報が必要となり，
			* BEDateZanFCInfoでは同一日付に連結日付と消去連結日付の
			* 情報が混在している．また，このクラスでは同じBuId=1の
			* 残高情報と消去残高情報のBuIdを同一に扱う．
			* 例１）ファイル出力の時
			* DATE		BUID
			* 20100101	1 【通常連結の残高情報】
			* 20100101	1 【消去連結の残高情報】
			* 20100101	0 【通常連結の残高情報】
			* 例２）ファイル取込みの時．
			* DATE		BUID
			* 20100101	1 【共通部門の残高情報】
			* ファイル取込みの時は通常連結か消去連結の
			* 場合で処理を分けるため．
			*/
			#endregion

			List<BEDateZanFCInfo> beDateZanFCInfoList = new List<BEDateZanFCInfo>();

			// 一般残高情報を取得
			var findResult = BCFactory.Instance.CreateBCDateZanFCInfo().Find( new BEDateZanFCInfoCondition()
			{
				Date = IntDate.Empty, DateOperator = WhereQueryOperator.NotEqual,   // 初期繰越は除く
				BuId = 0, BuIdOperator = WhereQueryOperator.NotEqual,               // 消去連結は除く
				HojoId = 0, HojoIdOperator = WhereQueryOperator.NotEqual,           // 補助は除く
			} );

			// The error result is returned as is, so nothing from the second query is read.
			if ( findResult.Status == BusinessStatus.Error )
			{
				return findResult;
			}
			
			// いったん通常連結と消去連結とに分割する．
			beDateZanFCInfoList.AddRange( findResult.Target );
			// Doubles the general rows. For example, 3 rows found give 6 list entries, 3 with
			// their own BuId and 3 clones with BuId 1.
			findResult.Target.ForEach( beDateZanFCInfo =>
			{
				BEDateZanFCInfo consolidatedBEDateZanFCInfo = beDateZanFCInfo.Clone();
				consolidatedBEDateZanFCInfo.BuId = 1;
				beDateZanFCInfoList.Add( consolidatedBEDateZanFCInfo );
			} );

			// 初期繰越を調整して、一般残高情報に結合
			var initFindResult = BCFactory.Instance.CreateBCDateZanFCInfo().Find( new BEDateZanFCInfoCondition()
			{
				Date = IntDate.Empty, DateOperator = WhereQueryOperator.Equal,
			} );

			if ( initFindResult.Status == BusinessStatus.Error )
			{
				return initFindResult;
			}

			// The carry-forward entities are changed in place before they are added, so all of
			// them end up with BuId 1, HojoId 0, TaxClassId 0 and CombinationMode SINGLE.
			initFindResult.Target.ForEach( beDateZanFCInfo =>
			{
				beDateZanFCInfo.BuId = 1;
				beDateZanFCInfo.HojoId = 0;
				beDateZanFCInfo.TaxClassId = 0;
				beDateZanFCInfo.CombinationMode = CombinationMode.SINGLE;
			} );
			beDateZanFCInfoList.AddRange( initFindResult.Target );

			return new BusinessEntityResult<List<BEDateZanFCInfo>>() { Target = beDateZanFCInfoList };
		}

		protected override BusinessResult UpdateCore( List<BEDateZanFCInfo> targetEntityList, BCTransferMethodContextBase methodContext )
		{
			// The common Bu is the first one in the update area that is not deletable. If there is
			// none, commonBu is null, and the next line throws as soon as a row with a nonzero
			// BuId is met.
			BEBu commonBu = methodContext.UpdateAreaBuList.Find( target => !target.Deletable );        // 取込むに際，連結取込み時はBuID=1 に設定する．
			// Rows with BuId 0 keep it. Every other row, such as 1 or 5, is set to commonBu.Id.
			targetEntityList.ForEach( target => { if ( target.BuId != 0 ) { target.BuId = commonBu.Id; } } );

			// 登録処理
			return BCFactory.Instance.CreateBCDateZanFCInfoInternal().Create_Internal( targetEntityList );
		}
	}
}
