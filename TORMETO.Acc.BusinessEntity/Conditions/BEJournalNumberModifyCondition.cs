/*
 * Names a journal number to set for a BuId and Month. ModifyingNextNumber is computed from Number
 * on each read and is not stored.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalNumberModifyCondition です。</summary>
    [Serializable]
    public class BEJournalNumberModifyCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEJournalNumberModifyCondition()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        /// <summary>番号が未指定（0）のときは次の番号を採番します。</summary>
        public bool ModifyingNextNumber
        {
            // For example, Number 0 gives true, while 15 gives false, and so does any negative
            // value.
            get { return Number == 0; }
        }
        public int Month { get; set; }
        public int Number { get; set; }

        #endregion
    }
}
