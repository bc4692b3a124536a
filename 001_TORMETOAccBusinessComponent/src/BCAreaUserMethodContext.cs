/*
 * Backs the area-user master operations by joining a common area-user record with its
 * accounting-specific record into one BEAreaUser placed in Source. The two Retrieve overloads
 * differ only in how they find the common record, by user id or by numeric id, and both fail
 * unless both records exist. Lazy loaders fill the system user, subject and department
 * dictionaries, the common department, company info and previous-area data, and keep each in a
 * property for reuse. AdjustMasterData relies on the two dictionaries to drop master locks that
 * point at departments or subjects no longer present. Two static helpers index department and
 * subject lists by OrgId.
 */
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Util;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 領域ユーザーMethodContext
    /// </summary>
    internal class BCAreaUserMethodContext : BCMasterMethodContext, ICollectionMethodContext<BEAreaUser>, IPreviousDataAreaMethodContext, ICompMethodContext, IPreviousAreaUserMethodContext
    {
        public BCAreaUserMethodContext()
            : base()
        {
        }

        public BCAreaUserMethodContext(BusinessResult result)
            : base(result)
        {
        }

        #region 抽象メソッド

        public override string MasterName
        {
            get { return "領域ユーザー"; }
        }

        public override string LockName
        {
            get { return "AreaUser"; }
        }

        #endregion

        #region メソッド

        #region 共通領域

        public override bool Retrieve(string id, bool forUpdate)
        {
            // 共通テーブルを検索
            var commonAreaUserResult = BCCommonFactory.Instance.CreateBCCommonAreaUser().Find(
                new BECommonAreaUserCondition()
                {
                    UserId = id,
                    AccountUseRequired = true
                });
            // Every status other than Completed, and an empty result, falls through to return
            // false without recording an error.
            if (commonAreaUserResult.Status == BusinessStatus.Completed)
            {
                if (commonAreaUserResult.Target.Count > 0)
                {
                    // 会計特化テーブルを検索
                    List<BEAccAreaUser> targetAreaUser = BCAreaUser.GetDAAccAreaUser().SelectWrapper(
                        new BEAccAreaUserCondition() 
                        {
                            Id = commonAreaUserResult.Target[0].Id
                        },
                    forUpdate);
                    if (0 < targetAreaUser.Count)
                    {
                        // Only the first row of each result is combined; any further matches are
                        // ignored.
                        this.Source = BEAreaUser.CreateBEAreaUser(commonAreaUserResult.Target[0], targetAreaUser[0]);
                        return true;
                    }
                }
            }

            // 対象データが存在しない場合
            return false;
        }

        public override bool Retrieve(int id, bool forUpdate)
        {
            // 共通テーブルを検索
            var targetCommonAreaUser = BCCommonFactory.Instance.CreateBCCommonAreaUser().Find(
                new BECommonAreaUserCondition() 
                {
                    Id = id,
                    AccountUseRequired = true
                });
            if (targetCommonAreaUser.Status == BusinessStatus.Completed)
            {
                if (targetCommonAreaUser.Target.Count > 0)
                {
                    // 会計特化テーブルを検索
                    List<BEAccAreaUser> targetAreaUser = BCAreaUser.GetDAAccAreaUser().SelectWrapper(
                        new BEAccAreaUserCondition() 
                        {
                            Id = id
                        },
                    forUpdate);
                    if (0 < targetAreaUser.Count)
                    {
                        this.Source = BEAreaUser.CreateBEAreaUser(targetCommonAreaUser.Target[0], targetAreaUser[0]);
                        return true;
                    }
                }
            }

            // 対象データが存在しない場合
            return false;
        }

        #endregion

        #endregion

        #region プロパティ
        
        /// <summary>
        /// システムユーザー情報
        /// </summary>
        public BECommonSystemUser SysUserSource { get; set; }

        /// <summary>
        /// 科目辞書
        /// </summary>
        public Dictionary<int, BEKmk> KmkDic { get; set; }

        /// <summary>
        /// 部門辞書
        /// </summary>
        public Dictionary<int, BEBu> BuDic { get; set; }

        /// <summary>
        /// 共通部門（領域用部門）
        /// </summary>
        public BEBu CommonBu { get; set; }

        /// <summary>
        /// 企業情報
        /// </summary>
        public BEComp Comp { get; set; }

        /// <summary>
        /// リトリーブ対象
        /// </summary>
        public List<BEAreaUser> Targets { get; set; }

        /// <summary>
        /// 前回領域情報
        /// </summary>
        public BECommonDataArea PreviousDataArea { get; set; }

        /// <summary>
        /// 前回領域権限情報
        /// </summary>
        public BECommonAreaUser PreviousAreaUser { get; set; }

        #endregion

        #region メソッド

        #region 領域データ系

        #region ユーザーマスタ用

        /// <summary>
        ///　システムユーザーマスタ情報のリトリーブ
        /// </summary>
        public bool RetrieveSysUser()
        {
            if (SysUserSource != null)
            {
                return true;
            }

            // Uses the entity already held in Target, so Target must have been set beforehand; if
            // it is absent or not a BEAreaUser, this returns false.
            BEAreaUser target = this.Target as BEAreaUser;
            if (target == null)
            {
                return false;
            }

            var result = BCCommonFactory.Instance.CreateBCCommonSystemUser().Get(target.UserId);
            // On an error status no constraint error is recorded and SysUserSource stays null.
            if(result.Status == BusinessStatus.Error)
            {
                return false;
            }
            SysUserSource = result.Target;
            return true;
        }

        #endregion

        #region 領域データ登録系

        /// <summary>
        /// 科目辞書取得
        /// </summary>
        public bool RetrieveKmkDictionary()
        {
            if (this.KmkDic != null)
            {
                return true;
            }

            // Find is called with a null condition and every returned subject goes into the
            // dictionary.
            var result = BCFactory.Instance.CreateBCKmk().Find(null);
            if (result.Status == BusinessStatus.Error)
            {
                // Keeps three characters starting at index 8 of the error code, so the code must
                // be at least 11 characters long; the failing result is also attached as
                // InnerResult.
                base.SetConstraintError(result.ErrorCode.Substring(8,3), result.ErrorMessage);
                base.BusinessResult.InnerResult = result;
                return false;
            }
            // ToDictionary throws if two subjects share the same Id.
            this.KmkDic = result.Target.ToDictionary(target => target.Id);
            return true;

        }

        /// <summary>
        /// 部門辞書取得
        /// </summary>
        public bool RetrieveBuDictionary()
        {
            if (this.BuDic != null)
            {
                return true;
            }

            var result = BCFactory.Instance.CreateBCBu().Find(null);
            if (result.Status == BusinessStatus.Error)
            {
                base.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                base.BusinessResult.InnerResult = result;
                return false;
            }
            this.BuDic = result.Target.ToDictionary(target => target.Id);
            return true;

        }

        /// <summary>
        /// 共通部門（領域用部門）を取得する
        /// </summary>
        public bool RetrieveCommonBu()
        {
            // Not cached, unlike the other loaders: each call queries again and overwrites
            // CommonBu.
            var result = BCFactory.Instance.CreateBCBu().GetCommonBu();
            if (result.Status == BusinessStatus.Error)
            {
                base.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
                return false;
            }
            this.CommonBu = result.Target;

            return true;
        }

        /// <summary>
        /// マスタの組織データの存在チェックを行い、
        /// 存在しない場合はロック情報からデータを削除(IsChangedも考慮)
        /// </summary>
        public bool AdjustMasterData(BEAreaUser beAreaUser)
        {
            // Both dictionaries must load before any lock is examined; if either fails, no lock is
            // removed.
            if (this.RetrieveBuDictionary() == false || this.RetrieveKmkDictionary() == false)
            {
                return false;
            }

            // A lock is removed when its department or subject id is nonzero and missing from the
            // matching dictionary; an id of 0 is not checked. Example: a lock with LockBuId 5 and
            // LockKmkId 0 is removed only when BuDic has no key 5.
            beAreaUser.MasterLocks.RemoveAll(masterLock =>
            {
                if (masterLock.LockBuId != 0 && !this.BuDic.ContainsKey(masterLock.LockBuId))
                {
                    return true;
                }

                if (masterLock.LockKmkId != 0 && !this.KmkDic.ContainsKey(masterLock.LockKmkId))
                {
                    return true;
                }

                return false;
            });

            return true;
        }

        /// <summary>
        /// 部門リストから、組織IDを主キーとしたDictionaryを生成する
        /// </summary>
        public static Dictionary<int, BEBu> CreateOrgIdKeyBuDictionary(List<BEBu> beBuList)
        {
            Dictionary<int, BEBu> orgIdKeyBuDic = new Dictionary<int, BEBu>();
            // Entries with OrgId 0 are skipped, and when OrgIds repeat the first entry wins.
            // Example: A(OrgId 3), B(OrgId 3), C(OrgId 0) gives {3: A}.
            beBuList.ForEach(target =>
            {
                if (target.OrgId == 0)
                {
                    return;
                }

                if (!orgIdKeyBuDic.ContainsKey(target.OrgId))
                {
                    orgIdKeyBuDic.Add(target.OrgId, target);
                }
            });

            return orgIdKeyBuDic;
        }

        /// <summary>
        /// 科目リストから、組織IDを主キーとしたDictionaryを生成する
        /// </summary>
        public static Dictionary<int, BEKmk> CreateOrgIdKeyKmkDictionary(List<BEKmk> beKmkList)
        {
            Dictionary<int, BEKmk> orgIdKeyKmkDic = new Dictionary<int, BEKmk>();
            // Same rule as the department version: OrgId 0 is skipped, and among repeated OrgIds
            // the first subject is kept.
            beKmkList.ForEach(target =>
            {
                if (target.OrgId == 0)
                {
                    return;
                }

                if (!orgIdKeyKmkDic.ContainsKey(target.OrgId))
                {
                    orgIdKeyKmkDic.Add(target.OrgId, target);
                }
            });

            return orgIdKeyKmkDic;
        }

        /// <summary>
        /// 企業情報リトリーブ
        /// </summary>
        public bool RetrieveComp()
        {
            if (this.Comp != null)
            {
                return true;
            }

            // The per-context cache is tried first; the business component is consulted only on a
            // cache miss, and its error code is cut from index 8.
            BPContext bpContext = CallContextAccessor.GetBPContext();
            this.Comp = CacheToolFactory.CreateCompCacheTool().Get(bpContext);
            if (this.Comp != null)
            {
                return true;
            }

            var result = BCFactory.Instance.CreateBCComp().GetCache();
            if (result.Status == BusinessStatus.Error)
            {
                base.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
                return false;
            }

            this.Comp = result.Target;

            return true;
        }

        #endregion

        #region 他領域用

        /// <summary>
        /// 前回領域情報リトリーブ
        /// </summary>
        public bool RetrievePreviousDataArea()
        {
            if (this.PreviousDataArea != null)
            {
                return true;
            }

            // Company info supplies the previous area name; if it cannot be loaded, this returns
            // false.
            if (this.RetrieveComp() == false)
            { 
                return false;
            }

            if (string.IsNullOrEmpty(this.Comp.PreviousAreaName))
            {
                return false;
            }

            // When the lookup returns null, PreviousDataArea stays null and a later call repeats
            // the lookup.
            var previousDataArea = BCCommonFactory.Instance.CreateBCCommonDataArea().GetByName_Internal(this.Comp.PreviousAreaName);
            if (previousDataArea == null)
            {
                return false;
            }

            this.PreviousDataArea = previousDataArea;

            return true;
        }

        /// <summary>
        /// 前回領域権限情報リトリーブ
        /// </summary>
        public bool RetrievePreviousAreaUser()
        {
            if (this.PreviousAreaUser != null)
            {
                return true;
            }

            if (this.RetrieveComp() == false)
            {
                return false;
            }

            if (string.IsNullOrEmpty(this.Comp.PreviousAreaName))
            {
                return false;
            }

            // The result's Target is stored as is; if it is null, the early return at the top will
            // not apply on the next call.
            var result = BCFactory.Instance.CreateBCAreaUser().IsAreaUser(this.Comp.PreviousAreaName);
            if (result.Status == BusinessStatus.Error)
            {
                base.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }

            this.PreviousAreaUser = result.Target;

            return true;

        }

        #endregion 

        #endregion 

        #endregion 
    }
}
