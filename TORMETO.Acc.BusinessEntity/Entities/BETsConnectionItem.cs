/*
 * Serializable named item with an order number and a TsPaperType, owning a list of
 * BETsConnectionItemEntry rows.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETsConnectionItem です。</summary>
    [Serializable]
    public class BETsConnectionItem : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BETsConnectionItem()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }
        public string Name { get; set; }
        public int OrderNumber { get; set; }
        /// <summary>
        /// Starts empty; each entry carries a TsConnectionItemId that nothing here keeps equal to
        /// this Id.
        /// </summary>
        public List<BETsConnectionItemEntry> TsConnectionItemEntry { get; set; } = new List<BETsConnectionItemEntry>();
        public TsPaperType TsPaperType { get; set; }

        #endregion
    }
}
