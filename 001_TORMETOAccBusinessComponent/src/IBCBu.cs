using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BusinessEntity;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 部門情報を操作する業務コンポーネントが派生するIoC用interface
	/// </summary>
	public interface IBCBu
	{

		/// <summary>
		/// 部門を新規登録します
		/// </summary>
		/// <param name="beBu">部門ビジネスエンティティ</param>
		BusinessEntityResult<BEBu> Create(BEBu beBu);

		/// <summary>
		/// 部門の属性を修正します
		/// </summary>
		/// <param name="beBu">部門ビジネスエンティティ</param>
		BusinessEntityResult<BEBu> Modify(BEBu beBu);

		/// <summary>
		/// 部門を削除します
		/// </summary>
		/// <param name="beBu">部門ビジネスエンティティ</param>
		BusinessResult Erase(BEBu beBu);

		/// <summary>
		/// 部門を検索します
		/// </summary>
		/// <param name="beCondition">部門条件ビジネスエンティティ</param>
		BusinessEntityResult<List<BEBu>> Find(BEBuCondition beCondition);

		/// <summary>
		/// 部門を取得します
		/// </summary>
		/// <param name="Id">部門ID</param>
		/// <param name="forUpdate">更新かどうか</param>
		BusinessEntityWithLockResult<BEBu> Get(int Id, bool forUpdate);

		/// <summary>
		/// 部門データ件数を取得します
		/// </summary>
		/// <param name="beCondition">部門条件ビジネスエンティティ</param>
		BusinessIntResult GetCount(BEBuCondition beCondition);

		/// <summary>
		/// 部門コードを変更します
		/// </summary>
		/// <param name="beBu">部門ビジネスエンティティ</param>
		BusinessEntityResult<BEBu> ChangeCode(BEBu beBu);

		/// <summary>
		/// 部門拡張コードを変更します
		/// </summary>
		/// <param name="beBu">部門ビジネスエンティティ</param>
		BusinessEntityResult<BEBu> ChangeExtendedCode(BEBu beBu);

		/// <summary>
		/// 共通部門の部門情報を取得します
		/// </summary>
		BusinessEntityResult<BEBu> GetCommonBu();

		/// <summary>
		/// 部門に指定された"課税種別"を修正します
		/// </summary>
		/// <param name="beBuList">部門ビジネスエンティティリスト</param>
		BusinessEntityResult<List<BEBu>> ModifyTaxCategory(List<BEBu> beBuList);

		/// <summary>
		/// キャッシュを初期化します
		/// </summary>
		BusinessIntResult SyncCache();

        /// <summary>
        /// 部門を一括登録します
        /// </summary>
        /// <param name="beBuList">部門ビジネスエンティティリスト</param>
        /// <param name="continueInError">異常終了したときに処理を継続するかどうか</param>
        BEBuResultList BatchCreate(List<BEBu> beBuList, bool continueInError);

		/// <summary>
		/// 部門属性を一括修正します
		/// </summary>
		/// <param name="beBuList">部門ビジネスエンティティリスト</param>
		BusinessEntityResult<List<BEBu>> ModifyOperation(List<BEBu> beBuList);

	}

	/// <summary>
	/// 部門を操作する業務コンポーネントが派生するinterface。<br />
	/// applyPreviousMonthFinalize に依存する処理は内部実装とする。
	/// </summary>
	internal interface IBCBuInternal : IBCBu
	{
		
		/// <summary>
		/// 共通部門の部門情報を取得します（システム内呼出し用）
		/// </summary>
		/// <param name="byCache">キャッシュからの取得かどうか</param>
		BusinessEntityResult<BEBu> GetCommonBu_Internal(bool byCache);

        /// <summary>
        /// 共通部門の部門IDを取得します（システム内呼出し用）
        /// </summary>
        /// <param name="byCache">キャッシュからの取得かどうか</param>
        BusinessIntResult GetCommonBuId_Internal(bool byCache);
		
		/// <summary>
		/// 部門コードの桁数を設定します（システム内呼出し用）
		/// </summary>
		/// <param name="oldCodeLength">旧部門コード桁数</param>
		/// <param name="newCodeLength">新部門コード桁数</param>
		AccBusinessResult ChangeCodeLength_Internal(int oldCodeLength, int newCodeLength);

        /// <summary>
        /// 部門を一括作成します（システム内呼出し用）
        /// </summary>
        /// <param name="beComp">会社ビジネスエンティティ</param>
        /// <param name="beBuList">部門ビジネスエンティティリスト</param>
        BusinessEntityResult<List<BEBu>> BatchCreate_Internal(BEComp beComp, List<BEBu> beBuList);

		/// <summary>
		/// 指定された補助科目IDが含まれている場合、該当部門の補助科目IDを更新します（システム内呼出し用）
		/// </summary>
		/// <param name="beBuList">部門ビジネスエンティティリスト</param>
		BusinessEntityResult<List<BEBu>> UpdateOrgID_Internal(List<BEBu> beBuList);

        /// <summary>
        /// 決算日を更新する
        /// </summary>
        /// <param name="beBuList">部門ビジネスエンティティリスト</param>
        /// <param name="reUpdate">期首確定後の期首補助科目の更新有無</param>
        /// <param name="beComp">会社ビジネスエンティティ</param>
        /// <param name="beHsList">補助科目ビジネスエンティティリスト</param>
        BusinessEntityResult<List<BEBu>> UpdateAnnual_Internal(List<BEBu> beBuList, bool reUpdate, BEComp beComp, List<BEHs> beHsList);

        /// <summary>
        /// 指定の補助科目が含まれている部門をクリアします。（システム内呼出し用）
        /// </summary>
        /// <param name="hsID">補助科目ID</param>
        AccBusinessResult ClearHsID_Internal(int hsID);

	}
}
