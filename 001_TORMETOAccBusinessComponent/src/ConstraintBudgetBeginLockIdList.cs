/*
 * Tries to lock the budget data of the departments in ReflectRemTargetBuIdList. When LockList
 * fails, it reports error 002 naming the user who holds the lock.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.DataAccess;
using TORMETO.Services;
using TORMETO.BusinessComponent;
using TORMETO.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    internal sealed class ConstraintBudgetBeginLockIdList : IBusinessConstraint
    {
        public void Check(BCMethodContext methodContext)
        {
            BCBudgetMethodContext bcContext = methodContext as BCBudgetMethodContext;
            bool isError = true;

            if (bcContext.LockList(bcContext.ReflectRemTargetBuIdList))
            {
                isError = false;
            }

            if (isError)
            {
                // The lock holder comes from the first exclusive record of the last lock result,
                // so a failed LockList must leave at least one such record there.
                methodContext.SetConstraintError("002", ErrorMessageConstraint.GetLockMessage1("予算データ", BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(bcContext.LockResultList[bcContext.LockResultList.Count - 1].ExclusiveRecords[0].UserId)));
            }
        }
    }
}
