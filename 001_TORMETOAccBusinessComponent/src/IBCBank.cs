using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{

    /// <summary>
    /// 銀行情報を操作する業務コンポーネントが派生するinterface（複数銀行対応版）
    /// </summary>
    public interface IBCBank
    {

        /// <summary>
        /// 銀行の変更履歴を作成します。
        /// </summary>
        /// <param name="beBankInformation">銀行の変更履歴ビジネスエンティティ</param>
        BusinessEntityResult<BEBankInformation> CreateBankInformation(BEBankInformation beBankInformation);

        /// <summary>
        /// 銀行の変更履歴を作成（操作ログなし）します。（twn用）
        /// </summary>
        /// <param name="beBankInformation">銀行の変更履歴ビジネスエンティティ</param>
        BusinessEntityResult<BEBankInformation> CreateBankInformationWithoutOpLog(BEBankInformation beBankInformation);

        /// <summary>
        /// 銀行の変更履歴を一括登録します。（twn用）
        /// </summary>
        /// <param name="beBankInformationList">銀行の変更履歴ビジネスエンティティリスト</param>
        BusinessEntityResult<List<BEBankInformation>> BatchCreateBankInformation(List<BEBankInformation> beBankInformationList);

        /// <summary>
        /// 銀行の変更履歴を一括登録（操作ログなし）します。（twn用）
        /// </summary>
        /// <param name="beBankInformationList">銀行の変更履歴ビジネスエンティティリスト</param>
        BusinessEntityResult<List<BEBankInformation>> BatchCreateBankInformationWithoutOpLog(List<BEBankInformation> beBankInformationList);

        /// <summary>
        /// 銀行の変更履歴を修正します
        /// </summary>
        /// <param name="beBankInformation">銀行の変更履歴ビジネスエンティティ</param>
        BusinessEntityResult<BEBankInformation> ModifyBankInformation(BEBankInformation beBankInformation);

        /// <summary>
        /// 銀行の変更履歴を削除します
        /// </summary>
        /// <param name="beBankInformation">銀行の変更履歴ビジネスエンティティ</param>
        BusinessBoolResult EraseBankInformation(BEBankInformation beBankInformation);

        /// <summary>
        /// 銀行を検索します
        /// </summary>
        /// <param name="beCondition">銀行条件ビジネスエンティティ</param>
        BusinessEntityResult<List<BEBank>> FindBank(BEBankCondition beCondition);

        /// <summary>
        /// 銀行を取得します
        /// </summary>
        /// <param name="bankId">銀行ID</param>
        /// <param name="forUpdate">更新かどうか</param>
        BusinessEntityWithLockResult<BEBank> GetBank(int bankId, bool forUpdate);

        /// <summary>
        /// 銀行データ件数を取得します
        /// </summary>
        /// <param name="beCondition">銀行条件ビジネスエンティティ</param>
        BusinessIntResult GetBankCount(BEBankCondition beCondition);

        /// <summary>
        /// 銀行支店を検索します
        /// </summary>
        /// <param name="beCondition">銀行支店条件ビジネスエンティティ</param>
        BusinessEntityResult<List<BEBankBranch>> FindBankBranch(BEBankBranchCondition beCondition);

        /// <summary>
        /// 銀行支店を取得します
        /// </summary>
        /// <param name="branchId">銀行支店ID</param>
        BusinessEntityWithLockResult<BEBankBranch> GetBankBranch(int branchId);

        /// <summary>
        /// 銀行支店件数を取得します
        /// </summary>
        /// <param name="beCondition">銀行支店条件ビジネスエンティティ</param>
        BusinessIntResult GetBankBranchCount(BEBankBranchCondition beCondition);

        /// <summary>
        /// 銀行口座を作成します
        /// </summary>
        /// <param name="beBankAccount">銀行口座ビジネスエンティティ</param>
        /// <param name="bankCode">銀行コード</param>
        /// <param name="branchName">銀行支店名</param>
        /// <param name="branchCode">銀行支店コード</param>
        BusinessEntityResult<BEBankAccountInformation> CreateAccount(BEBankAccount beBankAccount, string bankCode, string branchName, string branchCode);

        /// <summary>
        /// 銀行口座を作成します（操作ログなし）
        /// </summary>
        /// <param name="beBankAccount">銀行口座ビジネスエンティティ</param>
        /// <param name="bankCode">銀行コード</param>
        /// <param name="branchName">銀行支店名</param>
        /// <param name="branchCode">銀行支店コード</param>
        BusinessEntityResult<BEBankAccountInformation> CreateAccountWithoutOpLog(BEBankAccount beBankAccount, string bankCode, string branchName, string branchCode);

        /// <summary>
        /// 銀行口座を修正します
        /// </summary>
        /// <param name="beBankAccount">銀行口座ビジネスエンティティ</param>
        BusinessEntityResult<BEBankAccount> ModifyAccount(BEBankAccount beBankAccount);

        /// <summary>
        /// 銀行口座を修正します（操作ログなし）
        /// </summary>
        /// <param name="beBankAccount">銀行口座ビジネスエンティティ</param>
        BusinessEntityResult<BEBankAccount> ModifyAccountWithoutOpLog(BEBankAccount beBankAccount);

        /// <summary>
        /// 銀行口座を削除します
        /// </summary>
        /// <param name="beBankAccount">銀行口座ビジネスエンティティ</param>
        BusinessResult EraseAccount(BEBankAccount beBankAccount);

        /// <summary>
        /// 銀行口座コードを変更します
        /// </summary>
        /// <param name="beBankAccount">銀行口座ビジネスエンティティ</param>
        BusinessEntityResult<BEBankAccount> ChangeAccountCode(BEBankAccount beBankAccount);

        /// <summary>
        /// 銀行口座を検索します
        /// </summary>
        /// <param name="beCondition">銀行口座条件ビジネスエンティティ</param>
        BusinessEntityResult<List<BEBankAccount>> FindAccount(BEBankAccountCondition beCondition);

        /// <summary>
        /// 銀行口座を取得します
        /// </summary>
        /// <param name="accountId">銀行口座ID</param>
        /// <param name="forUpdate">更新かどうか</param>
        BusinessEntityWithLockResult<BEBankAccount> GetAccount(int accountId, bool forUpdate);

        /// <summary>
        /// 銀行口座件数を取得します
        /// </summary>
        /// <param name="beCondition">銀行口座条件ビジネスエンティティ</param>
        BusinessIntResult GetAccountCount(BEBankAccountCondition beCondition);


        /// <summary>
        /// キャッシュを初期化します
        /// </summary>
        BusinessResult SyncCache();

    }

}
