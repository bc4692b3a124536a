/*
 * Turns a ChangeCodeLengthType value into the Japanese name placed in messages about changing code
 * lengths.
 */
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 補助コード・部門コード桁数を変更するマスタメンテの区分を表すEnum拡張クラスです。
    /// </summary>
    internal static class ChangeCodeLengthTypeEx
    {
        /// <summary>
        /// 列挙値をメッセージに埋め込む文字列に変換します。
        /// </summary>
        /// <param name="changeCodeLengthType">変更区分</param>
        /// <returns>メッセージに埋め込む文字列</returns>
        public static string ToStringEx(this ChangeCodeLengthType changeCodeLengthType)
        {
            switch (changeCodeLengthType)
            {
                case ChangeCodeLengthType.Kmk:          return "勘定科目";
                case ChangeCodeLengthType.Hojo:         return "補助科目";
                case ChangeCodeLengthType.Bu:           return "部門";
                case ChangeCodeLengthType.BuGroup:      return "部門グループ";
                // Any value without a case, including a value added to the enum later, is embedded
                // as an empty string.
                default:                                return string.Empty;
            }
        }
    }
}
