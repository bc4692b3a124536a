/*
 * Method context for trial balance pattern operations that loads data for constraints on demand
 * and caches it: a header by id, the kmk list, the header, layout and edit lists, the data
 * pattern, the layout script path and a title set. Each Retrieve method returns true at once when
 * its value is already held, so the first successful load fixes the value for the life of the
 * context, and later calls with other arguments do not reload. A failed lookup records its code
 * and message with SetConstraintError and returns false. Constraint classes call these methods and
 * then read the cached properties.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.Acc.DataAccess;
    using TORMETO.BaseFramework;
    using System;
    using System.Collections.Generic;

    internal class BCTrialBalancePatternMethodContext : BCMasterDataPatternMethodContext
    {
        public BCTrialBalancePatternMethodContext()
        {
        }

        public BCTrialBalancePatternMethodContext(BusinessResult result) : base(result)
        {
        }

        /// <summary>
        /// Once Source is set, the id and forUpdate arguments are ignored. False means no header
        /// row has this id; forUpdate is passed through to SelectHeader.
        /// </summary>
        public override bool Retrieve(int id, bool forUpdate)
        {
            if (this.Source != null)
            {
                return true;
            }
            BETrialBalancePatternCondition condition = new BETrialBalancePatternCondition {
                Id = id
            };
            List<BETrialBalanceHeader> list = DAFactory.Instance.CreateDATrialBalancePattern().SelectHeader(condition, forUpdate);
            // Only the first matching row is kept.
            if (0 < list.Count)
            {
                this.Source = list[0];
                return true;
            }
            return false;
        }

        public override bool RetrieveKmk(int pattern)
        {
            if (this.KmkList != null)
            {
                return true;
            }
            BusinessEntityResult<List<BEKmk>> result = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition { Pattern = pattern });
            if (result.Status == BusinessStatus.Error)
            {
                base.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            this.KmkList = result.Target;
            return true;
        }

        public bool RetrieveHeaderList()
        {
            if (this.TrialBalanceHeaderList != null)
            {
                return true;
            }
            // The null condition is passed as it stands, and whatever list comes back is cached.
            BusinessEntityResult<List<BETrialBalanceHeader>> result = new BCTrialBalancePattern().Find(null);
            if (result.Status == BusinessStatus.Error)
            {
                base.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            this.TrialBalanceHeaderList = result.Target;
            return true;
        }

        public bool RetrieveLayoutList()
        {
            if (this.TrialBalanceLayoutList != null)
            {
                return true;
            }
            BusinessEntityResult<List<BETrialBalanceLayout>> result = new BCTrialBalancePattern().FindLayout(null);
            if (result.Status == BusinessStatus.Error)
            {
                base.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            this.TrialBalanceLayoutList = result.Target;
            return true;
        }

        public bool RetrieveEditList()
        {
            if (this.TrialBalanceEditList != null)
            {
                return true;
            }
            BusinessEntityResult<List<BETrialBalanceEdit>> result = BCFactory.Instance.CreateBCTrialBalancePatternInternal().FindEdit_Internal(null);
            if (result.Status == BusinessStatus.Error)
            {
                base.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            this.TrialBalanceEditList = result.Target;
            return true;
        }

        public override bool RetrieveDataPattern(int dataPattern)
        {
            // Zero means "not yet loaded" here.
            if (base.DataPattern != 0)
            {
                return true;
            }
            BusinessEntityResult<List<int>> result = BCFactory.Instance.CreateBCKmkAttribute().GetPatternList();
            if (result.Status == BusinessStatus.Error)
            {
                base.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            // List<int>.Find gives 0 when the value is absent, so a miss looks the same as "not
            // loaded": with a list of {1, 3} and dataPattern 2, DataPattern stays 0, the method
            // returns false, and the next call queries again.
            base.DataPattern = result.Target.Find(item => item == dataPattern);
            return (base.DataPattern != 0);
        }

        public bool RetrieveDataFilePath(int dataPattern)
        {
            if (!string.IsNullOrEmpty(this.DataFilePath))
            {
                return true;
            }
            // Only builds the path; whether the file exists is checked by the caller, as
            // ExceptionConstraintDataFileExist does.
            string layoutFilePath = PathCreator.CreateScriptFilePath(DataPatternTool.GetTrialBalanceLayoutInitialDataScriptName(dataPattern));
            if (string.IsNullOrEmpty(layoutFilePath))
            {
                return false;
            }
            this.DataFilePath = layoutFilePath;
            return true;
        }

        public bool RetrieveTitleSet(int id)
        {
            if (this.TitleSet != null)
            {
                return true;
            }
            BETitleSetCondition condition = new BETitleSetCondition {
                Id = id
            };
            BusinessEntityResult<List<BETitleSet>> result = BCFactory.Instance.CreateBCTitleSet().Find(condition);
            if (result.Status == BusinessStatus.Error)
            {
                base.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            // With no matching title set, TitleSet stays null but the method still returns true,
            // and a later call queries again.
            if (result.Target.Count > 0)
            {
                this.TitleSet = result.Target[0];
            }
            return true;
        }

        /// <summary>
        /// Both lock-check overrides have empty bodies, so no kmk or bu master lock check runs for
        /// this context.
        /// </summary>
        protected override void CheckMasterLockCore(IKmkMasterLock entity)
        {
        }

        protected override void CheckMasterLockCore(IBuMasterLock entity)
        {
        }

        protected override MasterLockItemType GetMasterLockSelectType =>
            MasterLockItemType.All;

        public override string EntityName =>
            "試算表パターン";

        /// <summary>
        /// Setters are private, so these lists are filled only by the Retrieve methods above.
        /// </summary>
        public List<BETrialBalanceHeader> TrialBalanceHeaderList { get; private set; }

        public List<BETrialBalanceLayout> TrialBalanceLayoutList { get; private set; }

        public List<BETrialBalanceEdit> TrialBalanceEditList { get; private set; }

        public string DataFilePath { get; private set; }

        public BETitleSet TitleSet { get; private set; }

        /// <summary>
        /// The same name is used for the exclusive record in
        /// ExceptionConstraintTrialBalancePatternLocked.
        /// </summary>
        public override string LockName =>
            "TrialBalance";
    }
}
