/*
 * Describes a tax class lookup: a single Id, a list of ids with its operator, a Code string and a
 * ByCache flag.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETaxClassCondition です。</summary>
    [Serializable]
    public class BETaxClassCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BETaxClassCondition()
        {
        }

        #endregion

        #region プロパティ

        public bool ByCache { get; set; }
        /// <summary>
        /// Code stays null until assigned, while the numeric Id defaults to 0.
        /// </summary>
        public string Code { get; set; }
        public int Id { get; set; }
        public List<int> IdCollection { get; set; } = new List<int>();
        public WhereQueryOperator IdOperator { get; set; }

        #endregion
    }
}
