using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <remarks>
    /// 口座ラインの登録、更新及び照会を行うビジネスプロセスです。
    /// </remarks>
    internal interface IBPXBankAccountInternal : IBPXBankAccount
    {
        /// <summary>
        /// [BPXBankAccount] 口座ラインを更新する
        /// </summary>
        /// <param name="entryItemType">入力項目区分</param>
        /// <param name="idList">口座ＩＤの一覧</param>
        BusinessResult ModifyConnectionItem_Internal(
            EntryItemType entryItemType,
            System.Collections.Generic.List<int> idList
        );
    }
}
