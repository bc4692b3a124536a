using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.Log;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// FinancingPattern のビジネスロジック（内部アクセス用）
	/// </summary>
	internal interface IBCFinancingPatternInternal : IBCFinancingPattern
	{
		#region public メソッド

		/// <summary>
		/// 財務分析パターン明細取得メソッド
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <returns>財務分析パターン明細</returns>
		BusinessEntityResult<List<BEFinancingEdit>> FindEdit_Internal(BEFinancingLayoutAndEditCondition beCondition);

		#endregion
	}
}
