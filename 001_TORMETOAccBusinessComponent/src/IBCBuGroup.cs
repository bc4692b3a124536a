using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BusinessEntity;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 部門グループを操作する業務コンポーネントが派生するIoC用interface
	/// </summary>
	public interface IBCBuGroup
	{

		/// <summary>
		/// 部門グループを新規登録します
		/// </summary>
		/// <param name="beBuGroup">部門グループビジネスエンティティ</param>
		BusinessEntityResult<BEBuGroup> Create(BEBuGroup beBuGroup);

		/// <summary>
		/// 部門グループの属性を修正します
		/// </summary>
		/// <param name="beBuGroup">部門グループビジネスエンティティ</param>
		BusinessEntityResult<BEBuGroup> Modify(BEBuGroup beBuGroup);

		/// <summary>
		/// 部門グループを削除します
		/// </summary>
		/// <param name="beBuGroup">部門グループビジネスエンティティ</param>
		BusinessResult Erase(BEBuGroup beBuGroup);

		/// <summary>
		/// 部門グループを検索します
		/// </summary>
		/// <param name="beCondition">部門グループ条件ビジネスエンティティ</param>
		BusinessEntityResult<List<BEBuGroup>> Find(BEBuGroupCondition beCondition);

		/// <summary>
		/// 部門グループを取得します
		/// </summary>
		/// <param name="id">部門グループID</param>
		/// <param name="forUpdate">更新かどうか</param>
		BusinessEntityWithLockResult<BEBuGroup> Get(int id, bool forUpdate);

		/// <summary>
		/// 部門グループデータ件数を取得します
		/// </summary>
		/// <param name="beCondition">部門グループ条件ビジネスエンティティ</param>
		BusinessIntResult GetCount(BEBuGroupCondition beCondition);

		/// <summary>
		/// 部門グループコードを変更します
		/// </summary>
		/// <param name="beBuGroup">部門グループビジネスエンティティ</param>
		BusinessEntityResult<BEBuGroup> ChangeCode(BEBuGroup beBuGroup);

		/// <summary>
		/// 部門グループ拡張コードを変更します
		/// </summary>
		/// <param name="beBuGroup">部門グループビジネスエンティティ</param>
		BusinessEntityResult<BEBuGroup> ChangeExtendedCode(BEBuGroup beBuGroup);

        /// <summary>
        /// キャッシュを初期化します
        /// </summary>
        BusinessIntResult SyncCache();

		/// <summary>
		/// 部門グループの指定項目の登録数を取得します。
		/// </summary>
		/// <param name="entryItemType">登録項目種別</param>
		/// <param name="id">マスタID</param>
		BusinessIntResult GetContainMasterCount(BuGroupEntryItemType entryItemType, int id);

		/// <summary>
		/// 部門グループを一括登録を行います。
		/// </summary>
		/// <param name="beComp">会社ビジネスエンティティ</param>
		/// <param name="beBuGroupList">部門グループビジネスエンティティリスト</param>
		BusinessEntityResult<List<BEBuGroup>> BatchCreate(BEComp beComp, List<BEBuGroup> beBuGroupList);
	}

	/// <summary>
	/// 部門グループを操作する業務コンポーネントが派生するinterface。<br />
	/// applyPreviousMonthFinalize に依存する処理は内部実装とする。
	/// </summary>
	internal interface IBCBuGroupInternal : IBCBuGroup
	{

		/// <summary>
		/// システム内の処理で利用する。<br />
		/// 指定の部門グループの親子関係から、部門グループへの参照をもつ部門IDのリストを取得する。
		/// </summary>
		/// <param name="beBuGroup">部門グループビジネスエンティティ</param>
		BusinessEntityResult<List<int>> Expand_Internal(BEBuGroup beBuGroup);

		/// <summary>
		/// システム内の処理で利用する。<br />
		/// 指定の部門グループの親子関係から、部門グループへの参照をもつ部門IDのリストを取得する。
		/// PCASG内で利用するためのプロパティを取得する。
		/// </summary>
		/// <param name="beBuGroup">部門グループビジネスエンティティ</param>
		BusinessEntityResult<List<int>> ExpandCache_Internal(BEBuGroup beBuGroup);

		/// <summary>
		/// 登録項目テーブルに、各伝票からの参照をもつかどうかを書き込む。<br />
		/// 同期画面からの呼出専用。
		/// </summary>
		/// <param name="entryItemType">部門グループ登録項目種別</param>
		/// <param name="id">ID</param>
		/// <param name="denial">ビット値</param>
		AccBusinessEntityResult<List<BEBuGroup>> ModifyEntry_Internal(BuGroupEntryItemType entryItemType, int id, bool denial);

		/// <summary>
		/// 部門グループコードの桁数を設定します（システム内呼出し用）
		/// </summary>
		/// <param name="codeLength">コード桁数</param>
		BusinessResult AdjustCodeLength_Internal(int codeLength);

		/// <summary>
		/// 部門グループを一括削除する（再集計用）
		/// </summary>
		BusinessResult BatchErase_Internal();

        /// <summary>
		/// 部門グループを一括更新します
		/// </summary>
        /// <param name="beBuGroupList">部門グループビジネスエンティティリスト</param>
        BusinessEntityResult<List<BEBuGroup>> UpdateOrgID_Internal(List<BEBuGroup> beBuGroupList);

        /// <summary>
        /// 決算月を更新する
        /// </summary>
        /// <param name="beBuGroupList">部門グループビジネスエンティティリスト</param>
        /// <param name="reUpdate">期首確定後の期首補助科目の更新有無</param>
        /// <param name="beComp">会社ビジネスエンティティ</param>
        /// <param name="beBuList">部門ビジネスエンティティリスト</param>
        BusinessEntityResult<List<BEBuGroup>> UpdateAnnual_Internal(List<BEBuGroup> beBuGroupList, bool reUpdate, BEComp beComp, List<BEBu> beBuList);

	}

}
