using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BusinessEntity;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 予算を操作する業務コンポーネントが派生するIoC用interface
	/// </summary>
	public interface IBCBudget
	{

		/// <summary>
		/// 予算を修正する
		/// </summary>
		/// <param name="beBudget">予算ビジネスエンティティ</param>
		BusinessEntityResult<BEBudget> Modify(BEBudget beBudget);

		/// <summary>
		/// 予算情報を検索する
		/// </summary>
		/// <param name="beCondition">予算条件ビジネスエンティティ</param>
		BusinessEntityResult<List<BEBudget>> Find(BEBudgetCondition beCondition);

		/// <summary>
		/// 予算データ件数を取得する
		/// </summary>
		/// <param name="beCondition">予算条件ビジネスエンティティ</param>
		BusinessIntResult GetCount(BEBudgetCondition beCondition);

		/// <summary>
		/// 会社の予算データ件数を取得する
		/// </summary>
		BusinessIntResult GetDataCount();

		/// <summary>
		/// 予算情報を取得し、表示情報を計算して返します。 科目の絞込み計算が行われます。
		/// </summary>
		/// <param name="beCondition">会計条件ビジネスエンティティ</param>
		/// <param name="isOmit">最下層科目で金額０のレコードを出力対象外にする場合に true を指定</param>
		/// <param name="forUpdate">更新かどうか</param>
		BusinessEntityWithLockResult<List<BEBudgetReport>> GetBudgetList(BEAccCondition beCondition, bool isOmit, bool forUpdate);

		/// <summary>
		/// 予算入力が存在する月の一覧を取得する
		/// </summary>
		BusinessEntityResult<List<IntDate>> GetInputBudgetMonth();

		/// <summary>
		/// 予算備考を新規登録します。補助科目を個別に設定していた場合は、設定が失われます。
		/// </summary>
		/// <param name="beBudgetRemItem">予算備考項目ビジネスエンティティ</param>
		BusinessEntityResult<List<BEBudgetRemItem>> AddRem(BEBudgetRemItem beBudgetRemItem);

		/// <summary>
		/// 予算備考を新規登録します。補助科目を個別に設定していた場合は、設定が失われます。<br />
		/// 予算備考に補助科目を関連づける処理で使用されます。
		/// </summary>
		/// <param name="beBudgetRemItem">予算備考項目ビジネスエンティティ</param>
		/// <param name="buIdList">部門IDのリスト</param>
		BusinessResult ReflectRem(BEBudgetRemItem beBudgetRemItem, List<int> buIdList);

		/// <summary>
		/// 予算備考を修正します
		/// </summary>
		/// <param name="beBudgetRemItem">予算備考項目ビジネスエンティティ</param>
		BusinessEntityResult<BEBudgetRemItem> ChangeRem(BEBudgetRemItem beBudgetRemItem);

		/// <summary>
		/// 予算備考の並び順を交換します
		/// </summary>
		/// <param name="beBudgetRemItem1">予算備考項目ビジネスエンティティ</param>
		/// <param name="beBudgetRemItem2">予算備考項目ビジネスエンティティ</param>
		BusinessEntityResult<List<BEBudgetRemItem>> ExchangeOrder(BEBudgetRemItem beBudgetRemItem1, BEBudgetRemItem beBudgetRemItem2);

		/// <summary>
		/// 予算備考を削除します
		/// </summary>
		/// <param name="beBudgetRemItem">予算備考項目ビジネスエンティティ</param>
		BusinessEntityResult<List<BEBudgetRemItem>> EraseRem(BEBudgetRemItem beBudgetRemItem);

		/// <summary>
		/// 現在の予算区分に振替計算科目があるかどうか判定します
		/// </summary>
		BusinessBoolResult ContainsCRKmk_Internal();
		/// <summary>
		/// 予算を一括登録します。
		/// </summary>
		/// <param name="beComp">会社ビジネスエンティティ</param>
		/// <param name="beBudgetRemItemList">予算備考項目リスト</param>
		/// <param name="beBudgetList">予算ビジネスエンティティリスト</param>
		BusinessResult BatchCreate(BEComp beComp, List<BEBudgetRemItem> beBudgetRemItemList, List<BEBudget> beBudgetList);

		/// <summary>
		/// 予算の配賦を更新します
		/// </summary>
		/// <param name="beCondition">会計条件ビジネスエンティティ</param>
		/// <param name="distributionMode">配賦方法</param>
		BusinessResult UpdateDistribution(BEAccCondition beCondition, DistributionMode distributionMode);

		/// <summary>
		/// 受取人からの予算入力登録処理です
		/// </summary>
		/// <param name="beBudgetList">予算情報リスト</param>
		/// <param name="continueInError">異常終了したときに処理を継続するかどうか</param>
		BEBudgetForReceiveResultList BatchModifyForReceive(List<BEBudgetForRecieve> beBudgetList, bool continueInError);

		/// <summary>
		/// 科目の予算を合算して、集計科目の予算を上書きします。
		/// </summary>
		/// <param name="budgetType">予算区分</param>
		/// <param name="buId">部門ID</param>
		/// <param name="kmkId">科目ID</param>
		BusinessEntityResult<BEBudget> ReflectKmkMoney(BudgetType budgetType, int buId, int kmkId);

		/// <summary>
		/// 科目の予算を一括合算して、集計科目の予算を上書きします。
		/// </summary>
		/// <param name="budgetType">予算区分</param>
		/// <param name="buIdList">部門IDリスト</param>
		BusinessResult BatchReflectAllKmkMoney(BudgetType budgetType, List<int> buIdList);

    }

	/// <summary>
	/// 予算を操作する業務コンポーネントが派生するinterface。<br />
	/// applyPreviousMonthFinalize に依存する処理は内部実装とする。
	/// </summary>
	internal interface IBCBudgetInternal : IBCBudget
	{

		/// <summary>
		/// 予算を一括削除する（入力消去設定用）
		/// </summary>
		/// <param name="buId">部門ID</param>
		/// <param name="kmkId">科目ID</param>
		/// <param name="hojoId">補助ID</param>
		AccBusinessResult BatchErase_Internal(int buId, int kmkId, int hojoId);

        /// <summary>
        /// 初期化する
        /// </summary>
        /// <param name="buId">部門ID</param>
        /// <param name="remDelete">備考の初期化有無</param>
        /// <param name="budgetTypes">予算区分のリスト</param>
        AccBusinessResult Initialize_Internal(int buId, bool remDelete, List<BudgetType> budgetTypes);

		/// <summary>
		/// 科目金額集計を行う。
		/// </summary>
		/// <param name="budgetType">予算区分</param>
		/// <param name="startDate">計算期間開始</param>
		/// <param name="endDate">計算期間終了</param>
		/// <param name="buCondition">部門IDリスト</param>
		BusinessEntityResult<Dictionary<int, decimal>> GetKmkTotal_Internal(BudgetType budgetType, IntDate startDate, IntDate endDate, TORMETO.Acc.BusinessEntity.BuCondition buCondition);

		/// <summary>
		/// 科目別部門別予算一括作成処理用の、予算データテーブルを取得する。科目分類順でソートして返す。
		/// </summary>
		BusinessEntityResult<List<BEBudgetCore>> GetBudgetTable_Internal();

		/// <summary>
		/// 指定の補助科目が含まれている予算をクリアします。（システム内呼出し用）
		/// </summary>
		/// <param name="hsID">補助科目ID</param>
		AccBusinessResult ClearHsID_Internal(int hsID);

        /// <summary>
        /// 指定部門の予算を指定予算区分へコピー
        /// </summary>
        /// <param name="source">コピー元予算区分</param>
        /// <param name="destination">コピー先予算区分</param>
        BusinessResult Copy_Internal(BudgetType source, BudgetType destination);

	}

}
