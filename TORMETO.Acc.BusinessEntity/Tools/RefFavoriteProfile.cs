/*
 * Converts favorite ID lists to and from the comma-separated text stored in a profile, and
 * supplies the names of the profile sections and entries used for favorites. ConnectIdCollection
 * and SplitIdString reverse each other for plain integer lists. CreateSectionKey builds the
 * section name from a master type name, such as the names in AdjustedMasterTypeNameCollection.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>RefFavoriteProfile の補助機能です。</summary>
    public static class RefFavoriteProfile
    {
        #region プロパティ

        /// <summary>年度更新でお気に入りを調整するマスター種別名（調整できるのは自動仕訳のみ）</summary>
        public static IEnumerable<string> AdjustedMasterTypeNameCollection { get; } = new[] { "Auto" };
        /// <summary>お気に入りの優先順位ごとのエントリー名</summary>
        public static IEnumerable<string> PriorityCollection { get; } = new[] { "Priority1", "Priority2", "Priority3" };

        #endregion

        #region メソッド

        /// <summary>ID の並びをプロファイルに書く文字列（カンマ区切り）にする</summary>
        public static string ConnectIdCollection(List<int> listint)
        {
            // An empty list gives an empty string. Order and duplicates are kept.
            return string.Join(",", listint);
        }

        /// <summary>マスター種別名からお気に入りのセクションキーを作る</summary>
        public static string CreateSectionKey(string value)
        {
            return "RefFavorite" + value;
        }

        /// <summary>プロファイルのカンマ区切り文字列を ID の並びに戻す（数値でない要素は読み飛ばす）</summary>
        public static List<int> SplitIdString(string value)
        {
            var idList = new List<int>();
            // A null input is treated as empty. Blank or non-numeric items are skipped, so "3,
            // x,,5" gives [3, 5].
            foreach (string item in (value ?? string.Empty).Split(','))
            {
                int id;
                if (int.TryParse(item.Trim(), out id))
                {
                    idList.Add(id);
                }
            }
            return idList;
        }

        #endregion
    }
}
