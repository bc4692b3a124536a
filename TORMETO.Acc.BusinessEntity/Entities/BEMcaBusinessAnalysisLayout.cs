/*
 * Layout row of a business analysis report with an expression, a type, a unit and a value. Its
 * static helpers read the unit as a McaBusinessAnalysisDigit and derive display precision from it.
 * A ratio unit gets fewer digits than any other unit.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMcaBusinessAnalysisLayout です。</summary>
    [Serializable]
    public class BEMcaBusinessAnalysisLayout : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEMcaBusinessAnalysisLayout()
        {
        }

        #endregion

        #region プロパティ

        public string Expression { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public McaBusinessAnalysisLayoutType Type { get; set; }
        public int Unit { get; set; }
        public decimal Value { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// 単位（McaBusinessAnalysisDigit の値）の小数桁数を返します。比率は 1 桁、それ以外は 2 桁です。
        /// </summary>
        public static int GetDecimalDigit(object value)
        {
            // Convert.ToInt32 accepts boxed ints, enum values and numeric strings. A null argument
            // becomes 0 and is then compared with Ratio like any other value.
            return GetDigitType(Convert.ToInt32(value)) == McaBusinessAnalysisDigit.Ratio ? 1 : 2;
        }

        /// <summary>
        /// 単位を桁の種類にします。単位は McaBusinessAnalysisDigit の値で持ちます。
        /// </summary>
        public static McaBusinessAnalysisDigit GetDigitType(int value)
        {
            // This is a plain cast, so every int is accepted, including values without a named
            // member; those count as not Ratio in both helpers.
            return (McaBusinessAnalysisDigit)value;
        }

        /// <summary>
        /// 単位（McaBusinessAnalysisDigit の値）の整数桁数を返します。比率は 3 桁、それ以外は 13 桁です。
        /// </summary>
        public static int GetIntegerDigit(object value)
        {
            // For example, a Ratio unit allows 3 integer and 1 decimal digits, while any other
            // unit allows 13 and 2.
            return GetDigitType(Convert.ToInt32(value)) == McaBusinessAnalysisDigit.Ratio ? 3 : 13;
        }

        #endregion
    }
}
