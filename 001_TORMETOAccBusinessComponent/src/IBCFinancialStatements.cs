using TORMETO.BaseFramework;
using TORMETO.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.Log;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// FinancialStatements のビジネスロジック
	/// </summary>
	public interface IBCFinancialStatements
	{
		#region メソッド
		/// <summary>
		/// 財務諸表出力
		/// </summary>
		/// <param name="accCondition">会計抽出条件</param>
		/// <param name="fsCondition">財務諸表抽出条件</param>
		/// <returns>財務諸表出力抽出結果</returns>
		BIFinancialStatementsResult CalculateOutput(BEAccCondition accCondition, BEFinancialStatementsCondition fsCondition);
		#endregion
	}
}
