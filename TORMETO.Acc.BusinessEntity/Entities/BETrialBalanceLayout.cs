/*
 * Serializable layout row for a trial balance, tied to a header by TrialBalanceHeaderId and
 * carrying its own Pattern and Version, an ItemCode, display, DrCr and group settings, ordering
 * and a parent id. Clone gives callers a copy typed as this class through the base serializer.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETrialBalanceLayout です。</summary>
    [Serializable]
    public class BETrialBalanceLayout : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BETrialBalanceLayout()
        {
        }

        #endregion

        #region プロパティ

        public AccountFormOutType AccountFormOutType { get; set; }
        public string AccountFormVerticalHeading { get; set; }
        public int ComponentRatioDivId { get; set; }
        public DisplayItemType DisplayItemType { get; set; }
        public DrCrMode DrCrMode { get; set; }
        public GroupCategory GroupCategory { get; set; }
        public long GroupType { get; set; }
        public int Id { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public int OrderNumber { get; set; }
        public PaperType PaperType { get; set; }
        public int ParentId { get; set; }
        public int Pattern { get; set; }
        public int TrialBalanceHeaderId { get; set; }
        public int Version { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// Returns the object produced by CloneBySerializer, cast back to BETrialBalanceLayout. The
        /// cast throws InvalidCastException if that call ever returns an object of a different
        /// type.
        /// </summary>
        public BETrialBalanceLayout Clone()
        {
            return (BETrialBalanceLayout)CloneBySerializer();
        }

        #endregion
    }
}
