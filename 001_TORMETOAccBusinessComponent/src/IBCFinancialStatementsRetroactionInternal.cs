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
	/// FinancialStatementsRetroaction のビジネスロジック（内部アクセス用）
	/// </summary>
	internal interface IBCFinancialStatementsRetroactionInternal : IBCFinancialStatementsRetroaction
	{
		#region メソッド
		
		/// <summary>
		/// 勘定科目遡及仕訳欄出力設定削除メソッド
		/// </summary>
		/// <param name="kmkId">勘定科目ID</param>
		/// <returns>成否</returns>
		BusinessResult Erase_Internal(int kmkId);

		/// <summary>
		/// 勘定科目遡及仕訳欄出力設定検索メソッド
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		BusinessEntityResult<List<BEFinancialStatementsRetroaction>> Find_Internal(BEFinancialStatementsRetroactionCondition beCondition);

		#endregion
	}
}
