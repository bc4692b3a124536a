/*
 * Holds the context for a journal check list run, together with current-year and previous-year
 * data area and area user data. Each Retrieve method looks up one item, stores it in a property
 * and returns false on failure. The previous-year ones return true at once if the item is already
 * loaded. GetPreviousAreaMasterLock and SelectPreviousCheckList both open a session and switch its
 * database to PreviousDataArea.Name. They run their query there and close the session in finally.
 * PreviousDataArea must therefore already be set, which RetrievePreviousDataArea does.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 仕訳チェックリストBC用MethodContext
    /// </summary>
    internal class BCJournalCheckListMethodContext : BCReportMethodContext, IPreviousAndCurrentDataAreaMethodContext, ICurrentDataAreaMethodContext, ICompMethodContext, ICurrentAreaUserMethodContext, IPreviousDataAreaMethodContext, IPreviousAreaUserMethodContext
    {
        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public BCJournalCheckListMethodContext() : base() {
            // Both constructors create the list, so HeaderIdList is never null unless a caller
            // assigns null.
            this.HeaderIdList = new List<int>();
        }

        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="result"></param>
        public BCJournalCheckListMethodContext(BusinessResult result) : base(result) {
            this.HeaderIdList = new List<int>();
        }

        /// <summary>
        /// エンティティの名称を取得します
        /// この値は for each のループで表示するエラーメッセージで使用されます
        /// </summary>
        public override string EntityName
        {
            get { return "仕訳チェックリスト"; }
        }

        /// <summary>
        /// ヘッダIDリスト
        /// </summary>
        public List<int> HeaderIdList { get; set; }

        /// <summary>
        /// エリアのユーザ
        /// </summary>
        public BECommonAreaUser AreaUser { get; set; }

        /// <summary>
        /// 前年度エリアのユーザ
        /// </summary>
        public BECommonAreaUser PreviousAreaUser { get; set; }

        /// <summary>
        /// 対象年度のエリア情報
        /// </summary>
        public BECommonDataArea CurrentDataArea { get; set; }

        /// <summary>
        /// 前年度のエリア情報
        /// </summary>
        public BECommonDataArea PreviousDataArea { get; set; }

        #region Retrieve
        /// <summary>
        /// 利用者データエリアユーザの特定
        /// </summary>
        /// <returns></returns>
        public bool RetrieveAreaUser()
        {
            // ユーザの取得
            var uResult = BCCommonFactory.Instance.CreateBCCommonAreaUser().Find(
                new BECommonAreaUserCondition() { UserId = CallContextAccessor.GetBPContext().LogOnUserId });
            // On error, the constraint error takes the three characters of the code starting at
            // index 8, along with the message.
            if (uResult.Status == BusinessStatus.Error)
            {
                // NValidのエラーは考慮しない
                this.SetConstraintError(uResult.ErrorCode.Substring(8, 3), uResult.ErrorMessage);
                return false;
            }
            // Only the first user found is stored.
            this.AreaUser = uResult.Target[0];
            return true;
        }

        /// <summary>
        /// 対象年度のエリア名称の特定
        /// </summary>
        /// <returns></returns>
        public bool RetrieveCurrentDataArea()
        {
            var lession = CallContextAccessor.GetBPContext();
            // With no logon data area name the method returns false without recording any error.
            if (string.IsNullOrEmpty(lession.LogOnDataArea))
            {
                return false;
            }

            var areaInfo = BCCommonFactory.Instance.CreateBCCommonDataArea().GetByName_Internal(lession.LogOnDataArea, DataAreaStatus.Normal, false);
            if (areaInfo == null)
            {
                return false;
            }

            this.CurrentDataArea = areaInfo;
            return true;
        }

        /// <summary>
        /// 前年度のデータエリア情報を特定
        /// </summary>
        /// <returns></returns>
        public bool RetrievePreviousDataArea()
        {
            // A stored previous area is reused, so repeated calls skip the lookup.
            if (PreviousDataArea != null)
            {
                return true;
            }

            // Comp must be loaded because the previous area name is read from it.
            if (!this.RetrieveComp())
            {
                return false;
            }

            if (string.IsNullOrEmpty(Comp.PreviousAreaName))
            {
                return false;
            }

            // Unlike the current-year lookup, which filters on DataAreaStatus.Normal, the status
            // filter here is null.
            var areaInfo = BCCommonFactory.Instance.CreateBCCommonDataArea().GetByName_Internal(Comp.PreviousAreaName, null, false);
            if (areaInfo == null)
            {
                return false;
            }

            this.PreviousDataArea = areaInfo;

            return true;
        }

        /// <summary>
        /// 前年度のユーザIdを特定する
        /// </summary>
        /// <returns></returns>
        public bool RetrievePreviousAreaUser()
        {
            // A stored user is reused. This method does not call RetrieveComp, so it reads Comp as
            // already loaded.
            if (PreviousAreaUser != null)
            {
                return true;
            }

            var userId = BCFactory.Instance.CreateBCAreaUser().IsAreaUser(Comp.PreviousAreaName);
            if (userId.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(userId.ErrorCode.Substring(8, 3), userId.ErrorMessage);
                return false;
            }

            this.PreviousAreaUser = userId.Target;

            return true;
        }
        #endregion
        #region ヘッダ関連処理
        /// <summary>
        /// 前年度のマスタロックチェック
        /// </summary>
        /// <param name="type">前年度のマスタロック項目種別</param>
        /// <returns>true:OK false:NG</returns>
        public bool GetPreviousAreaMasterLock(MasterLockItemType type)
        {
            // RetrieveComp is called here, but PreviousDataArea is not retrieved, so it must
            // already be set.
            if (!this.RetrieveComp())
            {
                return false;
            }

            var session = CallContextAccessor.GetBPContext();
            session.OpenSession();

            try
            {
                // The database switch applies to this session, which finally closes even if the
                // switch or the lookup throws.
                session.ChangeDatabase(PreviousDataArea.Name);

                // RetrieveMasterLockList runs while the session points at the previous year's
                // database.
                return this.RetrieveMasterLockList(type);
            }
            finally
            {
                session.CloseSession();
            }
        }

        /// <summary>
        /// 過年度の仕訳チェックリストの取得(仕訳ヘッダ存在チェック)
        /// </summary>
        /// <returns>前回までの仕訳ヘッダのチェック状態</returns>
        public List<BEJournalCheckListHeader> SelectPreviousCheckList()
        {
            var lession = CallContextAccessor.GetBPContext();
            lession.OpenSession();

            try
            {

                // As in GetPreviousAreaMasterLock, PreviousDataArea must already be set before
                // this runs.
                lession.ChangeDatabase(PreviousDataArea.Name);

                // Only headers are selected. Condition is cast through object to BEAccCondition,
                // and the numbering mode is read from Comp, which this method does not load.
                return DAFactory.Instance.CreateDAJournalCheckList().SelectCheckList(
                    CheckListType.OnlyHeader, (BEAccCondition)(object)this.Condition, this.Comp.JournalNumberMode);
            }
            finally
            {
                lession.CloseSession();
            }
        }
        #endregion

    }
}
