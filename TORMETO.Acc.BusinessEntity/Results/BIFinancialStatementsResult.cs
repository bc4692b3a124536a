/*
 * Returns the full financial statements result. Statement rows sit in several lists of one type,
 * note rows sit in a list of their own type, and there are invalid ids and four flags.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIFinancialStatementsResult です。</summary>
    [Serializable]
    public class BIFinancialStatementsResult : AccBusinessResult
    {
        #region コンストラクタ

        public BIFinancialStatementsResult()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// BSList, CRList, PLList, SEList, SGList and NTListReference all hold
        /// BEFinancialStatements. They differ only by which property holds them.
        /// </summary>
        public List<BEFinancialStatements> BSList { get; set; } = new List<BEFinancialStatements>();
        public List<BEFinancialStatements> CRList { get; set; } = new List<BEFinancialStatements>();
        /// <summary>
        /// Holds plain int ids rather than entities, so a consumer must look up the matching BEKmk
        /// elsewhere.
        /// </summary>
        public List<int> InvalidKmkIdList { get; set; } = new List<int>();
        /// <summary>
        /// The four bool flags are independent stored values, all false until set. Nothing here
        /// computes them from the lists.
        /// </summary>
        public bool IsBalance { get; set; }
        public bool IsInterHospital { get; set; }
        public bool IsInteroffice { get; set; }
        public bool IsSundry { get; set; }
        /// <summary>
        /// NTList holds BEFinancialStatementsNotes, while NTListReference holds ordinary statement
        /// rows. These are two distinct types kept side by side.
        /// </summary>
        public List<BEFinancialStatementsNotes> NTList { get; set; } = new List<BEFinancialStatementsNotes>();
        public List<BEFinancialStatements> NTListReference { get; set; } = new List<BEFinancialStatements>();
        public List<BEFinancialStatements> PLList { get; set; } = new List<BEFinancialStatements>();
        public List<BEFinancialStatements> SEList { get; set; } = new List<BEFinancialStatements>();
        public List<BEFinancialStatements> SGList { get; set; } = new List<BEFinancialStatements>();

        #endregion
    }
}
