/*
 * Reports error 003 when a department in the context's Targets has no row with the same Id in the
 * master list loaded by RetrieveSourceList. A context that is not a BCBuMethodContext is skipped
 * without error. Only the first missing department is named in the message.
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
    // 追加時
    internal sealed class ConstraintBuListExist : IBusinessConstraint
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
            // Find returns the first target whose Id appears nowhere in sourceList, or null when
            // every target matches, so an empty Targets list passes.
            BEBu notExistBeBu = bcContext.Targets.Find(
                delegate(BEBu beBu)
                {
                    return sourceList.Exists(
                        delegate(BEBu target)
                        {
                            return target.Id == beBu.Id;
                        }) == false;
                });

            if (notExistBeBu != null)
            {
                bcContext.SetConstraintError("003", ErrorMessageConstraint.GetNotExistMessage3("部門", notExistBeBu));
            }
        }
    }
}
