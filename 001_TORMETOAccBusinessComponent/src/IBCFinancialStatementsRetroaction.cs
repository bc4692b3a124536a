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
	/// FinancialStatementsRetroaction のビジネスロジック
	/// </summary>
	public interface IBCFinancialStatementsRetroaction
	{
		#region メソッド

		/// <summary>
		/// 財務諸表遡及仕訳欄出力設定更新メソッド
		/// </summary>
		/// <param name="beRetroactionList">財務諸表遡及仕訳欄出力設定リスト</param>
		/// <returns>更新された財務諸表遡及仕訳欄出力設定を含む結果</returns>
		BusinessEntityResult<List<BEFinancialStatementsRetroaction>> Modify(List<BEFinancialStatementsRetroaction> beRetroactionList);

		/// <summary>
		/// 財務諸表遡及仕訳欄出力設定リスト取得メソッド
		/// </summary>
		/// <param name="forUpdate">更新モードで取得する場合はtrue</param>
		/// <returns>財務諸表遡及仕訳欄出力設定リスト</returns>
		BusinessEntityWithLockResult<List<BEFinancialStatementsRetroactionReport>> GetRetroactionList(bool forUpdate);
		#endregion
	}
}
