using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{

    /// <summary>
    /// 振込依頼書（又は鑑）を操作する業務コンポーネントが派生する IoC 用 interface
    /// </summary>
    public interface IBCBankTransferRequestForm
    {


        /// <summary>
        /// 振込依頼書ページの情報を取得する
        /// </summary>
        /// <param name="beCondition">振込依頼書条件ビジネスエンティティ</param>
        /// <param name="hojoUnionId">補助統合ID</param>
        /// <param name="areaType">伝票エリア種別</param>
        BusinessEntityResult<List<BEJournalBookId>> FindIdList(BEAccCondition beCondition, int hojoUnionId, AreaType areaType);

        /// <summary>
        /// 帳票に出力する情報を取得する。
        /// </summary>
        /// <param name="journalBookIdList">伝票帳情報リスト</param>
        /// <param name="hojoUnionId">補助統合ID</param>
        /// <param name="areaType">伝票エリア種別</param>
        BIBankTransferRequestFormJournalResult ReadOutput(List<BEJournalBookId> journalBookIdList, int hojoUnionId, AreaType areaType);

        /// <summary>
        /// 帳票に出力する振込IDのリストを取得する。
        /// </summary>
        /// <param name="beCondition">会計条件ビジネスエンティティ</param>
        /// <param name="beOutputCondition">帳票条件ビジネスエンティティ</param>
        BusinessResult<List<int>> FindBankTransferIdList(BEAccCondition beCondition, BEAccOutputCondition beOutputCondition);

        /// <summary>
        /// 帳票に出力する情報を取得する。
        /// </summary>
        /// <param name="bankTransferIdList">振込情報リスト</param>
        /// <param name="beCondition">会計条件ビジネスエンティティ</param>
        /// <param name="beOutputCondition">帳票条件ビジネスエンティティ</param>
        /// <param name="areaType">伝票エリア種別</param>
        /// <param name="hojos">補助ビジネスエンティティ</param>
        /// <param name="transferList">振込ビジネスエンティティ</param>
        /// <param name="oldHojos">補助ビジネスエンティティ</param>
        BIBankTransferRequestFormResult ReadOutputBankTransfer(List<int> bankTransferIdList, BEAccCondition beCondition, BEAccOutputCondition beOutputCondition, AreaType areaType, List<BEHojo> hojos, List<BEBankTransfer> transferList, List<BEHojo> oldHojos);

        /// <summary>
        /// 伝票の状態を更新する
        /// </summary>
        /// <param name="beCondition">会計条件ビジネスエンティティ</param>
        /// <param name="hojoUnionId">補助統合ID</param>
        /// <param name="oldBankTransferState">振込状態</param>
        /// <param name="newBankTransferState">振込状態</param>
        /// <param name="areaType">伝票エリア種別</param>
        /// <param name="transferList">振込ビジネスエンティティ</param>
        BIBankTransferRequestFormJournalResult UpdateBankTransferState(BEAccCondition beCondition, int hojoUnionId, BankTransferState oldBankTransferState, BankTransferState newBankTransferState, AreaType areaType, List<BEBankTransfer> transferList);

    }

}
