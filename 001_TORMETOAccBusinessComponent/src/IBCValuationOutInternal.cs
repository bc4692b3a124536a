/*
 * Internal extension of IBCValuationOut that adds one annual update, which takes a BEValuationOut
 * list and a reUpdate flag and returns a list.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 決算処理吐き出しの更新、照会、印刷を行うビジネスロジックです。
	/// </summary>
	internal interface IBCValuationOutInternal : IBCValuationOut
	{
		BusinessEntityResult<List<BEValuationOut>> UpdateAnnual_Internal(List<BEValuationOut> beValuationOutList, bool reUpdate);
	}
}
