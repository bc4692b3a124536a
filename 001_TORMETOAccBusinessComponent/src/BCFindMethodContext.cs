/*
 * Holds per-call lookups of master records needed while processing a find condition. Each Retrieve
 * method reads an id from the BEAccFindCondition held as base.Condition, queries a business
 * component created by BCFactory with ByCache set, and stores the single matching record in a
 * property. A non-null property short-circuits later calls, so each slot is queried at most once
 * until ResetRetrievedMaster clears it. The methods return false when the lookup reports an error
 * or yields anything other than exactly one row. Most record a lookup error with
 * SetConstraintError, but the plain Bu lookups return false without recording one. The Kmk lookups
 * depend on Comp for the attribute pattern and fetch it on demand.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;
    using System.Collections.Generic;

    /// <summary>
    /// Each property is a cache slot that a Retrieve method fills; a null slot means the record has
    /// not been fetched, or the last fetch failed.
    /// </summary>
    internal class BCFindMethodContext : BCMethodContext
    {
        public BCFindMethodContext()
        {
        }

        /// <summary>
        /// The result is handed to BCMethodContext, the base class on which SetConstraintError is
        /// called by the Retrieve methods.
        /// </summary>
        public BCFindMethodContext(BusinessResult result) : base(result)
        {
        }

        /// <summary>
        /// Bu1 and Bu2 are used when the matching condition entry is not a group; BuGroup1 and
        /// BuGroup2 are used when it is.
        /// </summary>
        public BEBu Bu1 { get; set; }

        public BEBu Bu2 { get; set; }

        public BEBu CrBu { get; set; }

        public BEHojo CrHojo { get; set; }

        public BEKmk CrKmk { get; set; }

        public BETaxClass CrTax { get; set; }

        public BEBuGroup BuGroup1 { get; set; }

        public BEBuGroup BuGroup2 { get; set; }

        /// <summary>
        /// Comp supplies DefaultKmkAttributePattern to every Kmk lookup and is not cleared by
        /// ResetRetrievedMaster.
        /// </summary>
        public BEComp Comp { get; set; }

        public BEBu DrBu { get; set; }

        public BEHojo DrHojo { get; set; }

        public BEKmk DrKmk { get; set; }

        public BETaxClass DrTax { get; set; }

        public override string EntityName
        {
            get
            {
                return "仕訳帳";
            }
        }

        public BEHojo Hojo1 { get; set; }

        public BEHojo Hojo2 { get; set; }

        public BEKmk Kmk1 { get; set; }

        public BEKmk Kmk2 { get; set; }

        public List<BEMasterLock> MasterLockList { get; set; }

        /// <summary>
        /// Clears the sixteen Bu, BuGroup, Kmk, Hojo and Tax slots so the next Retrieve call
        /// queries again; Comp and MasterLockList keep their values.
        /// </summary>
        public void ResetRetrievedMaster()
        {
            this.Bu1 = null;
            this.Bu2 = null;
            this.DrBu = null;
            this.CrBu = null;
            this.BuGroup1 = null;
            this.BuGroup2 = null;
            this.Kmk1 = null;
            this.Kmk2 = null;
            this.DrKmk = null;
            this.CrKmk = null;
            this.Hojo1 = null;
            this.Hojo2 = null;
            this.DrHojo = null;
            this.CrHojo = null;
            this.DrTax = null;
            this.CrTax = null;
        }

        /// <summary>
        /// Resolves condition.Bu1 either as a group or as a single Bu, depending on IsGroup; only
        /// the slot matching the current IsGroup value is checked for a cached record.
        /// </summary>
        public bool RetrieveBu1()
        {
            // Precondition: base.Condition must be a BEAccFindCondition, otherwise the as-cast
            // yields null and the next line throws.
            BEAccFindCondition condition = base.Condition as BEAccFindCondition;
            if (condition.Bu1.IsGroup)
            {
                if (this.BuGroup1 != null)
                {
                    return true;
                }
                BusinessEntityResult<List<BEBuGroup>> result = BCFactory.Instance.CreateBCBuGroup().Find(new BEBuGroupCondition { Id = condition.Bu1.BuId, ByCache = true });
                if (result.Status == BusinessStatus.Error)
                {
                    base.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                    return false;
                }
                // Zero or several matching groups give false with no error recorded, and BuGroup1
                // stays null.
                if (result.Target.Count != 1)
                {
                    return false;
                }
                this.BuGroup1 = result.Target[0];
                // The group is also written back into the condition entry, so later users of
                // condition.Bu1 see it without another lookup.
                condition.Bu1.BuGroup = result.Target[0];
                return true;
            }
            if (this.Bu1 != null)
            {
                return true;
            }
            BusinessEntityResult<List<BEBu>> buResult = BCFactory.Instance.CreateBCBu().Find(new BEBuCondition { Id = condition.Bu1.BuId, ByCache = true });
            // Unlike the group path, a Bu lookup error here returns false without calling
            // SetConstraintError.
            if (buResult.Status == BusinessStatus.Error)
            {
                return false;
            }
            if (buResult.Target.Count != 1)
            {
                return false;
            }
            this.Bu1 = buResult.Target[0];
            return true;
        }

        /// <summary>
        /// Same steps as RetrieveBu1, using condition.Bu2 and the Bu2 and BuGroup2 slots.
        /// </summary>
        public bool RetrieveBu2()
        {
            BEAccFindCondition condition = base.Condition as BEAccFindCondition;
            if (condition.Bu2.IsGroup)
            {
                if (this.BuGroup2 != null)
                {
                    return true;
                }
                BusinessEntityResult<List<BEBuGroup>> result = BCFactory.Instance.CreateBCBuGroup().Find(new BEBuGroupCondition { Id = condition.Bu2.BuId, ByCache = true });
                if (result.Status == BusinessStatus.Error)
                {
                    base.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                    return false;
                }
                if (result.Target.Count != 1)
                {
                    return false;
                }
                this.BuGroup2 = result.Target[0];
                condition.Bu2.BuGroup = result.Target[0];
                return true;
            }
            if (this.Bu2 != null)
            {
                return true;
            }
            BusinessEntityResult<List<BEBu>> buResult = BCFactory.Instance.CreateBCBu().Find(new BEBuCondition { Id = condition.Bu2.BuId, ByCache = true });
            if (buResult.Status == BusinessStatus.Error)
            {
                return false;
            }
            if (buResult.Target.Count != 1)
            {
                return false;
            }
            this.Bu2 = buResult.Target[0];
            return true;
        }

        /// <summary>
        /// Loads the company record from BCComp's cache once; a cache error is recorded on the
        /// result and leaves Comp null, so a later call tries again.
        /// </summary>
        public bool RetrieveComp()
        {
            if (this.Comp != null)
            {
                return true;
            }
            BusinessEntityResult<BEComp> cache = BCFactory.Instance.CreateBCComp().GetCache();
            if (cache.Status == BusinessStatus.Error)
            {
                base.SetConstraintError(cache.ErrorCode, cache.ErrorMessage);
                return false;
            }
            this.Comp = cache.Target;
            return true;
        }

        /// <summary>
        /// Looks up the Bu whose id is JournalCondition.CrBu; both an error and a row count other
        /// than one return false with nothing recorded.
        /// </summary>
        public bool RetrieveCrBu()
        {
            BEAccFindCondition condition = base.Condition as BEAccFindCondition;
            if (this.CrBu != null)
            {
                return true;
            }
            BusinessEntityResult<List<BEBu>> result = BCFactory.Instance.CreateBCBu().Find(new BEBuCondition { Id = condition.JournalCondition.CrBu, ByCache = true });
            if (result.Status == BusinessStatus.Error)
            {
                return false;
            }
            if (result.Target.Count != 1)
            {
                return false;
            }
            this.CrBu = result.Target[0];
            return true;
        }

        /// <summary>
        /// Looks up the Hojo whose id is JournalCondition.CrHojo; only a lookup error is recorded,
        /// and a row count other than one just returns false.
        /// </summary>
        public bool RetrieveCrHojo()
        {
            BEAccFindCondition condition = base.Condition as BEAccFindCondition;
            if (this.CrHojo != null)
            {
                return true;
            }
            BusinessEntityResult<List<BEHojo>> result = BCFactory.Instance.CreateBCHojo().Find(new BEHojoCondition { Id = condition.JournalCondition.CrHojo, ByCache = true });
            if (result.Status == BusinessStatus.Error)
            {
                base.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            if (result.Target.Count != 1)
            {
                return false;
            }
            this.CrHojo = result.Target[0];
            return true;
        }

        /// <summary>
        /// Looks up the Kmk whose id is JournalCondition.CrKmk under the company's default
        /// attribute pattern.
        /// </summary>
        public bool RetrieveCrKmk()
        {
            BEAccFindCondition condition = base.Condition as BEAccFindCondition;
            if (this.CrKmk != null)
            {
                return true;
            }
            // Comp is fetched only if it is still null; if that fetch fails, its error is already
            // recorded and the Kmk query is skipped.
            if ((this.Comp == null) && !this.RetrieveComp())
            {
                return false;
            }
            BusinessEntityResult<List<BEKmk>> result = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition { Id = condition.JournalCondition.CrKmk, Pattern = this.Comp.DefaultKmkAttributePattern, ByCache = true });
            if (result.Status == BusinessStatus.Error)
            {
                base.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            if (result.Target.Count != 1)
            {
                return false;
            }
            this.CrKmk = result.Target[0];
            return true;
        }

        /// <summary>
        /// Looks up the tax class whose id is JournalCondition.CrTax, recording a lookup error but
        /// not a wrong row count.
        /// </summary>
        public bool RetrieveCrTax()
        {
            BEAccFindCondition condition = base.Condition as BEAccFindCondition;
            if (this.CrTax != null)
            {
                return true;
            }
            BusinessEntityResult<List<BETaxClass>> result = BCFactory.Instance.CreateBCTaxClass().Find(new BETaxClassCondition { Id = condition.JournalCondition.CrTax, ByCache = true });
            if (result.Status == BusinessStatus.Error)
            {
                base.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            if (result.Target.Count != 1)
            {
                return false;
            }
            this.CrTax = result.Target[0];
            return true;
        }

        /// <summary>
        /// Debit counterpart of RetrieveCrBu, reading JournalCondition.DrBu; failures here are
        /// likewise not recorded.
        /// </summary>
        public bool RetrieveDrBu()
        {
            BEAccFindCondition condition = base.Condition as BEAccFindCondition;
            if (this.DrBu != null)
            {
                return true;
            }
            BusinessEntityResult<List<BEBu>> result = BCFactory.Instance.CreateBCBu().Find(new BEBuCondition { Id = condition.JournalCondition.DrBu, ByCache = true });
            if (result.Status == BusinessStatus.Error)
            {
                return false;
            }
            if (result.Target.Count != 1)
            {
                return false;
            }
            this.DrBu = result.Target[0];
            return true;
        }

        /// <summary>
        /// Debit counterpart of RetrieveCrHojo, reading JournalCondition.DrHojo.
        /// </summary>
        public bool RetrieveDrHojo()
        {
            BEAccFindCondition condition = base.Condition as BEAccFindCondition;
            if (this.DrHojo != null)
            {
                return true;
            }
            BusinessEntityResult<List<BEHojo>> result = BCFactory.Instance.CreateBCHojo().Find(new BEHojoCondition { Id = condition.JournalCondition.DrHojo, ByCache = true });
            if (result.Status == BusinessStatus.Error)
            {
                base.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            if (result.Target.Count != 1)
            {
                return false;
            }
            this.DrHojo = result.Target[0];
            return true;
        }

        /// <summary>
        /// Debit counterpart of RetrieveCrKmk, reading JournalCondition.DrKmk and fetching Comp
        /// first if needed.
        /// </summary>
        public bool RetrieveDrKmk()
        {
            BEAccFindCondition condition = base.Condition as BEAccFindCondition;
            if (this.DrKmk != null)
            {
                return true;
            }
            if ((this.Comp == null) && !this.RetrieveComp())
            {
                return false;
            }
            BusinessEntityResult<List<BEKmk>> result = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition { Id = condition.JournalCondition.DrKmk, Pattern = this.Comp.DefaultKmkAttributePattern, ByCache = true });
            if (result.Status == BusinessStatus.Error)
            {
                base.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            if (result.Target.Count != 1)
            {
                return false;
            }
            this.DrKmk = result.Target[0];
            return true;
        }

        /// <summary>
        /// Debit counterpart of RetrieveCrTax, reading JournalCondition.DrTax.
        /// </summary>
        public bool RetrieveDrTax()
        {
            BEAccFindCondition condition = base.Condition as BEAccFindCondition;
            if (this.DrTax != null)
            {
                return true;
            }
            BusinessEntityResult<List<BETaxClass>> result = BCFactory.Instance.CreateBCTaxClass().Find(new BETaxClassCondition { Id = condition.JournalCondition.DrTax, ByCache = true });
            if (result.Status == BusinessStatus.Error)
            {
                base.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            if (result.Target.Count != 1)
            {
                return false;
            }
            this.DrTax = result.Target[0];
            return true;
        }

        /// <summary>
        /// Reads the id from condition.Hojo1 directly rather than from JournalCondition.
        /// </summary>
        public bool RetrieveHojo1()
        {
            BEAccFindCondition condition = base.Condition as BEAccFindCondition;
            if (this.Hojo1 != null)
            {
                return true;
            }
            BusinessEntityResult<List<BEHojo>> result = BCFactory.Instance.CreateBCHojo().Find(new BEHojoCondition { Id = condition.Hojo1, ByCache = true });
            if (result.Status == BusinessStatus.Error)
            {
                base.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            if (result.Target.Count != 1)
            {
                return false;
            }
            this.Hojo1 = result.Target[0];
            return true;
        }

        /// <summary>
        /// Same as RetrieveHojo1, using condition.Hojo2 and the Hojo2 slot.
        /// </summary>
        public bool RetrieveHojo2()
        {
            BEAccFindCondition condition = base.Condition as BEAccFindCondition;
            if (this.Hojo2 != null)
            {
                return true;
            }
            BusinessEntityResult<List<BEHojo>> result = BCFactory.Instance.CreateBCHojo().Find(new BEHojoCondition { Id = condition.Hojo2, ByCache = true });
            if (result.Status == BusinessStatus.Error)
            {
                base.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            if (result.Target.Count != 1)
            {
                return false;
            }
            this.Hojo2 = result.Target[0];
            return true;
        }

        /// <summary>
        /// For example, with Comp null the first call runs RetrieveComp and then queries
        /// condition.Kmk1. If two rows come back, it returns false with no error, Kmk1 stays null,
        /// and the next call queries again.
        /// </summary>
        public bool RetrieveKmk1()
        {
            BEAccFindCondition condition = base.Condition as BEAccFindCondition;
            if (this.Kmk1 != null)
            {
                return true;
            }
            if ((this.Comp == null) && !this.RetrieveComp())
            {
                return false;
            }
            BusinessEntityResult<List<BEKmk>> result = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition { Id = condition.Kmk1, Pattern = this.Comp.DefaultKmkAttributePattern, ByCache = true });
            if (result.Status == BusinessStatus.Error)
            {
                base.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            if (result.Target.Count != 1)
            {
                return false;
            }
            this.Kmk1 = result.Target[0];
            return true;
        }

        /// <summary>
        /// Same as RetrieveKmk1, using condition.Kmk2 and the Kmk2 slot.
        /// </summary>
        public bool RetrieveKmk2()
        {
            BEAccFindCondition condition = base.Condition as BEAccFindCondition;
            if (this.Kmk2 != null)
            {
                return true;
            }
            if ((this.Comp == null) && !this.RetrieveComp())
            {
                return false;
            }
            BusinessEntityResult<List<BEKmk>> result = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition { Id = condition.Kmk2, Pattern = this.Comp.DefaultKmkAttributePattern, ByCache = true });
            if (result.Status == BusinessStatus.Error)
            {
                base.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            if (result.Target.Count != 1)
            {
                return false;
            }
            this.Kmk2 = result.Target[0];
            return true;
        }

        /// <summary>
        /// Fetches the master lock list for the given item type from BCAreaUserInternal.
        /// </summary>
        public bool RetrieveMasterLockList(MasterLockItemType type)
        {
            // Once a list is stored, any later call returns true without looking at type, so a
            // different type still gets the first list until MasterLockList is set to null.
            if (this.MasterLockList != null)
            {
                return true;
            }
            BusinessEntityResult<List<BEMasterLock>> result = null;
            result = BCFactory.Instance.CreateBCAreaUserInternal().GetMasterLock_Internal(type);
            if (result.Status == BusinessStatus.Error)
            {
                base.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            // Any non-error result is stored, including an empty list, and that counts as cached.
            this.MasterLockList = result.Target;
            return true;
        }
    }
}
