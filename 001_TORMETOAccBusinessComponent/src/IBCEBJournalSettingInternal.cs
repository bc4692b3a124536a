using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// BCEB取込仕訳情報のInternalインターフェース
    /// </summary>
    internal interface IBCEBJournalSettingInternal : IBCEBJournalSetting
    {
		/// <summary>
        /// BEEB取込仕訳情報リストを取得する
        /// </summary>
        /// <param name="entryItemType">種別</param>
        /// <param name="idList">idリスト</param>
        /// <param name="denial">否認</param>
        /// <returns>処理結果</returns>
        BusinessResult ModifyConnectionItem_Internal(EntryItemType entryItemType, List<int> idList, bool denial = false);

	}
}
