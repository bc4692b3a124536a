/*
 * Compares entities that carry OrgId and Code, generic over IMasterWithOrgId.
 * CreateUpdateOrgIdTargets and FindInsertTargets match a target sequence against created entities
 * and treat OrgId 0 on a created entity as unset. ToOrgIdKeyDictionary indexes entities by
 * positive OrgId.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
    internal static class UpdateAnnualTool
    {
        #region Public Methods

        public static List<T> CreateUpdateOrgIdTargets<T>(IEnumerable<T> targetEntities, IEnumerable<T> createdEntities, DatabaseCollationType databaseCollationType)
            where T : IMasterWithOrgId
        {
            // OrgIds of all targets, including 0.
            var idHashSet = new HashSet<int>(targetEntities.Select(target => target.OrgId));
            // Non-zero OrgIds already held by created entities. Targets with these OrgIds are left
            // out of the code lookup below.
            var orgIdHashSet = new HashSet<int>(createdEntities.Where(target => target.OrgId != 0).Select(target => target.OrgId));
            // Lazy filter that keeps created entities whose OrgId is not a target OrgId. It is
            // evaluated only by ToList, after the dictionary exists.
            var createdItems = createdEntities.Where(createdItem => !idHashSet.Contains(createdItem.OrgId));
            // Keys the lookup on Code with a comparer for the given collation. If two remaining
            // targets have codes that compare equal, ToDictionary throws.
            var codeKeyTargetsDictionary = targetEntities.Where(target => !orgIdHashSet.Contains(target.OrgId))
                                                         .ToDictionary(target => target.Code,
                                                                       StringTool.CreateEqualityComparer(databaseCollationType));
            // Example with a case-insensitive collation: target {OrgId 5, Code "A"} and created
            // {OrgId 0, Code "a"} give idHashSet {5} and an empty orgIdHashSet, so the created
            // entity is returned.
            return createdItems.Where(createdItem => codeKeyTargetsDictionary.ContainsKey(createdItem.Code))
                               .ToList();
        }

        public static List<T> FindInsertTargets<T>(IEnumerable<T> targetEntities, IEnumerable<T> createdEntities)
            where T:IMasterWithOrgId
        {
            var createdItemOrgIds = new HashSet<int>((from createdItem in createdEntities
                                                      select createdItem.OrgId
                                                      into orgId
                                                      where orgId != 0
                                                      select orgId).Distinct());
            // A target whose OrgId is 0 is always returned, because 0 is kept out of
            // createdItemOrgIds.
            return targetEntities.Where(target => !createdItemOrgIds.Contains(target.OrgId)).ToList();
        }

        public static Dictionary<int, T> ToOrgIdKeyDictionary<T>(IEnumerable<T> withOrgIdEntities) where T : IMasterWithOrgId
        {
            var dictionary = new Dictionary<int, T>();
            foreach (var entity in withOrgIdEntities)
            {
                // Zero and negative OrgIds are skipped. A repeated positive OrgId makes Add throw
                // ArgumentException.
                if (entity.OrgId > 0)
                {
                    dictionary.Add(entity.OrgId, entity);
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Applies the same positive-OrgId filter, with the same duplicate behaviour, to BEHojo
        /// entities.
        /// </summary>
        public static Dictionary<int, BEHojo> ToOrgIdKeyDictionary(IEnumerable<BEHojo> beHojoCollection)
        {
            var dictionary = new Dictionary<int, BEHojo>();
            foreach (var entity in beHojoCollection)
            {
                if (entity.OrgId > 0)
                {
                    dictionary.Add(entity.OrgId, entity);
                }
            }
            return dictionary;
        }
        #endregion
    }
}
