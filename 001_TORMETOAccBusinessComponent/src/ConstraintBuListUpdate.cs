/*
 * Runs the shared ConstraintUpdate check once for each target department. Before each run, the
 * context's Target is set to that department and its Source to the master row with the same Id.
 * The first department that fails sets error 004 and stops the loop. Target and Source are cleared
 * afterwards either way.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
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
    // 変更時
    internal sealed class ConstraintBuListUpdate : IBusinessConstraint
    {
        public void Check(BCMethodContext methodContext)
        {
            BCBuMethodContext bcContext = methodContext as BCBuMethodContext;
            if (bcContext == null)
            {
                return;
            }

            // マスタに存在しないものをチェック
            bcContext.RetrieveSourceList();
            List<BEBu> sourceList = bcContext.SourceList;

            ConstraintUpdate cu = new ConstraintUpdate();
            foreach (BEBu target in bcContext.Targets)
            {

                methodContext.Target = target;
                // Source is null when no master row has this Id.
                methodContext.Source = sourceList.Find(
                    delegate(BEBu source)
                    {
                        return source.Id == target.Id;
                    });
                if (methodContext.CheckConstraint(cu).Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError("004", ErrorMessageConstraint.GetNotExistMessage3("部門", target));
                    break;
                }
            }
            // Clearing both stops the last checked department from showing through to later
            // constraints that read Target or Source.
            methodContext.Target = null;
            methodContext.Source = null;
        }
    }
}
