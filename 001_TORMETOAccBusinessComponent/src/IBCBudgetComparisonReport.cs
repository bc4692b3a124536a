using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 予実表を操作する業務コンポーネントが派生するIoC用interface
	/// </summary>
	public interface IBCBudgetComparisonReport
	{
		/// <summary>
		/// 予実表
		/// </summary>
		/// <param name="beCondition">会計条件ビジネスエンティティ</param>
		/// <param name="sheetTypeFlags">出力帳票の種類フラグ</param>
		/// <param name="isPastZan">前月繰越の表示可否で True:表示 False:非表示</param>
		/// <param name="isOmit">最下層科目で金額０のレコードを出力対象外にする場合に True を指定</param>
		BIBudgetComparisonReportResult CalculateOutput(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags, bool isPastZan, bool isOmit);

		/// <summary>
		/// 部門別除外の科目のみを対象に予実表を作成する
		/// </summary>
		/// <param name="beCondition">会計条件ビジネスエンティティ</param>
		/// <param name="sheetTypeFlags">出力帳票の種類フラグ</param>
		BIBudgetComparisonReportResult CalculateOutput_Bu(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags);

		/// <summary>
		/// 予算Ａ・Ｂ分析表
		/// </summary>
		/// <param name="beCondition">会計条件ビジネスエンティティ</param>
		/// <param name="sheetTypeFlags">出力帳票の種類フラグ</param>
		BIBudgetAnalysisReportResult CalculateOutput_Analysis(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags);

		/// <summary>
		/// 予実表での出力候補を検索する
		/// </summary>
		/// <param name="beCondition">会計条件ビジネスエンティティ</param>
		/// <param name="buOutputCondition">予実表出力条件ビジネスエンティティ</param>
		///  <param name="isPastZan">前月繰越の表示可否で True:表示 False:非表示</param>
		BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition, bool isPastZan);

		/// <summary>
		/// 予算Ａ・Ｂ分析表での出力候補を検索する
		/// </summary>
		/// <param name="beCondition">会計条件ビジネスエンティティ</param>
		/// <param name="buOutputCondition">予実表出力条件ビジネスエンティティ</param>
		BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate_Analysis(BEAccCondition beCondition, BuOutputCondition buOutputCondition);

	}

    /// <summary>
    /// Internal counterpart of IBCBudgetComparisonReport, visible only inside this assembly, so
    /// members added here do not change the public contract. CalculateOutput_Internal takes the
    /// same arguments as the public CalculateOutput, plus calculatesLockedMoney, which says whether
    /// budgets that are already locked are aggregated again. GetBudgetList_Internal serves the
    /// budget-versus-actual aggregation. It receives the cumulative company, the previous company
    /// term, the trial balance header, and whether the combination being built is a zero-yen
    /// department as arguments, so callers must supply them for the same condition.
    /// </summary>
    internal interface IBCBudgetComparisonReportInternal : IBCBudgetComparisonReport
    {
		 /// <summary>
		/// 予実表
		/// </summary>
		/// <param name="beCondition">会計条件ビジネスエンティティ</param>
		/// <param name="sheetTypeFlags">出力帳票の種類フラグ</param>
		/// <param name="isPastZan">前月繰越の表示可否で True:表示 False:非表示</param>
		/// <param name="isOmit">最下層科目で金額０のレコードを出力対象外にする場合に True を指定</param>
		/// <param name="calculatesLockedMoney">ロック済みの予算を再度集計するか</param>
		BIBudgetComparisonReportResult CalculateOutput_Internal(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags, bool isPastZan, bool isOmit, bool calculatesLockedMoney);

		/// <summary>
		/// 予算一覧を取得し、表示情報を計算して返します。 予実表集計で使用されます。
		/// </summary>
		/// <param name="beCondition">残高試算表条件ビジネスエンティティ</param>
		/// <param name="beXComp">累積会社ビジネスエンティティ</param>
		/// <param name="previousCompTerm">科目累積計算の前期の会社・期間ビジネスエンティティ</param>
		/// <param name="trialBalanceHeader">残高試算表ヘッダ情報ビジネスエンティティ</param>
		/// <param name="is0YenBu">作成する表の組み合わせが0円部門か</param>
		BusinessEntityResult<List<BEBudgetReport>> GetBudgetList_Internal(BEBudgetReportCondition beCondition, BEXComp beXComp, BEPastCompTerm previousCompTerm, BETrialBalanceHeader trialBalanceHeader, bool is0YenBu);
    }

}
