/*
 * Method context for the automatic journal master (BEAuto). It loads a record by id, collects the
 * account (Kmk) and sub-account (Hojo) data referenced by its entry lines, and applies master
 * locks. Both CheckMasterLockCore overloads compare every entry line with every loaded lock,
 * raising KmkLockType or BuLockType to the highest matching lock. CheckReferenceLock then blanks
 * the name, kana and amounts when either type reaches All. The Bu overload reads KmkDictionary
 * without loading it, so RetrieveKmk must run first. Load failures are recorded with
 * SetConstraintError and reported as false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.Menu;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
namespace TORMETO.Acc.BusinessComponent
{
    class BCAutoMethodContext : BCMasterLockMasterMethodContextBase, ICollectionMethodContext<BEAuto>
    {
        /// <summary>
        /// マスタ名
        /// </summary>
        public override string MasterName
        {
            get { return "自動仕訳"; }
        }

        /// <summary>
        /// マスタロック時のデータ取得時のデータ種別
        /// </summary>
        public override string LockName
        {
            get { return "Auto"; }
        }
        public BCAutoMethodContext()
            : base()
        { }
        public BCAutoMethodContext(BusinessResult result)
            : base(result)
        { }

        /// <summary>
        /// データを取得する
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="forUpdate">更新フラグ</param>
        /// <returns>データを取得できたかどうか</returns>
        public override bool Retrieve(int id, bool forUpdate)
        {
            // Only the first matching row is kept in Source; when nothing matches, Source is left
            // unchanged and false is returned.
            var dc = DAFactory.Instance.CreateDAAuto();
            var condition = new BEAutoCondition();
            condition.Id = id;
            //データを取得してもらう
            var findResult = dc.SelectWrapper(condition, forUpdate);

            if (0 < findResult.Count) //データを取得できた場合はEntityにセットする
            {
                this.Source = findResult[0];
                return true;
            }
            else //データを取得できない場合
            {
                return false;
            }
        }


        protected override MasterLockItemType GetMasterLockSelectType
        {
            get
            {
                return MasterLockItemType.Auto;
            }
        }

        private void CheckReferenceLock(BEAuto beAuto)
        {
            // Only the All level hides data: the record's name, kana and the debit and credit
            // amounts of every line are cleared, while lower lock levels leave the record intact.
            if (beAuto.KmkLockType == MasterLockType.All ||
                beAuto.BuLockType == MasterLockType.All)
            {
                beAuto.Name = string.Empty;
                beAuto.Kana = string.Empty;
                beAuto.AutoEntryList.ForEach(
                    (BEAutoEntry targetEntry) =>
                    {
                        targetEntry.CrMoney = decimal.Zero;
                        targetEntry.DrMoney = decimal.Zero;
                    }
                    );
            }
        }

        /// <summary>
        /// If the locks are neither loaded nor loadable, the record is left unlocked and no error
        /// is set here.
        /// </summary>
        protected override void CheckMasterLockCore(IKmkMasterLock entity)
        {
            // マスタロックが読み込まれてなく、読み込めない場合、すぐ抜ける
            if (this.MasterLocks == null && RetrieveMasterLocks() == false)
            {
                // なにがエラーかはServiceでチェックしているので未設定でよい
                return;
            }

            // The entity must be a BEAuto, otherwise the cast throws InvalidCastException.
            var beAuto = (BEAuto)entity;

            // 自動仕訳明細
            beAuto.AutoEntryList.ForEach(
                (BEAutoEntry beAutoEntry) =>
                {
                    // ロック情報
                    this.MasterLocks.ForEach(
                        (BEMasterLock masterLock) =>
                        {
                            // An id of 0 means the side has no account, so it never matches a
                            // lock. Because && binds tighter than ||, the debit and credit sides
                            // are tested independently.
                            if (beAutoEntry.DrKmkId != 0 && beAutoEntry.DrKmkId == masterLock.LockKmkId ||
                                beAutoEntry.CrKmkId != 0 && beAutoEntry.CrKmkId == masterLock.LockKmkId)
                            {
                                // 勘定科目にロックをかけよう
                                if (beAuto.KmkLockType.CompareTo(masterLock.LockType) == -1)
                                {
                                    beAuto.KmkLockType = masterLock.LockType;
                                }
                            }
                        }
                   );
                }
            );

            // This runs after every line is checked, so it sees the final KmkLockType together
            // with any BuLockType already set.
            CheckReferenceLock(beAuto);
        }

        protected override void CheckMasterLockCore(IBuMasterLock entity)
        {
            // マスタロックが読み込まれてなく、読み込めない場合、すぐ抜ける
            if (this.MasterLocks == null && RetrieveMasterLocks() == false)
            {
                // なにがエラーかはServiceでチェックしているので未設定でよい
                return;
            }

            // Comp and CommonBu are loaded lazily and once. Either failure records error 011 and
            // stops without changing BuLockType.
            if (this.Comp == null && RetrieveComp() == false)
            {
                SetConstraintError("011", Organization.ReplaceCompanyText("会社基本情報を取得できませんでした。"));
                return;
            }
            if (this.CommonBu == null && RetrieveCommonBu() == false)
            {
                SetConstraintError("011", "共通部門を取得できませんでした。");
                return;
            }
            
            var beAuto = (BEAuto)entity;

            // 自動仕訳明細
            beAuto.AutoEntryList.ForEach(
                (BEAutoEntry beAutoEntry) =>
                {
                    // ロック情報
                    this.MasterLocks.ForEach(
                        (BEMasterLock masterLock) =>
                        {
                            // Accounts missing from KmkDictionary, including id 0, give null, and
                            // a null account always counts as lockable.
                            BEKmk drKmk = this.KmkDictionary.ContainsKey(beAutoEntry.DrKmkId) ? this.KmkDictionary[beAutoEntry.DrKmkId] : null;
                            // A side escapes department locking only when all three conditions
                            // hold: BuManageMode is All, its account belongs to the Rd group, and
                            // its department is the common one. For example, with mode All, an Rd
                            // debit account and DrBuId equal to CommonBu.Id, isNotRdKmk is false,
                            // and the debit department is ignored even when it equals LockBuId.
                            var isNotRdKmk = this.Comp.BuManageMode != BuManageMode.All
                                || drKmk == null || !drKmk.IsGroupType(KmkAttributeGroupType.Rd)
                                || beAutoEntry.DrBuId != this.CommonBu.Id;

                            BEKmk crKmk = this.KmkDictionary.ContainsKey(beAutoEntry.CrKmkId) ? this.KmkDictionary[beAutoEntry.CrKmkId] : null;
                            var isNotCrKmk = this.Comp.BuManageMode != BuManageMode.All
                                || crKmk == null || !crKmk.IsGroupType(KmkAttributeGroupType.Rd)
                                || beAutoEntry.CrBuId != this.CommonBu.Id;

                            // A department id of 0 never matches a lock. Either side matching on
                            // its own is enough.
                            if (
                                    (isNotRdKmk && beAutoEntry.DrBuId != 0 && beAutoEntry.DrBuId == masterLock.LockBuId ||
                                    isNotCrKmk && beAutoEntry.CrBuId != 0 && beAutoEntry.CrBuId == masterLock.LockBuId)
                                )
                            {
                                // 部門にロックをかけよう
                                if (beAuto.BuLockType.CompareTo(masterLock.LockType) == -1)
                                {
                                    beAuto.BuLockType = masterLock.LockType;
                                }
                            }
                        }
                   );
                }
            );

            // Like the Kmk overload, this clears name, kana and amounts when either lock type is
            // All.
            CheckReferenceLock(beAuto);
        }

        /// <summary>
        /// 共通部門
        /// </summary>
        public BEBu CommonBu { get; set; }

        /// <summary>
        /// 共通部門を取得する。
        /// </summary>
        /// <returns></returns>
        public bool RetrieveCommonBu()
        {
            // On error the component's code and message are copied to this context, and CommonBu
            // keeps its previous value.
            var bcBu = BCFactory.Instance.CreateBCBu();
            var result = bcBu.GetCommonBu();

            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }

            this.CommonBu = result.Target;

            return true;
        }

        /// <summary>
        /// 勘定科目IDと勘定科目のディクショナリ
        /// </summary>
        public Dictionary<int,BEKmk> KmkDictionary{get; set;}

        /// <summary>
        /// 自動仕訳の勘定科目を取得し、KmkDictionaryにセットする。
        /// </summary>
        /// <param name="beAuto">自動仕訳</param>
        /// <returns></returns>
        public bool RetrieveKmk(BEAuto beAuto)
        {
            // A null record counts as success with nothing to load. A single record is wrapped in
            // a list so it goes through the same batching path.
            if (beAuto == null)
            { return true; }

            List<BEAuto> beAutoList = new List<BEAuto>();
            beAutoList.Add(beAuto);

            return this.RetrieveKmk(beAutoList);
        }

        /// <summary>
        /// 自動仕訳の勘定科目を取得し、KmkDictionaryにセットする。
        /// </summary>
        /// <param name="beAutoList">自動仕訳</param>
        /// <returns></returns>
        public bool RetrieveKmk(List<BEAuto> beAutoList)
        {
            if (beAutoList == null)
            { return true; }

            // The dictionary is created once and accumulates across calls, and ids already present
            // are not replaced.
            if (this.KmkDictionary == null)
            {
                this.KmkDictionary = new Dictionary<int, BEKmk>();
            }

            // The HashSet removes duplicate ids across all lines and both sides. Id 0 is then
            // dropped because it marks an empty side.
            HashSet<int> kmkIdList = new HashSet<int>();
            beAutoList.ForEach(
                beAuto => beAuto.AutoEntryList.ForEach(
                    data =>
                    {
                        kmkIdList.Add(data.DrKmkId);
                        kmkIdList.Add(data.CrKmkId);
                    }
                    ));
            kmkIdList.Remove(0);

            if (kmkIdList.Count == 0)
            {
                return true;
            }

            // 勘定科目を取得
            var kmkCondition = new BEKmkCondition();
            kmkCondition.IdOperator = WhereQueryOperator.In;
            // ByCache follows the context's Condition, and a null Condition gives false. A
            // Condition of another type would make the cast throw.
            var autoCondition = (BEAutoCondition)this.Condition;
            kmkCondition.ByCache = (autoCondition != null && autoCondition.ByCache);

            int maxCount = kmkIdList.Count;
            var list = new List<int>();
            list.AddRange(kmkIdList);
            var index = 0;
            var dataList = new List<List<int>>();
            // The ids are split into batches of at most 900 for the In query. For 2,000 ids, the
            // batches hold 900, 900 and 200 ids, and index ends at 3.
            while (index * 900 < maxCount)
            {
                int start = index * 900;
                int count = 900;
                if (start + count > maxCount)
                {
                    count = maxCount - start;
                }
                dataList.Add(list.GetRange(start, count));
                index++;
            }
            for (int i = 0; i < index; i++)
            {
                // The same condition object is reused, so its id list is cleared before each
                // batch.
                kmkCondition.IdCollection.Clear();
                kmkCondition.IdCollection.AddRange(dataList[i]);
                // 勘定科目を取得する
                var kmkResult = BCFactory.Instance.CreateBCKmk().Find(kmkCondition);
                // An error in any batch returns false, but accounts added from earlier batches
                // stay in the dictionary.
                if (kmkResult.Status == BusinessStatus.Error)
                {
                    this.SetConstraintError(kmkResult.ErrorCode, kmkResult.ErrorMessage);
                    return false;
                }
                kmkResult.Target.ForEach(
                    kmk =>
                    {
                        if (!this.KmkDictionary.ContainsKey(kmk.Id))
                        {
                            this.KmkDictionary.Add(kmk.Id, kmk);
                        }
                    }
                    );
            }
            return true;
        }

        /// <summary>
        /// 補助IDと勘定科目IDのディクショナリ
        /// </summary>
        public Dictionary<int, int> HojoDictionary { get; private set; }

        /// <summary>
        /// 自動仕訳の補助を取得し、HojoDictionaryにセットする。
        /// </summary>
        /// <param name="beAuto">自動仕訳</param>
        /// <returns></returns>
        public bool RetrieveHojo(BEAuto beAuto)
        {
            // Loading happens only once per context. After HojoDictionary exists, later calls
            // return true without reading the new record's ids.
            if (beAuto == null || HojoDictionary != null)
            { return true; }

            HashSet<int> hojoIdList = new HashSet<int>();
            beAuto.AutoEntryList.ForEach(
                entry =>
                {
                    hojoIdList.Add(entry.DrHojoId);
                    hojoIdList.Add(entry.CrHojoId);
                }
                );
            // Id 0 marks an entry with no sub-account, so it is not queried.
            hojoIdList.Remove(0);
            
            if (hojoIdList.Count == 0)
            {
                return true;
            }

            // 補助を取得
            var hojoCondition = new BEHojoCondition();
            hojoCondition.IdCollection.AddRange(hojoIdList);
            hojoCondition.IdOperator = WhereQueryOperator.In;

            // 補助を取得する
            var hojoResult = BCFactory.Instance.CreateBCHojo().FindSimple(hojoCondition);
            if (hojoResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(hojoResult.ErrorCode, hojoResult.ErrorMessage);
                return false;
            }

            // ディクショナリに補助をセットする
            HojoDictionary = new Dictionary<int, int>();
            hojoResult.Target.ForEach(
                hojo =>
                {
                    HojoDictionary.Add(hojo.Id, hojo.KmkId);
                }
                );

            return true;
        }

        /// <summary>
        /// 対象となるEntityの集合
        /// </summary>
        public List<BEAuto> Targets { get; set; }
    }
}
