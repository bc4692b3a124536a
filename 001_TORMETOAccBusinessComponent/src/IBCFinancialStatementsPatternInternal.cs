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
	/// FinancialStatementsPattern のビジネスロジック（内部アクセス用）
	/// </summary>
	internal interface IBCFinancialStatementsPatternInternal : IBCFinancialStatementsPattern
	{
		#region メソッド
		// 財務諸表版数更新メソッド
		AccBusinessResult UpdateLayoutVersion_Internal(string newVersion);

		/// <summary>
		/// 財務諸表編集パターン設定取得メソッド
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <returns>財務諸表編集パターン設定</returns>
		BusinessEntityResult<List<BEFinancialStatementsEdit>> FindEdit_Internal(BEFinancialStatementsLayoutAndEditCondition beCondition);

		/// <summary>
		/// 財務諸表編集パターン設定注記取得メソッド
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <returns>財務諸表編集パターン設定注記</returns>
		BusinessEntityResult<List<BEFinancialStatementsNotes>> FindNote_Internal(BEFinancialStatementsLayoutAndEditCondition beCondition);

		/// <summary>
		/// 財務諸表編集パターン初期資料取得メソッド
		/// </summary>
		/// <param name="beFinancialStatementsHeader">財務諸表編集パターン初期資料情報</param>
		/// <returns>財務諸表編集パターン初期資料情報</returns>
		AccBusinessEntityResult<BEFinancialStatementsHeader> Initialize_Internal(BEFinancialStatementsHeader beFinancialStatementsHeader);

		/// <summary>
		/// 科目コードの桁数を調整する
		/// </summary>
		/// <param name="codeLength">科目コードの桁数</param>
		/// <returns>処理結果</returns>
		AccBusinessResult AdjustCodeLength_Internal(int codeLength);

		/// <summary>
		/// 財務諸表更新
		/// </summary>
		BusinessResult UpdateAnnual_Internal(
			List<BEFinancialStatementsHeader> beHeaderList,
			List<BEFinancialStatementsLayout> beLayoutList,
			List<BEFinancialStatementsEdit> beEditList,
			List<BEFinancialStatementsNotes> beNotesList,
			List<BETitleSet> beOldTitleSetList,
			List<BETitleSet> beNewTitleSetList);

		/// <summary>
		/// 財務諸表データ初期化
		/// </summary>
		/// <param name="dataPattern">会計パターン番号</param>
		BusinessResult InitializeData_Internal(int dataPattern);

		/// <summary>
		/// 指定した会計パターンに未使用の財務諸表名を取得する
		/// </summary>
		/// <param name="dataPattern">会計パターン番号</param>
		BusinessStringResult GetUniquePatternName_Internal(int dataPattern);
		#endregion
	}
}
