/*
 * Holds a bank master record with ID, code, name and kana, and supplies a static format check for
 * the code that callers apply to input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBank です。</summary>
    [Serializable]
    public class BEBank : BusinessEntityBase, IEntityId, IMasterIntId, IMasterCode, IMasterCodeAndName
    {
        #region コンストラクタ

        public BEBank()
        {
        }

        #endregion

        #region プロパティ

        public string Code { get; set; }
        public int Id { get; set; }
        public string Kana { get; set; }
        public string Name { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// Null or empty input returns value1 as given; otherwise only four digits pass, so "0123"
        /// is true and "123" or "12a4" is false, and char.IsDigit also accepts other Unicode
        /// decimal digits such as full-width ones.
        /// </summary>
        public static bool ValidateCode(string value, bool value1, string value2)
        {
            // 金融機関コードは数字 4 桁（value1 が true なら未入力も可）
            return string.IsNullOrEmpty(value) ? value1 : value.Length == 4 && value.All(char.IsDigit);
        }

        #endregion
    }
}
