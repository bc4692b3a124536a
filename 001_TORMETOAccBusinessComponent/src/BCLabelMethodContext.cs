/*
 * Method context for the label component. It carries the target, the batch target list and the
 * loaded entities that the constraints read. Comp, PreviousAreaUser and PreviousDataArea are
 * loaded lazily and kept once set, so repeated checks reuse them. Both previous-area lookups call
 * RetrieveComp first and fail if it fails. Comp and area-user errors are recorded as constraint
 * errors with a three-character code, and the failed result is attached as InnerResult.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using System;
    using System.Collections.Generic;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.Acc.DataAccess;

    internal class BCLabelMethodContext : BCMasterMethodContext
        , ICollectionMethodContext<BELabel>
        , IPreviousDataAreaMethodContext
        , ICompMethodContext
        , IPreviousAreaUserMethodContext
    {
        public BCLabelMethodContext() : base() { }
        public BCLabelMethodContext(BusinessResult result) : base(result) { }
        public override string MasterName
        {
            get { return BCLabel.Info; }
        }
        /// <summary>
        /// Lock key used for label records when a lock is taken.
        /// </summary>
        public override string LockName
        {
            get { return "Label"; }
        }
        #region ICollectionMethodContext<BELabel> 実装
        public List<BELabel> Targets { get; set; }
        #endregion

        /// <summary>
        /// Selects by id, passing forUpdate through to the data access layer, and stores the first
        /// row in Source. An empty result returns false and leaves Source unchanged.
        /// </summary>
        public override bool Retrieve(int id, bool forUpdate)
        {
            var dal = DAFactory.Instance.CreateDALabel();
            BELabelCondition cond = new BELabelCondition();
            cond.Id = id;
            var list = dal.Select(cond, forUpdate);
            if (0 < list.Count)
            {
                this.Source = list[0];
                return true;
            }
            return false;
        }

        #region IPreviousAreaUserMethodContext 実装
        public BECommonAreaUser PreviousAreaUser { get; set; }
        
        public bool RetrievePreviousAreaUser()
        {
            if (PreviousAreaUser == null)
            {
                //会社情報取得
                if (RetrieveComp() == false)
                    return false;

                // Checks area-user membership for the previous area named by Comp. On success, the
                // returned entity is cached in PreviousAreaUser.
                var res = BCFactory.Instance.CreateBCAreaUser().IsAreaUser(Comp.PreviousAreaName);
                // The code kept is three characters from index 8, e.g. BCLBL060900 gives 900.
                if (res.Status == BusinessStatus.Error)
                {
                    //制約エラーを登録する
                    this.SetConstraintError(res.ErrorCode.Substring(8, 3), res.ErrorMessage);

                    //返却するBusinessResultのエラーコードは短くして返す
                    this.BusinessResult.InnerResult = res;
                    return false;
                }
                PreviousAreaUser = res.Target;
            }
            return true;
        }
        #endregion

        #region IPreviousDataAreaMethodContext 実装
        public BECommonDataArea PreviousDataArea { get; set; }

        public bool RetrievePreviousDataArea()
        {
            if (PreviousDataArea == null)
            {
                //会社情報取得
                if (RetrieveComp() == false)
                    return false;

                //前期データがないときは取得できないのでfalseを返却
                if (string.IsNullOrEmpty(this.Comp.PreviousAreaName))
                    return false;

                // Only an area in Normal status counts as available previous-period data.
                var area = BCCommonFactory.Instance.CreateBCCommonDataArea().GetByName_Internal(this.Comp.PreviousAreaName, DataAreaStatus.Normal, false);
                // An empty previous area name, or no area found in Normal status, returns false
                // without recording any constraint error, unlike the Comp and area-user lookups.
                if (area == null)
                {
                    return false;
                }
                this.PreviousDataArea = area;
            }
            return true;
        }
        #endregion

        #region ICompMethodContext 実装
        public BEComp Comp { get; set; }

        public bool RetrieveComp()
        {
            if (this.Comp == null)
            {
                BPContext context = CallContextAccessor.GetBPContext();
                //会社情報キャッシュから取得
                this.Comp = CacheToolFactory.CreateCompCacheTool().Get(context);
                // The per-context company cache is tried first. Only on a miss is BCComp.GetCache
                // called, and its error is recorded the same way as in RetrievePreviousAreaUser.
                if (this.Comp == null)
                {
                    BusinessEntityResult<BEComp> resComp = BCFactory.Instance.CreateBCComp().GetCache();
                    if (resComp.Status == BusinessStatus.Error)
                    {
                        this.SetConstraintError(resComp.ErrorCode.Substring(8, 3), resComp.ErrorMessage);

                        //返却するBusinessResultのエラーコードは短くして返す
                        this.BusinessResult.InnerResult = resComp;
                        return false;
                    }
                    this.Comp = resComp.Target;
                }
            }
            return true;
        }
        #endregion
    }
}
