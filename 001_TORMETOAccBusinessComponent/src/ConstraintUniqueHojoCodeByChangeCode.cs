/*
 * When a sub-account's code changes, checks that no sub-account from another union already has the
 * new code. The search covers the accounts tied to the sub-account and compares with the collation
 * passed to the constructor. The stored row is taken from Source or reloaded by Id, and its
 * HojoUnionId gives the common sub-account list whose KmkIds select the rows to compare. The first
 * clash sets error 001.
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
    // コード一意制約（変更時）
    internal sealed class ConstraintUniqueHojoCodeByChangeCode : IBusinessConstraint
    {
        private DatabaseCollationType CollationType
        {
            get;
            set;
        }

        public ConstraintUniqueHojoCodeByChangeCode(DatabaseCollationType collationType)
        {
            this.CollationType = collationType;
        }

        public void Check(BCMethodContext methodContext)
        {
            BCHojoMethodContext bcContext = methodContext as BCHojoMethodContext;
            BEHojo target = methodContext.Target as BEHojo;
            if (bcContext == null || target == null)
            {
                return;
            }

            // Source がセットされていなかったら再取得
            if (methodContext.Source == null)
            {
                // When Retrieve returns false, the check ends without an error.
                if (!bcContext.Retrieve(target.Id, false))
                {
                    return;
                }
            }

            BEHojo source = methodContext.Source as BEHojo;
            if (source == null)
            {
                return;
            }

            // 調整科目のみ、補助科目統合IDが異なるので再索引で共通科目補助科目情報を取得する
            bcContext.RetrieveCommonHojoSimple(source.HojoUnionId);

            // The KmkIds of the common sub-account rows decide which accounts' sub-accounts are
            // loaded into KmkIdKeyHojoSimpleDic.
            List<int> kmkIdList = bcContext.CommonHojoSimpleList.ConvertAll(
                delegate(BEHojoSimple commonHojo)
                {
                    return commonHojo.KmkId;
                });
            bcContext.RetrieveKmkIdKeyHojoSimple(kmkIdList);

            foreach (KeyValuePair<int, List<BEHojoSimple>> kmkHojoPair in bcContext.KmkIdKeyHojoSimpleDic)
            {
                if (kmkHojoPair.Value.Exists(
                    delegate(BEHojoSimple beHojo)
                    {
                        // Rows sharing the source's HojoUnionId are excluded, so the changed
                        // sub-account and its linked rows never clash with themselves.
                        return beHojo.HojoUnionId != source.HojoUnionId &&
                            StringTool.Equals(beHojo.Code, target.Code, this.CollationType);
                    }))
                {
                    bcContext.SetConstraintError("001", ErrorMessageConstraint.GetUniqueCodeMessage1("補助科目", target));
                    break;
                }
            }
        }
    }
}
