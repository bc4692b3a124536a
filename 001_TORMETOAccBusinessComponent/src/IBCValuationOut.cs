using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{	
	/// <summary>
	/// 決算処理吐き出しの更新、照会、印刷を行うビジネスロジックです。
	/// </summary>
	public interface IBCValuationOut
	{	
		/// <summary>
		/// [ValuationOut]更新処理
		/// ※ValuationOut（決算処理吐き出し）は直接入力禁止（決算処理で使用される作成、削除のため）
		/// </summary>
		/// <param name="beValuationOut">決算処理吐き出し情報のビジネスエンティティ</param>
		/// <returns>処理結果の制御値（BusinessEntityResult）を返します</returns>
		BusinessEntityResult<BEValuationOut> Modify(BEValuationOut beValuationOut);
		
		/// <summary>
		/// [ValuationOut]検索処理
		/// </summary>
		/// <param name="beCondition">決算処理吐き出し検索条件のビジネスエンティティ</param>
		/// <returns>処理結果の制御値（BusinessEntityResult）を返します</returns>
		BusinessEntityResult<List<BEValuationOut>> Find(BEValuationOutCondition beCondition);

		/// <summary>
		/// [ValuationOut]読取り（キー）処理
		/// </summary>
		/// <param name="id">決算処理吐き出し情報のＩＤ</param>
		/// <param name="forUpdate">更新用読取りか。trueなら更新用突き合わせを行います</param>
		/// <returns>処理結果の制御値（BusinessEntityWithLockResult）を返します</returns>
		BusinessEntityWithLockResult<BEValuationOut> Get(int id, bool forUpdate);
	}
}
