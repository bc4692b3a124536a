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
	/// FinancialStatementsPattern のビジネスロジック
	/// </summary>
	public interface IBCFinancialStatementsPattern
	{
		#region メソッド
		/// <summary>
		/// 財務諸表設定複写メソッド
		/// </summary>
		/// <param name="duplicationType">複写種別</param>
		/// <param name="masterHeaderId">複写元ヘッダID</param>
		/// <param name="dataPattern">インポート先会計パターン番号</param>
		/// <param name="beFSHeaderCreate">複写先ヘッダ</param>
		/// <returns>BusinessEntityResult</returns>
		BusinessEntityResult<BEFinancialStatementsHeader> Create(DuplicationType duplicationType, int masterHeaderId, int dataPattern, BEFinancialStatementsHeader beFSHeaderCreate);

		/// <summary>
		/// 財務諸表設定更新メソッド
		/// </summary>
		/// <param name="operationType">操作対象</param>
		/// <param name="beFSHeader">財務諸表ヘッダ情報</param>
		/// <param name="beFSEditItem">操作対象を追加／変更する場合の情報</param>
		/// <param name="bookType">操作する帳票種別</param>
		/// <returns>財務諸表ヘッダと編集行情報を含んだ結果</returns>
		BusinessEntityResult<BEFinancialStatementsPattern> Modify(OperationType operationType, BEFinancialStatementsHeader beFSHeader, BEFinancialStatementsEditItem beFSEditItem, BookType bookType);
		
		/// <summary>
		/// 財務諸表ヘッダ更新メソッド
		/// </summary>
		/// <param name="beFinancialStatementsHeader">財務諸表ヘッダ</param>
		/// <returns>更新された財務諸表ヘッダを含む結果</returns>
		BusinessEntityResult<BEFinancialStatementsHeader> ModifyHeader(BEFinancialStatementsHeader beFinancialStatementsHeader);

		/// <summary>
		/// 財務諸表編集パターン設定の反映を行うメソッド
		/// </summary>
		/// <param name="beTargetHeader">反映対象となるヘッダ情報</param>
		/// <param name="baseBookType">基準帳票種別</param>
		/// <param name="targetBookTypeList">反映対象帳票種別</param>
		/// <returns>財務諸表編集パターン設定を含んだ結果</returns>
		BusinessEntityResult<BEFinancialStatementsPattern> ReflectPattren(BEFinancialStatementsHeader beTargetHeader, BookType baseBookType, List<BookType> targetBookTypeList);

		/// <summary>
		/// 財務諸表削除メソッド
		/// </summary>
		/// <param name="beFinancialStatementsHeader">財務諸表</param>
		/// <returns>財務諸表を含む結果</returns>
		BusinessResult Erase(BEFinancialStatementsHeader beFinancialStatementsHeader);

		/// <summary>
		/// 財務諸表設定検索メソッド
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <returns>検索結果を格納したBEFinancialStatementsHeaderのリストを含む結果</returns>
		BusinessEntityResult<List<BEFinancialStatementsHeader>> Find(BEFinancialStatementsHeaderCondition beCondition);

		/// <summary>
		/// 財務諸表編集パターン設定取得メソッド
		/// </summary>
		/// <param name="headerId">財務諸表ヘッダID</param>
		/// <param name="forUpdate">更新モードで取得する場合はtrue</param>
		/// <param name="outputSheetType">抽出する帳票種別</param>
		/// <param name="bookType">帳票種別</param>
		/// <returns>財務諸表編集パターン設定</returns>
		BusinessEntityWithLockResult<BEFinancialStatementsPattern> Get(int headerId, bool forUpdate, OutputSheetTypeFlags outputSheetType, BookType bookType);

		/// <summary>
		/// 財務諸表ヘッダ取得メソッド
		/// </summary>
		/// <param name="headerId">財務諸表ヘッダID</param>
		/// <param name="forUpdate">更新モードで取得する場合はtrue</param>
		/// <returns>財務諸表ヘッダ</returns>
		BusinessEntityWithLockResult<BEFinancialStatementsHeader> GetHeader(int headerId, bool forUpdate);

		/// <summary>
		/// 件数取得メソッド
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <returns>件数取得結果</returns>
		BusinessIntResult GetCount(BEFinancialStatementsHeaderCondition beCondition);

		/// <summary>
		/// 財務諸表注記登録メソッド
		/// </summary>
		/// <param name="beFinancialStatementsHeader">財務諸表ヘッダ</param>
		/// <param name="beFSNotesList">BEFinancialStatementsNotesのリスト</param>
		/// <returns>財務諸表ヘッダを含む結果</returns>
		BusinessEntityResult<BEFinancialStatementsHeader> ModifyNotes(BEFinancialStatementsHeader beFinancialStatementsHeader, List<BEFinancialStatementsNotes> beFSNotesList);

		/// <summary>
		/// 科目移動元編集行取得メソッド
		/// </summary>
		/// <param name="beCondition">Lv.0、Lv.1編集行抽出条件</param>
		/// <returns>Lv.0、Lv.1編集行リスト</returns>
		BusinessEntityResult<List<BEFinancialStatementsLayout>> FindLayout(BEFinancialStatementsLayoutAndEditCondition beCondition);
		
		/// <summary>
		/// 財務諸表一括削除
		/// </summary>
		/// <returns>成否</returns>
		BusinessResult BatchErase_Internal();
		#endregion
	}
}
