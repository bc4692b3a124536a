/*
 * Works out the lock state of department groups from the locks on the departments they contain,
 * and blanks Kana and Name when a group ends up fully locked. Retrieve loads one group by id into
 * Source. The lock checks load the company settings and the master lock list once into Comp and
 * MasterLocks, and leave the group unchanged if either cannot be loaded. The single-group check
 * gets its department ids from the group business component's expansion. The list check expands
 * nested groups itself: it reuses a nested group's ExpandIdList when that list is already filled,
 * and otherwise walks the nesting level by level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BusinessEntity;
using TORMETO.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 部門グループエントリーのComparerクラス
    /// </summary>
    internal class BuGroupEntryComparer : System.Collections.Generic.IEqualityComparer<BEBuGroupEntry>
    {
        /// <summary>
        /// Two entries are equal when they name the same department id and the same group id. Both
        /// arguments are read directly, so neither may be null.
        /// </summary>
        public bool Equals(BEBuGroupEntry x, BEBuGroupEntry y)
        {
            return x.EntryBuId == y.EntryBuId && x.EntryBuGroupId == y.EntryBuGroupId;
        }

        public int GetHashCode(BEBuGroupEntry obj)
        {
            // XOR of the two ids. For int, GetHashCode is the value itself, so entry (5, 0) hashes
            // to 5, and (3, 5) and (5, 3) share a hash; Equals then tells them apart.
            return obj.EntryBuId.GetHashCode() ^ obj.EntryBuGroupId.GetHashCode();
        }
    }

    /// <summary>
    /// 部門グループのメソッドコンテキストクラス
    /// </summary>
    internal class BCBuGroupMethodContext : BCMasterLockMasterMethodContextBase, ICollectionMethodContext<BEBuGroup>
    {
        public BCBuGroupMethodContext() : base() { }
        public BCBuGroupMethodContext(BusinessResult result) : base(result) { }

        /// <summary>マスタ名称プロパティ</summary>
        public override string MasterName
        {
            get { return "部門グループ"; }
        }

        public override string LockName
        {
            get { return "BuGroup"; }
        }

        /// <summary>
        /// Loads the group with the given id and keeps only the first returned row in Source. When
        /// no row matches, it returns false and leaves Source as it was.
        /// </summary>
        public override bool Retrieve(int id, bool forUpdate)
        {
            var dao = DAFactory.Instance.CreateDABuGroup();
            var condition = new BEBuGroupCondition();
            condition.Id = id;
            List<BEBuGroup> beBuGroupList = dao.SelectWrapper(condition, forUpdate);
            if (0 < beBuGroupList.Count) {
                Source = beBuGroupList[0];
                return true;
            }
            return false;
        }

        /// <summary>マスタロックデータを抽出する条件</summary>
        protected override MasterLockItemType GetMasterLockSelectType
        {
            get { return MasterLockItemType.Bu; }
        }

        /// <summary>
        /// 事業所単位のマスタロックチェックを行います。
        /// </summary>
        /// <param name="entity">マスタロックチェック対象のエンティティ</param>
        protected override void CheckMasterLockCore(IBuMasterLock entity)
        {
            // MasterLocks is loaded on first use and reused on later calls. If loading fails, the
            // entity is left unchanged.
            if (MasterLocks == null && !RetrieveMasterLocks())
            {
                return;
            }
            BEBuGroup beBuGroup = (BEBuGroup)entity;

            // Only direct department entries are checked here. Entries that point at another group
            // are not expanded, unlike in CheckMasterLockForAllReference.
            foreach (BEBuGroupEntry entry in beBuGroup.BuGroupEntryList)
            {
                //エントリーが部門の場合、ロッククラス に存在しているかを調べ、ロッククラス が存在している場合、ロック情報の設定を行わせる
                if (entry.EntryBuId > 0)
                {
                    // Locks of type None are ignored, so a department whose only lock is None
                    // counts as unlocked.
                    BEMasterLock beMasterLock = MasterLocks.Find
                                                (
                                                    delegate(BEMasterLock target)
                                                    {
                                                        return (target.LockBuId == entry.EntryBuId
                                                                && target.LockType != MasterLockType.None);
                                                    }
                                                );

                    if (beMasterLock != null)
                    {
                        // Each match overwrites BuLockType, so without a full lock the last match
                        // wins. With entries bu 1 (a non-None type other than Locked) and then bu
                        // 2 (no lock), the result is bu 1's type; if bu 2 were Locked, the scan
                        // would end with Locked.
                        beBuGroup.BuLockType = beMasterLock.LockType;

                        //完全ロックはかけなおす
                        if (beBuGroup.BuLockType == MasterLockType.Locked)
                        {
                            //カナ・名称はクリアする
                            beBuGroup.Kana = String.Empty;
                            beBuGroup.Name = String.Empty;
                            // Locked is the strongest lock, so the scan stops here. Kana and Name
                            // are cleared so the group's name and reading are hidden from the
                            // user.
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Account-item locks do not apply to department groups, so this override does nothing.
        /// </summary>
        protected override void CheckMasterLockCore(IKmkMasterLock entity)
        {
            return;
        }

        /// <summary>
        /// 展開対象の事業所マスタロックチェックを行います。
        /// </summary>
        /// <param name="beBuGroup">対象の部門グループ</param>
        /// <param name="byCache">キャッシュ有無</param>
        public void CheckMasterLockForAllReference(BEBuGroup beBuGroup, bool byCache)
        {
            //事業所バージョンでなければ処理を行わず終了
            if (Comp == null && !RetrieveComp())
            {
                return;
            }
            // Locks per office apply only when the company manages departments. With BuManageMode
            // NotManage, nothing is checked and BuLockType stays unchanged.
            if (Comp.BuManageMode == BuManageMode.NotManage)
            {
                return;
            }            
            if (MasterLocks == null && !RetrieveMasterLocks())
            {
                return;
            }
            //グループ構成の展開対象の部門IDリストを設定
            BusinessEntityResult<List<int>> buIdResult = byCache ? BCFactory.Instance.CreateBCBuGroupInternal().ExpandCache_Internal(beBuGroup) : BCFactory.Instance.CreateBCBuGroupInternal().Expand_Internal(beBuGroup);
            if (buIdResult.Status == BusinessStatus.Error)
            {
                // On failure the error is copied into this context's result with the inner result
                // attached, and ExpandIdList and BuLockType are left untouched.
                base.BusinessResult.SetErrorInfo(buIdResult.ErrorCode, buIdResult.ErrorMessage);
                base.BusinessResult.InnerResult = buIdResult;
                return;
            }
            
            // The expanded ids are stored on the group before the lock scan, so callers get them
            // even when no lock is found.
            beBuGroup.ExpandIdList = buIdResult.Target;

            foreach (int id in buIdResult.Target)
            {
                BEMasterLock beMasterLock = MasterLocks.Find
                                            (
                                                delegate(BEMasterLock target)
                                                {
                                                    return (target.LockBuId == id
                                                            && target.LockType != MasterLockType.None);
                                                }
                                            );
                if (beMasterLock != null)
                {
                    beBuGroup.BuLockType = beMasterLock.LockType;

                    //完全ロックはかけなおす
                    if (beBuGroup.BuLockType == MasterLockType.Locked)
                    {
                        //カナ・名称はクリアする
                        beBuGroup.Kana = String.Empty;
                        beBuGroup.Name = String.Empty;
                        return;
                    }
                }
            }   
        }

        /// <summary>
        /// 展開対象の事業所マスタロックチェックを行います。
        /// </summary>
        /// <param name="beBuGroupList">マスタロックチェック対象の部門グループリスト</param>
        /// <param name="allBuGroupList">全部門グループリスト</param>
        public void CheckMasterLockForAllReference(List<BEBuGroup> beBuGroupList, List<BEBuGroup> allBuGroupList)
        {
            //事業所バージョンでなければ処理を行わず終了
            if (Comp == null && !RetrieveComp())
            {
                return;
            }
            if (Comp.BuManageMode == BuManageMode.NotManage)
            {
                return;
            }            
            if (MasterLocks == null && !RetrieveMasterLocks())
            {
                return;
            }

            //事業所IDとロック情報を取得し、取得時間のかかるFirstOrDefaultメソッドを使用せず、高速化を図っている
            Dictionary<int, BEMasterLock> buLockDictionary = MasterLocks.ToDictionary(target => target.LockBuId);

            //事業所グループIDとロック情報を取得し、取得時間のかかるFirstOrDefaultメソッドを使用せず、高速化を図っている
            Dictionary<int, BEBuGroup> buGroupDictionary = allBuGroupList.ToDictionary(target => target.Id);

            //グループ構成の展開対象の事業所IDリスト
            beBuGroupList.ForEach(beBuGroup =>
            {
                // GetExpandEntryBuIdList reuses a nested group's ExpandIdList when it is filled,
                // so the order of beBuGroupList matters. Filling this group's list here lets a
                // later group that holds this same object as a nested entry skip a fresh
                // expansion.
                HashSet<int> expandEntryBuIdList = GetExpandEntryBuIdList(buGroupDictionary, beBuGroup);
                // The entity's existing list object is emptied and refilled in place, and not
                // replaced.
                beBuGroup.ExpandIdList.Clear();
                beBuGroup.ExpandIdList.AddRange(expandEntryBuIdList);

                foreach (int expandBuId in expandEntryBuIdList)
                {
                    BEMasterLock beMasterLock;
                    if (buLockDictionary.TryGetValue(expandBuId, out beMasterLock) && beMasterLock.LockType != MasterLockType.None)
                    {
                        beBuGroup.BuLockType = beMasterLock.LockType;

                        //ロックの場合はカナ・名称はクリアする
                        if (beBuGroup.BuLockType == MasterLockType.Locked)
                        {
                            //カナ・名称はクリアする
                            beBuGroup.Kana = String.Empty;
                            beBuGroup.Name = String.Empty;
                            // break ends only this group's scan; ForEach goes on with the next
                            // group.
                            break;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// グループ構成の展開対象のエントリーリストを取得
        /// </summary>
        /// <param name="buGroupDictionary">事業所グループ辞書</param>
        /// <param name="beBuGroup">対象の部門グループ</param>
        private HashSet<int> GetExpandEntryBuIdList(Dictionary<int, BEBuGroup> buGroupDictionary, BEBuGroup beBuGroup)
        {
            // Direct department ids are added as they are. A nested group with a filled
            // ExpandIdList contributes that list, and one with an empty list is set aside for a
            // full walk by SetExpandEntryBuIdList. Group entries whose id is not positive, or is
            // missing from the dictionary, are skipped.
            HashSet<int> expandEntryBuIdList = new HashSet<int>();
            HashSet<int> parentExpandBuGroupIdList = new HashSet<int>();
            foreach (BEBuGroupEntry beBuGroupEntry in beBuGroup.BuGroupEntryList)
            {
                if (beBuGroupEntry.EntryBuId > 0)
                {
                    expandEntryBuIdList.Add(beBuGroupEntry.EntryBuId);
                }
                else
                {
                    BEBuGroup expandBuGroup;
                    if (beBuGroupEntry.EntryBuGroupId > 0 && buGroupDictionary.TryGetValue(beBuGroupEntry.EntryBuGroupId, out expandBuGroup))
                    {
                        //抽出している親がない
                        if (expandBuGroup.ExpandIdList.Count == 0)
                        {
                            parentExpandBuGroupIdList.Add(beBuGroupEntry.EntryBuGroupId);
                        }
                        else
                        {
                            //事業所IDはUnionWithで重複なしで取得する
                            expandEntryBuIdList.UnionWith(expandBuGroup.ExpandIdList);
                        }
                    }
                }
            }

            //親で抽出していない事業所グループのエントリーがあったら
            if (parentExpandBuGroupIdList.Count > 0)
            {
                HashSet<int> expandBuGroupIdList = new HashSet<int>();
                // Example: G has bu 10 and group H, whose ExpandIdList is empty; H has bu 20 and
                // group K; K has bu 30. The loop above yields {10} and defers H, and the walk then
                // adds 20 and 30, giving {10, 20, 30}.
                SetExpandEntryBuIdList(buGroupDictionary, expandEntryBuIdList, parentExpandBuGroupIdList, expandBuGroupIdList);
            }

            // A group with no entries yields an empty set.
            return expandEntryBuIdList;
        }

        /// <summary>
        /// グループ構成の展開対象のエントリーリストを取得
        /// </summary>
        /// <param name="buGroupDictionary">事業所グループ辞書</param>
        /// <param name="expandEntryBuIdList">抽出対象<事業所ID>構築中のリスト</param>
        /// <param name="targetIdCollection">対象の<事業所グループID>リスト</param>
        /// <param name="finishedExpandBuGroupIdList">処理が終わった<事業グループID>リスト</param>
        private void SetExpandEntryBuIdList(Dictionary<int, BEBuGroup> buGroupDictionary, HashSet<int> expandEntryBuIdList, HashSet<int> targetIdCollection, HashSet<int> finishedExpandBuGroupIdList)
        {
            //事業所にある事業グループのエントリーリスト
            List<BEBuGroupEntry> allExpandEntryBuGroupList = new List<BEBuGroupEntry>();
            // The entries of every group on the current level are gathered first, so each call
            // handles exactly one level of nesting.
            foreach (int expandBuGroupId in targetIdCollection)
            {
                BEBuGroup expandBuGroup;
                if (buGroupDictionary.TryGetValue(expandBuGroupId, out expandBuGroup))
                {
                    allExpandEntryBuGroupList.AddRange(expandBuGroup.BuGroupEntryList);
                }
            }

            //処理が終わっている事業グループのリスト
            finishedExpandBuGroupIdList.UnionWith(targetIdCollection);

            //次に対象となるの事業所グループIDの
            HashSet<int> nextTargetCollection = new HashSet<int>();
            // The level is marked finished before its entries are scanned, which stops cycles. If
            // H contains K and K contains H, K's entry for H is skipped because H was finished on
            // the level before.
            allExpandEntryBuGroupList.ForEach(target =>
            {
                if (target.EntryBuId != 0)
                {
                    // Department ids go into the set shared with the caller, so they stay unique
                    // across all levels.
                    if (!expandEntryBuIdList.Contains(target.EntryBuId))
                    {
                        expandEntryBuIdList.Add(target.EntryBuId);
                    }
                }
                else
                {
                    // A group already walked is not queued again. Nested groups are walked from
                    // their entries here even when their ExpandIdList is filled.
                    if (!finishedExpandBuGroupIdList.Contains(target.EntryBuGroupId))
                    {
                        nextTargetCollection.Add(target.EntryBuGroupId);
                    }
                }
            });

            //引き続き展開対象がある事業グループのIDがあったら再帰呼び出しで
            if (nextTargetCollection.Count > 0)
            {
                // The recursion goes one call deeper per nesting level below the deferred groups.
                // It ends once a level yields no group id that has not been walked.
                SetExpandEntryBuIdList(buGroupDictionary, expandEntryBuIdList, nextTargetCollection, finishedExpandBuGroupIdList);
            }
        }
        /// <summary>DBから取得する場合の対象抽出条件</summary>
        public List<BEBuGroup> Targets { get; set; }
    }
}
