/*
 * Loads department-group entities for a report output condition, querying the group ids in batches
 * of splitCount and returning them keyed by Id. When the condition's SelectType is not Group, an
 * empty dictionary is returned without any query.
 */
using System.Collections.Generic;
using System.Linq;

using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 試算表帳票で用いるビジネスエンティティ用正本の生成ツールクラスです。
    /// </summary>
    internal static class BCReportTool
    {
        /// <summary>
        /// 指定された部門グループ情報(ライトウェイト)情報をロードします。
        /// </summary>
        public static Dictionary<int, BEBuGroup> LoadBuGroup(int splitCount, BuOutputCondition buOutputCondition)
        {
            // 部門グループ情報ロード
            Dictionary<int, BEBuGroup> buGroupDictionary = new Dictionary<int, BEBuGroup>();

            if (buOutputCondition.SelectType == SelectType.Group)
            {
                // 部門グループ情報を取得
                BEBuGroupCondition buGroupCondition = new BEBuGroupCondition();
                buGroupCondition.IdOperator = WhereQueryOperator.In;
                buGroupCondition.ByCache = true;

                // Only entries flagged IsGroup contribute ids; plain department entries in
                // BuIdList are ignored here.
                List<int> groupIdList = (from buCondition in buOutputCondition.BuIdList.FindAll(delegate(BuCondition bc) { return bc.IsGroup; }) select buCondition.BuId).ToList();
                int loopCount = 0;
                int lengthCount = groupIdList.Count;
                List<BEBuGroup> groupBeList = new List<BEBuGroup>();
                // Ids are queried splitCount at a time; e.g. 7 ids with splitCount 3 give batches
                // starting at 0, 3 and 6, and the last batch length is clipped to 7 - 6 = 1.
                // splitCount must be greater than zero, otherwise the loop condition never
                // changes.
                while (loopCount * splitCount < lengthCount)
                {
                    // The same condition object is reused for every batch, so the previous batch's
                    // ids must be cleared before adding the next range.
                    buGroupCondition.IdCollection.Clear();
                    int startIndex = loopCount * splitCount;
                    int length = splitCount;
                    if (startIndex + length > lengthCount)
                    {
                        length = lengthCount - startIndex;
                    }
                    buGroupCondition.IdCollection.AddRange(groupIdList.GetRange(startIndex, length));

                    BusinessEntityResult<List<BEBuGroup>> buGroupResult = BCFactory.Instance.CreateBCBuGroup().Find(buGroupCondition);
                    // A batch that does not complete or returns no rows is skipped; loading
                    // continues with the next batch instead of stopping.
                    if (buGroupResult.Status == BusinessStatus.Completed && buGroupResult.Target.Count > 0)
                    {
                        groupBeList.AddRange(buGroupResult.Target);
                    }
                    loopCount += 1;
                }

                // ToDictionary throws if two loaded groups share the same Id.
                buGroupDictionary = groupBeList.ToDictionary(target => target.Id);
            }

            return buGroupDictionary;
        }
    }
}
