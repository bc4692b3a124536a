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
	/// FinancingPattern のビジネスロジック
	/// </summary>
	public interface IBCFinancingPattern
	{
		#region public メソッド

		/// <summary>
		/// 財務分析パターン更新メソッド
		/// </summary>
		/// <param name="operationType">操作対象</param>
		/// <param name="beCfHeader">財務分析パターンヘッダ情報</param>
		/// <param name="beCfEdit">操作対象を追加／変更する場合の情報</param>
		/// <returns>財務分析パターンを含む結果</returns>
		BusinessEntityResult<BEFinancingPattern> Modify(OperationType operationType, BEFinancingHeader beCfHeader, BEFinancingEdit beCfEdit);

		/// <summary>
		/// 財務分析パターン検索メソッド
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <returns>BEFinancingHeader</returns>
		BusinessEntityResult<List<BEFinancingHeader>> Find(BEFinancingPatternCondition beCondition);

		/// <summary>
		/// 財務分析パターン取得メソッド
		/// </summary>
		/// <param name="headerId">財務分析パターンヘッダID</param>
		/// <param name="forUpdate">更新モードで取得する場合はtrue</param>
		/// <returns>財務分析パターン</returns>
		BusinessEntityWithLockResult<BEFinancingPattern> Get(int headerId, bool forUpdate);

		/// <summary>
		/// 財務分析ヘッダ取得メソッド
		/// </summary>
		/// <param name="headerId">財務分析ヘッダID</param>
		/// <param name="forUpdate">更新モードで取得する場合はtrue</param>
		/// <returns>財務分析ヘッダ</returns>
		BusinessEntityWithLockResult<BEFinancingHeader> GetHeader(int headerId, bool forUpdate);

		/// <summary>
		/// 件数取得メソッド
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <returns>件数取得結果</returns>
		BusinessIntResult GetCount(BEFinancingPatternCondition beCondition);

		/// <summary>
		/// 財務分析月報編集行取得メソッド
		/// </summary>
		/// <param name="beCondition">編集行抽出条件</param>
		/// <returns>Lv.0、Lv.1編集行リスト</returns>
		BusinessEntityResult<List<BEFinancingLayout>> FindLayout(BEFinancingLayoutAndEditCondition beCondition);
		#endregion
	}
}
