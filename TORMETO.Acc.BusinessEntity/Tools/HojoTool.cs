/*
 * Removes repeated sub-accounts by code and name, keeping the first of each pair in list order.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>HojoTool の補助機能です。</summary>
    public static class HojoTool
    {
        #region メソッド

        /// <summary>
        /// 共通補助科目（科目をまたいで同じコード・名称の補助科目）の代表を、コード・名称ごとに 1 件ずつ取り出します。
        /// 同じコード・名称の補助科目は最初に現れたものを代表とします。
        /// </summary>
        public static List<BEHojo> PickOutOverlappingHojo(List<BEHojo> listBEHojo)
        {
            var keys = new HashSet<string>();
            // HashSet.Add returns false for a key already seen, so FindAll keeps only first
            // occurrences. The brackets keep code 1 with name 23 apart from code 12 with name 3.
            return listBEHojo.FindAll(hojo => keys.Add(string.Format("[{0}][{1}]", hojo.Code, hojo.Name)));
        }

        #endregion
    }
}
