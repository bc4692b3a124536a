/*
 * Loads one 予約伝票 by Id and applies master-lock rules for 勘定科目 and 部門 to its entries, blanking its
 * name, kana and amounts when either lock hides it. The lock checks rely on data filled
 * beforehand: MasterLocks from the base class, and for the 部門 check also Comp, CommonBu and
 * KmkDictionary, which RetrieveKmk builds. The lookup helpers for 科目, 補助, companies and company
 * logon entries store their results in properties. All except RetrieveKmk and RetrieveCommonBu
 * return early once filled; RetrieveKmk adds to its dictionary on each call, querying in batches
 * of at most 900 Ids. Lookup errors are recorded with SetConstraintError and reported as false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework.Menu;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// Business component for maintenance of 予約伝票
    /// </summary>
    internal class BCReserveMethodContext : BCMasterLockMasterMethodContextBase, ICollectionMethodContext<BEReserve>
    {
        #region "Constructors"

        public BCReserveMethodContext() : base() { }

        public BCReserveMethodContext(BusinessResult result) : base(result) { }

        #endregion

        #region "Methods"

        #region ITemplateMethodContext メンバー

        /// <summary>
        /// マスタ名称
        /// </summary>
        public override string MasterName
        {
            get { return "予約伝票"; }
        }

        /// <summary>
        /// ロック名称
        /// </summary>
        public override string LockName
        {
            get { return "Reserve"; }
        }

        /// <summary>
        /// ID指定でマスタのレコードを取得する
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="forUpdate">更新用にすべてのカラムを取得する</param>
        /// <returns>取得成功：true　取得失敗：false</returns>
        public override bool Retrieve(int id, bool forUpdate)
        {
            DAReserve da = DAFactory.Instance.CreateDAReserve();

            BEReserveCondition cond = new BEReserveCondition();
            cond.Id = id;

            // Only the first row is kept as Source. When nothing matches, Source is left unchanged
            // and false is returned.
            List<BEReserve> list = da.SelectWrapper(cond, forUpdate);
            if (0 < list.Count)
            {
                this.Source = list[0];

                return true;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// マスターロックの取得タイプを通知する
        /// </summary>
        protected override MasterLockItemType GetMasterLockSelectType
        {
            // Tells the base class to read locks on both 科目 and 部門.
            get { return MasterLockItemType.KmkAndBu; }
        }

        /// <summary>
        /// 参照マスターのロックを行うかの判断
        /// </summary>
        /// <param name="beReserve"> 更新データ </param>
        private void CheckReferenceLock(BEReserve beReserve)
        {
            // Either lock at Hide is enough to blank the voucher. Name and kana become empty, and
            // the debit and credit amounts of every entry become zero, changing the entity in
            // place.
            if (beReserve.KmkLockType == MasterLockType.Hide ||
                beReserve.BuLockType == MasterLockType.Hide)
            {
                beReserve.Name = string.Empty;
                beReserve.Kana = string.Empty;
                beReserve.ReserveEntryList.ForEach(targetEntry =>
                                       {
                                           targetEntry.CrMoney = decimal.Zero;
                                           targetEntry.DrMoney = decimal.Zero;
                                       });
            }
        }

        protected override void CheckMasterLockCore(IKmkMasterLock entity)
        {
            // MasterLocks are loaded on first use. If loading fails, the check ends without
            // touching the entity.
            if (this.MasterLocks == null && !RetrieveMasterLocks())
            {
                return;
            }

            BEReserve beMain = (BEReserve)entity;

            // For every entry and every lock, a non-zero debit or credit 科目 Id equal to LockKmkId
            // may raise KmkLockType. A CompareTo result of -1 means the current type sorts lower,
            // so the loop keeps the highest matching lock type. For example, two matching locks of
            // types A and B, with A lower than B, end as B in either order.
            beMain.ReserveEntryList.ForEach(beReserveEntry =>
                MasterLocks.ForEach(masterLock =>
                {
                    // 勘定科目
                    if ((beReserveEntry.DrKmkId != 0 && beReserveEntry.DrKmkId == masterLock.LockKmkId) ||
                        (beReserveEntry.CrKmkId != 0 && beReserveEntry.CrKmkId == masterLock.LockKmkId))
                    {
                        if (beMain.KmkLockType.CompareTo(masterLock.LockType) == -1)
                        {
                            beMain.KmkLockType = masterLock.LockType;
                        }
                    }
                }));

            // Runs after all entries are scanned, so hiding depends on the final lock type.
            CheckReferenceLock(beMain);
        }

        protected override void CheckMasterLockCore(IBuMasterLock entity)
        {
            if (this.MasterLocks == null && !RetrieveMasterLocks())
            {
                return;
            }

            // Company info and the common 部門 decide which entries are exempt. If either cannot be
            // read, error "011" is recorded and no lock is applied.
            if (this.Comp == null && !RetrieveComp())
            {
                this.SetConstraintError("011", Organization.ReplaceCompanyText("会社基本情報を取得できませんでした。"));
                return;
            }

            if (this.CommonBu == null && !RetrieveCommonBu())
            {
                this.SetConstraintError("011", "共通部門を取得できませんでした。");
                return;
            }

            BEReserve beMain = (BEReserve)entity;

            beMain.ReserveEntryList.ForEach(beReserveEntry =>
            MasterLocks.ForEach(masterLock =>
            {
                // 全部門管理の勘定科目で共通部門の明細はチェックしない。
                BEKmk drKmk = KmkDictionary.ContainsKey(beReserveEntry.DrKmkId) ? KmkDictionary[beReserveEntry.DrKmkId] : null;
                // A side is skipped only when all of these hold: the company manages every 部門
                // (BuManageMode.All), its 科目 is found and in the Kanjyo group, and its 部門 is the
                // common one. For example, a debit side on CommonBu.Id with a Kanjyo 科目 under All
                // is not checked, while a credit side with another 部門 still is.
                bool isDrCheck = (Comp.BuManageMode != BuManageMode.All || drKmk == null || !drKmk.IsGroupType(KmkAttributeGroupType.Kanjyo) || beReserveEntry.DrBuId != CommonBu.Id);
                BEKmk crKmk = KmkDictionary.ContainsKey(beReserveEntry.CrKmkId) ? KmkDictionary[beReserveEntry.CrKmkId] : null;
                bool isCrCheck = (Comp.BuManageMode != BuManageMode.All || crKmk == null || !crKmk.IsGroupType(KmkAttributeGroupType.Kanjyo) || beReserveEntry.CrBuId != CommonBu.Id);
                
                // 部門
                if ((isDrCheck && beReserveEntry.DrBuId != 0 && beReserveEntry.DrBuId == masterLock.LockBuId) ||
                    (isCrCheck && beReserveEntry.CrBuId != 0 && beReserveEntry.CrBuId == masterLock.LockBuId))
                {
                    if (beMain.BuLockType.CompareTo(masterLock.LockType) == -1)
                    {
                        beMain.BuLockType = masterLock.LockType;
                    }
                }
            }));

            CheckReferenceLock(beMain);
        }

        /// <summary>
        /// 共通部門
        /// </summary>
        public BEBu CommonBu { get; set; }

        /// <summary>
        /// 共通部門を取得する
        /// </summary>
        /// <returns></returns>
        public bool RetrieveCommonBu()
        {
            // Not cached: each call queries again and replaces CommonBu.
            BusinessEntityResult<BEBu> result = BCFactory.Instance.CreateBCBu().GetCommonBu();
            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }

            this.CommonBu = result.Target;

            return true;
        }

        /// <summary>
        /// KmkIdをキーとして勘定科目情報を格納するDictionary
        /// </summary>
        public Dictionary<int, BEKmk> KmkDictionary { get; set; }

        /// <summary>
        /// 科目情報を取得する
        /// </summary>
        /// <param name="beReserve"></param>
        /// <returns></returns>
        public bool RetrieveKmk(BEReserve beReserve)
        {
            if (beReserve == null)
            {
                // A null voucher is treated as having nothing to load.
                return true;
            }
            List<BEReserve> beReserveList = new List<BEReserve>();
            beReserveList.Add(beReserve);
            return RetrieveKmk(beReserveList);
        }

        /// <summary>
        /// 伝票に登録されているIDより、該当する科目の科目情報を取得する。
        /// </summary>
        /// <param name="beReserveList">伝票情報</param>
        /// <returns></returns>
        public bool RetrieveKmk(List<BEReserve> beReserveList)
        {
            if (beReserveList == null)
            {
                return true;
            }
            // The dictionary is created once and then only added to, so 科目 from earlier vouchers
            // stay available.
            if (KmkDictionary == null)
            {
                KmkDictionary = new Dictionary<int, BEKmk>();
            }
            // The set drops repeated Ids, and Id 0 marks an empty debit or credit side, so it is
            // removed before querying.
            HashSet<int> kmkIdList = new HashSet<int>();
            beReserveList.ForEach(beReserve =>
                beReserve.ReserveEntryList.ForEach(data =>
                {
                    kmkIdList.Add(data.DrKmkId);
                    kmkIdList.Add(data.CrKmkId);
                })
                );
            kmkIdList.Remove(0);

            if (kmkIdList.Count == 0)
            {
                return true;
            }

            BEKmkCondition cond = new BEKmkCondition();
            cond.IdOperator = WhereQueryOperator.In;

            // The company's default 科目 attribute pattern is applied only when Comp has been
            // loaded.
            if (Comp != null)
            {
                cond.Pattern = Comp.DefaultKmkAttributePattern;
            }

            // The cast expects Condition to be a BEReserveCondition or null; null turns cache use
            // off.
            BEReserveCondition reserveCond = (BEReserveCondition)this.Condition;
            cond.ByCache = (reserveCond != null && reserveCond.ByCache);

            int count = kmkIdList.Count;
            List<int> kmkIdAllList = new List<int>();
            kmkIdAllList.AddRange(kmkIdList);
            int loopCount = 0;
            List<List<int>> kmkIdListList = new List<List<int>>();
            // Splits the Ids into chunks of at most 900. For example, 2,000 Ids give chunks
            // starting at 0, 900 and 1,800, the last one cut to 200, and loopCount ends at 3.
            while ((loopCount * 900) < count)
            {
                int startIndex = loopCount * 900;
                int margeCount = 900;
                if (startIndex + margeCount > count)
                {
                    margeCount = count - startIndex;
                }

                kmkIdListList.Add(kmkIdAllList.GetRange(startIndex, margeCount));
                loopCount++;
            }
            for (int i = 0; i < loopCount; i++)
            {
                // The same condition object is reused for every chunk, so its Id list is cleared
                // first.
                cond.IdCollection.Clear();
                cond.IdCollection.AddRange(kmkIdListList[i]);
                BusinessEntityResult<List<BEKmk>> result = BCFactory.Instance.CreateBCKmk().Find(cond);
                // A failing chunk stops the loop, and 科目 from earlier chunks stay in
                // KmkDictionary.
                if (result.Status == BusinessStatus.Error)
                {
                    this.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                    return false;
                }

                result.Target.ForEach(kmk =>
                {
                    // Ids already present are kept, so a 科目 read in an earlier call is not
                    // replaced.
                    if (!KmkDictionary.ContainsKey(kmk.Id))
                    {
                        KmkDictionary.Add(kmk.Id, kmk);
                    }
                });
            }

            return true;
        }

        /// <summary>
        /// 補助IDをキーとして科目IDを格納するDictionary
        /// </summary>
        public Dictionary<int, int> HojoDictionary { get; private set; }

        /// <summary>
        /// 伝票に登録されているIDより、該当する補助の科目IDを取得する。
        /// </summary>
        /// <param name="beReserve">伝票情報</param>
        /// <returns></returns>
        public bool RetrieveHojo(BEReserve beReserve)
        {
            // Built only once. After the first non-null voucher fills HojoDictionary, later calls
            // return true without reading the new voucher's 補助.
            if (beReserve == null || HojoDictionary != null)
            {
                return true;
            }
            HashSet<int> hojoIdList = new HashSet<int>();
            beReserve.ReserveEntryList.ForEach(entry =>
            {
                hojoIdList.Add(entry.DrHojoId);
                hojoIdList.Add(entry.CrHojoId);
            });
            hojoIdList.Remove(0);

            // When no 補助 is used, HojoDictionary stays null, so a later call will query.
            if (hojoIdList.Count == 0)
            {
                return true;
            }

            BEHojoCondition cond = new BEHojoCondition();
            cond.IdCollection.AddRange(hojoIdList);
            cond.IdOperator = WhereQueryOperator.In;
            BusinessEntityResult<List<BEHojoSimple>> result = BCFactory.Instance.CreateBCHojo().FindSimple(cond);
            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }

            this.HojoDictionary = new Dictionary<int, int>();
            result.Target.ForEach(hojo =>
            {
                // Maps each 補助 Id to the Id of its 科目.
                this.HojoDictionary.Add(hojo.Id, hojo.KmkId);
            });

            return true;
        }

        /// <summary>
        /// 会社情報
        /// </summary>
        public List<BEAreaUser> AreaUserList { get; set; }

        /// <summary>
        /// 会社情報を取得する
        /// </summary>
        public bool RetrieveAreaUser()
        {
            if (this.AreaUserList != null)
            {
                return true;
            }

            // The condition sets no filter, so every company is read; ByCache follows the voucher
            // condition.
            BEAreaUserCondition cond = new BEAreaUserCondition();

            BEReserveCondition mainCond = (BEReserveCondition)this.Condition;
            cond.ByCache = (mainCond != null && mainCond.ByCache);

            BusinessEntityResult<List<BEAreaUser>> result = BCFactory.Instance.CreateBCAreaUser().Find(cond);
            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }

            this.AreaUserList = result.Target;

            return true;
        }

        /// <summary>
        /// Company logon entries keyed by Id, filled by RetrieveCommonAreaUser.
        /// </summary>
        public Dictionary<int, BECommonAreaUser> CommonAreaUserDictionary { get; set; }

        /// <summary>
        /// 会社ログオン情報の一覧を取得する。
        /// 画面の活性制御判断用
        /// </summary>
        /// <returns></returns>
        public bool RetrieveCommonAreaUser()
        {
            if (CommonAreaUserDictionary != null)
            {
                return true;
            }
            // Passing null as the condition reads every company logon entry, and the results are
            // then keyed by Id.
            BusinessEntityResult<List<BECommonAreaUser>> result = BCCommonFactory.Instance.CreateBCCommonAreaUser().Find(null);
            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }

            CommonAreaUserDictionary = result.Target.ToDictionary(
                target => target.Id);

            return true;
        }

        /// <summary>
        /// 対象データ
        /// </summary>
        public List<BEReserve> Targets { get; set; }

        #endregion

    }
}
