/*
 * The flat row form of the combination Kmk pattern, with one BuId, KmkId and SubsidiaryKmkCode per
 * row. ConvertEntityToDB produces these rows from the nested patterns.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BECombinationKmkPatternForDB です。</summary>
    [Serializable]
    public class BECombinationKmkPatternForDB : BusinessEntityBase
    {
        #region コンストラクタ

        public BECombinationKmkPatternForDB()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        public int KmkId { get; set; }
        public string SubsidiaryKmkCode { get; set; }

        #endregion

        #region メソッド

        /// <summary>連結科目パターンを、明細ごとに部門 ID を付けた 1 行ずつのテーブル形式に展開します。</summary>
        public static List<BECombinationKmkPatternForDB> ConvertEntityToDB(List<BECombinationKmkPattern> listBECombinationKmkPattern)
        {
            // Output order follows the input, taking patterns in list order and each pattern's
            // entries in collection order. For example, BuId 1 with entries A and B plus BuId 2
            // with entry C gives three rows: (1,A), (1,B), (2,C).
            var list = new List<BECombinationKmkPatternForDB>();
            foreach (BECombinationKmkPattern pattern in listBECombinationKmkPattern)
            {
                // A pattern made with the parameterless constructor has a null EntryList, and this
                // foreach then throws NullReferenceException. An empty list adds no rows.
                foreach (BECombinationKmkPatternEntry entry in pattern.EntryList)
                {
                    // Each row copies the values, so later edits to the entry do not change the
                    // row.
                    list.Add(new BECombinationKmkPatternForDB() { BuId = pattern.BuId, KmkId = entry.KmkId, SubsidiaryKmkCode = entry.SubsidiaryKmkCode });
                }
            }
            return list;
        }

        #endregion
    }
}
