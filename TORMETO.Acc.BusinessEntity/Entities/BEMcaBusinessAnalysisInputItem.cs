/*
 * Business analysis input item holding a code, a name, a unit and a decimal value. Its static
 * digit helpers delegate to the layout class, so input and layout share one rule for how many
 * digits a unit allows.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMcaBusinessAnalysisInputItem です。</summary>
    [Serializable]
    public class BEMcaBusinessAnalysisInputItem : BusinessEntityBase, IEntityId, IMasterIntId, IMasterCode, IMasterCodeAndName
    {
        #region コンストラクタ

        public BEMcaBusinessAnalysisInputItem()
        {
        }

        #endregion

        #region プロパティ

        public string Code { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public int Unit { get; set; }
        public decimal Value { get; set; }

        #endregion

        #region メソッド

        /// <summary>単位の小数桁数を返します（レイアウトと同じ単位の決まりです）。</summary>
        public static int GetDecimalDigit(object value)
        {
            return BEMcaBusinessAnalysisLayout.GetDecimalDigit(value);
        }

        /// <summary>単位の整数桁数を返します（レイアウトと同じ単位の決まりです）。</summary>
        public static int GetIntegerDigit(int value)
        {
            // The int is boxed into the layout's object parameter and converted back with
            // Convert.ToInt32, so the result is the same as passing it directly.
            return BEMcaBusinessAnalysisLayout.GetIntegerDigit(value);
        }

        #endregion
    }
}
