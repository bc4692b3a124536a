using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{

    /// <summary>
    /// 銀行口座連携科目を操作する業務コンポーネントが派生するIoC用インターフェイス
    /// </summary>
    public interface IBCBankAccountConnectionKmk
    {

        /// <summary>
        /// 銀行口座連携科目を検索する
        /// </summary>
        /// <param name="beCondition">銀行口座連携科目。条件ビジネスエンティティ</param>
        BusinessEntityResult<List<BEBankAccountConnectionKmk>> Find(BEBankAccountConnectionKmkCondition beCondition);

        /// <summary>
        /// 指定マスタが銀行口座連携科目に存在するかを取得する
        /// </summary>
        /// <param name="entryItemType">登録項目種別</param>
        /// <param name="masterId">マスタID</param>
        BusinessBoolResult ContainsMaster(EntryItemType entryItemType, int masterId);

    }

    /// <summary>
    /// 銀行口座連携科目を操作する業務コンポーネントが派生するinterface。<br />
    /// applyPreviousMonthFinalize に依存する処理は内部実装とする。
    /// </summary>
    internal interface IBCBankAccountConnectionKmkInternal : IBCBankAccountConnectionKmk
    {

        /// <summary>
        /// 銀行口座連携科目を作成する（システム内呼出し用）
        /// </summary>
        /// <param name="beBankAccountConnectionKmk">銀行口座連携科目ビジネスエンティティ</param>
        BusinessEntityResult<BEBankAccountConnectionKmk> Create_Internal(BEBankAccountConnectionKmk beBankAccountConnectionKmk);

        /// <summary>
        /// 銀行口座連携科目を修正する（システム内呼出し用）
        /// </summary>
        /// <param name="beBankAccountConnectionKmk">銀行口座連携科目ビジネスエンティティ</param>
        BusinessEntityResult<BEBankAccountConnectionKmk> Modify_Internal(BEBankAccountConnectionKmk beBankAccountConnectionKmk);

        /// <summary>
        /// 銀行口座連携科目を削除する（システム内呼出し用）
        /// </summary>
        /// <param name="beBankAccountConnectionKmk">銀行口座連携科目ビジネスエンティティ</param>
        BusinessResult Erase_Internal(BEBankAccountConnectionKmk beBankAccountConnectionKmk);

        /// <summary>
        /// キャッシュテーブルを同期する（システム内呼出し用）
        /// </summary>
        BusinessIntResult SyncCache_Internal();

        /// <summary>
        /// 銀行口座連携科目を一括登録する（システム内呼出し用）
        /// </summary>
        /// <param name="beBankAccountConnectionKmkList">銀行口座連携科目ビジネスエンティティリスト</param>
        BusinessEntityResult<List<BEBankAccountConnectionKmk>> BatchCreate_Internal(List<BEBankAccountConnectionKmk> beBankAccountConnectionKmkList);
        /// <summary>
        /// 指定されたIDが含まれる銀行口座連携科目を修正する（システム内呼び出し用）
        /// </summary>
        /// <param name="entryItemType">登録項目種別</param>
        /// <param name="idList">修正対象ID</param>
        /// <returns>修正されたID</returns>
        BusinessResult<List<int>> ModifyConnectionItem_Internal(EntryItemType entryItemType, List<int> idList);

    }

}
