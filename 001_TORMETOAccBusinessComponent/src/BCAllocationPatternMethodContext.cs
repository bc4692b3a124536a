/*
 * Holds the lookup data and lock rules used when allocation patterns are checked against master
 * locks. The loaders fill shared state: the common Bu, a Kmk dictionary, a Hojo-to-Kmk map,
 * calculated items and allocation bases. Each loader reports a failed lookup through
 * SetConstraintError and returns false. The two CheckMasterLockCore overloads read that state
 * together with MasterLocks. They seed the pattern's KmkLockType or BuLockType, raise it to the
 * highest matching lock on source and destination lines, then blank name and kana under a
 * reference lock. The Bu check indexes KmkDictionary directly, so RetrieveKmk has to have filled
 * it first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// MasterLocks, Comp and Source are not declared in this class and come from the base class.
    /// </summary>
    internal class BCAllocationPatternMethodContext : BCMasterLockMasterMethodContextBase, ICollectionMethodContext<BEAllocationPattern>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCAllocationPatternMethodContext()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">処理結果</param>
        public BCAllocationPatternMethodContext(BusinessResult result)
            : base(result)
        {
        }

        /// <summary>
        /// 配賦パターンマスタ名を返します。
        /// </summary>
        public override string MasterName
        {
            get { return "配賦パターン"; }
        }

        /// <summary>
        /// 配賦パターン用のロック名を返します。
        /// </summary>
        public override string LockName
        {
            get { return "AllocationPattern"; }
        }

        /// <inheritdoc />
        protected override MasterLockItemType GetMasterLockSelectType
        {
            // Tells the base class which master lock item type to select for this master.
            get { return MasterLockItemType.AllocationPattern; }
        }

        /// <summary>
        /// 参照禁止のチェック
        /// </summary>
        /// <param name="beAllocationPattern">配賦パターンエンティティ</param>
        void CheckReferenceLock(BEAllocationPattern beAllocationPattern)
        {
            // A reference lock on either side is enough. For example, KmkLockType RefLock with an
            // unlocked BuLockType still clears both display fields.
            if (beAllocationPattern.KmkLockType == MasterLockType.RefLock
                || beAllocationPattern.BuLockType == MasterLockType.RefLock)
            {
                // Only name and kana are blanked. IDs and the source and destination lines are
                // left as they are.
                beAllocationPattern.Name = string.Empty;
                beAllocationPattern.Kana = string.Empty;
            }
        }
        /// <summary>
        /// マスタロックチェック(科目マスタロック)
        /// </summary>
        /// <param name="entity">科目エンティティ</param>
        protected override void CheckMasterLockCore(IKmkMasterLock entity)
        {
            // Locks are fetched once if not yet loaded. If that fetch fails, the pattern is left
            // untouched and no reference-lock blanking happens.
            if (MasterLocks == null && !RetrieveMasterLocks())
            {
                return;
            }

            // The cast requires the entity to be an allocation pattern; any other type throws
            // InvalidCastException.
            var beAllocationPattern = (BEAllocationPattern)entity;
            BEAllocationCalculatedItem beAllocationCalculatedItem;
            // The lock type is seeded from the calculated item only when the ID is positive and
            // RetrieveAllocationCalculatedItem has preloaded that item. Otherwise the current
            // value is kept.
            if (0 < beAllocationPattern.AllocationCalculatedItemId
                && AllocationCalculatedItemDictionary != null
                && AllocationCalculatedItemDictionary.TryGetValue(beAllocationPattern.AllocationCalculatedItemId, out beAllocationCalculatedItem))
            {
                beAllocationPattern.KmkLockType = beAllocationCalculatedItem.KmkLockType;
            }
            BEAllocationBasis beAllocationBasis;
            // This runs after the calculated-item step, so when both IDs resolve, the allocation
            // basis lock type overwrites the other.
            if (0 < beAllocationPattern.AllocationBasisId
                && AllocationBasisDictionary != null
                && AllocationBasisDictionary.TryGetValue(beAllocationPattern.AllocationBasisId, out beAllocationBasis))
            {
                beAllocationPattern.KmkLockType = beAllocationBasis.KmkLockType;
            }

            // Each master lock is compared against the pattern. The lock type only moves upward,
            // so after all locks it holds the highest-ordered type that matched.
            MasterLocks.ForEach(delegate(BEMasterLock masterLock)
            {
                // 配賦基準に科目が設定されているので科目のロック状態を適用
                if (AllocationPatternTool.IsAllocationBasisKmk(beAllocationPattern.AllocationBasis))
                {
                    // The pattern's own KmkId is tested only when its allocation basis is
                    // Kmk-based. A CompareTo result of -1 means the current type orders below the
                    // lock's type.
                    if ((beAllocationPattern.KmkId == masterLock.LockKmkId) && (beAllocationPattern.KmkLockType.CompareTo(masterLock.LockType) == -1))
                    {
                        beAllocationPattern.KmkLockType = masterLock.LockType;
                    }
                }

                // When a source KmkId matches the lock, the type is raised and that source's
                // destinations are not examined for this lock.
                beAllocationPattern.AllocationSourceList.ForEach(delegate(BEAllocationSource entry)
                {
                    // 配分元科目（配賦基準に科目が設定されている場合、上記と同じになる）
                    if (entry.KmkId != 0 && (entry.KmkId == masterLock.LockKmkId))
                    {
                        if (beAllocationPattern.KmkLockType.CompareTo(masterLock.LockType) == -1)
                        {
                            beAllocationPattern.KmkLockType = masterLock.LockType;
                        }
                    }
                    else
                    {
                        // Otherwise each destination is compared. A KmkId of 0 means no Kmk and
                        // never matches.
                        entry.AllocationDestinationList.ForEach(delegate(BEAllocationDestination destination)
                        {
                            // 配分先科目
                            if (destination.KmkId != 0 && (destination.KmkId == masterLock.LockKmkId))
                            {
                                if (beAllocationPattern.KmkLockType.CompareTo(masterLock.LockType) == -1)
                                {
                                    beAllocationPattern.KmkLockType = masterLock.LockType;
                                    // Returning leaves only the current destination's delegate;
                                    // ForEach still visits the remaining destinations and sources.
                                    return;
                                }
                            }
                        });
                    }
                });
            });

            //参照禁止のチェック
            CheckReferenceLock(beAllocationPattern);
        }
        /// <summary>
        /// マスタロックチェック(部門マスタロック)
        /// </summary>
        /// <param name="entity">部門エンティティ</param>
        protected override void CheckMasterLockCore(IBuMasterLock entity)
        {
            // Same early exit as the Kmk check when locks cannot be loaded. Unlike the Comp and
            // common Bu failures below, this method sets no error here.
            if (MasterLocks == null && !RetrieveMasterLocks())
            {
                return;
            }
            // Company settings and the common Bu are needed for the exemption rule below. Each is
            // loaded lazily, and a failure records constraint error 011 and stops the check.
            if (Comp == null && !this.RetrieveComp())
            {
                this.SetConstraintError("011", BaseFramework.Menu.Organization.ReplaceCompanyText("会社基本情報を取得できませんでした。"));
                return;
            }
            if (CommonBu == null && !this.RetrieveCommonBu())
            {
                this.SetConstraintError("011", "共通部門を取得できませんでした。");
                return;
            }

            var beAllocationPattern = (BEAllocationPattern)entity;
            BEAllocationBasis beAllocationBasis;
            // Only the allocation basis seeds BuLockType; calculated items are not consulted for
            // Bu locks.
            if (0 < beAllocationPattern.AllocationBasisId
                && AllocationBasisDictionary != null
                && AllocationBasisDictionary.TryGetValue(beAllocationPattern.AllocationBasisId, out beAllocationBasis))
            {
                beAllocationPattern.BuLockType = beAllocationBasis.BuLockType;
            }

            // Here sources are the outer loop and locks the inner loop, the reverse of the Kmk
            // check. Because the type only ever rises, the final value does not depend on this
            // order.
            beAllocationPattern.AllocationSourceList.ForEach(delegate(BEAllocationSource entry)
            {
                MasterLocks.ForEach(delegate(BEMasterLock masterLock)
                {

                    // A Kmk ID missing from KmkDictionary yields null, which turns the exemption
                    // off for this line.
                    BEKmk beKmk = KmkDictionary.ContainsKey(entry.KmkId) ? KmkDictionary[entry.KmkId] : null;
                    // Example of the exemption: with BuManageMode All, a source Kmk in the Ippan
                    // group and a source BuId equal to CommonBu.Id, check is true. The common Bu
                    // on that line is then not matched against the lock.
                    bool check = ((Comp.BuManageMode == BuManageMode.All)                  // 共通部門を使用する形式以上であって、
                                && (beKmk != null && beKmk.IsGroupType(KmkAttributeGroupType.Ippan))   // 対象科目が一般科目と一般科目属性を持つ科目であって、 
                                && (entry.BuId == CommonBu.Id));                                        // 部門が共通部門であれば対象外

                    // 配分元部門
                    if (!check && entry.BuId != 0 && (entry.BuId == masterLock.LockBuId))
                    {
                        if (beAllocationPattern.BuLockType.CompareTo(masterLock.LockType) == -1)
                        {
                            beAllocationPattern.BuLockType = masterLock.LockType;
                        }
                    }
                    else
                    {
                        // This branch is reached both when the source Bu is exempt and when it
                        // does not match, so destinations are checked in either case. beKmk and
                        // check are captured variables reassigned here.
                        entry.AllocationDestinationList.ForEach(delegate(BEAllocationDestination destination)
                        {
                            // The exemption is recomputed per destination from that destination's
                            // own Kmk and Bu.
                            beKmk = KmkDictionary.ContainsKey(destination.KmkId) ? KmkDictionary[destination.KmkId] : null;
                            check = ((Comp.BuManageMode == BuManageMode.All)                           // 共通部門を使用する形式以上であって、
                                        && (beKmk != null && beKmk.IsGroupType(KmkAttributeGroupType.Ippan))    // 対象科目が一般科目と一般科目属性を持つ科目であって、 
                                        && (destination.BuId == CommonBu.Id));                                  // 部門が共通部門であれば対象外


                            // 配分先部門
                            if (!check && destination.BuId != 0 && (destination.BuId == masterLock.LockBuId))
                            {
                                if (beAllocationPattern.BuLockType.CompareTo(masterLock.LockType) == -1)
                                {
                                    beAllocationPattern.BuLockType = masterLock.LockType;
                                    // As in the Kmk check, this exits only the current
                                    // destination's delegate.
                                    return;
                                }
                            }
                        });
                    }
                });
            });

            //参照禁止のチェック
            CheckReferenceLock(beAllocationPattern);
        }

        #region 部門情報の取得

        /// <summary>
        /// 共通部門情報
        /// </summary>
        public BEBu CommonBu { get; set; }

        /// <summary>
        /// 共通部門情報を取得する
        /// <returns>取得処理の成功可否</returns>
        /// 内部で記録されている値も更新されることに注意してください。
        /// </summary>
        public bool RetrieveCommonBu()
        {
            // Asks the Bu component for the common Bu. On error, its code and message are passed
            // on and CommonBu keeps its previous value.
            var result = BCFactory.Instance.CreateBCBu().GetCommonBu();
            if (result.Status == BaseFramework.BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            CommonBu = result.Target;
            return true;
        }
        #endregion

        #region 科目の取得

        /// <summary>
        /// 科目辞書<科目ID,科目情報>
        /// </summary>
        public Dictionary<int, BEKmk> KmkDictionary { get; set; }

        /// <summary>
        /// 取得対象の科目を配賦パターンエンティティの参照にて取得する
        /// <param name="beAllocationPattern">取得対象の配賦パターンエンティティ</param>
        /// <returns>取得処理の成功可否</returns>
        /// 内部で記録されている値も更新されることに注意してください。
        /// </summary>
        public bool RetrieveKmk(BEAllocationPattern beAllocationPattern)
        {
            // A null pattern counts as success, and nothing is loaded.
            if (beAllocationPattern == null)
            {
                return true;
            }
            var beAllocationPatternList = new List<BEAllocationPattern>();
            beAllocationPatternList.Add(beAllocationPattern);

            // Wrapping the pattern in a one-item list lets single and batch loads share one query
            // path.
            return RetrieveKmk(beAllocationPatternList);
        }
        /// <summary>
        /// Collects every source and destination KmkId across all patterns into a set, so repeated
        /// IDs are queried once. A null list counts as success.
        /// </summary>
        public bool RetrieveKmk(List<BEAllocationPattern> beAllocationPatternList)
        {
            if (beAllocationPatternList == null)
            {
                return true;
            }
            var idList = new HashSet<int>();
            beAllocationPatternList.ForEach(delegate(BEAllocationPattern beAllocationPattern)
            {
                beAllocationPattern.AllocationSourceList.ForEach(delegate(BEAllocationSource entry)
                {
                    idList.Add(entry.KmkId);
                    entry.AllocationDestinationList.ForEach(delegate(BEAllocationDestination destination)
                    {
                        idList.Add(destination.KmkId);
                    });
                });
            });
            // 削除
            idList.Remove(0);
            // Example: a source Kmk 5 with destinations 5 and 0 gives {5, 0}; removing 0 leaves
            // {5}. An empty set skips the query and leaves KmkDictionary as it was.
            if (idList.Count == 0)
            {
                return true;
            }

            // 科目ID群にて取得
            BEKmkCondition condition = new BEKmkCondition();
            condition.IdCollection.AddRange(idList);
            condition.IdOperator = WhereQueryOperator.In;
            // A single In query fetches all collected IDs.
            var result = BCFactory.Instance.CreateBCKmk().Find(condition);
            if (result.Status == BaseFramework.BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }

            // The dictionary is replaced on every successful query, dropping earlier entries. Add
            // throws if the result holds the same Id twice.
            KmkDictionary = new Dictionary<int, BEKmk>();
            result.Target.ForEach(delegate(BEKmk kmk)
            {
                KmkDictionary.Add(kmk.Id, kmk);
            });

            return true;
        }
        #endregion

        #region 補助の取得
        /// <summary>
        /// 補助科目ID辞書<補助ID,科目ID>
        /// </summary>
        public Dictionary<int, int> HojoDictionary { get; private set; }

        /// <summary>
        /// 取得対象の科目IDを配賦パターンエンティティの参照にて取得する
        /// <param name="beAllocationPattern">取得対象の配賦パターンエンティティ</param>
        /// <returns>取得処理の成功可否</returns>
        /// 内部で記録されている値も更新されることに注意してください。
        /// </summary>
        public bool RetrieveHojo(BEAllocationPattern beAllocationPattern)
        {
            // Unlike RetrieveKmk, this returns at once when HojoDictionary is already set, so the
            // first successful load is kept for later patterns.
            if (beAllocationPattern == null || HojoDictionary != null)
            {
                return true;
            }
            var hojoIdList = new HashSet<int>();
            beAllocationPattern.AllocationSourceList.ForEach(delegate(BEAllocationSource entry)
            {
                hojoIdList.Add(entry.HojoId);
                entry.AllocationDestinationList.ForEach(delegate(BEAllocationDestination destination)
                {
                    hojoIdList.Add(destination.HojoId);
                });
            });
            // 削除
            hojoIdList.Remove(0);
            // After 0 is dropped, an empty set means the pattern has no Hojo lines, and the
            // dictionary stays null.
            if (hojoIdList.Count == 0)
            {
                return true;
            }
            // 補助ID群にて取得
            BEHojoCondition condition = new BEHojoCondition();
            condition.IdCollection.AddRange(hojoIdList);
            condition.IdOperator = WhereQueryOperator.In;
            var result = BCFactory.Instance.CreateBCHojo().FindSimple(condition);
            if (result.Status == BaseFramework.BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            // Maps each Hojo Id to its KmkId. For example, a Hojo 12 with KmkId 5 becomes the
            // entry 12 → 5.
            HojoDictionary = new Dictionary<int, int>();
            result.Target.ForEach(delegate(BEHojoSimple hojo)
            {
                HojoDictionary.Add(hojo.Id, hojo.KmkId);
            });
            return true;
        }
        #endregion
        /// <summary>
        /// IDによる配賦パターン情報取得
        /// </summary>
        /// <param name="id">配賦パターンID</param>
        /// <param name="forUpdate">更新権付き配賦パターン取得の有無</param>
        /// <returns>配賦パターン取得結果</returns>
        public override bool Retrieve(int id, bool forUpdate)
        {
            // The condition filters by ID only, and forUpdate is passed straight through to
            // SelectWrapper.
            var daAllocationPattern = DAFactory.Instance.CreateDAAllocationPattern();
            BEAllocationPatternCondition allocationPatternCondition = new BEAllocationPatternCondition();
            allocationPatternCondition.Id = id;

            // 取得
            var allocationPattern = daAllocationPattern.SelectWrapper(allocationPatternCondition, forUpdate);

            // Only the first row is kept in Source. No match returns false without setting a
            // constraint error.
            if (0 < allocationPattern.Count)
            {
                this.Source = allocationPattern[0];
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 取得対象の配賦パターン
        /// </summary>
        public List<BEAllocationPattern> Targets { get; set; }

        /// <summary>
        /// 配賦計算項目辞書
        /// <配賦計算項目ID, 配賦計算項目>
        /// </summary>
        public Dictionary<int, BEAllocationCalculatedItem> AllocationCalculatedItemDictionary { get; set; }

        /// <summary>
        /// 取得対象の解消科目を配賦パターンエンティティから取得する
        /// </summary>
        /// <param name="beAllocationPatternList">配賦パターンエンティティリスト</param>
        /// <returns>操作結果</returns>
        public bool RetrieveAllocationCalculatedItem(List<BEAllocationPattern> beAllocationPatternList)
        {
            // Skips the load when the list is null or empty, when its first element is null, or
            // when items are already cached. Only the first element is tested for null.
            if ((beAllocationPatternList == null || 0 == beAllocationPatternList.Count) 
                || beAllocationPatternList.First() == null 
                || AllocationCalculatedItemDictionary != null)
            {
                return true;
            }

            // Only positive IDs are collected, so 0 or a negative value means the pattern has no
            // calculated item.
            var idSet = new HashSet<int>(
                beAllocationPatternList
                    .Where(target => 0 < target.AllocationCalculatedItemId)
                    .Select(target => target.AllocationCalculatedItemId));
            if (0 == idSet.Count)
            {
                return true;
            }

            var condition = new BEAllocationCalculatedItemCondition();
            condition.IdCollection.AddRange(idSet);
            condition.IdOperator = WhereQueryOperator.In;
            var result = BCFactory.Instance.CreateBCAllocationCalculatedItem().Find(condition);
            if (result.Status == BaseFramework.BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }

            // The dictionary is set only when something was found. An empty result leaves it null,
            // so a later call queries again.
            if (0 < result.Target.Count)
            {
                AllocationCalculatedItemDictionary = result.Target.ToDictionary(target => target.Id);
            }

            return true;
        }

        /// <summary>
        /// 配賦基準辞書
        /// <配賦基準ID, 配賦基準>
        /// </summary>
        public Dictionary<int, BEAllocationBasis> AllocationBasisDictionary { get; set; }

        /// <summary>
        /// 取得対象の配賦基準を配賦パターンエンティティから取得する
        /// </summary>
        /// <param name="beAllocationPatternList">配賦パターンエンティティリスト</param>
        /// <returns>操作結果</returns>
        public bool RetrieveAllocationBasis(List<BEAllocationPattern> beAllocationPatternList)
        {
            // Same skip rules as RetrieveAllocationCalculatedItem, applied to the allocation basis
            // cache.
            if ((beAllocationPatternList == null || 0 == beAllocationPatternList.Count)
                || beAllocationPatternList.First() == null
                || AllocationBasisDictionary != null)
            {
                return true;
            }

            // Positive AllocationBasisId values only; repeated IDs collapse in the set.
            var idSet = new HashSet<int>(
                beAllocationPatternList
                    .Where(target => 0 < target.AllocationBasisId)
                    .Select(target => target.AllocationBasisId));
            if (0 == idSet.Count)
            {
                return true;
            }

            var condition = new BEAllocationBasisCondition();
            condition.IdCollection.AddRange(idSet);
            condition.IdOperator = WhereQueryOperator.In;
            var result = BCFactory.Instance.CreateBCAllocationBasis().Find(condition);
            if (result.Status == BaseFramework.BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }

            if (0 < result.Target.Count)
            {
                // Keyed by Id for the TryGetValue lookups in both CheckMasterLockCore overloads;
                // left null when nothing was found.
                AllocationBasisDictionary = result.Target.ToDictionary(target => target.Id);
            }

            return true;
        }


    }
}
