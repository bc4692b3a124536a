using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BusinessEntity;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 予実表区分を操作する業務コンポーネントが派生するIoC用interface
	/// </summary>
	public interface IBCBudgetClass
	{

		/// <summary>
		/// 予実表区分を修正する
		/// </summary>
		/// <param name="beBudgetClass">予実表区分ビジネスエンティティ</param>
		BusinessEntityResult<BEBudgetClass> Modify(BEBudgetClass beBudgetClass);

		/// <summary>
		/// 予実表区分を検索する
		/// </summary>
		/// <param name="beCondition">予実表区分条件ビジネスエンティティ</param>
		BusinessEntityResult<List<BEBudgetClass>> Find(BEBudgetClassCondition beCondition);

		/// <summary>
		/// 予実表区分を取得する
		/// </summary>
		/// <param name="id">ID</param>
		/// <param name="forUpdate">更新かどうか</param>
		BusinessEntityWithLockResult<BEBudgetClass> Get(int id, bool forUpdate);

		/// <summary>
		/// 予実表区分をコピーする
		/// </summary>
		/// <param name="beCondition">予実表区分コピー条件ビジネスエンティティ</param>
		BusinessResult Copy(BEBudgetClassCopyCondition beCondition);

	}

	/// <summary>
	/// 予実表区分を操作する業務コンポーネントが派生するinterface。<br />
	/// applyPreviousMonthFinalize に依存する処理は内部実装とする。
	/// </summary>
	internal interface IBCBudgetClassInternal : IBCBudgetClass
	{

		/// <summary>
		/// 指定の補助科目が含まれている予実表区分をクリアします。（システム内呼出し用）
		/// </summary>
		/// <param name="hsID">補助科目ID</param>
		AccBusinessResult ClearHsID_Internal(int hsID);

	}

}
