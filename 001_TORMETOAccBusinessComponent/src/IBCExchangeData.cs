using TORMETO.BaseFramework;
using TORMETO.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.Log;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// ExchangeData のビジネスロジック
	/// </summary>
	public interface IBCExchangeData
	{
		#region メソッド
		/// <summary>
		/// 仕訳入出力
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <returns>仕訳入出力抽出結果</returns>
		BIExchangeDataResult CalculateOutput(BEAccCondition beCondition);
		#endregion
	}
}
