/*
 * Holds the master data a business analysis report needs and checks that it is complete. The data
 * covers the own-company record, accounts, attribute groups, layouts, calculation items, total
 * axes and input items. Validate requires every property to be set and XComp to carry a Comp.
 * Every list must hold no null elements. The checks are joined with &&, so evaluation stops at the
 * first one that fails.
 */
using TORMETO.Acc.BusinessEntity;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
    internal class McaBusinessAnalysisReportMaster
    {
        public BEXComp XComp { get; set; }

        public List<BEKmk> KmkList { get; set; }

        public List<BEKmkAttributeGroup> KmkAttributeGroupList { get; set; }

        public List<BEMcaBusinessAnalysisLayout> LayoutList { get; set; }

        public List<BEMcaBusinessAnalysisCalculationItem> CalculationItemList { get; set; }

        public List<BEMcaBusinessAnalysisTotalAxis> TotalAxisList { get; set; }

        public List<BEMcaBusinessAnalysisInputItem> InputItemList { get; set; }

        public bool Validate()
        {
            // Empty lists pass, since only null lists and null elements are rejected, so a master
            // with no layouts still validates.
            return ValidateXComp(XComp)
                && ValidateKmkList(KmkList)
                && ValidateKmkAttributeGroupList(KmkAttributeGroupList)
                && ValidateLayoutList(LayoutList)
                && ValidateCalculationItemList(CalculationItemList)
                && ValidateTotalAxisList(TotalAxisList)
                && ValidateInputItemList(InputItemList);
        }

        private static bool ValidateXComp(BEXComp xComp)
        {
            // An XComp whose Comp is null fails just like a missing XComp.
            return xComp != null && xComp.Comp != null;
        }

        /// <summary>
        /// The properties are List&lt;T&gt;, which implements IReadOnlyList&lt;T&gt;, so each list
        /// is passed to its check directly.
        /// </summary>
        private static bool ValidateKmkList(IReadOnlyList<BEKmk> kmkList)
        {
            if (kmkList == null)
            {
                return false;
            }

            // All returns true for an empty list, and a single null entry fails the whole master.
            return kmkList.All(kmk => kmk != null);
        }

        private static bool ValidateKmkAttributeGroupList(IReadOnlyList<BEKmkAttributeGroup> kmkAttributeGroupList)
        {
            if (kmkAttributeGroupList == null)
            {
                return false;
            }

            // Same rule as for accounts: a null list fails, while an empty one passes.
            return kmkAttributeGroupList.All(kmkAttributeGroup => kmkAttributeGroup != null);
        }

        private static bool ValidateLayoutList(IReadOnlyList<BEMcaBusinessAnalysisLayout> layoutList)
        {
            if (layoutList == null)
            {
                return false;
            }

            // Same rule: a null list fails, while an empty one passes.
            return layoutList.All(layout => layout != null);
        }

        private static bool ValidateCalculationItemList(IReadOnlyList<BEMcaBusinessAnalysisCalculationItem> calculationItemList)
        {
            if (calculationItemList == null)
            {
                return false;
            }

            // Same rule: a null list fails, while an empty one passes.
            return calculationItemList.All(calculationItem => calculationItem != null);
        }

        private static bool ValidateTotalAxisList(IReadOnlyList<BEMcaBusinessAnalysisTotalAxis> totalAxisList)
        {
            if (totalAxisList == null)
            {
                return false;
            }

            // Same rule: a null list fails, while an empty one passes.
            return totalAxisList.All(totalAxis => totalAxis != null);
        }

        private static bool ValidateInputItemList(IReadOnlyList<BEMcaBusinessAnalysisInputItem> inputItemList)
        {
            if (inputItemList == null)
            {
                return false;
            }

            // This is the last check in Validate, so it runs only when all the earlier ones have
            // passed.
            return inputItemList.All(inputItem => inputItem != null);
        }
    }
}
