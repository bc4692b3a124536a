using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{	
	/// <summary>
	/// 表題セットの更新、照会、印刷を行うビジネスロジックです。
	/// </summary>
	public interface IBCTitleSet
	{	
		
		/// <summary>
		/// [TitleSet]作成処理
		/// </summary>
		/// <param name="beTitleSet">表題セット情報のビジネスエンティティ</param>
		/// <returns>処理結果の制御値（BusinessEntityResult）を返します</returns>
		BusinessEntityResult<BETitleSet> Create(BETitleSet beTitleSet);
		
		/// <summary>
		/// [TitleSet]更新処理
		/// </summary>
		/// <param name="beTitleSet">表題セット情報のビジネスエンティティ</param>
		/// <returns>処理結果の制御値（BusinessEntityResult）を返します</returns>
		BusinessEntityResult<BETitleSet> Modify(BETitleSet beTitleSet);
		
		/// <summary>
		/// [TitleSet]削除処理
		/// </summary>
		/// <param name="beTitleSet">表題セット情報のビジネスエンティティ</param>
		/// <returns>処理結果の制御値（BusinessResult）を返します</returns>
		BusinessResult Erase(BETitleSet beTitleSet);
		
		/// <summary>
		/// [TitleSet]検索処理
		/// </summary>
		/// <param name="beCondition">表題セット検索条件のビジネスエンティティ</param>
		/// <returns>処理結果の制御値（BusinessEntityResult）を返します</returns>
		BusinessEntityResult<List<BETitleSet>> Find(BETitleSetCondition beCondition);

		/// <summary>
		/// [TitleSet]読取り（キー）処理
		/// </summary>
		/// <param name="id">表題セット情報のＩＤ</param>
		/// <param name="forUpdate">更新用読取りか。trueなら更新用突き合わせを行います</param>
		/// <returns>処理結果の制御値（BusinessEntityWithLockResult）を返します</returns>
		BusinessEntityWithLockResult<BETitleSet> Get(int id, bool forUpdate);

		/// <summary>
		/// Unlike the other members this one is on the public interface despite the _Internal
		/// suffix; reUpdate marks a repeated run of the annual update over the same list.
		/// </summary>
		BusinessEntityResult<List<BETitleSet>> UpdateAnnual_Internal(List<BETitleSet> beTitleSetList, bool reUpdate);
	}
}
