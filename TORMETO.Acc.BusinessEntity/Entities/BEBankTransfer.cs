/*
 * Holds a bank transfer payee record tied to a bank account and Hojo, with checks of the payee
 * name and kana that callers run before the record is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBankTransfer です。</summary>
    [Serializable]
    public class BEBankTransfer : BusinessEntityBase, IEntityId, IMasterIntId, IKmkMasterLock
    {
        #region コンストラクタ

        public BEBankTransfer()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// One shared instance created when the type loads; its properties are settable, so a
        /// change made through it is seen everywhere Empty is read.
        /// </summary>
        public static readonly BEBankTransfer Empty = new BEBankTransfer();
        public int BankAccountId { get; set; }
        public string HojoCode { get; set; }
        public int HojoUnionId { get; set; }
        public int Id { get; set; }
        public string Kana { get; set; }
        public MasterLockType KmkLockType { get; set; }
        public string Name { get; set; }
        public OverWriteMode OverWriteMode { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// Only non-blank text whose every char is at most U+007E or within U+FF61 to U+FF9F
        /// passes, so half-width "ﾀﾅｶ ﾀﾛｳ" is true and full-width "タナカ" is false.
        /// </summary>
        public bool ValidateKana()
        {
            // 振込先名ﾌﾘｶﾞﾅは半角の英数・ｶﾅ・記号で入力が必要
            return !string.IsNullOrWhiteSpace(this.Kana) && this.Kana.All(c => c <= '\u007e' || (c >= '\uff61' && c <= '\uff9f'));
        }

        /// <summary>
        /// Fails only for null, empty or whitespace-only names.
        /// </summary>
        public bool ValidateName()
        {
            // 振込先名は入力が必要
            return !string.IsNullOrWhiteSpace(this.Name);
        }

        #endregion
    }
}
