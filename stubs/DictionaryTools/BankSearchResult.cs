// Stand-in for the bank dictionary's search result (see BankDictionary.cs).
using System.Collections.Generic;

namespace TORMETO.DictionaryTools
{
    /// <summary>
    /// 金融機関辞書の検索結果です。
    /// </summary>
    public class BankSearchResult
    {
        /// <summary>
        /// 見つかった金融機関または支店（辞書の並び順）
        /// </summary>
        public List<BankItem> Items { get; } = new List<BankItem>();
    }
}
