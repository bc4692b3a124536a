/*
 * Checks journal elements against a map from Hojo Id to KmkId. Separately, it provides a generic
 * constraint that runs the method context's own combination check and reports a failure under
 * constraint code 007.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.BaseFramework.BusinessComponent;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal
{
    internal class KmkHojoConbinationContext
    {
        private readonly IEnumerable<BEJournalElements> m_Targets;
        private readonly Dictionary<int, int> m_HojoCombinationKmkDict;

        /// <summary>
        /// The elements are materialised once, and a map from Hojo Id to KmkId is built.
        /// ToDictionary throws ArgumentException if two Hojo entries share an Id.
        /// </summary>
        public KmkHojoConbinationContext(IEnumerable<BEJournalElements> journalElementsCollection, IEnumerable<BEHojoSimple> hojoCollection)
        {
            this.m_Targets = journalElementsCollection.ToArray();
            this.m_HojoCombinationKmkDict = hojoCollection.ToDictionary(hojo => hojo.Id, hojo => hojo.KmkId);
        }

        /// <summary>
        /// The caller's dictionary is kept by reference, so later changes to it are seen by
        /// Validate.
        /// </summary>
        public KmkHojoConbinationContext(IEnumerable<BEJournalElements> journalElementsCollection, Dictionary<int, int> hojoCombinationKmkDict)
        {
            this.m_Targets = journalElementsCollection.ToArray();
            this.m_HojoCombinationKmkDict = hojoCombinationKmkDict;
        }

        public bool Validate()
        {
            // An element passes when its HojoId is 0, when its HojoId is absent from the map, or
            // when the map gives its own KmkId. With the map {5→100}, HojoId 5 with KmkId 100
            // passes, HojoId 5 with KmkId 200 fails, and HojoId 7 passes. An empty element set
            // gives true.
            return this.m_Targets.All(element => element.HojoId == 0 || !this.m_HojoCombinationKmkDict.ContainsKey(element.HojoId) || this.m_HojoCombinationKmkDict[element.HojoId] == element.KmkId);
        }
    }

    internal class Constraint参照先1_勘定科目と補助科目の組み合わせ<T> : BusinessConstraintBase<T> where T : BCMethodContext, IKmkHojoCombinationMethodContext
    {
        private readonly string m_TargetMasterName;

        protected override string ConstraintCode
        {
            get { return "007"; }
        }

        protected override string ErrorMessage
        {
            get { return ErrorMessageConstraint.GetNotExistRefMasterMessage1(m_TargetMasterName, "補助科目"); }
        }

        public Constraint参照先1_勘定科目と補助科目の組み合わせ(string targetMasterName)
        {
            m_TargetMasterName = targetMasterName;
        }

        /// <summary>
        /// The check is delegated to the method context; the type constraint guarantees that the
        /// context implements IKmkHojoCombinationMethodContext.
        /// </summary>
        protected override bool SafeConstraint(T methodContext)
        {
            return methodContext.ValidateKmkHojoCombination();
        }
    }
}
