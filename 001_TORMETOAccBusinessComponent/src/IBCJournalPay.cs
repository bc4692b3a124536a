using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    #region IBCJournalPay
    /// <summary>
    /// IBCJournalPay の概要の説明です。
    /// </summary>
    public interface IBCJournalPay
    {
        #region CRUD系メソッド

        /// <summary>
        /// 仕訳支払情報の更新処理を行います。
        /// </summary>
        /// <param name="beJournalPayList">更新対象の仕訳支払情報エンティティ</param>
        /// <returns>更新後の情報<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEJournalPay>> Modify(List<BEJournalPay> beJournalPayList);

        /// <summary>
        /// 仕訳支払情報の取得処理を行います。
        /// </summary>
        /// <param name="forUpdate">更新オプションフラグ</param>
        /// <returns>取得結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityWithLockResult<List<BEJournalPay>> Get(bool forUpdate);

        #endregion
    }

    #endregion

    /// <summary>
    /// Assembly-only counterpart of IBCJournalPay. ModifyEntry_Internal updates entries after
    /// another process has saved them. The meaning of its id depends on entryItemType, so the two
    /// arguments must be chosen together. The 5% and 8% tax-class updates take no arguments and act
    /// on all stored rows.
    /// </summary>
    internal interface IBCJournalPayInternal : IBCJournalPay
    {
        /// <summary>
        /// 仕訳支払情報の処理を行います。
        /// 他処理のエントリー保存後でのエントリー情報の更新。
        /// 1行分のみ。
        /// </summary>
        /// <param name="entryItemType">更新実行エントリー項目</param>
        /// <param name="id">更新エントリーID
        ///                  (事由が取引先変更の場合、取引先ID)</param>
        /// <returns>更新後の情報<see cref="BusinessEntityResult"/></returns>
        AccBusinessEntityResult<List<BEJournalPay>> ModifyEntry_Internal(EntryItemType entryItemType, int id);
 
        /// <summary>
        /// 消費税区分の更新(5%)
        /// </summary>
        AccBusinessResult Update5PercentTaxClass_Internal();
       
        /// <summary>
        /// 消費税区分の更新(8%)
        /// </summary>
        AccBusinessResult Update8PercentTaxClass_Internal();
    }
}
