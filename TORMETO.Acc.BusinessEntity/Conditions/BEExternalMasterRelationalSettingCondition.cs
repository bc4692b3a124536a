/*
 * Serializable condition with an optional master type and two ids, Id and SystemId, each paired
 * with an id list and a WhereQueryOperator.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEExternalMasterRelationalSettingCondition です。</summary>
    [Serializable]
    public class BEExternalMasterRelationalSettingCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEExternalMasterRelationalSettingCondition()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>外部マスターの種類（null なら種類を問わない。ID だけで読むとき）</summary>
        public ExternalMasterType? ExternalMasterType { get; set; }
        /// <summary>
        /// Id and its list and operator are independent of the SystemId trio below, and nothing
        /// here requires either set to be filled.
        /// </summary>
        public int Id { get; set; }
        public List<int> IdCollection { get; set; } = new List<int>();
        public WhereQueryOperator IdOperator { get; set; }
        /// <summary>外部の口座のシステム ID</summary>
        public int SystemId { get; set; }
        /// <summary>
        /// Starts empty, like IdCollection.
        /// </summary>
        public List<int> SystemIdCollection { get; set; } = new List<int>();
        public WhereQueryOperator SystemIdOperator { get; set; }

        #endregion
    }
}
