/*
 * Before the code length of an adjustment sub-account changes, verifies that each sub-account in
 * NumberCodeHojoList stays unique within its account under the new length. Both its code and its
 * user code are checked. Each code becomes a key through PadLeftByElements, and keys are collected
 * per KmkId in two collation-aware hash sets. The first repeat stops the scan; a code clash sets
 * error 001 and a user-code clash sets error 008.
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
    // コード一意制約（調整科目桁数変更時）
    internal sealed class ConstraintUniqueAdjustHojoCodeLength : IBusinessConstraint
    {
        public void Check(BCMethodContext methodContext)
        {
            BCHojoMethodContext bcContext = methodContext as BCHojoMethodContext;
            if (bcContext == null)
            {
                return;
            }

            bcContext.RetrieveNumberCodeHojoList();
            List<BEHojo> hojoList = bcContext.NumberCodeHojoList;

            // DB取得したデータから比較情報を取得
            TORMETO.BaseFramework.BPContext bpContext = CallContextAccessor.GetBPContext();
            BusinessResult<DatabaseCollationType> databaseCollationResult = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(bpContext.DatabaseName);
            DatabaseCollationType collationType = databaseCollationResult.BusinessValue;

            // 変更後の桁数と照合順を使用し 補助コードとユーザー補助コードを比較する
            short codeLength = (short)bcContext.CodeLength;
            bool isExtendedCode = false;
            // The comparers come from the database collation, so keys that the collation treats as
            // equal collide in the set.
            HashSet<string> codeSet = new HashSet<string>(StringTool.CreateEqualityComparer(collationType));
            HashSet<string> exCodeSet = new HashSet<string>(StringTool.CreateEqualityComparer(collationType));
            if (hojoList.Exists(
                delegate(BEHojo target)
                {
                    // コードキーを作成
                    string currentCodeKey = StringTool.PadLeftByElements(target.Code, codeLength, '0');

                    // 更新後ユーザー補助コードを取得
                    string targetExtendedCode = string.Empty;
                    // A user code equal to the code follows the code to its new padded form; a
                    // different user code is kept as it is.
                    if (StringTool.Equals(target.Code, target.ExtendedCode, collationType))
                    {
                        targetExtendedCode = currentCodeKey;
                    }
                    else
                    {
                        targetExtendedCode = target.ExtendedCode;
                    }

                    // Keys include KmkId, so the same code under two accounts does not clash, e.g.
                    // "[10] [001]" and "[11] [001]". The code test runs first, so a row that
                    // clashes on both reports the code error.
                    if (codeSet.Add(string.Format("[{0}] [{1}]", target.KmkId, currentCodeKey)) == false)
                    {
                        return true;
                    }

                    // ユーザー補助コードが重複しているかどうか
                    if (exCodeSet.Add(string.Format("[{0}] [{1}]", target.KmkId, targetExtendedCode)) == false)
                    {
                        isExtendedCode = true;
                        return true;
                    }

                    return false;
                }))
            {
                ConstraintUnique cu = null;
                // isExtendedCode is set only by the user-code branch, so false here means the code
                // key repeated.
                if (isExtendedCode)
                {
                    cu = new ConstraintUnique("008", ErrorMessageConstraint.GetUniqueExtendedCodeMessage2("補助科目", "桁数を変更"));
                }
                else
                {
                    cu = new ConstraintUnique("001", ErrorMessageConstraint.GetUniqueCodeMessage2("補助科目", "桁数を変更"));
                }
                methodContext.SetConstraintError(cu);
            }
        }
    }
}
