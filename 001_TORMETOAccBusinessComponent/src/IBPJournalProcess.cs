using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;





namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
    /// [BPJournalProcess] 入力処理に関わる複数機能を束ねた仕訳処理ビジネスプロセスです。
    /// </summary>
    /// <remarks>
    /// 仕訳処理ビジネスプロセスでは、主に入力処理に関わる複数機能を束ねた処理を取りまとめます。
    /// </remarks>
	public interface IBPJournalProcess
	{
		/// <summary>
		/// [BPJournalProcess] 取引テーブル用仕訳複数件登録処理（新規に仕訳を新規登録するための処理）
		/// ※振替伝票では、取引を行単位で利用するのでこちらの関数
		/// </summary>
		/// <param name="beInputSlipList">仕訳伝票情報ビジネスエンティティのリスト</param>
		/// <param name="continueInError">エラー時に継続する</param>
		/// <returns>結果のビジネスエンティティ</returns>
		BEInputSlipResultList BatchCreateEachTransaction(List<BEInputSlip> beInputSlipList, bool continueInError);

		/// <summary>
		/// [BPJournalProcess] 取引テーブル用仕訳複数件登録処理（新規に仕訳を新規登録するための処理）
		/// ※振替伝票では、取引を行単位で利用するのでこちらの関数
		/// </summary>
		/// <param name="beInputSlipList">仕訳伝票情報ビジネスエンティティのリスト</param>
        /// <param name="approvalRank">承認ランク</param>
		/// <param name="continueInError">エラー時に継続する</param>
		/// <returns>結果のビジネスエンティティ</returns>
		BEInputSlipResultList BatchCreateApprovedJournalEachTransaction(List<BEInputSlip> beInputSlipList, ApprovalRank approvalRank, bool continueInError);


		/// <summary>
		/// [BPJournalProcess] 取引テーブル用仕訳複数件登録処理(一括処理)
		/// </summary>
		/// <param name="beInputSlipList">仕訳伝票情報ビジネスエンティティのリスト</param>
        /// <param name="approvalRank">承認ランク</param>
		/// <returns>結果のビジネスエンティティ</returns>
		BEInputSlipResultList BatchCreateTransactionWhole(List<BEInputSlip> beInputSlipList, ApprovalRank approvalRank);

		/// <summary>
		/// [BPJournalProcess] 取引テーブル用仕訳複数件登録処理（個別処理）
		/// </summary>
		/// <param name="beInputSlipList">仕訳伝票情報ビジネスエンティティのリスト</param>
        /// <param name="approvalRank">承認ランク</param>
		/// <returns>結果のビジネスエンティティ</returns>
		BEInputSlipResultList BatchCreateTransactionIndividual(List<BEInputSlip> beInputSlipList, ApprovalRank approvalRank);

        /// <summary>
		/// [BPJournalProcess] 操作ログ詳細情報付きの仕訳登録処理
		/// </summary>
		/// <param name="biInputSlipWithOpLogList">操作ログ詳細情報付きの仕訳伝票情報ビジネスエンティティのリスト</param>
        /// <returns><see cref="BEInputSlip">BEInputSlip</see></returns>
		BusinessEntityResult<List<BEInputSlip>> BatchCreateWithLogDetail(List<BIInputSlipWithOpLog> biInputSlipWithOpLogList);

		/// <summary>
		/// [BPJournalProcess] 取引テーブル用仕訳複数件修正処理(一括処理)
		/// </summary>
		/// <param name="beInputSlipList">仕訳伝票情報ビジネスエンティティのリスト</param>
		/// <returns>結果のビジネスエンティティ</returns>
		BEInputSlipResultList BatchModifyTransactionWhole(List<BEInputSlip> beInputSlipList);

		/// <summary>
		/// [BPJournalProcess] 取引テーブル用仕訳複数件修正処理(個別処理)
		/// </summary>
		/// <param name="beInputSlipList">仕訳伝票情報ビジネスエンティティのリスト</param>
		/// <returns>結果のビジネスエンティティ</returns>
		BEInputSlipResultList BatchModifyTransactionIndividual(List<BEInputSlip> beInputSlipList);

		/// <summary>
		/// [BPJournalProcess] 取引テーブル用仕訳複数件削除処理(一括処理)
		/// </summary>
		/// <param name="beInputSlipList">仕訳伝票情報ビジネスエンティティのリスト</param>
		/// <returns>結果のビジネスエンティティ</returns>
		BEInputSlipResultListForIntegrationErase BatchEraseTransactionWhole(List<BEInputSlip> beInputSlipList);

		/// <summary>
		/// [BPJournalProcess] 取引テーブル用仕訳複数件削除処理(個別処理)
		/// </summary>
		/// <param name="beInputSlipList">仕訳伝票情報ビジネスエンティティのリスト</param>
		/// <returns>結果のビジネスエンティティ</returns>
		BEInputSlipResultListForIntegrationErase BatchEraseTransactionIndividual(List<BEInputSlip> beInputSlipList);

        /// <summary>
		/// [BPJournalProcess] 伝票固定情報変更処理(取引テーブル用)
		/// </summary>
		/// <param name="beInputSlipList">仕訳伝票情報ビジネスエンティティのリスト</param>
        /// <param name="isExistCheck">存在チェックをするか</param>
		/// <returns>結果のビジネスエンティティ</returns>
		BILockInputSlipResult BatchLockIntegration(List<BEInputSlip> beInputSlipList, bool isExistCheck);
        
        /// <summary>
		/// [BPJournalProcess] 取引テーブル用仕訳複数件承認／取消処理
		/// </summary>
		/// <param name="beJournalApproveList">仕訳承認情報ビジネスエンティティのリスト</param>
        /// <param name="applove">承認取消か</param>
		/// <returns>結果のビジネスエンティティ</returns>
		BEJournalApproveResultList BatchApproveIntegration(List<BEJournalApprove> beJournalApproveList, bool applove);

		/// <summary>
		/// [BPJournalProcess] 操作ログ詳細情報付きの仕訳修正処理(個別処理)
		/// </summary>
		/// <param name="biInputSlipWithOpLogList">操作ログ詳細情報付きの仕訳伝票情報ビジネスエンティティのリスト</param>
		/// <param name="progressManageInfo">進捗管理情報ビジネスエンティティ</param>
		/// <returns><see cref="BEInputSlip">BEInputSlip</see></returns>
		BEInputSlipResultList BatchModifyWithLogDetailTransactionIndividual(List<BIInputSlipWithOpLog> biInputSlipWithOpLogList, ProgressManageInfo progressManageInfo);
	}
}
