/*
 * Configures the base candidate-finding context with the axis turned on and the HaveAllKmk balance
 * calculation way. The Kmk attribute type is fixed to PL.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
namespace TORMETO.Acc.BusinessComponent
{
	internal class BCTrialBalanceBuListFindOutputCandidateRemListMethodContext : BCTrialBalanceBuListFindOutputCandidateMethodContextBase
	{
		protected override bool IsUseAxis
		{
			get
			{
				return true;
			}
		}
		protected override CalcWayForZanCalc CalcWayForZanCalc
		{
			get
			{
				return CalcWayForZanCalc.HaveAllKmk;
			}
		}

		public BCTrialBalanceBuListFindOutputCandidateRemListMethodContext(BusinessResult result, BuOutputCondition buOutputCondition) : base(result, buOutputCondition)
		{
		}
		/// <summary>
		/// Ignores buManageMode, so every mode yields PL.
		/// </summary>
		protected override KmkAttributeType GetKmkAttributeType(BuManageMode buManageMode)
		{
			return KmkAttributeType.PL;
		}
	}
}
