using TORMETO.BaseFramework;
using TORMETO.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.Log;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// FinancialStatements のビジネスロジック（内部アクセス用）
	/// </summary>
	internal interface IBCFinancialStatementsInternal : IBCFinancialStatements
	{
		#region メソッド
		/// <summary>
		/// 財務諸表用の軸構造を取得
		/// </summary>
		/// <param name="condition">抽出条件</param>
		/// <returns>財務諸表用の軸構造</returns>
		BIFinancialStatementsAxis GetAxis_Internal(BEFinancialStatementsAxisCondition condition);
		#endregion
	}
}
