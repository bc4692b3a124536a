using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 口座口座情報の登録、更新及び照会を行うビジネスプロセスです。
    /// </summary>
    public interface IBPXBankAccount
    {
        /// <summary>
        /// [BPXBankAccount] 口座情報を作成する
        /// </summary>
        /// <param name="beXBankAccount">口座情報エンティティ</param>
        /// <param name="bankCode">銀行コード</param>
        /// <param name="branchName">支店名</param>
        /// <param name="branchCode">支店コード</param>
        /// <returns>作成した結果</returns>
        /// <remarks>依存関係チェックは行われませんので、
        /// 更新には <see cref="IBPXBankAccount.Modify">Modify</see> を使用してください。</remarks>
        BusinessEntityResult<BEXBankAccountInformation> Create(BEXBankAccount beXBankAccount, string bankCode, string branchName, string branchCode);

        /// <summary>
        /// [BPXBankAccount] 口座情報を更新する
        /// </summary>
        /// <param name="beXBankAccount">口座情報エンティティ</param>
        /// <returns>更新結果</returns>
        /// <remarks>取引等の依存関係存在しているときは更新を中止します。</remarks>
        BusinessEntityResult<BEXBankAccount> Modify(BEXBankAccount beXBankAccount);

        /// <summary>
        /// [BPXBankAccount] 口座情報を削除する
        /// </summary>
        /// <param name="beXBankAccount">口座情報エンティティ</param>
        /// <returns>
        /// 以下の場合は更新を中止します。
        /// - ラインが残っている場合
        /// - 使用している月次データテーブルが残っている場合
        /// - 外部機関の連携情報が登録されている場合
        /// </returns>
        BusinessResult Erase(BEXBankAccount beXBankAccount);

        /// <summary>
        /// [BPXBankAccount] 口座情報を複数検索する
        /// </summary>
        /// <param name="beCondition">口座情報取得条件</param>
        /// <returns>口座情報ビジネスエンティティのリスト</returns>
        BusinessEntityResult<System.Collections.Generic.List<BEXBankAccount>> Find(BEBankAccountCondition beCondition);

        /// <summary>
        /// [BPXBankAccount] 口座情報を参照する
        /// </summary>
        /// <param name="accountId">口座情報ＩＤ</param>
        /// <param name="forUpdate">Lockするか？</param>
        /// <returns>口座情報ビジネスエンティティ</returns>
        BusinessEntityWithLockResult<BEXBankAccount> Get(int accountId, bool forUpdate);

        /// <summary>
        /// [BPXBankAccount] 口座情報マスタのキャッシュを同期化する
        /// </summary>
        BusinessResult SyncCache();
    }
}
