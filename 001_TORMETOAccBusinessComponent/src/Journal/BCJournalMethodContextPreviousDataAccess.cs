/*
 * Context for journal operations that read the data area used before the start-of-period update.
 * The area name comes from the loaded company in XComp. RetrievePreviousDataArea resolves that
 * name to a data area and caches it in PreviousDataArea, which the subclasses use to switch the
 * session database. RetrievePreviousAreaUser looks up and caches the user's record for the same
 * area. Both methods report a missing item by returning false.
 */
using System;
using System.Collections.Generic;

using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.BusinessComponent.Constraints.Journal;

using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 期首更新前のデータ領域を扱う
    /// </summary>
    internal class BCJournalMethodContextPreviousDataAccess : BCJournalMethodContextBase
        , IPreviousDataAreaMethodContext, ICompMethodContext, IPreviousAreaUserMethodContext
    {
        /// <summary>
        /// 前データ領域名
        /// </summary>
        public string PreviousDataAreaName
        {
            get
            {
                // Throws rather than returning null when XComp has not been loaded, so callers
                // must load it first, as RetrievePreviousDataArea does through RetrieveComp.
                if (this.XComp == null) throw AccExceptionFactory.CreateInvalidOperationException(string.Empty);
                return this.XComp.Comp.PreviousAreaName;
            }
        }

        /// <summary>
        /// 前データ領域
        /// </summary>
        public BECommonDataArea PreviousDataArea { get; set; }

        public BEComp Comp
        {
            get { return this.XComp.Comp; }
            // The setter throws NotSupportedException, so the company can be loaded only through
            // RetrieveComp.
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// 前データ領域個人情報
        /// </summary>
        public BECommonAreaUser PreviousAreaUser { get; set; }
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCJournalMethodContextPreviousDataAccess()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">インナークラス</param>
        public BCJournalMethodContextPreviousDataAccess(BusinessResult result)
            : base(result)
        {
        }

        public BCJournalMethodContextPreviousDataAccess(BusinessResult result, JournalMasterContainer masterContainer)
            : base(result, masterContainer)
        {
        }

        /// <summary>
        /// 成立条件を確認します。
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <returns></returns>
        public TResult SatisfiesConstraints<TResult>()
            where TResult : BusinessResult, new()
        {
            // Only two constraints apply: one for an unset area name, and one for the area's
            // existence with CheckType.None.
            var constList = new List<IBusinessConstraint>();
            
            //前データ領域名の入力チェック
            //前データ領域の存在チェック
            constList.Add(new ExceptionConstraintNotSetPreviousArea());
            constList.Add(new ConstraintExistPreviousDataArea(ConstraintExistPreviousDataArea.CheckType.None));

            return CheckConstraints<TResult>(constList);
        }

        /// <summary>
        /// 前データ領域を取得する
        /// </summary>
        /// <returns></returns>
        public bool RetrievePreviousDataArea()
        {
            // Once set, the area is not looked up again, even if the company's area name changes
            // later.
            if (PreviousDataArea != null) return true;

            // Each missing piece returns false without setting an error here: no company, a null
            // or empty area name, or no area with that name.
            if (!RetrieveComp()) return false;
            //前データ領域が設定されているかチェック
            if (string.IsNullOrEmpty(PreviousDataAreaName)) return false;

            //データ領域のチェック
            BECommonDataArea dataArea = BCCommonFactory.Instance.CreateBCCommonDataArea().GetByName_Internal(this.PreviousDataAreaName, null, false);
            if (dataArea == null) return false;

            this.PreviousDataArea = dataArea;

            return true;
        }

        public bool RetrieveComp()
        {
            return RetrieveXComp();
        }

        /// <summary>
        /// 前データ領域の個人情報を取得する。
        /// </summary>
        /// <returns></returns>
        public bool RetrievePreviousAreaUser()
        {
            // Cached like PreviousDataArea. Unlike RetrievePreviousDataArea, this does not call
            // RetrieveComp, so XComp must already be loaded or the name lookup throws.
            if (PreviousAreaUser != null) return true;

            //現在の個人情報の取得
            BusinessEntityResult<BEAreaUser> areaUserResult = BCFactory.Instance.CreateBCAreaUser().IsAreaUser(this.PreviousDataAreaName);
            //個人情報の参照で失敗したら、エラー・
            if (areaUserResult.Status == BusinessStatus.Error)
            {
                // The constraint code is the three characters at index 8 to 10 of the error code;
                // a code under 11 characters throws.
                this.SetConstraintError(areaUserResult.ErrorCode.Substring(8, 3), areaUserResult.ErrorMessage);
                return false;
            }

            // Any status other than Error is accepted. If Target is null, the next call
            // queries again.
            PreviousAreaUser = areaUserResult.Target;

            return true;
        }

    }
}
