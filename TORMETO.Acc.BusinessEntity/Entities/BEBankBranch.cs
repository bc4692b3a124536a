/*
 * Holds a bank branch master record under a BankId, with static checks for the branch code and
 * name that callers apply to input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBankBranch です。</summary>
    [Serializable]
    public class BEBankBranch : BusinessEntityBase, IEntityId, IMasterIntId, IMasterCode, IMasterCodeAndName
    {
        #region コンストラクタ

        public BEBankBranch()
        {
        }

        #endregion

        #region プロパティ

        public const string MasterName = "BankBranch";
        public int BankId { get; set; }
        public string Code { get; set; }
        public int Id { get; set; }
        public string Kana { get; set; }
        public string Name { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// Null or empty returns value1; otherwise exactly three digits are needed, so "001" passes
        /// and "01" or "0001" fails.
        /// </summary>
        public static bool ValidateCode(string value, bool value1, string value2)
        {
            // 店番号は数字 3 桁（value1 が true なら未入力も可）
            return string.IsNullOrEmpty(value) ? value1 : value.Length == 3 && value.All(char.IsDigit);
        }

        /// <summary>
        /// A name of only spaces counts as missing and returns value1; any other text returns true.
        /// </summary>
        public static bool ValidateName(string value, bool value1, string value2)
        {
            // 支店名は入力が必要（value1 が true なら未入力も可）
            return string.IsNullOrWhiteSpace(value) ? value1 : true;
        }

        #endregion
    }
}
