/*
 * Loads the approval-caption record into Source for master maintenance and lazily fetches company
 * info, the previous data area and the user's permission on that area, keeping each in a property
 * so later calls reuse it. Retrieve takes the first row the data access returns, and
 * RetrieveHelper reaches it with a fixed id. RetrievePreviousDataArea and RetrievePreviousAreaUser
 * both depend on RetrieveComp and need the company's PreviousAreaName to be non-empty.
 * RetrieveComp tries the per-context company cache first, then the company business component, and
 * records a constraint error if that fails.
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
    /// 承認見出しMethodContext
    /// </summary>
    internal class BCApprovalCaptionMethodContext : BCMasterMethodContext, IPreviousDataAreaMethodContext, ICompMethodContext, IPreviousAreaUserMethodContext
    {
        public BCApprovalCaptionMethodContext()
            : base()
        { 
        }

        public BCApprovalCaptionMethodContext(BusinessResult result)
            : base(result)
        {
        }

        public override string EntityName
        {
            get { return "承認見出し"; }
        }

        public override string MasterName
        {
            get { return "承認見出し"; }
        }

        public override string LockName
        {
            get { return "ApprovalCaption"; }
        }

        public override bool Retrieve(int id, bool forUpdate)
        {
            // Select receives only the lock flag, so the id argument does not narrow the query;
            // whatever row comes first becomes Source.
            List<BEApprovalCaption> targets = DAFactory.Instance.CreateDAApprovalCaption().Select(forUpdate);
            if (0 < targets.Count)
            {
                // 取得データがある場合は先頭のデータをSourceにセットする
                this.Source = targets[0];
                return true;
            }
            // 取得結果が存在しない場合
            return false;
        }

        protected override bool RetrieveHelper(bool forUpdate)
        {
            // Passes 0 as the id, which Retrieve does not use when querying.
            return this.Retrieve(0, forUpdate);
        }

        #region プロパティ

        /// <summary>
        /// 前回領域情報
        /// </summary>
        public BECommonDataArea PreviousDataArea { get; set; }

        /// <summary>
        /// 企業情報
        /// </summary>
        public BEComp Comp { get; set; }

        /// <summary>
        /// 前回領域権限情報
        /// </summary>
        public BECommonAreaUser PreviousAreaUser { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// 前回領域情報を取得する
        /// </summary>
        public bool RetrievePreviousDataArea()
        {
            // An already loaded area is reused, so only the first successful call does the lookup.
            if (this.PreviousDataArea != null)
            { 
                return true;
            }

            if (this.RetrieveComp() == false)
            {
                return false;
            }

            // With no previous area name there is nothing to look up; this returns false without
            // recording any error.
            if (string.IsNullOrEmpty(this.Comp.PreviousAreaName))
            {
                return false;
            }

            // On a null result the property stays null, so a later call tries the lookup again.
            var prevDataArea = BCCommonFactory.Instance.CreateBCCommonDataArea().GetByName_Internal(this.Comp.PreviousAreaName);
            if (prevDataArea == null)
            {
                return false;
            }
            
            this.PreviousDataArea = prevDataArea;

            return true;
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

            // The cache tool is looked up by the BPContext from the call context; the business
            // component is queried only when the cache returns null.
            BPContext bpContext = CallContextAccessor.GetBPContext();
            this.Comp = CacheToolFactory.CreateCompCacheTool().Get(bpContext);
            if (this.Comp != null)
            {
                return true;
            }
            
            var result = BCFactory.Instance.CreateBCComp().GetCache();
            if (result.Status == BusinessStatus.Error)
            {
                // Only the part of the error code from index 8 onward is recorded; Substring
                // throws if the code is shorter than 8 characters.
                base.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
                return false;
            }

            this.Comp = result.Target;

            return true;
        }

        /// <summary>
        /// 前回領域権限情報の取得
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

            // The Target is stored even if it is null, and in that case the next call queries
            // again because the null check at the top fails.
            var result = BCFactory.Instance.CreateBCAreaUser().IsAreaUser(this.Comp.PreviousAreaName);
            if (result.Status == BusinessStatus.Error)
            {
                base.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
                return false;
            }

            this.PreviousAreaUser = result.Target;

            return true;
        }

        #endregion
    }
}
