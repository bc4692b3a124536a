/*
 * Checks that a sub-account's user code is unique, in one of three modes chosen at construction.
 * Create asks ExistByExtendedCode about the target's user code within its account. ChangeCode and
 * ChangeExtendedCode load the stored row, pick the user code the change will produce, and search
 * the sub-accounts of each account tied to the row's HojoUnionId for another union with that user
 * code. Any clash sets error 008. When no collation was given, it is fetched from the database on
 * first use.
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
    // 一意制約
    internal sealed class ConstraintUniqueHojoExtendedCode : IBusinessConstraint
    {
        /// <summary>
        /// Selects which change is being checked, and so which code value is compared.
        /// </summary>
        public enum CheckMethodType
        {
            Create,
            ChangeCode,
            ChangeExtendedCode,
        }

        private CheckMethodType TargetMethodType
        {
            get;
            set;
        }

        /// <summary>
        /// Null until a collation is given or fetched; once set, later Check calls on this instance
        /// reuse it.
        /// </summary>
        private DatabaseCollationType? CollationType
        {
            get;
            set;
        }

        public ConstraintUniqueHojoExtendedCode(CheckMethodType methodType)
        {
            // Only Create may fetch the collation later; the other modes must be built with one.
            if (methodType != CheckMethodType.Create)
            {
                throw new TormetoArgumentException("methodType に Create 以外を指定する場合は DatabaseCollationType を指定するコンストラクタを使用してください");
            }

            this.TargetMethodType = methodType;
            this.CollationType = null;
        }

        public ConstraintUniqueHojoExtendedCode(CheckMethodType methodType, DatabaseCollationType collationType)
        {
            this.TargetMethodType = methodType;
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
            DatabaseCollationType collationType;
            // Fills the collation from the current database and stores it, so the lookup happens
            // once per instance.
            if (this.CollationType == null)
            {
                TORMETO.BaseFramework.BPContext bpContext = CallContextAccessor.GetBPContext();
                BusinessResult<DatabaseCollationType> databaseCollationResult = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(bpContext.DatabaseName);

                this.CollationType = databaseCollationResult.BusinessValue;
            }
            collationType = this.CollationType.Value;

            string targetCode = target.ExtendedCode;
            if (this.TargetMethodType != CheckMethodType.Create)
            {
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
                else
                {
                    if (this.TargetMethodType == CheckMethodType.ChangeCode)
                    {
                        // コード・ユーザー補助コード同値かどうか
                        if (StringTool.Equals(source.Code, source.ExtendedCode, collationType))
                        {
                            // コード・ユーザー補助コードを変更している
                            targetCode = target.Code;
                        }
                        else
                        {
                            // ユーザー補助コードを変更している
                            targetCode = target.ExtendedCode;
                        }
                    }
                    else if (this.TargetMethodType == CheckMethodType.ChangeExtendedCode)
                    {
                        targetCode = target.ExtendedCode;
                    }

                    // The common sub-account list for the stored union supplies the KmkIds whose
                    // sub-accounts are compared.
                    bcContext.RetrieveCommonHojoSimple(source.HojoUnionId);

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
                                // Rows of the same HojoUnionId are skipped so the sub-account is
                                // not compared with itself or its linked rows; break ends the loop
                                // after the first clash.
                                return beHojo.HojoUnionId != source.HojoUnionId && StringTool.Equals(beHojo.ExtendedCode, targetCode, collationType);
                            }))
                        {
                            bcContext.SetConstraintError("008", ErrorMessageConstraint.GetUniqueExtendedCodeMessage1("補助科目", targetCode));
                            break;
                        }
                    }
                }
            }
            else
            {
                if (bcContext.ExistByExtendedCode(target.Id, targetCode, target.KmkId))
                {
                    bcContext.SetConstraintError("008", ErrorMessageConstraint.GetUniqueExtendedCodeMessage1("補助科目", targetCode));
                }
            }
        }
    }
}
