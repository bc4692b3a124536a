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
	/// ExchangePattern のビジネスロジック（内部アクセス用）
	/// </summary>
	internal interface IBCExchangePatternInternal : IBCExchangePattern
	{

		#region メソッド
		/// <summary>
		/// 特殊項目の更新の子テーブル側の削除メソッド
		/// </summary>
		/// <param name="entryItemType">項目の種別</param>
		/// <param name="idList">処理対象ID一覧</param>
		/// <param name="denial">拒絶フラグ</param>
		/// <returns>AccBusinessResult</returns>
		AccBusinessResult ModifyEntry_Internal(EntryItemType entryItemType, List<int> idList, bool denial = false);

		/// <summary>
		/// 入出力パターン年度更新（0904のみでコールする）メソッド
		/// </summary>
		/// <param name="beExchangePatternList">入出力パターンリスト</param>
		/// <param name="reUpdate">更新再実行フラグ</param>
		/// <param name="beKmkList">科目リスト</param>
		/// <param name="beHojoList">補助リスト</param>
		/// <param name="beBuList">部門リスト</param>
		/// <returns>更新された入出力パターンリストを含む結果</returns>
		BusinessEntityResult<List<BEExchangePattern>> UpdateAnnual_Internal(List<BEExchangePattern> beExchangePatternList, bool reUpdate, List<BEKmk> beKmkList, List<BEHojo> beHojoList, List<BEBu> beBuList);
		#endregion
	}
}
