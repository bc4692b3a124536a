/*
 * Moves opening balances (BEDateZan rows and their foreign-currency BEDateZanFCInfo rows) from a
 * source to a destination. The move is either between two Bu IDs or between each account's source
 * and destination Hojo, chosen by the condition's TransferType. The context picks a TransferBase
 * strategy. Its LoadMaster fills a shared MasterList, and that must happen before any find,
 * because the Hojo query condition is built from that list. CalcTransferSimulation only reads rows
 * and returns one preview item per Kmk with child rows. ExecuteTransfer checks constraints, then
 * erases the matched rows and re-creates them merged into the destination, first for plain rows
 * and then for foreign-currency rows. A failing step records a constraint error on the context and
 * returns early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 期初残高振替
    /// </summary>
    internal class BCBeginningBalanceTransferMethodContext : BCBeginningBalanceMethodContext, ICurrentAreaUserMethodContext
    {
        public IMasterCodeAndName SourceData { get; set; }
        public IMasterCodeAndName DestinationData { get; set; }
        /// <summary>
        /// Read only by the Hojo strategy's FindMaster, which keys each list by KmkId. Set both
        /// lists before a Hojo transfer, with at most one entry per KmkId, because ToDictionary
        /// throws on a repeated key.
        /// </summary>
        public List<BEHojoSimple> SourceHojoList { get; set; }
        public List<BEHojoSimple> DestinationHojoList { get; set; }

        public BCBeginningBalanceTransferMethodContext() : base() { }
        public BCBeginningBalanceTransferMethodContext(BusinessResult result) : base(result) { }

        /// <summary>
        /// 振替種別に応じた振替処理を作成します。
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private TransferBase CreateCore(BeginningBalanceTransferType type)
        {
            // Bu and Hojo each get their own strategy object, so no master state carries over
            // between calls. Any other transfer type yields null.
            switch (type)
            {
                case BeginningBalanceTransferType.Bu:
                    return new BuTransfer();
                case BeginningBalanceTransferType.Hojo:
                    return new HojoTransfer();
                default:
                    return null;
            }
        }

        /// <summary>
        /// 期初残高振替のシミュレーションを行います。
        /// </summary>
        /// <returns></returns>
        public BIBeginningBalanceTransferResult CalcTransferSimulation()
        {
            // Expects BusinessResult to be a BIBeginningBalanceTransferResult. That same object is
            // filled and returned on every path, including the error paths.
            BIBeginningBalanceTransferResult result = BusinessResult as BIBeginningBalanceTransferResult;
            BEBeginningBalanceTransferCondition condition = Condition as BEBeginningBalanceTransferCondition;
            TransferBase core = CreateCore(condition.TransferType);
            // LoadMaster must run first: it fills the MasterList that FindDateZan's query
            // condition (Hojo case) and CalcTransfer read. When it fails, it has already set the
            // error on this context, so the result is simply returned.
            if (!core.LoadMaster(this))
            {
                return result;
            }

            BusinessEntityResult<List<BEDateZan>> dateZanBeResult = core.FindDateZan(condition);
            if (dateZanBeResult.Status == BusinessStatus.Error)
            {
                // Only the part of the error code from index 8 onward is handed to
                // SetConstraintError. The full find result is kept as the inner result for detail.
                SetConstraintError(dateZanBeResult.ErrorCode.Substring(8), dateZanBeResult.ErrorMessage);
                result.InnerResult = dateZanBeResult;
                return result;
            }

            bool canTransfer;
            // Select only widens each BEDateZan to IDateZan so the shared calculation can take the
            // interface. This path writes nothing to storage, so the simulation has no side
            // effects on stored balances.
            result.Target = core.CalcTransfer(dateZanBeResult.Target.Select<BEDateZan, IDateZan>((entity) => entity), condition, out canTransfer);
            result.CanTransfer = canTransfer;
            return result;
        }

        /// <summary>
        /// 期初残高振替を実行します。
        /// </summary>
        /// <returns></returns>
        public BusinessResult ExecuteTransfer()
        {
            BEBeginningBalanceTransferCondition condition = Condition as BEBeginningBalanceTransferCondition;
            TransferBase core = CreateCore(condition.TransferType);
            // Same master loading as the simulation. A fresh strategy is created here, so a prior
            // simulation does not have to run first.
            if (!core.LoadMaster(this))
            {
                return BusinessResult;
            }

            BusinessEntityResult<List<BEDateZan>> dateZanBeResult = core.FindDateZan(condition);
            if (dateZanBeResult.Status == BusinessStatus.Error)
            {
                SetConstraintError(dateZanBeResult.ErrorCode.Substring(8), dateZanBeResult.ErrorMessage);
                BusinessResult.InnerResult = dateZanBeResult;
                return BusinessResult;
            }

            // The whole list, source and destination together, is later passed to InsertDateZan,
            // which splits it again on its own. The split below is used only for the constraint
            // check.
            IEnumerable<IDateZan> dateZanIEnumerable = dateZanBeResult.Target.Select<BEDateZan, IDateZan>((entity) => entity);
            IEnumerable<IDateZan> sourceIEnumerable;
            IEnumerable<IDateZan> destinationIEnumerable;
            core.SeparateDateZan(condition, dateZanIEnumerable, out sourceIEnumerable, out destinationIEnumerable);
            // Only source rows are checked. The Bu strategy always passes. The Hojo strategy fails
            // when an account with a nonzero source balance has no matching destination Hojo.
            if (!core.CheckConstraint(this, sourceIEnumerable))
            {
                return BusinessResult;
            }

            //期初残金額を登録
            BusinessResult insertResult = core.InsertDateZan(condition, dateZanIEnumerable);
            // An error from the erase or the create step stops the run before foreign-currency
            // rows are touched.
            if (insertResult.Status == BusinessStatus.Error)
            {
                SetConstraintError(insertResult.ErrorCode.Substring(8), insertResult.ErrorMessage);
                BusinessResult.InnerResult = insertResult;
                return BusinessResult;
            }

            // Foreign-currency rows are fetched only after the plain rows have been rewritten.
            // They then go through the same erase-and-recreate step, with the currency ID added to
            // the merge key.
            BusinessEntityResult<List<BEDateZanFCInfo>> dateZanFcBeResult = core.FindDateZanFc(condition);
            if (dateZanFcBeResult.Status == BusinessStatus.Error)
            {
                SetConstraintError(dateZanFcBeResult.ErrorCode.Substring(8), dateZanFcBeResult.ErrorMessage);
                BusinessResult.InnerResult = dateZanFcBeResult;
                return BusinessResult;
            }

            //期初残金額(外貨情報)を登録
            insertResult = core.InsertDateZanFc(condition, dateZanFcBeResult.Target.Select<BEDateZanFCInfo, IDateZan>((entity) => entity));
            if (insertResult.Status == BusinessStatus.Error)
            {
                SetConstraintError(insertResult.ErrorCode.Substring(8), insertResult.ErrorMessage);
                BusinessResult.InnerResult = insertResult;
                return BusinessResult;
            }

            return BusinessResult;
        }

        /// <summary>
        /// Filled and cached by RetrieveAreaUser. Once it is set, later calls skip the lookup and
        /// report success.
        /// </summary>
        public BECommonAreaUser AreaUser { get; set; }

        /// <summary>
        /// ログオンユーザーの領域ユーザー情報を取得します。
        /// </summary>
        /// <returns></returns>
        public bool RetrieveAreaUser()
        {
            // A cached value short-circuits the lookup, so only the first successful call queries.
            if (AreaUser != null)
            {
                return true;
            }

            // Searches area users by the logged-on user ID taken from the call context.
            BusinessEntityResult<List<BEAreaUser>> areaUserBeResult = BCFactory.Instance.CreateBCAreaUser().Find(new BEAreaUserCondition()
            {
                UserId = CallContextAccessor.GetBPContext().LogOnUserId,
            });
            if (areaUserBeResult.Status == BusinessStatus.Error)
            {
                // Unlike the other error paths in this class, only the three characters starting
                // at index 8 are passed as the code.
                SetConstraintError(areaUserBeResult.ErrorCode.Substring(8, 3), areaUserBeResult.ErrorMessage);
                return false;
            }

            // Takes the first returned row. The lookup is expected to return at least one row for
            // the logged-on user.
            AreaUser = areaUserBeResult.Target[0];
            return true;
        }

        /// <summary>
        /// Master data for one transfer. LoadMaster creates it and the strategy's FindMaster fills
        /// it. Both strategies use KmkList. Bu uses HojoSimpleLookup. Hojo uses the two
        /// dictionaries, the three ID lists and BuList.
        /// </summary>
        private sealed class MasterList
        {
            public ILookup<int, BEHojoSimple> HojoSimpleLookup { get; set; }
            public Dictionary<int, BEHojoSimple> SourceHojoSimpleDictionary { get; set; }
            public Dictionary<int, BEHojoSimple> DestinationHojoSimpleDictionary { get; set; }
            public List<int> HojoIdList { get; set; }
            public List<int> SourceHojoIdList { get; set; }
            public List<int> DestinationHojoIdList { get; set; }
            public List<BEKmk> KmkList { get; set; }
            public List<BEBu> BuList { get; set; }
        }

        /// <summary>
        /// Holds the shared flow of a transfer: master loading, reading rows, previewing per
        /// account, and the erase-then-create write. Subclasses supply the Bu- or Hojo-specific
        /// hooks.
        /// </summary>
        private abstract class TransferBase
        {
            /// <summary>
            /// Replaced with a new instance on each LoadMaster call. Both FindMaster overrides fill
            /// this same instance through result.Target rather than building their own.
            /// </summary>
            public MasterList MasterList { get; private set; }
            /// <summary>
            /// 移行後の金額を計算します。
            /// </summary>
            /// <param name="drMoney"></param>
            /// <param name="crMoney"></param>
            /// <param name="drCrMode"></param>
            /// <returns></returns>
            protected decimal CalcTransferMoney(decimal drMoney, decimal crMoney, DrCrMode drCrMode)
            {
                // Nets the two sides in the account's natural direction. Example: Dr 100 and Cr 30
                // give 70 for a debit account and -70 for a credit account. An unknown mode gives
                // zero.
                switch (drCrMode)
                {
                    //借方科目
                    case DrCrMode.Dr:
                        return drMoney - crMoney;
                    //貸方科目
                    case DrCrMode.Cr:
                        return crMoney - drMoney;
                    default:
                        return decimal.Zero;
                }
            }

            /// <summary>
            /// Writes the merged balance to the natural-side field and clears the opposite
            /// field. For example, a debit account with source Dr 100 Cr 30 and
            /// destination Dr 50 Cr 0 ends up with destination Dr 120 Cr 0.
            /// </summary>
            protected IDateZan AdjustAfterTransferEntity(IDateZan sourceDateZan, IDateZan destinationDateZan, DrCrMode drCrMode)
            {
                switch (drCrMode)
                {
                    //借方科目
                    case DrCrMode.Dr:
                        destinationDateZan.DrMoney = CalcTransferMoney(sourceDateZan.DrMoney, sourceDateZan.CrMoney, drCrMode) + CalcTransferMoney(destinationDateZan.DrMoney, destinationDateZan.CrMoney, drCrMode);
                        destinationDateZan.CrMoney = decimal.Zero;
                        break;
                    //貸方科目
                    case DrCrMode.Cr:
                        // Credit example: source Dr 0 Cr 80 and destination Dr 20 Cr 100 give Cr
                        // 80 + 80 = 160 and Dr 0.
                        destinationDateZan.CrMoney = CalcTransferMoney(sourceDateZan.DrMoney, sourceDateZan.CrMoney, drCrMode) + CalcTransferMoney(destinationDateZan.DrMoney, destinationDateZan.CrMoney, drCrMode);
                        destinationDateZan.DrMoney = decimal.Zero;
                        break;
                    default:
                        // With an unknown debit/credit mode, nothing is changed and null is
                        // returned.
                        return null;
                }
                return destinationDateZan;
            }

            protected IDateZan AdjustAfterTransferEntityFc(IDateZan sourceDateZan, IDateZan destinationDateZan, DrCrMode drCrMode)
            {
                // Both arguments are expected to be BEDateZanFCInfo. The foreign-currency amounts
                // are merged by the same rule as the plain amounts. The plain amount fields are
                // left as AdjustAfterTransferEntity set them earlier.
                BEDateZanFCInfo sourceFcInfo = sourceDateZan as BEDateZanFCInfo;
                BEDateZanFCInfo destinationFcInfo = destinationDateZan as BEDateZanFCInfo;

                switch (drCrMode)
                {
                    //借方科目
                    case DrCrMode.Dr:
                        destinationFcInfo.DrFCMoney = CalcTransferMoney(sourceFcInfo.DrFCMoney, sourceFcInfo.CrFCMoney, drCrMode) + CalcTransferMoney(destinationFcInfo.DrFCMoney, destinationFcInfo.CrFCMoney, drCrMode);
                        destinationFcInfo.CrFCMoney = decimal.Zero;
                        return destinationFcInfo;
                    //貸方科目
                    case DrCrMode.Cr:
                        destinationFcInfo.CrFCMoney = CalcTransferMoney(sourceFcInfo.DrFCMoney, sourceFcInfo.CrFCMoney, drCrMode) + CalcTransferMoney(destinationFcInfo.DrFCMoney, destinationFcInfo.CrFCMoney, drCrMode);
                        destinationFcInfo.DrFCMoney = decimal.Zero;
                        return destinationFcInfo;
                    default:
                        return null;
                }
            }

            /// <summary>
            /// 結合モードと結合元を参照するＩＤをクリアします。
            /// </summary>
            /// <param name="dateZan"></param>
            /// <returns></returns>
            protected IDateZan ClearOtherIds(IDateZan dateZan)
            {
                // Applied to every row the merge writes, so moved or merged rows carry no
                // combination mode and a zero HsId. Destination rows that no source row touches
                // keep their values.
                dateZan.CombinationMode = CombinationMode.None;
                dateZan.HsId = 0;
                return dateZan;
            }

            protected void SetMoney(BEBeginningBalanceTransferBase item, IDateZan sourceDateZan, IDateZan destinationDateZan, DrCrMode drCrMode)
            {
                // A missing side counts as zero. Credit example: source Dr 0 Cr 200 and
                // destination Dr 50 Cr 0 give SourceMoney 200, DestinationMoney -50 and
                // AfterTransferMoney 150.
                if (sourceDateZan == null)
                {
                    item.SourceMoney = decimal.Zero;
                }
                else
                {
                    item.SourceMoney = CalcTransferMoney(sourceDateZan.DrMoney, sourceDateZan.CrMoney, drCrMode);
                }
                if (destinationDateZan == null)
                {
                    item.DestinationMoney = decimal.Zero;
                }
                else
                {
                    item.DestinationMoney = CalcTransferMoney(destinationDateZan.DrMoney, destinationDateZan.CrMoney, drCrMode);
                }
                item.AfterTransferMoney = item.SourceMoney + item.DestinationMoney;
            }

            protected virtual void SetCanTransferChild(BEBeginningBalanceTransfer transferItem)
            {
                // Pushes the parent's flag onto each child, replacing whatever CreateChildren set.
                // A null child list is left as it is.
                if (transferItem.Children == null)
                {
                    return;
                }
                transferItem.Children.ForEach((entity) =>
                {
                    entity.CanTransfer = transferItem.CanTransfer;
                });
            }


            /// <summary>
            /// Hooks each strategy supplies: the query conditions, how a moved row is re-pointed at
            /// the destination, the merge key, master loading, child rows, the source/destination
            /// split, the parent-row lookup and the transfer checks.
            /// </summary>
            protected abstract TORMETO.Acc.BusinessEntity.BEDateZanCondition CreateCondition(TORMETO.Acc.BusinessEntity.BEBeginningBalanceTransferCondition condition);
            protected abstract TORMETO.Acc.BusinessEntity.BEDateZanFCInfoCondition CreateFcCondition(TORMETO.Acc.BusinessEntity.BEBeginningBalanceTransferCondition condition);
            protected abstract IDateZan SetDateZanId(IDateZan dateZan, BEBeginningBalanceTransferCondition condition);
            protected abstract string CreateDictionaryKey(IDateZan dateZan, BEBeginningBalanceTransferCondition condition, bool beginningBalanceFcFlag);
            protected abstract TORMETO.BaseFramework.BusinessEntityResult<MasterList> FindMaster(BCBeginningBalanceTransferMethodContext bcContext);
            protected abstract List<BEBeginningBalanceTransferChild> CreateChildren(BEKmk kmk, IEnumerable<IDateZan> sourceDateZanIEnumerable, IEnumerable<IDateZan> destinationDateZanIEnumerable);

            /// <summary>
            /// 移行元と移行先に期初残のエンティティを分割します。
            /// </summary>
            /// <param name="condition"></param>
            /// <param name="dateZanList"></param>
            /// <param name="sourceIEnumerable"></param>
            /// <param name="destinationIEnumerable"></param>
            public abstract void SeparateDateZan(TORMETO.Acc.BusinessEntity.BEBeginningBalanceTransferCondition condition, IEnumerable<IDateZan> dateZanList, out IEnumerable<IDateZan> sourceIEnumerable, out IEnumerable<IDateZan> destinationIEnumerable);
            protected abstract IDateZan SearchDateZan(IEnumerable<IDateZan> dateZanIEnumerable, int id);
            protected abstract bool CanTransfer(int kmkId, TORMETO.Acc.BusinessEntity.BEBeginningBalanceTransferCondition condition);
            public abstract bool CheckConstraint(BCBeginningBalanceTransferMethodContext methodContext, IEnumerable<IDateZan> dateZanIEnumerable);

            /// <summary>
            /// 初期化情報を作成して返します。
            /// </summary>
            /// <param name="bcContext"></param>
            /// <returns></returns>
            public bool LoadMaster(BCBeginningBalanceTransferMethodContext bcContext)
            {
                // The Kmk list is read in list order with the company's default attribute pattern.
                // That order decides the order of preview items in CalcTransfer and of the ID
                // lists in CreateHojoIdList.
                TORMETO.BaseFramework.BusinessEntityResult<List<BEKmk>> kmkBeResult = TORMETO.Acc.BusinessComponent.BCFactory.Instance.CreateBCKmk().Find(new TORMETO.Acc.BusinessEntity.BEKmkCondition()
                {
                    OrderBy = TORMETO.Acc.BusinessEntity.BEKmkCondition.OrderByType.List,
                    Pattern = bcContext.Comp.DefaultKmkAttributePattern,
                });
                if (kmkBeResult.Status == TORMETO.BaseFramework.BusinessStatus.Error)
                {
                    // On failure, the error is set on the passed context and its result, and
                    // MasterList is left as it was before this call.
                    bcContext.SetConstraintError(kmkBeResult.ErrorCode.Substring(8), kmkBeResult.ErrorMessage);
                    bcContext.BusinessResult.InnerResult = kmkBeResult;
                    return false;
                }

                // KmkList is set before FindMaster because the Hojo strategy's CreateHojoIdList
                // walks it.
                MasterList = new MasterList();
                MasterList.KmkList = kmkBeResult.Target;

                // FindMaster writes into the MasterList just created and reports errors through
                // its result fields.
                BusinessEntityResult<MasterList> beResult = FindMaster(bcContext);
                if (beResult.Status == TORMETO.BaseFramework.BusinessStatus.Error)
                {
                    bcContext.SetConstraintError(beResult.ErrorCode.Substring(8), beResult.ErrorMessage);
                    bcContext.BusinessResult.InnerResult = beResult;
                    return false;
                }

                return true;
            }

            /// <summary>
            /// 期初残高振替を計算します。
            /// </summary>
            /// <param name="dateZanIEnumerable"></param>
            /// <param name="condition"></param>
            /// <param name="canTransfer"></param>
            /// <returns></returns>
            public virtual List<BEBeginningBalanceTransfer> CalcTransfer(IEnumerable<IDateZan> dateZanIEnumerable, TORMETO.Acc.BusinessEntity.BEBeginningBalanceTransferCondition condition, out bool canTransfer)
            {
                List<BEBeginningBalanceTransfer> calcResult = new List<BEBeginningBalanceTransfer>();
                IEnumerable<IDateZan> sourceIEnumerable;
                IEnumerable<IDateZan> destinationIEnumerable;
                // The split differs by strategy: by BuId for Bu transfers, and by membership in
                // the source or destination Hojo ID lists for Hojo transfers.
                SeparateDateZan(condition, dateZanIEnumerable, out sourceIEnumerable, out destinationIEnumerable);

                // Grouping by KmkId lets each account fetch its rows directly. A missing key gives
                // an empty sequence, not an error.
                ILookup<int, IDateZan> sourceKmkLookup = sourceIEnumerable.ToLookup((entity) => entity.KmkId);
                ILookup<int, IDateZan> destinationKmkLookup = destinationIEnumerable.ToLookup((entity) => entity.KmkId);

                bool canTransferFlag = true;
                // One candidate item per account, in KmkList order.
                this.MasterList.KmkList.ForEach((kmk) =>
                {
                    IEnumerable<IDateZan> sourceDateZanIEnumerable = sourceKmkLookup[kmk.Id];
                    // Accounts with no source rows at all produce no item.
                    if ((sourceDateZanIEnumerable.FirstOrDefault()) == null)
                    {
                        return;
                    }

                    IEnumerable<IDateZan> destinationDateZanIEnumerable = destinationKmkLookup[kmk.Id];

                    BEBeginningBalanceTransfer item = new BEBeginningBalanceTransfer();

                    // The parent amount comes from the row matched with ID 0. That is the row with
                    // HojoId 0 for Bu transfers and the row with BuId 0 for Hojo transfers. When
                    // no such row exists, SetMoney counts that side as zero.
                    IDateZan sourceDateZan = SearchDateZan(sourceDateZanIEnumerable, 0);
                    IDateZan destinationDateZan = SearchDateZan(destinationDateZanIEnumerable, 0);

                    SetMoney(item, sourceDateZan, destinationDateZan, kmk.DrCrMode);

                    item.Children = CreateChildren(kmk, sourceDateZanIEnumerable, destinationDateZanIEnumerable);
                    // An account whose net source amount is zero and which has no nonzero child
                    // rows is left out of the preview.
                    if ((item.SourceMoney == decimal.Zero) && (item.Children.Count == 0))
                    {
                        return;
                    }
                    // The flag is set on the parent first, so that SetCanTransferChild can copy it
                    // to the children.
                    item.CanTransfer = CanTransfer(kmk.Id, condition);
                    item.KmkId = kmk.Id;
                    SetCanTransferChild(item);

                    calcResult.Add(item);
                    // One account that cannot be transferred makes the overall flag false. The
                    // item is still included in the list.
                    if (item.CanTransfer == false)
                    {
                        canTransferFlag = false;
                    }
                });
                canTransfer = canTransferFlag;
                return calcResult;
            }

            /// <summary>
            /// 期初残高振替を実行したあとの移行先の期初残高リストを作成して返します。
            /// </summary>
            /// <param name="dateZanIEnumerable"></param>
            /// <param name="condition"></param>
            /// <returns></returns>
            private IEnumerable<IDateZan> CreateTransferDateZanIEnumerable(IEnumerable<IDateZan> dateZanIEnumerable, TORMETO.Acc.BusinessEntity.BEBeginningBalanceTransferCondition condition, bool beginningBalanceFcFlag)
            {

                IEnumerable<IDateZan> sourceIEnumerable;
                IEnumerable<IDateZan> destinationIEnumerable;
                // The split is done again here so the method works from the full row list it is
                // given.
                SeparateDateZan(condition, dateZanIEnumerable, out sourceIEnumerable, out destinationIEnumerable);

                // Destination rows seed the dictionary. Two destination rows with the same key
                // would make ToDictionary throw.
                Dictionary<string, IDateZan> dateZanDictionary = destinationIEnumerable.ToDictionary<IDateZan, string>((entity) =>
                {
                    return CreateDictionaryKey(entity, condition, beginningBalanceFcFlag);
                });
                Dictionary<int, TORMETO.Acc.BusinessEntity.BEKmk> kmkDictionary = MasterList.KmkList.ToDictionary((kmk) => kmk.Id);

                foreach (IDateZan sourceDateZan in sourceIEnumerable)
                {
                    IDateZan destinationDateZan;
                    // Each source row's KmkId must exist in KmkList; otherwise the indexer throws.
                    TORMETO.Acc.BusinessEntity.DrCrMode drCrMode = kmkDictionary[sourceDateZan.KmkId].DrCrMode;

                    // The key is built with the destination ID, so a source row lands on the same
                    // key as the destination row it should merge into.
                    string key = CreateDictionaryKey(sourceDateZan, condition, beginningBalanceFcFlag);

                    // No destination row to merge with: the source object itself is re-pointed at
                    // the destination, cleared and added under its recomputed key. A later source
                    // row with the same key then merges into it.
                    if (!dateZanDictionary.TryGetValue(key, out destinationDateZan))
                    {
                        //移行先の期初残金額にすでにマージする摘要がなかったときは、
                        //結合元も、結合モードもクリアしてデータを設定することに注意
                        destinationDateZan = SetDateZanId(sourceDateZan, condition);
                        dateZanDictionary.Add(CreateDictionaryKey(destinationDateZan, condition, beginningBalanceFcFlag), ClearOtherIds(destinationDateZan));
                    }
                    else
                    {
                        //移行先の期初残金額にすでにマージする摘要があるとき
                        destinationDateZan = AdjustAfterTransferEntity(sourceDateZan, destinationDateZan, drCrMode);
                        // For foreign-currency rows, the currency amounts are merged too, after
                        // the plain amounts.
                        if (beginningBalanceFcFlag)
                        {
                            destinationDateZan = AdjustAfterTransferEntityFc(sourceDateZan, destinationDateZan, drCrMode);
                        }
                        // The merged row replaces the dictionary entry, with its combination link
                        // cleared.
                        dateZanDictionary[key] = ClearOtherIds(destinationDateZan);
                    }
                }

                // Returns only the destination-side set. Source balances survive only as
                // re-pointed rows or as amounts folded into destination rows.
                return dateZanDictionary.Values;
            }

            /// <summary>
            /// 期初残金額を登録します。
            /// </summary>
            /// <param name="condition"></param>
            /// <param name="dateZanIEnumerable"></param>
            /// <returns></returns>
            public BusinessResult InsertDateZan(TORMETO.Acc.BusinessEntity.BEBeginningBalanceTransferCondition condition, IEnumerable<IDateZan> dateZanIEnumerable)
            {
                TORMETO.BaseFramework.BusinessResult retResult;

                //指定された口座を使用している期初残高金額を一括削除
                retResult = BatchEraseDateZan(condition);
                if (retResult.Status == TORMETO.BaseFramework.BusinessStatus.Error)
                {
                    return retResult;
                }
                //移行を考慮した結果のリストをインサートする
                IEnumerable<IDateZan> calcResultIEnumerable = CreateTransferDateZanIEnumerable(dateZanIEnumerable, condition, false);
                //期初残金額を作成
                retResult = CreateDateZan(calcResultIEnumerable);

                return retResult;
            }

            /// <summary>
            /// 期初残金額(外貨情報)を登録します。
            /// </summary>
            /// <param name="condition"></param>
            /// <param name="dateZanIEnumerable"></param>
            /// <returns></returns>
            public BusinessResult InsertDateZanFc(TORMETO.Acc.BusinessEntity.BEBeginningBalanceTransferCondition condition, IEnumerable<IDateZan> dateZanIEnumerable)
            {
                TORMETO.BaseFramework.BusinessResult retResult;

                //指定された口座を使用している期初残高金額を一括削除
                retResult = BatchEraseDateZanFc(condition);
                if (retResult.Status == TORMETO.BaseFramework.BusinessStatus.Error)
                {
                    return retResult;
                }
                //移行を考慮した結果のリストをインサートする
                IEnumerable<IDateZan> calcResultIEnumerable = CreateTransferDateZanIEnumerable(dateZanIEnumerable, condition, true);
                //期初残金額(外貨情報)を作成
                retResult = CreateDateZanFc(calcResultIEnumerable);

                return retResult;
            }

            /// <summary>
            /// factory経由で、期初残高情報を登録します。
            /// </summary>
            /// <param name="dateZanIEnumerable"></param>
            /// <returns></returns>
            private BusinessResult CreateDateZan(IEnumerable<IDateZan> dateZanIEnumerable)
            {
                // Rows are cast back to BEDateZan with as before being passed to the internal
                // create.
                return TORMETO.Acc.BusinessComponent.BCFactory.Instance.CreateBCDateZanInternal().Create_Internal(dateZanIEnumerable.Select(entity => entity as TORMETO.Acc.BusinessEntity.BEDateZan).ToList());
            }

            /// <summary>
            /// factory経由で、期初残高情報(外貨情報)を登録します。
            /// </summary>
            /// <param name="dateZanIEnumerable"></param>
            /// <returns></returns>
            private BusinessResult CreateDateZanFc(IEnumerable<IDateZan> dateZanIEnumerable)
            {
                //期初残高情報(外貨情報)を登録
                return TORMETO.Acc.BusinessComponent.BCFactory.Instance.CreateBCDateZanFCInfoInternal().Create_Internal(dateZanIEnumerable.Select(entity => entity as TORMETO.Acc.BusinessEntity.BEDateZanFCInfo).ToList());
            }

            /// <summary>
            /// factory経由で、期初残高情報を取得します。
            /// </summary>
            /// <param name="condition"></param>
            /// <returns></returns>
            public BusinessEntityResult<List<BEDateZan>> FindDateZan(TORMETO.Acc.BusinessEntity.BEBeginningBalanceTransferCondition condition)
            {
                // The condition comes from the strategy. For Hojo transfers it depends on the ID
                // lists built by LoadMaster.
                return TORMETO.Acc.BusinessComponent.BCFactory.Instance.CreateBCDateZan().Find(CreateCondition(condition));
            }

            /// <summary>
            /// factory経由で、期初残高情報(外貨情報)を取得します
            /// </summary>
            /// <param name="condition"></param>
            /// <returns></returns>
            public BusinessEntityResult<List<BEDateZanFCInfo>> FindDateZanFc(TORMETO.Acc.BusinessEntity.BEBeginningBalanceTransferCondition condition)
            {
                return TORMETO.Acc.BusinessComponent.BCFactory.Instance.CreateBCDateZanFCInfo().Find(CreateFcCondition(condition));
            }


            /// <summary>
            /// factory経由で、期初残高情報を一括削除します。
            /// </summary>
            /// <param name="condition"></param>
            /// <returns></returns>
            private BusinessResult BatchEraseDateZan(TORMETO.Acc.BusinessEntity.BEBeginningBalanceTransferCondition condition)
            {
                return TORMETO.Acc.BusinessComponent.BCFactory.Instance.CreateBCDateZanInternal().BatchErase_Internal(CreateCondition(condition), false);
            }
            /// <summary>
            /// factory経由で、期初残高情報(外貨情報)を一括削除します。
            /// </summary>
            /// <param name="condition"></param>
            /// <returns></returns>
            private BusinessResult BatchEraseDateZanFc(TORMETO.Acc.BusinessEntity.BEBeginningBalanceTransferCondition condition)
            {
                return TORMETO.Acc.BusinessComponent.BCFactory.Instance.CreateBCDateZanFCInfoInternal().BatchErase_Internal(CreateFcCondition(condition), false);
            }
        }

        /// <summary>
        /// Moves all rows of the source Bu ID onto the destination Bu ID, keeping each row's Kmk
        /// and Hojo. Rows that match on Kmk and Hojo are merged.
        /// </summary>
        private class BuTransfer : TransferBase
        {
            protected override TORMETO.Acc.BusinessEntity.BEDateZanCondition CreateCondition(BEBeginningBalanceTransferCondition condition)
            {
                // Reads rows of both Bu IDs in one query, so the split and the later erase cover
                // both sides.
                return new BEDateZanCondition()
                {
                    BuIdCollection = new List<int>() { condition.SourceId, condition.DestinationId },
                    BuIdOperator = WhereQueryOperator.In,
                    Date = IntDate.Empty,
                    DateOperator = TORMETO.BaseFramework.WhereQueryOperator.GreaterEqual,
                };
            }

            protected override TORMETO.Acc.BusinessEntity.BEDateZanFCInfoCondition CreateFcCondition(BEBeginningBalanceTransferCondition condition)
            {
                return new BEDateZanFCInfoCondition()
                {
                    BuIdCollection = new List<int>() { condition.SourceId, condition.DestinationId },
                    BuIdOperator = WhereQueryOperator.In,
                    Date = IntDate.Empty,
                    DateOperator = TORMETO.BaseFramework.WhereQueryOperator.GreaterEqual,
                };
            }

            protected override IDateZan SetDateZanId(IDateZan dateZan, BEBeginningBalanceTransferCondition condition)
            {
                // Changes the source row in place, so the same object ends up in the dictionary
                // that is written back.
                dateZan.BuId = condition.DestinationId;
                return dateZan;
            }

            protected override string CreateDictionaryKey(IDateZan dateZan, BEBeginningBalanceTransferCondition condition, bool beginningBalanceFcFlag)
            {
                // Example: KmkId 10, destination ID 5 and HojoId 0 give "10-5-0". The
                // foreign-currency form adds the currency ID, for example "10-5-0-2". The row's
                // own BuId is not part of the key.
                StringBuilder builder = new StringBuilder();
                builder.Append(dateZan.KmkId.ToString());
                builder.Append("-");
                builder.Append(condition.DestinationId.ToString());
                builder.Append("-");
                builder.Append(dateZan.HojoId.ToString());
                if (beginningBalanceFcFlag)
                {
                    builder.Append("-");
                    builder.Append((dateZan as BEDateZanFCInfo).ForeignCurrencyId.ToString());
                }
                return builder.ToString();
            }

            protected override TORMETO.BaseFramework.BusinessEntityResult<MasterList> FindMaster(BCBeginningBalanceTransferMethodContext bcContext)
            {
                BusinessEntityResult<MasterList> result = new BusinessEntityResult<MasterList>();
                // Loads Hojo entries in list order. They are grouped below by KmkId, so
                // CreateChildren can list each account's Hojo entries.
                BusinessEntityResult<List<BEHojoSimple>> hojoBeResult = TORMETO.Acc.BusinessComponent.BCFactory.Instance.CreateBCHojo().FindSimple(new BEHojoCondition()
                {
                    OrderBy = BEHojoCondition.OrderByType.List,
                });
                // The error fields of the Hojo lookup are copied so LoadMaster can report them.
                result.Target = this.MasterList;
                result.Target.HojoSimpleLookup = hojoBeResult.Target.ToLookup((entity) => entity.KmkId);
                result.InnerResult = hojoBeResult.InnerResult;
                result.ErrorMessage = hojoBeResult.ErrorMessage;
                result.ErrorLevel = hojoBeResult.ErrorLevel;
                result.ErrorCode = hojoBeResult.ErrorCode;
                return result;
            }

            protected override List<BEBeginningBalanceTransferChild> CreateChildren(BEKmk kmk, IEnumerable<IDateZan> sourceDateZanIEnumerable, IEnumerable<IDateZan> destinationDateZanIEnumerable)
            {
                // One child per Hojo of the account, in Hojo list order.
                IEnumerable<BEHojoSimple> hojoIEnumerable = this.MasterList.HojoSimpleLookup[kmk.Id];
                if ((hojoIEnumerable == null) || (sourceDateZanIEnumerable == null))
                {
                    return null;
                }

                List<BEBeginningBalanceTransferChild> children = new List<BEBeginningBalanceTransferChild>();
                foreach (TORMETO.Acc.BusinessEntity.BEHojoSimple hojo in hojoIEnumerable)
                {
                    // Uses the first source row with that HojoId. A Hojo with no source row, or
                    // with a zero net amount, produces no child.
                    IDateZan sourceChild = sourceDateZanIEnumerable.FirstOrDefault((entity) => (entity.HojoId == hojo.Id));
                    if (sourceChild == null)
                    {
                        continue;
                    }

                    if (CalcTransferMoney(sourceChild.DrMoney, sourceChild.CrMoney, kmk.DrCrMode) == decimal.Zero)
                    {
                        continue;
                    }

                    BEBeginningBalanceTransferChild item = new BEBeginningBalanceTransferChild();

                    // The destination may have no row for that Hojo. SetMoney then counts the
                    // destination as zero.
                    IDateZan destinationChild = destinationDateZanIEnumerable.FirstOrDefault((entity) => (entity.HojoId == hojo.Id));
                    SetMoney(item, sourceChild, destinationChild, kmk.DrCrMode);
                    // This true is later replaced by the parent's flag in SetCanTransferChild.
                    item.CanTransfer = true;
                    item.HojoId = hojo.Id;

                    children.Add(item);
                }

                return children;
            }

            public override void SeparateDateZan(TORMETO.Acc.BusinessEntity.BEBeginningBalanceTransferCondition condition, IEnumerable<IDateZan> dateZanList, out IEnumerable<IDateZan> sourceIEnumerable, out IEnumerable<IDateZan> destinationIEnumerable)
            {
                // Rows of any Bu ID other than the two in the condition end up in neither side.
                ILookup<int, IDateZan> buLookup = dateZanList.ToLookup((entity) => entity.BuId);
                sourceIEnumerable = buLookup[condition.SourceId];
                destinationIEnumerable = buLookup[condition.DestinationId];
            }

            protected override IDateZan SearchDateZan(IEnumerable<IDateZan> dateZanIEnumerable, int id)
            {
                return dateZanIEnumerable.FirstOrDefault((entity) => entity.HojoId == id);
            }

            protected override bool CanTransfer(int kmkId, BEBeginningBalanceTransferCondition condition)
            {
                // Bu transfers have no per-account restriction.
                return true;
            }

            public override bool CheckConstraint(BCBeginningBalanceTransferMethodContext methodContext, IEnumerable<IDateZan> dateZanIEnumerable)
            {
                // No extra check before writing for Bu transfers.
                return true;
            }
        }

        /// <summary>
        /// Moves each account's balance from the account's source Hojo to its destination Hojo,
        /// keeping the Bu of each row. Source and destination rows with the same Kmk and Bu are
        /// merged.
        /// </summary>
        private class HojoTransfer : TransferBase
        {
            protected override TORMETO.Acc.BusinessEntity.BEDateZanCondition CreateCondition(BEBeginningBalanceTransferCondition condition)
            {
                // HojoIdList is built in FindMaster, so LoadMaster must run before this condition
                // is created.
                return new BEDateZanCondition()
                {
                    HojoIdCollection = this.MasterList.HojoIdList,
                    HojoIdOperator = WhereQueryOperator.In,
                    Date = IntDate.Empty,
                    DateOperator = TORMETO.BaseFramework.WhereQueryOperator.GreaterEqual,
                };
            }

            protected override TORMETO.Acc.BusinessEntity.BEDateZanFCInfoCondition CreateFcCondition(BEBeginningBalanceTransferCondition condition)
            {
                return new BEDateZanFCInfoCondition()
                {
                    HojoIdCollection = this.MasterList.HojoIdList,
                    HojoIdOperator = WhereQueryOperator.In,
                    Date = IntDate.Empty,
                    DateOperator = TORMETO.BaseFramework.WhereQueryOperator.GreaterEqual,
                };
            }

            protected override BusinessEntityResult<MasterList> FindMaster(BCBeginningBalanceTransferMethodContext bcContext)
            {
                var result = new BusinessEntityResult<MasterList>() { Target = this.MasterList };
                // Both dictionaries map KmkId to the single source or destination Hojo for that
                // account.
                result.Target.SourceHojoSimpleDictionary = bcContext.SourceHojoList.ToDictionary(entity => entity.KmkId);
                result.Target.DestinationHojoSimpleDictionary = bcContext.DestinationHojoList.ToDictionary(entity => entity.KmkId);

                // The Bu list is read with a null condition. Its order drives the order of
                // children in CreateChildren.
                BusinessEntityResult<List<BEBu>> buBeResult = TORMETO.Acc.BusinessComponent.BCFactory.Instance.CreateBCBu().Find(null);
                result.Target.BuList = buBeResult.Target;
                result.InnerResult = buBeResult.InnerResult;
                result.ErrorMessage = buBeResult.ErrorMessage;
                result.ErrorLevel = buBeResult.ErrorLevel;
                result.ErrorCode = buBeResult.ErrorCode;

                // The ID lists are built only when the Bu lookup completed. Otherwise, the copied
                // error makes LoadMaster stop first.
                if (buBeResult.Status == BusinessStatus.Completed)
                {
                    CreateHojoIdList();
                }

                return result;
            }


            /// <summary>
            /// The key ignores HojoId. Example: KmkId 10, BuId 3 and destination ID 7 give "10-3-7"
            /// both for a source row with Hojo 501 and for a destination row with Hojo 601, so the
            /// two merge.
            /// </summary>
            protected override string CreateDictionaryKey(IDateZan dateZan, BEBeginningBalanceTransferCondition condition, bool beginningBalanceFcFlag)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(dateZan.KmkId.ToString());
                builder.Append("-");
                builder.Append(dateZan.BuId.ToString());
                builder.Append("-");
                builder.Append(condition.DestinationId.ToString());
                if (beginningBalanceFcFlag)
                {
                    builder.Append("-");
                    builder.Append((dateZan as BEDateZanFCInfo).ForeignCurrencyId.ToString());
                }
                return builder.ToString();
            }

            protected override List<BEBeginningBalanceTransferChild> CreateChildren(BEKmk kmk, IEnumerable<IDateZan> sourceDateZanIEnumerable, IEnumerable<IDateZan> destinationDateZanIEnumerable)
            {
                if (sourceDateZanIEnumerable == null)
                {
                    return null;
                }

                List<BEBeginningBalanceTransferChild> child = new List<BEBeginningBalanceTransferChild>();
                // One child per Bu, in BuList order. Bu IDs with no source row or a zero net
                // amount are skipped.
                this.MasterList.BuList.ForEach((bu) =>
                {
                    IDateZan sourceChild = sourceDateZanIEnumerable.FirstOrDefault((entity) => (entity.BuId == bu.Id));
                    if (sourceChild == null)
                    {
                        return;
                    }

                    if (CalcTransferMoney(sourceChild.DrMoney, sourceChild.CrMoney, kmk.DrCrMode) == decimal.Zero)
                    {
                        return;
                    }

                    BEBeginningBalanceTransferChild item = new BEBeginningBalanceTransferChild();

                    // The destination may have no row for that Bu. SetMoney then counts the
                    // destination as zero.
                    IDateZan destinationChild = destinationDateZanIEnumerable.FirstOrDefault((entity) => (entity.BuId == bu.Id));
                    SetMoney(item, sourceChild, destinationChild, kmk.DrCrMode);
                    // CanTransfer is not set here; SetCanTransferChild copies the parent's flag
                    // afterwards.
                    item.BuId = bu.Id;

                    child.Add(item);
                });

                return child;
            }

            public override void SeparateDateZan(TORMETO.Acc.BusinessEntity.BEBeginningBalanceTransferCondition condition, IEnumerable<IDateZan> dateZanList, out IEnumerable<IDateZan> sourceIEnumerable, out IEnumerable<IDateZan> destinationIEnumerable)
            {
                // A row whose HojoId is in both lists is added to both sides.
                List<IDateZan> sourceList = new List<IDateZan>();
                List<IDateZan> destinationList = new List<IDateZan>();
                foreach (IDateZan dateZan in dateZanList)
                {
                    if (this.MasterList.SourceHojoIdList.Contains(dateZan.HojoId))
                    {
                        sourceList.Add(dateZan);
                    }
                    if (this.MasterList.DestinationHojoIdList.Contains(dateZan.HojoId))
                    {
                        destinationList.Add(dateZan);
                    }
                }
                sourceIEnumerable = sourceList;
                destinationIEnumerable = destinationList;
            }

            protected override IDateZan SearchDateZan(IEnumerable<IDateZan> dateZanIEnumerable, int id)
            {
                // Matches on BuId. CalcTransfer passes 0 here to get the account's parent row.
                return dateZanIEnumerable.FirstOrDefault((entity) => entity.BuId == id);
            }

            protected override bool CanTransfer(int kmkId, BEBeginningBalanceTransferCondition condition)
            {
                // An account can be transferred only when a destination Hojo is registered for it.
                return this.MasterList.DestinationHojoSimpleDictionary.ContainsKey(kmkId);
            }

            protected override IDateZan SetDateZanId(IDateZan dateZan, BEBeginningBalanceTransferCondition condition)
            {
                TORMETO.Acc.BusinessEntity.BEHojoSimple hojo;
                // Switches the row to the account's destination Hojo. If the account has none, the
                // row keeps its source HojoId.
                if (this.MasterList.DestinationHojoSimpleDictionary.TryGetValue(dateZan.KmkId, out hojo))
                {
                    dateZan.HojoId = hojo.Id;
                }
                return dateZan;
            }

            /// <summary>
            /// マスタリストから、補助科目IDのリストを作成します。
            /// </summary>
            private void CreateHojoIdList()
            {
                // At most one source ID and one destination ID are added per account, following
                // KmkList order.
                this.MasterList.HojoIdList = new List<int>();
                this.MasterList.SourceHojoIdList = new List<int>();
                this.MasterList.DestinationHojoIdList = new List<int>();

                foreach (BEKmk kmk in this.MasterList.KmkList)
                {
                    BEHojoSimple hojo;
                    if (this.MasterList.SourceHojoSimpleDictionary.TryGetValue(kmk.Id, out hojo))
                    {
                        this.MasterList.SourceHojoIdList.Add(hojo.Id);
                    }
                    if (this.MasterList.DestinationHojoSimpleDictionary.TryGetValue(kmk.Id, out hojo))
                    {
                        this.MasterList.DestinationHojoIdList.Add(hojo.Id);
                    }
                }

                // HojoIdList is source IDs followed by destination IDs. It is the filter for both
                // the find and the batch erase, so the erase removes exactly these Hojo rows.
                this.MasterList.HojoIdList.AddRange(this.MasterList.SourceHojoIdList);
                this.MasterList.HojoIdList.AddRange(this.MasterList.DestinationHojoIdList);
            }

            public override bool CheckConstraint(BCBeginningBalanceTransferMethodContext methodContext, IEnumerable<IDateZan> dateZanIEnumerable)
            {
                BCBeginningBalanceTransferMethodContext bcContext = methodContext;
                BEBeginningBalanceTransferCondition condition = bcContext.Condition as BEBeginningBalanceTransferCondition;

                // Checks the source rows only, and stops at the first offending row.
                foreach (IDateZan dateZan in dateZanIEnumerable)
                {
                    // The row's account is looked up in KmkList to learn its debit/credit mode.
                    BEKmk kmk = this.MasterList.KmkList.Find(entity => entity.Id == dateZan.KmkId);
                    decimal transferMoney = CalcTransferMoney(dateZan.DrMoney, dateZan.CrMoney, kmk.DrCrMode);
                    // Rows with a zero net balance need no destination and are skipped.
                    if (transferMoney == decimal.Zero)
                    {
                        continue;
                    }

                    BEHojoSimple hojo;
                    // A nonzero source balance needs a destination Hojo for the same account;
                    // otherwise error code 539 is set.
                    if (this.MasterList.DestinationHojoSimpleDictionary.TryGetValue(kmk.Id, out hojo) == false)
                    {
                        bcContext.SetConstraintError("539", "振替先で指定された共通補助を持たない勘定科目が存在するため、振替を実行できません。");
                        return false;
                    }
                    // The destination Hojo must also belong to the Hojo union given as
                    // DestinationId. A mismatch raises the same 539 error.
                    if (hojo.HojoUnionId != condition.DestinationId)
                    {
                        bcContext.SetConstraintError("539", "振替先で指定された共通補助を持たない勘定科目が存在するため、振替を実行できません。");
                        return false;
                    }

                }

                // Reached only when every nonzero source row has a valid destination.
                return true;
            }
        }
    }
}
