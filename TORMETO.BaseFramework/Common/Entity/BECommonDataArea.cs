/*
 * Describes one data area (company): on top of the base name, status, version and type, it holds
 * company codes, fiscal term dates, a chain id and numbered spare fields. The two ValidateName
 * overloads check a proposed data area name. The one-argument form delegates to the full form,
 * rejecting empty names and collecting no message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// データ領域 (会社) の情報を表します。
    /// </summary>
    [Serializable]
    public class BECommonDataArea : BEDataAreaInfo
    {
        #region プロパティ

        /// <summary>会社コードを取得または設定します。</summary>
        public string CompanyCode { get; set; }

        /// <summary>会社名を取得または設定します。</summary>
        public string CompanyName { get; set; }

        /// <summary>会社名のカナを取得または設定します。</summary>
        public string CompanyKana { get; set; }

        /// <summary>会社の説明を取得または設定します。</summary>
        public string CompanyDescription { get; set; }

        /// <summary>会社の種類を取得または設定します。</summary>
        public short CompanyType { get; set; }

        /// <summary>期を取得または設定します。</summary>
        public int CompanyTerm { get; set; }

        /// <summary>期首日 (yyyyMMdd)を取得または設定します。</summary>
        public int CompanyTermStart { get; set; }

        /// <summary>期末日 (yyyyMMdd)を取得または設定します。</summary>
        public int CompanyTermEnd { get; set; }

        /// <summary>暦の表示を取得または設定します。</summary>
        public int CompanyKoyomi { get; set; }

        /// <summary>連携 IDを取得または設定します。</summary>
        public string IntegrationId { get; set; }

        /// <summary>会社の連結 ID (期をまたいで同じ会社を表します)を取得または設定します。</summary>
        public Guid CompanyChainId { get; set; }

        /// <summary>識別名を取得または設定します。</summary>
        public string IdentityName { get; set; }

        /// <summary>会社の数値項目 1を取得または設定します。</summary>
        public int CompanyInt1 { get; set; }

        /// <summary>会社の数値項目 2を取得または設定します。</summary>
        public int CompanyInt2 { get; set; }

        /// <summary>会社の数値項目 3を取得または設定します。</summary>
        public int CompanyInt3 { get; set; }

        /// <summary>会社の数値項目 4を取得または設定します。</summary>
        public int CompanyInt4 { get; set; }

        /// <summary>会社の数値項目 5を取得または設定します。</summary>
        public int CompanyInt5 { get; set; }

        /// <summary>会社の文字列項目 1を取得または設定します。</summary>
        public string CompanyString1 { get; set; }

        /// <summary>会社の文字列項目 2を取得または設定します。</summary>
        public string CompanyString2 { get; set; }

        /// <summary>会社の文字列項目 3を取得または設定します。</summary>
        public string CompanyString3 { get; set; }

        /// <summary>会社の文字列項目 4を取得または設定します。</summary>
        public string CompanyString4 { get; set; }

        /// <summary>会社の文字列項目 5を取得または設定します。</summary>
        public string CompanyString5 { get; set; }

        /// <summary>更新日時を取得または設定します。</summary>
        public DateTime UpdateTime { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// データ領域の名前が正しいかどうかを返します。英字で始まる 1 から 63 文字の英数字と _ だけを使えます。
        /// </summary>
        /// <param name="name">名前</param>
        /// <returns>正しい場合 true</returns>
        public static bool ValidateName(string name)
        {
            // Same as ValidateName(name, false, null): null or empty returns false and no text is
            // produced.
            return ValidateName(name, false, null);
        }

        /// <summary>
        /// データ領域の名前が正しいかどうかを返します。
        /// </summary>
        /// <param name="name">名前</param>
        /// <param name="allowEmpty">空の名前を許す場合 true</param>
        /// <param name="message">誤りがあればそのメッセージ</param>
        /// <returns>正しい場合 true</returns>
        public static bool ValidateName(string name, bool allowEmpty, StringBuilder message)
        {
            // Null and empty are handled before the pattern, which needs at least one character.
            // In that case the result is just allowEmpty.
            if (string.IsNullOrEmpty(name))
            {
                // A message is added only when empty is not allowed and the caller passed a
                // builder. The text is appended rather than replacing earlier text, so one builder
                // can gather several errors.
                if (!allowEmpty && message != null)
                {
                    message.Append("データ領域名を指定してください。");
                }
                return allowEmpty;
            }
            // One ASCII letter followed by 0 to 62 letters, digits or underscores gives 1 to 63
            // characters, within PostgreSQL's default 63-byte identifier limit. For example
            // "Abc_1" passes, while "1abc", "a-b", a 64-character name and any name with non-ASCII
            // letters fail.
            if (!Regex.IsMatch(name, "^[A-Za-z][A-Za-z0-9_]{0,62}$"))
            {
                if (message != null)
                {
                    message.Append("データ領域名は英字で始まる 63 文字以内の英数字で指定してください。");
                }
                return false;
            }
            // Reached only when the pattern matched; nothing is appended to message.
            return true;
        }

        #endregion
    }
}
