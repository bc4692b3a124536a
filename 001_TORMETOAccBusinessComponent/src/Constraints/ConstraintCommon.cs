/*
 * Holds a single shared constant, UpdateDiffTime, whose value is 50.
 */
namespace TORMETO.Acc.BusinessComponent.Constraints
{
    public static class ConstraintCommon
    {
        public const int UpdateDiffTime = 50;
    }
}
