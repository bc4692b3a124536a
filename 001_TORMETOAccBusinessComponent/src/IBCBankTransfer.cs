using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{

    /// <summary>
    /// 振込関係情報を操作する業務コンポーネントが派生するinterface（複数銀行対応版）
    /// </summary>
    public interface IBCBankTransfer
    {

        /// <summary>
        /// 振込を新規登録し、補助科目を派生させます
        /// </summary>
        /// <param name="beBankTransfer">振込ビジネスエンティティ</param>
        BusinessEntityResult<BEBankTransfer> Create(BEBankTransfer beBankTransfer);

        /// <summary>
        /// 補助科目と一緒に振込を修正します
        /// </summary>
        /// <param name="beBankTransfer">振込ビジネスエンティティ</param>
        BusinessEntityResult<BEBankTransfer> Modify(BEBankTransfer beBankTransfer);

        /// <summary>
        /// 補助科目と一緒に振込を削除します
        /// </summary>
        /// <param name="beBankTransfer">振込ビジネスエンティティ</param>
        BusinessResult Erase(BEBankTransfer beBankTransfer);

        /// <summary>
        /// 振込を検索します
        /// </summary>
        /// <param name="beCondition">振込条件ビジネスエンティティ</param>
        BusinessEntityResult<List<BEBankTransfer>> Find(BEBankTransferCondition beCondition);

        /// <summary>
        /// 振込を取得します
        /// </summary>
        /// <param name="hojoUnionId">補助統合ID</param>
        /// <param name="forUpdate">更新かどうか</param>
        BusinessEntityWithLockResult<BEBankTransfer> Get(int hojoUnionId, bool forUpdate);

        /// <summary>
        /// 振込データ件数を取得します
        /// </summary>
        /// <param name="beCondition">振込条件ビジネスエンティティ</param>
        BusinessIntResult GetCount(BEBankTransferCondition beCondition);

        /// <summary>
        /// キャッシュを初期化します
        /// </summary>
        BusinessIntResult SyncCache();

        /// <summary>
        /// 振込を一括登録します
        /// </summary>
        /// <param name="beBankTransferList">振込ビジネスエンティティリスト</param>
        BusinessEntityResult<List<BEBankTransfer>> UnSafeBatchCreate(List<BEBankTransfer> beBankTransferList);

    }

    /// <summary>
    /// 振込関係情報を操作する業務コンポーネントが派生するinterface
    /// </summary>
    internal interface IBCBankTransferInternal : IBCBankTransfer
    {

        /// <summary>
        /// 振込を修正します。（補助科目修正用：システム内呼出し用）
        /// </summary>
        /// <param name="hojoUnionId">補助統合ID</param>
        /// <param name="formalName">補助正式名</param>
        /// <param name="formalKana">補助正式名カナ</param>
        BusinessEntityResult<BEBankTransfer> Modify_Internal(int hojoUnionId, string formalName, string formalKana);

        /// <summary>
        /// 振込を削除します。（補助科目削除用：システム内呼出し用）
        /// </summary>
        /// <param name="hojoUnionId">補助統合ID</param>
        BusinessResult Erase_Internal(int hojoUnionId);

        /// <summary>
        /// 指定の補助科目が含まれている振込をクリアします。（システム内呼出し用）
        /// </summary>
        /// <param name="hsID">補助科目ID</param>
        AccBusinessResult ClearHsID_Internal(int hsID);

    }

}
