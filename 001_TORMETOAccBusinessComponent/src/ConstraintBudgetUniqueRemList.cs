/*
 * Checks that no two summary lines share the same budget type, department, account and summary
 * text, comparing text under the collation given to the constructor. Each target is first compared
 * with the other targets. It is then compared with the existing-line list passed in or, when that
 * list is null, with the context's SourceCoreList. The first duplicate found sets error 009 and
 * ends the scan.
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
using System;

namespace TORMETO.Acc.BusinessComponent
{
    // 摘要行の重複チェック
    internal sealed class ConstraintBudgetUniqueRemList : IBusinessConstraint
    {
        /// <summary>
        /// StringTool.Equals uses this collation, so whether two summaries count as equal follows
        /// the database's comparison rules.
        /// </summary>
        private DatabaseCollationType CollationType
        {
            get;
            set;
        }

        /// <summary>
        /// Existing summary lines to compare against; null makes Check fetch through the context
        /// and compare with SourceCoreList instead.
        /// </summary>
        private List<BEBudgetRemItem> RemItemList
        {
            get;
            set;
        }

        /// <summary>
        /// Lines being registered; they are checked against each other and against the existing
        /// lines.
        /// </summary>
        private List<BEBudgetRemItem> TargetRemItemList
        {
            get;
            set;
        }

        public ConstraintBudgetUniqueRemList(List<BEBudgetRemItem> remItemList, List<BEBudgetRemItem> targetRemItemList, DatabaseCollationType collationType)
        {
            this.CollationType = collationType;
            this.RemItemList = remItemList;
            this.TargetRemItemList = targetRemItemList;
        }

        public void Check(BCMethodContext methodContext)
        {
            BCBudgetMethodContext bcContext = methodContext as BCBudgetMethodContext;
            if (bcContext == null)
            {
                return;
            }

            if (this.RemItemList == null)
            {
                // The context's Retrieve is called only in this case; the later branch then
                // compares against bcContext.SourceCoreList.
                bcContext.Retrieve(0, true);
            }

            // The result of Exists is not used. Returning true from the delegate only stops the
            // scan at the first error, so at most one error 009 is set.
            this.TargetRemItemList.Exists(
                delegate(BEBudgetRemItem targetRemItem)
                {
                    // Reset for each outer target. The inner scan also visits the target itself,
                    // which gives the first match, so a second match means another line with the
                    // same key. For example, two lines for BuId 5 and KmkId 3 with equal summaries
                    // reach a count of 2.
                    int sameHojoCount = 0;
                    if (this.TargetRemItemList.Exists(
                        delegate(BEBudgetRemItem remItem)
                        {
                            if (remItem.BudgetType == targetRemItem.BudgetType &&
                                remItem.BuId == targetRemItem.BuId &&
                                remItem.KmkId == targetRemItem.KmkId &&
                                StringTool.Equals(remItem.Summary, targetRemItem.Summary, this.CollationType))
                            {
                                sameHojoCount++;
                            }
                            if (sameHojoCount >= 2)
                            {
                                return true;
                            }
                            return false;
                        }))
                    {
                        bcContext.SetConstraintError("009", ErrorMessageConstraint.GetUniqueNameMessage3("摘要行", "登録"));
                        return true;
                    }

                    // DB に存在するリストと突合する
                    if (this.RemItemList == null)
                    {
                        // With no existing budget rows loaded there is nothing to compare, so this
                        // target passes.
                        if (bcContext.SourceCoreList == null)
                        {
                            return false;
                        }

                        if (bcContext.SourceCoreList.Count == 0)
                        {
                            return false;
                        }

                        if (bcContext.SourceCoreList.Exists(
                            delegate(BEBudgetCore remItem)
                            {
                                return remItem.BudgetType == targetRemItem.BudgetType &&
                                    remItem.BuId == targetRemItem.BuId &&
                                    remItem.KmkId == targetRemItem.KmkId &&
                                    StringTool.Equals(remItem.Summary, targetRemItem.Summary, this.CollationType);
                            }))
                        {

                            bcContext.SetConstraintError("009", ErrorMessageConstraint.GetUniqueNameMessage3("摘要行", "登録"));
                            return true;
                        }
                    }
                    else
                    {
                        if (this.RemItemList.Exists(
                            delegate(BEBudgetRemItem remItem)
                            {
                                return remItem.BudgetType == targetRemItem.BudgetType &&
                                    remItem.BuId == targetRemItem.BuId &&
                                    remItem.KmkId == targetRemItem.KmkId &&
                                    StringTool.Equals(remItem.Summary, targetRemItem.Summary, this.CollationType);
                            }))
                        {
                            bcContext.SetConstraintError("009", ErrorMessageConstraint.GetUniqueNameMessage3("摘要行", "登録"));
                            return true;
                        }
                    }
                    return false;
                });
        }
    }
}
