/*
 * Prepares 実績計算項目 items for an annual update by making the current Targets into records that point
 * back to their source through OrgId. CreateReUppdateAnnualTargets needs CreatedKmkList set first
 * and remaps each entry's KmkId to the matching created Kmk. CreateUpdateOrgIdTargetList relies on
 * DatabaseCollationType, which RetrieveDatabaseCollationType in the base class fills.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System.Collections.Generic;
namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 実績計算項目(更新年度用)メソッドコンテキストクラス
    /// </summary>
    internal class BCAllocationCalculatedItemUpdateAnnualMethodContext : BCAllocationCalculatedItemMethodContext
    {
        public BCAllocationCalculatedItemUpdateAnnualMethodContext(BusinessResult result)
            : base(result)
        { }

        public List<BEKmk> CreatedKmkList { get; set; }

        /// <summary>
        /// 最新の年度別科目情報のOrgIdを更新して、OrgIdをもたないBEList取得する
        /// </summary>
        public List<BEAllocationCalculatedItem> CreateUpdateOrgIdTargetList(List<BEAllocationCalculatedItem> createdItemList)
        {
            return UpdateAnnualTool.CreateUpdateOrgIdTargets(this.Targets, createdItemList, this.DatabaseCollationType);
        }

        public List<BEAllocationCalculatedItem> CreateReUppdateAnnualTargets(List<BEAllocationCalculatedItem> createdItemList)
        {
            // Every entry KmkId must be a key here, or the indexer below throws
            // KeyNotFoundException. For example, an entry with KmkId 5 whose created Kmk has Id 12
            // ends up with KmkId 12.
            Dictionary<int, BEKmk> beKmkDict = UpdateAnnualTool.ToOrgIdKeyDictionary<BEKmk>(this.CreatedKmkList);

            // 差分を導き出す
            List<BEAllocationCalculatedItem> updateTargets = UpdateAnnualTool.FindInsertTargets(Targets, createdItemList);

            // 追加レコードのIdを全て０に
            updateTargets.ForEach(createTarget =>
            {
                // OrgId keeps the old Id before Id is reset.
                createTarget.OrgId = createTarget.Id;
                createTarget.Id = 0;
                createTarget.AllocationCalculatedItemEntryList.ForEach(
                    createTargetEntry => createTargetEntry.KmkId = beKmkDict[createTargetEntry.KmkId].Id
                    );
            });
            return updateTargets;
        }

        /// <summary>
        /// 実績計算項目の差分を求める
        /// </summary>
        /// <returns>差分のあるBEリスト</returns>
        public List<BEAllocationCalculatedItem> CreateUpdateAnnualTargets()
        {
            // The list is new but holds the same objects, so setting OrgId changes the items in
            // Targets as well.
            List<BEAllocationCalculatedItem> updateTargets = new List<BEAllocationCalculatedItem>(this.Targets);
            updateTargets.ForEach(target => target.OrgId = target.Id);
            return updateTargets;
        }
    }
}
