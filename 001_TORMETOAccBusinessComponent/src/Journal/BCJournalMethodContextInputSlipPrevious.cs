/*
 * Loads, on demand, the current-year and previous-year data areas and the user's access to the
 * previous-year area for a slip method context, and caches each result in a property. Every
 * Retrieve method returns true at once when its property is already filled. Otherwise it queries
 * the area, stores a non-null result and returns true, or returns false and leaves the property
 * empty so that a later call queries again. The previous-year name comes from XComp.Comp. For that
 * reason RetrieveComp must succeed before the previous area or its user is looked up, and
 * RetrievePreviousDataArea calls it itself.
 */
using System;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Query;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 前年度のデータを参照する伝票の振替伝票メソッドコンテキスト基底クラスです。
    /// </summary>
    internal abstract class BCJournalMethodContextInputSlipPrevious : BCJournalMethodContextInputSlipBase, IPreviousAndCurrentDataAreaMethodContext
    {
        #region コンストラクタ

        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public BCJournalMethodContextInputSlipPrevious()
            : base()
        {
        }

        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public BCJournalMethodContextInputSlipPrevious(BusinessResult result)
            : base(result)
        {
        }

        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public BCJournalMethodContextInputSlipPrevious(BusinessResult result, JournalMasterContainer masterContainer)
            : base(result, masterContainer)
        {
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 前年度データ領域の名前を取得します。
        /// </summary>
        public string PreviousDataAreaName
        {
            get
            {
                // Reading the name before XComp is loaded throws instead of yielding null. Code
                // that touches this property must therefore run RetrieveComp first.
                if (this.XComp == null)
                {
                    throw AccExceptionFactory.CreateInvalidOperationException(string.Empty);
                }
                return this.XComp.Comp.PreviousAreaName;
            }
        }
        #endregion

        #region IPreviousAndCurrentDataAreaMethodContext メンバ

        /// <summary>
        /// 前年度データ領域を取得、または設定します。
        /// </summary>
        /// <remarks>
        /// <see cref="RetrievePreviousDataArea"/>メソッドを呼び出すと、取得された値が設定されます。
        /// </remarks>
        public BECommonDataArea PreviousDataArea
        {
            get;
            set;
        }

        /// <summary>
        /// システム管理情報のデータオブジェクトを取得、または設定します。
        /// </summary>
        public BEComp Comp
        {
            get
            {
                return this.XComp.Comp;
            }
            set
            {
                // Comp cannot be assigned through this context. Its value always comes from XComp,
                // so code holding the interface must not call the setter.
                throw new NotSupportedException();
            }

        }

        /// <summary>
        /// 前年度データ領域利用可能ユーザを取得、または設定します。
        /// </summary>
        /// <remarks>
        /// <see cref="RetrievePreviousAreaUser"/>メソッドを呼び出すと、取得された値が設定されます。
        /// </remarks>
        public BECommonAreaUser PreviousAreaUser
        {
            get;
            set;
        }

        /// <summary>
        /// 現在データ領域利用可能ユーザを取得、または設定します。
        /// </summary>
        public BECommonAreaUser AreaUser
        {
            get;
            set;
        }

        /// <summary>
        /// 現在データ領域を取得、または設定します。
        /// </summary>
        /// <remarks>
        /// <see cref="RetrieveCurrentDataArea"/>メソッドを呼び出すと、取得された値が設定されます。
        /// </remarks>
        public BECommonDataArea CurrentDataArea
        {
            get;
            set;
        }

        /// <summary>
        /// 現在データ領域を取得し、メソッドコンテキストのプロパティを更新します。
        /// </summary>
        /// <remarks>
        /// 既に<see cref="CurrentDataArea"/>が参照されている場合は、処理を行わず<c>true</c>を返します。
        /// </remarks>
        /// <returns>情報取得に成功した場合は<c>true</c>、失敗した場合は<c>false</c>。</returns>
        public bool RetrieveCurrentDataArea()
        {
            if (this.CurrentDataArea != null)
            {
                return true;
            }

            // The area name comes from the logon data area of the current call's BPContext. A null
            // or empty name means there is no logged-on area, and the method returns false without
            // querying.
            BPContext context = CallContextAccessor.GetBPContext();
            string dataAreaName = context.LogOnDataArea;

            if (string.IsNullOrEmpty(dataAreaName))
            {
                return false;
            }
            
            // Only an area in status Normal is looked up, so a current area in any other status gives
            // null and false.
            BECommonDataArea retDataArea = BCCommonFactory.Instance
                .CreateBCCommonDataArea().GetByName_Internal(dataAreaName, DataAreaStatus.Normal, false);

            // A failed lookup leaves CurrentDataArea null, so the failure is not cached and the
            // next call queries again.
            if (retDataArea == null)
            {
                return false;
            }

            this.CurrentDataArea = retDataArea;

            return true;
        }

        /// <summary>
        /// 前年度データ領域を取得し、メソッドコンテキストのプロパティを更新します。
        /// </summary>
        /// <remarks>
        /// 既に<see cref="PreviousDataArea"/>が参照されている場合は、処理を行わず<c>true</c>を返します。
        /// </remarks>
        /// <returns>情報取得に成功した場合は<c>true</c>、失敗した場合は<c>false</c>。</returns>
        public bool RetrievePreviousDataArea()
        {
            if (this.PreviousDataArea != null)
            {
                return true;
            }

            // PreviousDataAreaName reads XComp and throws while XComp is null, so comp retrieval
            // has to succeed before the name is read.
            if (!this.RetrieveComp())
            {
                return false;
            }

            if (string.IsNullOrEmpty(this.PreviousDataAreaName))
            {
                return false;
            }

            // Passes null as the status argument where RetrieveCurrentDataArea passes
            // DataAreaStatus.Normal. As with the current area, a null result leaves the property
            // unset.
            BECommonDataArea retDataArea = BCCommonFactory.Instance
                .CreateBCCommonDataArea().GetByName_Internal(this.PreviousDataAreaName, null, false);
            if (retDataArea == null)
            {
                return false;
            }

            this.PreviousDataArea = retDataArea;

            return true;
        }

        /// <summary>
        /// システム管理情報を取得し、メソッドコンテキストのプロパティを更新します。
        /// </summary>
        /// <remarks>
        /// 既にXCompプロパティが参照されている場合は、処理を行わず<c>true</c>を返します。
        /// </remarks>
        /// <returns>情報取得に成功した場合は<c>true</c>、失敗した場合は<c>false</c>。</returns>
        public bool RetrieveComp()
        {
            // Forwards to the base RetrieveXComp. Both Comp and PreviousDataAreaName read from the
            // XComp that it loads.
            return this.RetrieveXComp();
        }

        /// <summary>
        /// 前年度データ領域利用可能ユーザを取得し、メソッドコンテキストのプロパティを更新します。
        /// </summary>
        /// <remarks>
        /// 既にPreviousAreaUserプロパティが参照されている場合は、処理を行わず<c>true</c>を返します。
        /// </remarks>
        /// <returns>取得に成功した場合は<c>true</c>、失敗した場合は<c>false</c>。</returns>
        public bool RetrievePreviousAreaUser()
        {
            if (this.PreviousAreaUser != null)
            {
                return true;
            }

            // Membership is checked against the previous-year area name. If XComp is not loaded,
            // reading that name throws before the query runs.
            BusinessEntityResult<BEAreaUser> areaUserResult = BCFactory.Instance
                .CreateBCAreaUser().IsAreaUser(PreviousDataAreaName);

            if (areaUserResult.Status == BusinessStatus.Error)
            {
                // ユーザがデータ領域に参加していない場合
                this.SetConstraintError(areaUserResult.ErrorCode.Substring(8,
                    3), areaUserResult.ErrorMessage);
                return false;
            }

            // Any status other than Error stores Target as the previous-area user.
            this.PreviousAreaUser = areaUserResult.Target;
            return true;
        }

        #endregion
    }
}
