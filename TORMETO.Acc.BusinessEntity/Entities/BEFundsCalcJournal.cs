/*
 * Holds the debit and credit KmkId and HojoId of one journal, with optional BEKmk and BEHojoSimple
 * objects for each side.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFundsCalcJournal です。</summary>
    [Serializable]
    public class BEFundsCalcJournal : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFundsCalcJournal()
        {
        }

        #endregion

        #region プロパティ

        public int DrKmkId { get; set; }
        public int DrHojoId { get; set; }
        public int CrKmkId { get; set; }
        public int CrHojoId { get; set; }
        /// <summary>
        /// The object properties start null and are not filled from the id properties by this
        /// class, so a caller must load them separately.
        /// </summary>
        public BEKmk DrKmk { get; set; }
        public BEHojoSimple DrHojo { get; set; }
        public BEKmk CrKmk { get; set; }
        public BEHojoSimple CrHojo { get; set; }

        #endregion
    }
}
