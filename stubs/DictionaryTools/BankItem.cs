// Stand-in for one entry of the bank dictionary (see BankDictionary.cs).
namespace TORMETO.DictionaryTools
{
    /// <summary>
    /// 金融機関辞書の金融機関または支店です。
    /// </summary>
    public class BankItem
    {
        /// <summary>金融機関コードまたは店番号</summary>
        public string Code { get; set; }

        /// <summary>名称</summary>
        public string Name { get; set; }

        /// <summary>カナ</summary>
        public string Kana { get; set; }
    }
}
