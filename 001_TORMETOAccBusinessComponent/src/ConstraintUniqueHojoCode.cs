/*
 * Sets error 001 when ExistByCode returns true for the target's Id, code and KmkId. A missing
 * BEHojo target, or a context that is not a BCHojoMethodContext, skips the check.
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
    // コード一意制約
    internal sealed class ConstraintUniqueHojoCode : IBusinessConstraint
    {
        public void Check(BCMethodContext methodContext)
        {
            BCHojoMethodContext bcContext = methodContext as BCHojoMethodContext;
            BEHojo target = methodContext.Target as BEHojo;
            if (bcContext == null || target == null)
            {
                return;
            }

            if (bcContext.ExistByCode(target.Id, target.Code, target.KmkId))
            {
                bcContext.SetConstraintError("001", ErrorMessageConstraint.GetUniqueCodeMessage1("補助科目", target));
            }
        }
    }
}
