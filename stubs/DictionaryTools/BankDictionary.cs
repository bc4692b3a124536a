// Stand-in for the bank dictionary (DictionaryTools), the outside lookup of bank and branch codes that
// 001 (BCBankAccountMethodContext) reads when a company account is created. No package serves it.
// The dictionary is a UTF-8 text file named by the appSettings key "BankDictionary": one line per bank
// or branch, tab-separated: bank code, branch code (empty for the bank itself), name, kana.
// Without that setting (or file) ExistsDataSource() is false and 001 takes the names the caller gave.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;

namespace TORMETO.DictionaryTools
{
    /// <summary>
    /// 金融機関辞書です（金融機関コード・店番号から名称とカナを引きます）。
    /// </summary>
    public class BankDictionary
    {
        #region 定数

        /// <summary>
        /// 辞書ファイルのパスを持つ appSettings のキー
        /// </summary>
        public const string DataSourceKey = "BankDictionary";

        #endregion

        #region メソッド

        /// <summary>
        /// 辞書のデータソースが設定されていて読めるかどうかを返します。
        /// </summary>
        public static bool ExistsDataSource()
        {
            string path = ConfigurationManager.AppSettings[DataSourceKey];
            return !string.IsNullOrEmpty(path) && File.Exists(path);
        }

        /// <summary>
        /// 金融機関コードで金融機関を検索します。
        /// </summary>
        public BankSearchResult SearchBankByCode(string bankCode)
        {
            return Search(fields => fields[0] == bankCode && fields[1].Length == 0);
        }

        /// <summary>
        /// 金融機関コードと店番号で支店を検索します。
        /// </summary>
        public BankSearchResult SearchBranchByCode(string bankCode, string branchCode)
        {
            return Search(fields => fields[0] == bankCode && fields[1].Length > 0 && fields[1] == branchCode);
        }

        /// <summary>
        /// 辞書の行のうち条件に合うものを返します。
        /// </summary>
        private static BankSearchResult Search(Func<string[], bool> match)
        {
            BankSearchResult result = new BankSearchResult();
            if (!ExistsDataSource())
            {
                return result;
            }
            foreach (string line in File.ReadAllLines(ConfigurationManager.AppSettings[DataSourceKey], Encoding.UTF8))
            {
                string[] fields = line.Split('\t');
                if (fields.Length < 4 || !match(fields))
                {
                    continue;
                }
                result.Items.Add(new BankItem
                {
                    Code = fields[1].Length == 0 ? fields[0] : fields[1],
                    Name = fields[2],
                    Kana = fields[3],
                });
            }
            return result;
        }

        #endregion
    }
}
