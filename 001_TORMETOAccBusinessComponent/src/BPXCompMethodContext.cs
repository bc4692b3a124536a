/*
 * A method context that loads company data, the current and prior-year data areas, and their
 * users, and keeps each on a property. Retrieve and RetrieveHelper read the company and its month
 * ranges and store them together in Source only when both are non-null. RetrieveCache does the
 * same through GetCache and a ByCache condition. RetrievePrevious runs Retrieve after switching
 * the session's database to the prior-year area. The other Retrieve methods return false on
 * failure, and those that read a business result also record a constraint error taken from it. The
 * prior-year lookups depend on Comp, so they call RetrieveComp before anything else.
 */
using System.Linq;

using TORMETO.Acc.BusinessEntity;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    internal class BPXCompMethodContext : BCMasterMethodContext, IPreviousAndCurrentDataAreaMethodContext, ICurrentDataAreaMethodContext, ICompMethodContext, ICurrentAreaUserMethodContext, IPreviousDataAreaMethodContext, IPreviousAreaUserMethodContext
    {
        /// <summary>
        /// 会社情報
        /// </summary>
        public BEComp Comp { get; set; }

        /// <summary>
        /// 現在データ領域
        /// </summary>
        public BECommonDataArea CurrentDataArea { get; set; }

        /// <summary>
        /// 前期データ領域
        /// </summary>
        public BECommonDataArea PreviousDataArea { get; set; }

        /// <summary>
        /// 現在データ領域ユーザ情報
        /// </summary>
        public BECommonAreaUser AreaUser { get; set; }

        /// <summary>
        /// 前期データ領域ユーザ情報
        /// </summary>
        public BECommonAreaUser PreviousAreaUser { get; set; }


        public BPXCompMethodContext() : base() { }
        public BPXCompMethodContext(BusinessResult result) : base(result) { }

        // エンティティ・マスタ部名
        public override string EntityName { get { return BEXComp.MasterName; } }
        public override string MasterName { get { return BEXComp.MasterName; } }
        public override string LockName { get { return "Comp"; } }

        /// <summary>
        /// 添付情報の取得
        /// </summary>
        /// <param name="forUpdate">更新用ロックフラグ</param>
        /// <returns>処理結果</returns>
        protected override bool RetrieveHelper(bool forUpdate)
        {
            // Here the month ranges are requested with a null condition, so no order is specified.
            // Retrieve asks for ascending code order instead.
            BEXComp beXComp = new BEXComp();

            beXComp.Comp = BCFactory.Instance.CreateBCComp().Get(forUpdate).Target;
            beXComp.MonthRanges = BCFactory.Instance.CreateBCMonthRange().Find(null).Target;
            // Source is replaced only when both parts load. On false, whatever Source held before
            // stays in place.
            if (beXComp.Comp != null && beXComp.MonthRanges != null)
            {
                Source = beXComp;
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// XComp情報の取得
        /// </summary>
        /// <param name="Id">ID</param>
        /// <param name="forUpdate">排他ロック取得フラグ</param>
        /// <returns>処理結果</returns>
        public override bool Retrieve(int Id, bool forUpdate)
        {
            BEXComp beXComp = new BEXComp();
            // The company is read with the caller's lock flag, and the month ranges are ordered by
            // code ascending.
            beXComp.Comp = BCFactory.Instance.CreateBCComp().Get(forUpdate).Target;
            beXComp.MonthRanges = BCFactory.Instance.CreateBCMonthRange().Find(new BEMonthRangeCondition() { OrderBy = BEMonthRangeCondition.OrderByType.Code_ASC }).Target;
            if (beXComp.Comp != null && beXComp.MonthRanges != null)
            {
                Source = beXComp;
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// 会計帳簿情報と月範囲情報をテンポラリから取得する
        /// </summary>
        public bool RetrieveCache()
        {
            BEXComp beXComp = new BEXComp();
            // Unlike Retrieve, the company comes from GetCache and the month-range condition sets
            // ByCache, and no lock flag is passed to either call.
            BEMonthRangeCondition condMRange = new BEMonthRangeCondition() { OrderBy = BEMonthRangeCondition.OrderByType.Code_ASC, ByCache = true };
            beXComp.Comp = BCFactory.Instance.CreateBCComp().GetCache().Target;
            beXComp.MonthRanges = BCFactory.Instance.CreateBCMonthRange().Find(condMRange).Target;
            if (beXComp.Comp != null && beXComp.MonthRanges != null)
            {
                Source = beXComp;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 前期データ領域の会社情報を取得します。
        /// </summary>
        /// <param name="previousDataAreaName">前期データ領域名</param>
        /// <returns></returns>
        public bool RetrievePrevious(string previousDataAreaName)
        {
            // The session is opened before the database switch and closed in finally, so it is
            // released even if Retrieve throws. The retrieve always runs without an update lock.
            var bpContext = CallContextAccessor.GetBPContext();
            bpContext.OpenSession();
            try
            {
                // 前期データ領域へ切替える
                bpContext.ChangeDatabase(previousDataAreaName);
                return Retrieve(1, false);
            }
            finally
            {
                // 確保されたセッションを解放する
                bpContext.CloseSession();
            }
        }

        /// <summary>
        /// 会社情報をコンテキストに格納する
        /// </summary>
        public bool RetrieveComp()
        {
            // 既に取得済みの場合は以下の処理を行わない
            if (this.Comp != null)
                return true;

            var brComp = BCFactory.Instance.CreateBCComp().GetCache();
            if (brComp.Status == BusinessStatus.Error)
            {
                // Passes three characters starting at index 8 of the failing error code as the
                // constraint error code, along with its message. For an 11-character code shaped
                // like BPMLB020900, that gives 900.
                this.SetConstraintError(brComp.ErrorCode.Substring(8, 3), brComp.ErrorMessage);
                return false;
            }
            Comp = brComp.Target;
            return true;
        }

        /// <summary>
        /// 現在データ領域情報をコンテキストに格納する
        /// </summary>
        /// <returns>true:成功false:失敗</returns>
        public bool RetrieveCurrentDataArea()
        {
            var bcContext = CallContextAccessor.GetBPContext();
            // With no logged-on data area name there is nothing to look up, so false is returned
            // without recording an error.
            if (string.IsNullOrEmpty(bcContext.LogOnDataArea))
                return false;

            // 現在データ領域の取得
            var targetCurrentDataArea = BCCommonFactory.Instance.CreateBCCommonDataArea().GetByName_Internal(
                                        bcContext.LogOnDataArea, DataAreaStatus.All, false);
            // The current area is looked up with DataAreaStatus.All, whereas the prior-year lookup
            // passes null for the status.
            if (targetCurrentDataArea == null)
                return false;

            CurrentDataArea = targetCurrentDataArea;
            return true;
        }

        /// <summary>
        /// 現在データ領域のユーザ情報を取得
        /// </summary>
        /// <returns>true:成功false:失敗</returns>
        public bool RetrieveAreaUser()
        {
            // Area users are looked up by the logged-on user's ID. On success, the first element
            // of the target list becomes AreaUser.
            var brAreaUser = BCCommonFactory.Instance.CreateBCCommonAreaUser().Find(new BECommonAreaUserCondition() { UserId = CallContextAccessor.GetBPContext().LogOnUserId });
            if (brAreaUser.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(brAreaUser.ErrorCode.Substring(8, 3), brAreaUser.ErrorMessage);
                return false;
            }
            AreaUser = brAreaUser.Target[0];
            return true;
        }

        /// <summary>
        /// 前期データ領域情報をコンテキストに格納する
        /// </summary>
        /// <returns>true:成功false:失敗</returns>
        public bool RetrievePreviousDataArea()
        {
            // 前期データ領域情報を既に取得している場合は、前期データ領域を再取得せずに処理終了。
            if (PreviousDataArea != null)
                return true;

            // When RetrieveComp returns false it may already have recorded a constraint error, so
            // nothing more is added here.
            if (RetrieveComp() == false)
                return false;

            // An empty PreviousAreaName and a failed area lookup both return false without
            // recording a constraint error.
            if (string.IsNullOrEmpty(Comp.PreviousAreaName))
                return false;

            // 前期データ領域が設定されているかどうか
            var targetPreviousDataArea = BCCommonFactory.Instance.CreateBCCommonDataArea().GetByName_Internal(
                                        Comp.PreviousAreaName, null, false);
            if (targetPreviousDataArea == null)
                return false;

            PreviousDataArea = targetPreviousDataArea;
            return true;
        }

        /// <summary>
        /// 前期データ領域ユーザ情報をコンテキストに格納する
        /// </summary>
        /// <returns>true:成功false:失敗</returns>
        public bool RetrievePreviousAreaUser()
        {
            // 前期データ領域ユーザー情報を既に取得している場合は、前期データ領域ユーザを再取得せずに処理終了。
            if (PreviousAreaUser != null)
                return true;

            // The prior-year area name is stored on the company, so Comp is loaded first.
            if (RetrieveComp() == false)
                return false;

            // Asks whether the user belongs to the prior-year area named on Comp, and stores that
            // call's Target directly as PreviousAreaUser.
            var brAreaUser = BCFactory.Instance.CreateBCAreaUser().IsAreaUser(Comp.PreviousAreaName);
            if (brAreaUser.Status == BusinessStatus.Error)
            {
                // Uses the same three-character slice of the error code as RetrieveComp.
                this.SetConstraintError(brAreaUser.ErrorCode.Substring(8, 3), brAreaUser.ErrorMessage);
                return false;
            }
            PreviousAreaUser = brAreaUser.Target;
            return true;
        }
    }
}
