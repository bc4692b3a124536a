/*
 * Serializable data holder for one edit row of a trial-balance layout, with Kmk codes and ids,
 * display and DrCr settings, paper type, ordering, ratio class, parent and layout ids, and an
 * update time. It has no logic of its own and relies on BusinessEntityBase for shared behaviour.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETrialBalanceEdit です。</summary>
    [Serializable]
    public class BETrialBalanceEdit : BusinessEntityBase, IEntityUpdateTime, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BETrialBalanceEdit()
        {
        }

        #endregion

        #region プロパティ

        public string CalcEndKmkCode { get; set; }
        public string CalcStartKmkCode { get; set; }
        public int CombineForKmkId { get; set; }
        /// <summary>
        /// CombineFromKmkId is a single int here, while BETrialBalanceEditItem keeps a
        /// CombineFromKmkIdList, so values cannot be copied member for member between the two
        /// types.
        /// </summary>
        public int CombineFromKmkId { get; set; }
        public DisplayItemType DisplayItemType { get; set; }
        public DrCrMode DrCrMode { get; set; }
        public int ExpandKmkId { get; set; }
        public int Id { get; set; }
        public string InsertPositionKmkCode { get; set; }
        public string ItemName { get; set; }
        public int OrderNumber { get; set; }
        public PaperType PaperType { get; set; }
        public int ParentId { get; set; }
        public int RatioClass { get; set; }
        public int TrialBalanceHeaderId { get; set; }
        public int TrialBalanceLayoutId { get; set; }
        public DateTime UpdateTime { get; set; }

        #endregion
    }
}
