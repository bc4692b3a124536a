using TORMETO.BaseFramework;
using TORMETO.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.Log;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// FinancingMonthly のビジネスロジック
	/// </summary>
	public interface IBCFinancingMonthly
	{
		#region メソッド
		/// <summary>
		/// 財務分析月報出力
		/// </summary>
		/// <param name="accCondition">会計抽出条件</param>
		/// <returns>財務分析月報出力抽出結果</returns>
		BIFinancingMonthlyResult CalculateOutput(BEAccCondition accCondition);
		#endregion
	}
}
