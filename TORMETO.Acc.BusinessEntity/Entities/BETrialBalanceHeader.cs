/*
 * Serializable header record for a trial-balance pattern, holding an id, a name, Pattern,
 * TitleSetId, Version and UpdateTime, with no logic.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETrialBalanceHeader です。</summary>
    [Serializable]
    public class BETrialBalanceHeader : BusinessEntityBase, IEntityUpdateTime, IEntityId, IMasterIntId, IDataPattern
    {
        #region コンストラクタ

        public BETrialBalanceHeader()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Pattern is a plain int with no range check on this type.
        /// </summary>
        public int Pattern { get; set; }
        public int TitleSetId { get; set; }
        public DateTime UpdateTime { get; set; }
        public int Version { get; set; }

        #endregion
    }
}
