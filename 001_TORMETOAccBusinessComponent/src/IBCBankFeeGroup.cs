using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{

    /// <summary>
    /// 銀行振込手数料グループを操作する業務コンポーネントが派生するIoC用interface
    /// </summary>
    public interface IBCBankFeeGroup
    {

        /// <summary>
        /// 銀行振込手数料グループを修正します
        /// </summary>
        /// <param name="beBankFeeGroupList">銀行振込手数料グループビジネスエンティティリスト</param>
        BusinessEntityResult<List<BEBankFeeGroup>> Modify(List<BEBankFeeGroup> beBankFeeGroupList);

        /// <summary>
        /// 銀行振込手数料グループを検索します
        /// </summary>
        /// <param name="beBankFeeGroupCondition">銀行振込手数料グループ条件ビジネスエンティティ</param>
        BusinessEntityResult<List<BEBankFeeGroup>> Find(BEBankFeeGroupCondition beBankFeeGroupCondition);

    }

    /// <summary>
    /// 銀行振込手数料グループを操作する業務コンポーネントが派生するinterface。<br />
    /// applyPreviousMonthFinalize に依存する処理は内部実装とする。
    /// </summary>
    internal interface IBCBankFeeGroupInternal : IBCBankFeeGroup
    {

        /// <summary>
        /// キャッシュテーブルを同期する（システム内呼出し用）
        /// </summary>
        BusinessResult SyncCache_Internal();

    }

}
