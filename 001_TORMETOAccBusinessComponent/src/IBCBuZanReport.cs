using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 科目別部門別残高試算表を操作する業務コンポーネントが派生するIoC用interface
	/// </summary>
	public interface IBCBuZanReport
	{

		/// <summary>
		/// 科目別部門別残高試算表を作成する
		/// </summary>
		/// <param name="beCondition">会計条件ビジネスエンティティ</param>
		BusinessEntityResult<List<BEBuZanReport>> CalculateOutput(BEAccCondition beCondition);

		/// <summary>
		/// 出力候補を検索する
		/// </summary>
		/// <param name="beCondition">会計条件ビジネスエンティティ</param>
		/// <param name="kmkOutputCondition">科目出力条件ビジネスエンティティ</param>
		BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, KmkOutputCondition kmkOutputCondition);

	}

}
