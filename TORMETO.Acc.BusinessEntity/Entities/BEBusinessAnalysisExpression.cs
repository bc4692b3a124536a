/*
 * Describes one analysis indicator: its Name, a formula kept as text in Expression, its IndexType,
 * a StandardValue, the digit counts for integer and decimal parts, and a UseMode flag. Nothing
 * here parses or evaluates Expression.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBusinessAnalysisExpression です。</summary>
    [Serializable]
    public class BEBusinessAnalysisExpression : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEBusinessAnalysisExpression()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// DecimalDigit is a short, while IntegerDigit is an int.
        /// </summary>
        public short DecimalDigit { get; set; }
        public string Expression { get; set; }
        public int Id { get; set; }
        public IndexType IndexType { get; set; }
        public int IntegerDigit { get; set; }
        public string Name { get; set; }
        public decimal StandardValue { get; set; }
        public bool UseMode { get; set; }

        #endregion
    }
}
