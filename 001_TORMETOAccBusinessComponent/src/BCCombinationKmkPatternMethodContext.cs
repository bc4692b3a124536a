/*
 * Loads, converts and validates the patterns that map subsidiary account codes to account ids for
 * one BU id. Retrieve puts the stored pattern for a BU into Source, or a new empty pattern if none
 * is stored. CreateUpdateCombinationKmkPatternList converts incoming patterns that still carry
 * pre-creation BU and account ids into new patterns with current ids, leaving out BUs that already
 * have a pattern. Each CheckConstraints… method fills the shared Constraints list, runs the base
 * CheckConstraints, then clears the list so the next check starts empty. The duplicate-code
 * constraints compare subsidiary codes with a comparer built from the current database collation.
 */
using System;
using System.Collections.Generic;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.Menu;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;

using System.Linq;
using System.Diagnostics;

namespace TORMETO.Acc.BusinessComponent
{
    internal class BCCombinationKmkPatternMethodContext : BCMasterMethodContext, ICollectionMethodContext<BECombinationKmkPattern>
    {
        public BCCombinationKmkPatternMethodContext()
        {
        }

        public BCCombinationKmkPatternMethodContext(BusinessResult result)
            : base(result)
        {
        }

        public override string EntityName
        {
            get { return "合算受入科目パターン"; }
        }

        public override string LockName
        {
            get { return "CombinationKmkPattern"; }
        }

        /// <summary>
        /// Only the first row found is used, and the method returns true whether or not a row
        /// exists.
        /// </summary>
        public override bool Retrieve(int id, bool forUpdate)
        {
            DACombinationKmkPattern da = DAFactory.Instance.CreateDACombinationKmkPattern();

            BECombinationKmkPatternCondition condition = new BECombinationKmkPatternCondition();
            condition.BuId = id;

            List<BECombinationKmkPattern> resultList = da.Select(condition, forUpdate);

            if (resultList.Count > 0)
            {
                Source = resultList[0];
            }
            else
            {
                // With no stored row, Source becomes a new pattern for this BU id, so callers
                // always get a non-null Source.
                Source = new BECombinationKmkPattern(id);
            }

            return true;
        }

        /// <summary>
        /// Reads the current database name from the call context and asks the database manager for
        /// that database's collation.
        /// </summary>
        private DatabaseCollationType GetDatebaseCollationType()
        {
            BPContext context = CallContextAccessor.GetBPContext();
            return BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(context.DatabaseName).BusinessValue;
        }

        /// <summary>
        /// Returns true at the first code that the set rejects as already present. For example,
        /// with codes "A1", "B2", "A1", the third Add returns false and the result is true. An
        /// empty EntryList gives false.
        /// </summary>
        private bool ContainsDuplicateSubsidiaryKmkCode(BECombinationKmkPattern combinationKmkPattern, DatabaseCollationType collationType)
        {
            // The comparer comes from the collation, so codes count as duplicates whenever the
            // database would treat them as equal, not only when the strings match exactly.
            HashSet<string> checkedSubsidiaryKmkCodeHashSet = new HashSet<string>(StringTool.CreateEqualityComparer(collationType));

            foreach (BECombinationKmkPatternEntry entry in combinationKmkPattern.EntryList)
            {
                if (!checkedSubsidiaryKmkCodeHashSet.Add(entry.SubsidiaryKmkCode))
                {
                    return true;
                }
            }

            return false;
        }

        public List<BECombinationKmkPattern> CreateUpdateCombinationKmkPatternList(List<BECombinationKmkPattern> beCombinationKmkPatternList, List<BEBu> beBuList, List<BEKmk> beKmkList)
        {
            List<BECombinationKmkPattern> updateList = new List<BECombinationKmkPattern>();

            // If either lookup list is null or empty, no id can be converted, so an empty list is
            // returned.
            if (beBuList == null || beBuList.Count < 1 || beKmkList == null || beKmkList.Count < 1)
            {
                return updateList;
            }

            // Find(null) loads the patterns already stored. If that fails, the method returns an
            // empty list and does no conversion.
            BusinessEntityResult<List<BECombinationKmkPattern>> findResult = new BCCombinationKmkPattern().Find(null);
            if (findResult.Status == BusinessStatus.Error)
            {
                return updateList;
            }

            // Both dictionaries are keyed by OrgId, the id from before creation, and skip entries
            // whose OrgId is 0. ToDictionary throws if two entries share an OrgId.
            var buOrgIdDictionary = beBuList.FindAll(bu => bu.OrgId != 0).ToDictionary(bu => bu.OrgId);
            var kmkOrgIdDictionary = beKmkList.FindAll(kmk => kmk.OrgId != 0).ToDictionary(kmk => kmk.OrgId);
            // Holds the ids of BUs that already have a stored pattern. New patterns are not built
            // for these BUs.
            var updateAreaUsedBuHashSet = new HashSet<int>(findResult.Target.ConvertAll(target => target.BuId));

            beCombinationKmkPatternList.ForEach((beCombinationKmkPattern) =>
                                                {
                                                    // A pattern whose BuId matches no BU OrgId is
                                                    // skipped and keeps its old BuId.
                                                    if (!buOrgIdDictionary.ContainsKey(beCombinationKmkPattern.BuId))
                                                    {
                                                        return;
                                                    }

                                                    // buIdを部署作成前のものから変換
                                                    beCombinationKmkPattern.BuId = buOrgIdDictionary[beCombinationKmkPattern.BuId].Id;

                                                    // The BuId was already rewritten on the caller's
                                                    // object, so a pattern skipped here still carries
                                                    // the new id. For example, BuId 5 with OrgId 5
                                                    // mapping to Id 12 becomes 12, and the pattern is
                                                    // dropped if BU 12 already has one.
                                                    if (updateAreaUsedBuHashSet.Contains(beCombinationKmkPattern.BuId))
                                                    {
                                                        return;
                                                    }

                                                    CombinationKmkPatternEntryCollection entryCollection = new CombinationKmkPatternEntryCollection();
                                                    foreach (BECombinationKmkPatternEntry entry in beCombinationKmkPattern.EntryList)
                                                    {
                                                        BEKmk beKmk;
                                                        // Entries whose KmkId matches no account OrgId are
                                                        // dropped, and only the converted entries go into
                                                        // the new collection.
                                                        if (kmkOrgIdDictionary.TryGetValue(entry.KmkId, out beKmk))
                                                        {
                                                            // kmkIdを科目作成前のものから変換
                                                            entryCollection.Add(new BECombinationKmkPatternEntry(entry.SubsidiaryKmkCode, beKmk.Id));
                                                        }
                                                    }

                                                    // A pattern left with no convertible entries is not
                                                    // added, so every pattern in the result has at least
                                                    // one entry.
                                                    if (entryCollection.Count > 0)
                                                    {
                                                        BECombinationKmkPattern beUpdateCombinationKmkPattern = new BECombinationKmkPattern(beCombinationKmkPattern.BuId);
                                                        beUpdateCombinationKmkPattern.EntryList = entryCollection;
                                                        updateList.Add(beUpdateCombinationKmkPattern);
                                                    }
                                                });

            return updateList;
        }

        /// <summary>
        /// Holds the patterns that ExceptionConstraintCollectionDuplicateSubsidiaryKmkCode checks.
        /// It must be set before CheckConstraintForUpdateAnnual runs.
        /// </summary>
        public List<BECombinationKmkPattern> Targets { get; set; }

        /// <summary>
        /// Checks the single Target for duplicate subsidiary codes and throws a warning-level
        /// TormetoBCException if one is found.
        /// </summary>
        private class ExceptionConstraintDuplicateSubsidiaryKmkCode : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                BCCombinationKmkPatternMethodContext context = methodContext as BCCombinationKmkPatternMethodContext;
                if (context == null)
                {
                    AccExceptionFactory.CreateArgumentException("methodContext");
                }

                BECombinationKmkPattern target = context.Target as BECombinationKmkPattern;
                if (target == null)
                {
                    AccExceptionFactory.CreateInvalidOperationException("Target");
                }

                if (context.ContainsDuplicateSubsidiaryKmkCode(target, context.GetDatebaseCollationType()))
                {
                    throw new TormetoBCException(Organization.ReplaceCompanyText("指定した合算受入科目パターン内容に、重複する子会社勘定科目コードが含まれています。"),
                                             EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// Collection form of the duplicate check, run over every pattern in Targets.
        /// </summary>
        private class ExceptionConstraintCollectionDuplicateSubsidiaryKmkCode : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                BCCombinationKmkPatternMethodContext context = methodContext as BCCombinationKmkPatternMethodContext;
                if (context == null)
                {
                    AccExceptionFactory.CreateArgumentException("methodContext");
                }

                if (context.Targets == null)
                {
                    AccExceptionFactory.CreateInvalidOperationException("Targets");
                }

                // The collation is looked up once and reused for every target. The first pattern
                // with a duplicate throws and stops the loop.
                DatabaseCollationType collationType = context.GetDatebaseCollationType();
                context.Targets.ForEach((target) =>
                                        {
                                            if (context.ContainsDuplicateSubsidiaryKmkCode(target, collationType))
                                            {
                                                throw new TormetoBCException(Organization.ReplaceCompanyText("指定した合算受入科目パターン内容に、重複する子会社勘定科目コードが含まれています。"),
                                                                         EventLogEntryType.Warning);
                                            }
                                        });
            }
        }

        #region リクエスト単位での検査処理

        /// <summary>
        /// Registers the not-null, spec and duplicate-code constraints in that order, so the
        /// duplicate check runs after the basic checks. The result is cast to the entity result
        /// type the caller expects.
        /// </summary>
        public BusinessEntityResult<BECombinationKmkPattern> CheckConstraintsForModify()
        {
            Constraints.Add(new ExceptionConstraintNotNull());
            Constraints.Add(new ExceptionConstraintSpec());

            Constraints.Add(new ExceptionConstraintDuplicateSubsidiaryKmkCode());

            BusinessResult result = CheckConstraints();

            // Clearing the list keeps these constraints from running again in a later check on the
            // same context.
            Constraints.Clear();
            return (BusinessEntityResult<BECombinationKmkPattern>)result;
        }

        /// <summary>
        /// A find request only checks the search condition's spec.
        /// </summary>
        public BusinessEntityResult<List<BECombinationKmkPattern>> CheckConstraintsForFind()
        {
            Constraints.Add(new ExceptionConstraintConditionSpec());

            BusinessResult result = CheckConstraints();

            Constraints.Clear();
            return (BusinessEntityResult<List<BECombinationKmkPattern>>)result;
        }

        /// <summary>
        /// The annual update checks the whole collection: not-null, then spec, then duplicate codes
        /// within each pattern. It does not check for duplicates across patterns.
        /// </summary>
        public BusinessEntityResult<List<BECombinationKmkPattern>> CheckConstraintForUpdateAnnual()
        {
            Constraints.Add(new ExceptionConstraintCollectionNotNull<BECombinationKmkPattern>());
            Constraints.Add(new ExceptionConstraintCollectionSpec<BECombinationKmkPattern>());

            Constraints.Add(new ExceptionConstraintCollectionDuplicateSubsidiaryKmkCode());

            BusinessResult result = CheckConstraints();
            Constraints.Clear();

            return (BusinessEntityResult<List<BECombinationKmkPattern>>)result;
        }
        #endregion リクエスト単位での検査処理
    }
}
