/*
 * Configures the base candidate-finding context with the axis turned off and the balance
 * calculation way decided by the Kmk attribute. The Kmk attribute type is then chosen from the
 * BuManageMode.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
namespace TORMETO.Acc.BusinessComponent
{
	internal class BCTrialBalanceBuListFindOutputCandidateCommonHojoListMethodContext : BCTrialBalanceBuListFindOutputCandidateMethodContextBase
	{
		protected override bool IsUseAxis
		{
			get
			{
				return false;
			}
		}
		protected override CalcWayForZanCalc CalcWayForZanCalc
		{
			get
			{
				return CalcWayForZanCalc.DecidedByKmkAttribute;
			}
		}
		public BCTrialBalanceBuListFindOutputCandidateCommonHojoListMethodContext(BusinessResult result, BuOutputCondition buOutputCondition) : base(result, buOutputCondition)
		{
		}
		protected override KmkAttributeType GetKmkAttributeType(BuManageMode buManageMode)
		{
			if (!IsCalcOnlyPLKmk(buManageMode))
			{
				return KmkAttributeType.None;
			}
			return KmkAttributeType.PL;
		}
		/// <summary>
		/// True only when the mode is PL and at least one BU condition has a non-zero BuId. For
		/// example, PL mode with BuIds {0, 5} gives true, while {0} alone or an empty list gives
		/// false. In every other case GetKmkAttributeType returns None.
		/// </summary>
		private bool IsCalcOnlyPLKmk(BuManageMode buManageMode)
		{
			if (buManageMode == BuManageMode.PL)
			{
				return BuOutputCondition.BuIdList.Exists((BuCondition buCondition) => buCondition.BuId != 0);
			}
			return false;
		}
	}
}
