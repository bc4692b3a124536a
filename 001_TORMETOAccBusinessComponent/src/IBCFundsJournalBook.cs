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
	/// FundsJournalBook のビジネスロジック
	/// </summary>
	public interface IBCFundsJournalBook
	{
		#region CashFlow用
		#region メソッド

		/// <summary>
		/// CashFlow用資金仕訳出力対象取得処理
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <returns>CashFlow用資金仕訳出力対象取得結果</returns>
		BusinessEntityResult<List<BEFundsJournalDataId>> FindIdList_CashFlow(BEAccCondition beCondition);

		/// <summary>
		/// CashFlow用資金仕訳出力対象隣データ取得処理
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <param name="next">次への移動時はTrueを指定</param>
		/// <returns>CashFlow用資金仕訳出力対象隣データ取得結果　Resultに隣データ番号をセット</returns>
		BusinessIntResult FindNeighbor_CashFlow(BEAccCondition beCondition, bool next);

		/// <summary>
		/// キャッシュフロー書/資金仕訳帳/資金集計表のCashFlowItemId指定時の出力対象ID取得
		/// </summary>
		/// <param name="journalDataIdList">仕訳明細</param>
		/// <param name="cashFlowItemId">キャッシュフロー項目ID</param>
		/// <param name="calcType">集計方法</param>
		/// <param name="isInTax">true:税込み</param>
		/// <returns>処理結果</returns>
		BIFundsJournalBookJournalResult ReadOutput_CashFlow(List<BEFundsJournalDataId> journalDataIdList, int cashFlowItemId, CFCalcType calcType, bool isInTax);
		#endregion

		#region キャッシュフロー集計候補用
		#region メソッド

		/// <summary>
		/// キャッシュフロー集計候補条件一覧取得メソッド
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <param name="cashFlowItemOutputCondition">キャッシュフロー項目集計候補抽出条件</param>
		/// <param name="buOutputCondition">部門集計候補抽出条件</param>
		/// <returns>キャッシュフロー集計候補条件一覧</returns>
		BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate_CashFlow(BEAccCondition beCondition, CashFlowItemOutputCondition cashFlowItemOutputCondition, BuOutputCondition buOutputCondition);
		#endregion
		#endregion
		#endregion

		#region Financing用
		#region メソッド

		/// <summary>
		/// Financing用資金仕訳出力対象取得処理
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <returns>Financing用資金仕訳出力対象取得結果</returns>
		BusinessEntityResult<List<BEFundsJournalDataId>> FindIdList_Financing(BEAccCondition beCondition);

		/// <summary>
		/// Financing用資金仕訳出力対象隣データ取得処理
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <param name="next">次への移動時はTrueを指定</param>
		/// <returns>Financing用資金仕訳出力対象隣データ取得結果　Resultに隣データ番号をセット</returns>
		BusinessIntResult FindNeighbor_Financing(BEAccCondition beCondition, bool next);

		/// <summary>
		/// 財務分析書/資金仕訳帳/資金集計表のFinancingItemId指定時の出力対象ID取得
		/// </summary>
		/// <param name="journalDataIdList">仕訳明細</param>
		/// <param name="financingItemId">財務分析項目ID</param>
		/// <param name="isInTax">true:税込み</param>
		/// <returns>処理結果</returns>
		BIFundsJournalBookJournalResult ReadOutput_Financing(List<BEFundsJournalDataId> journalDataIdList, int financingItemId, bool isInTax);
		#endregion
		#endregion

		#region 財務分析月報集計候補用
		#region メソッド

		/// <summary>
		/// 財務分析月報集計候補条件一覧取得メソッド
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <param name="financingItemOutputCondition">財務項目集計候補抽出条件</param>
		/// <returns>財務分析月報集計候補条件一覧</returns>
		BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate_Financing(BEAccCondition beCondition, FinancingItemOutputCondition financingItemOutputCondition);
		#endregion
		#endregion
	}
}
