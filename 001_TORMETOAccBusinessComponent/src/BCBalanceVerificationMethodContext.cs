/*
 * Loads and caches what a balance verification run needs: the company record, the logged-on user's
 * area user, the current and previous data areas, and the previous area user. Each Retrieve method
 * returns true on success and false on failure. The company, area user and previous area user
 * loaders record an error on the context; the two data-area loaders return false without one.
 * RetrievePreviousAreaUser reads Comp, so RetrieveComp must succeed first, while
 * RetrievePreviousDataArea calls RetrieveComp itself.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    internal class BCBalanceVerificationMethodContext : BCMethodContext, IPreviousAndCurrentDataAreaMethodContext
    {
        #region Constructors

        public BCBalanceVerificationMethodContext()
            : base()
        {
        }

        public BCBalanceVerificationMethodContext(BusinessResult result)
            : base(result)
        {
        }

        #endregion
        #region Public Properties and Fields

        public BEComp Comp { get; set; }
        public BECommonAreaUser AreaUser { get; set; }
        public BECommonDataArea CurrentDataArea { get; set; }

        public BECommonDataArea PreviousDataArea { get; set; }
        public BECommonAreaUser PreviousAreaUser { get; set; }

        #endregion
        #region Public Methods

        /// <summary>
        /// (非)会社を取得
        /// </summary>
        /// <returns>true:取得成功 / false:取得失敗</returns>
        public bool RetrieveComp()
        {
            // A company already loaded is reused, so repeated calls fetch it only once.
            if (Comp != null)
            {
                return true;
            }
            var xCompResult = BCFactory.Instance.CreateBCComp().Get(false);
            if (xCompResult.Status == BusinessStatus.Error)
            {
                // Substring(8) drops the first eight characters of the inner error code, and the
                // inner result is attached so the original failure stays visible.
                SetConstraintError(xCompResult.ErrorCode.Substring(8), xCompResult.ErrorMessage);
                BusinessResult.InnerResult = xCompResult;
                return false;
            }
            Comp = xCompResult.Target;
            return true;
        }
        /// <summary>
        /// ユーザーを取得
        /// </summary>
        /// <returns>true:取得成功 / false:取得失敗</returns>
        public bool RetrieveAreaUser()
        {
            if (AreaUser != null)
            {
                return true;
            }
            var beAreaUserCondition = new BECommonAreaUserCondition();
            // The lookup key is the logged-on user id taken from the call context.
            beAreaUserCondition.UserId = CallContextAccessor.GetBPContext().LogOnUserId;

            var xAreaUserResult = TORMETO.BaseFramework.BusinessComponent.BCCommonFactory.Instance.CreateBCCommonAreaUser().Find(
                beAreaUserCondition);
            if (xAreaUserResult.Status == BusinessStatus.Error)
            {
                SetConstraintError(xAreaUserResult.ErrorCode.Substring(8), xAreaUserResult.ErrorMessage);
                BusinessResult.InnerResult = xAreaUserResult;
                return false;
            }
            // Only the first match returned by Find is kept.
            AreaUser = xAreaUserResult.Target[0];

            return true;
        }

        /// <summary>
        /// 前領域ユーザーを取得
        /// </summary>
        /// <returns>true:取得成功 / false:取得失敗</returns>
        public bool RetrievePreviousAreaUser()
        {
            if (PreviousAreaUser != null)
            {
                return true;
            }
            // Comp is read without being loaded here, so RetrieveComp must have succeeded before
            // this call.
            var xPrevioiusResult = BCFactory.Instance.CreateBCAreaUser().IsAreaUser(Comp.PreviousAreaName);
            if (xPrevioiusResult.Status == BusinessStatus.Error)
            {
                // Only three characters from index 8 of the code are kept here, and no inner
                // result is attached.
                SetConstraintError(xPrevioiusResult.ErrorCode.Substring(8, 3), xPrevioiusResult.ErrorMessage);
                return false;
            }
            PreviousAreaUser = xPrevioiusResult.Target;
            return true;
        }

        /// <summary>
        /// 現領域を取得
        /// </summary>
        /// <returns>true:取得成功 / false:取得失敗</returns>
        public bool RetrieveCurrentDataArea()
        {
            // This loader has no cache check: each call re-reads the logged-on area and overwrites
            // CurrentDataArea on success.
            var bpContext = TORMETO.BaseFramework.CallContextAccessor.GetBPContext();
            if (string.IsNullOrEmpty(bpContext.LogOnDataArea))
            {
                // With no logged-on area name the method fails without recording an error.
                return false;
            }
            var beCommonDataArea = TORMETO.BaseFramework.BusinessComponent.BCCommonFactory.Instance
                .CreateBCCommonDataArea()
                .GetByName_Internal(bpContext.LogOnDataArea, DataAreaStatus.Normal, false);
            // The lookup asks for Normal status; when no area is found the method returns false
            // with no error set.
            if (beCommonDataArea is null)
            {
                return false;
            }

            CurrentDataArea = beCommonDataArea;

            return true;
        }

        /// <summary>
        /// 前領域を取得
        /// </summary>
        /// <returns>true:取得成功 / false:取得失敗</returns>
        public bool RetrievePreviousDataArea()
        {
            if (PreviousDataArea != null)
            {
                return true;
            }
            if (!RetrieveComp())
            {
                return false;
            }
            // A company without a previous area name gives false, the same answer as a failed
            // lookup.
            if(string.IsNullOrEmpty(Comp.PreviousAreaName))
            {
                return false;
            }

            // Null is passed as the status here, where the current-area lookup passes
            // DataAreaStatus.Normal.
            var beCommonDataArea = BCCommonFactory.Instance.CreateBCCommonDataArea()
                .GetByName_Internal(Comp.PreviousAreaName, null, false);
            if (beCommonDataArea is null)
            {
                return false;
            }

            PreviousDataArea = beCommonDataArea;

            return true;
        }
        #endregion
    }
}
