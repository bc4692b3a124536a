/*
 * Validation rules for budget data and their summary lines, each run as a constraint against a
 * budget method context. Exception-style checks throw TormetoBCException when a required input is
 * null. The exchange-order checks point the context's Target at each of the two rows being swapped
 * in turn and run a shared check on each. The remaining checks look up the referenced department,
 * account and summary rows, test their lock state, and test whether a summary key (budget type,
 * department, account, summary text) is already taken, recording errors on the context instead of
 * throwing.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    #region 例外チェック処理

    /// ---------------------------------------------------------------
    /// <summary>
    ///     予算一括配信対象とする部門ID一覧 Not Null Check </summary>
    /// ---------------------------------------------------------------
    internal sealed class ExceptionConstraintReflectRemTargetBuListNotNull : IBusinessConstraint
    {
        /// ---------------------------------------------------------------
        /// <summary>
        ///     Entity表示名 </summary>
        /// ---------------------------------------------------------------
        private string m_EntityName;
        /// ---------------------------------------------------------------
        /// <summary>
        ///     予算一括配信対象とする部門ID一覧未指定例外チェック処理クラス </summary>
        /// <param name="entityName">
        ///     Entity表示名 </param>
        /// ---------------------------------------------------------------
        public ExceptionConstraintReflectRemTargetBuListNotNull(string entityName)
        {
            this.m_EntityName = entityName;
        }
        /// ---------------------------------------------------------------
        /// <summary>
        ///     予算一括配信対象とする部門ID一覧未指定例外チェック </summary>
        /// <param name="methodContext">
        ///     メソッドコンテキスト </param>
        /// ---------------------------------------------------------------
        public void Check(BCMethodContext methodContext)
        {
            BCBudgetMethodContext bcContext = methodContext as BCBudgetMethodContext;
            if (!(methodContext is BCBudgetMethodContext))
            {
                AccExceptionFactory.CreateArgumentException("methodContext");
            }

            // A null department list throws with the entity name given to the constructor; an
            // empty list passes.
            if (bcContext.ReflectRemTargetBuIdList == null)
            {
                throw new TormetoBCException(ErrorMessageException.GetNotNullMessage(this.m_EntityName));
            }
        }
    }

    /// ---------------------------------------------------------------
    /// <summary>
    ///     表示順交換対象RemItem Natul Not Null Check </summary>
    /// ---------------------------------------------------------------
    internal sealed class ExceptionConstraintExchangeOrderNotNull : IBusinessConstraint
    {
        public void Check(BCMethodContext methodContext)
        {
            // キャストしてそのまま利用
            BCBudgetMethodContext bcContext = methodContext as BCBudgetMethodContext;
            if (bcContext == null){return;}

            var constraint = new ExceptionConstraintNotNull();
            // Target is saved and swapped to each exchange row in turn so the ordinary not-null
            // check can be reused for both. The finally block restores it even when that check
            // throws.
            IBusinessEntityBase backup = bcContext.Target;
            try
            {
                // Target1 is checked first, so if its check throws, Target2 is never checked.
                bcContext.Target = bcContext.ExchangeOrderTarget1;
                constraint.Check(bcContext);
                bcContext.Target = bcContext.ExchangeOrderTarget2;
                constraint.Check(bcContext);
            }
            finally
            {
                bcContext.Target = backup;
            }
        }
    }

    /// ---------------------------------------------------------------
    /// <summary>
    ///     表示順交換対象RemItem Natul Spec Check </summary>
    /// ---------------------------------------------------------------
    internal sealed class ExceptionConstraintExchangeOrderSpec : IBusinessConstraint
    {
        public void Check(BCMethodContext methodContext)
        {
            // キャストしてそのまま利用
            BCBudgetMethodContext bcContext = methodContext as BCBudgetMethodContext;
            if (bcContext == null){return;}

            var constraint = new ExceptionConstraintSpec();
            // Uses the same swap-and-restore pattern as the not-null check above, but runs the
            // spec check on both exchange rows.
            IBusinessEntityBase backup = bcContext.Target;
            try
            {
                bcContext.Target = bcContext.ExchangeOrderTarget1;
                constraint.Check(bcContext);
                bcContext.Target = bcContext.ExchangeOrderTarget2;
                constraint.Check(bcContext);
            }
            finally
            {
                bcContext.Target = backup;
            }
        }
    }

    /// ---------------------------------------------------------------
    /// <summary>
    ///     Natul Not Null Check </summary>
    /// ---------------------------------------------------------------
    internal sealed class ExceptionConstraintBudgetInitializeNotNull : IBusinessConstraint
    {
        /// ---------------------------------------------------------------
        /// <summary>
        ///     予算区分リスト </summary>
        /// ---------------------------------------------------------------
        private List<BudgetType> BudgetTypeList
        {
            get;
            set;
        }
        /// <summary>
        /// The list is only stored here; Check throws on null, while an empty list passes.
        /// </summary>
        public ExceptionConstraintBudgetInitializeNotNull(List<BudgetType> budgetTypes)
        {
            this.BudgetTypeList = budgetTypes;
        }
        public void Check(BCMethodContext methodContext)
        {
            if (this.BudgetTypeList == null)
            {
                // The message carries the context's ExceptionErrorCode.
                throw new TormetoBCException(string.Format("指定した予算区分リストに null が設定されています。({0})", methodContext.ExceptionErrorCode));
            }
        }
    }

    #endregion

    #region 存在チェック

    /// ---------------------------------------------------------------
    /// <summary>
    ///     Existence Ref Master Check </summary>
    /// ---------------------------------------------------------------
    internal sealed class ConstraintBudgetExistRefMaster : IBusinessConstraint
    {
        public void Check(BCMethodContext methodContext)
        {
            BCBudgetMethodContext bcContext = methodContext as BCBudgetMethodContext;
            if (bcContext == null){return;}
            // The account lookup runs only after the department lookup succeeds.
            if (!bcContext.RetrieveBu()) return;    // リトリーブ対象のMasterが存在しなければ処理終了
            bcContext.RetrieveKmk();                // エラー指定されているならConetxt上にエラーを設置
        }
    }

    /// ---------------------------------------------------------------
    /// <summary>
    ///     Existence Ref Remの取得 </summary>
    /// ---------------------------------------------------------------
    internal sealed class ConstraintBudgetExistRefRem : IBusinessConstraint
    {
        /// ---------------------------------------------------------------
        /// <summary>
        ///     表示順検索フラグ </summary>
        /// ---------------------------------------------------------------
        public bool IsSearchByRemOrder
        {
            get;
            set;
        }
        public void Check(BCMethodContext methodContext)
        {
            BCBudgetMethodContext bcContext = methodContext as BCBudgetMethodContext;
            if (bcContext == null){return;}
            string entityName = string.Empty ;
            BEBudgetRemItem condition = new BEBudgetRemItem();
            BEBudget target            = methodContext.Target as BEBudget;
            // ExchangeOrderTarget1 becomes the condition object itself, not a copy. This branch
            // and the budget branch both force IsSearchByRemOrder to false, and because it is a
            // property of this instance the change lasts beyond this call.
            if (bcContext.ExchangeOrderTarget1 != null)
            {
                condition   = bcContext.ExchangeOrderTarget1;
                entityName = "摘要行";
                this.IsSearchByRemOrder = false;
            }
            else if (target != null)
            {
                condition.BudgetType  = target.BudgetType ;
                condition.BuId        = target.BuId;
                condition.KmkId       = target.KmkId;
                condition.Summary     = target.Summary;
                entityName            = "予算データ";
                this.IsSearchByRemOrder = false;
            }
            else
            {
                // Only a summary-line target copies SummaryOrder, and this branch keeps
                // IsSearchByRemOrder as the caller set it. When none of the three sources applies,
                // the condition stays empty and entityName stays the empty string.
                BEBudgetRemItem remItemTarget = methodContext.Target as BEBudgetRemItem ;
                if (remItemTarget != null)
                {
                    condition.BudgetType   = remItemTarget.BudgetType ;
                    condition.BuId = remItemTarget.BuId;
                    condition.KmkId        = remItemTarget.KmkId;
                    condition.Summary      = remItemTarget.Summary;
                    condition.SummaryOrder = remItemTarget.SummaryOrder;
                    entityName = "摘要行";
                }
            }

            // A null or empty summary skips the lookup, so no error is raised for it.
            if (!string.IsNullOrEmpty(condition.Summary))
            {
                if (!bcContext.RetrieveRemItem(condition, this.IsSearchByRemOrder, true, false))
                {
                    methodContext.SetConstraintError("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(entityName, "摘要"));
                }
            }

            // When present, the second exchange row is always looked up with fixed arguments
            // rather than IsSearchByRemOrder. A miss reports the same error 007 under the entity
            // name chosen above.
            if (bcContext.ExchangeOrderTarget2 != null)
            {
                if (!bcContext.RetrieveRemItem(bcContext.ExchangeOrderTarget2, false, true, true))
                {
                    methodContext.SetConstraintError("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(entityName, "摘要"));
                }
            }
        }
    }

    #endregion

    #region マスタロックチェック

    /// ---------------------------------------------------------------
    /// <summary>
    ///     部門／勘定科目Lockチェック </summary>
    /// ---------------------------------------------------------------
    internal sealed class ConstraintBudgetRemItemMasterLock : IBusinessConstraint
    {
        /// <summary>
        /// Checks department lock state either for the target's own department or, when a bulk
        /// department list is set, for every listed department. The account lock is checked
        /// afterwards in both cases.
        /// </summary>
        public void Check(BCMethodContext methodContext)
        {
            BCBudgetMethodContext bcContext         = methodContext as BCBudgetMethodContext;
            BEBudgetRemItem       REMItemTarget = methodContext.Target as BEBudgetRemItem;

            if (bcContext == null || REMItemTarget == null){return;}

            // 一括修正設定されている場合は一括修正の部門を見る。
            if ((bcContext.ReflectRemTargetBuIdList == null))
            {
                // A department id of 0 skips the single-department check.
                if (REMItemTarget.BuId > 0)
                {
                    if (!bcContext.RetrieveBu()) return;
                    if (bcContext.Bu.BuLockType != MasterLockType.None)
                    {
                        methodContext.SetConstraintError("011", ErrorMessageConstraint.GetMasterLockMessage2("摘要行", "部門", "登録"));
                    }
                }
            }
            else
            {
                if (!bcContext.RetrieveBuList()) return;
                // Ids not found in BuList are skipped. The loop does not stop early, so
                // SetConstraintError is called once for each locked department.
                foreach (int buId in bcContext.ReflectRemTargetBuIdList)
                {
                    BEBu target = bcContext.BuList.Find(bu => bu.Id == buId);
                    if (target != null)
                    {
                        if (target.BuLockType != MasterLockType.None)
                        {
                            methodContext.SetConstraintError("011", ErrorMessageConstraint.GetMasterLockMessage2("摘要行", "部門", "登録"));
                        }
                    }
                }
            }

            // Reached even after a department lock error, so the account can add its own 011
            // error. A failed account lookup ends the check.
            if (!bcContext.RetrieveKmk()) return;

            if (bcContext.Kmk.KmkLockType != MasterLockType.None)
            {
                methodContext.SetConstraintError("011", ErrorMessageConstraint.GetMasterLockMessage2("摘要行", "勘定科目", "登録"));
            }
        }
    }

    #endregion

    #region 同一キーチェック

    /// ---------------------------------------------------------------
    /// <summary>
    ///     Unique Remキー 重複チェック  </summary>
    /// ---------------------------------------------------------------
    internal sealed class ConstraintBudgetUniqueRem : IBusinessConstraint
    {
        /// ---------------------------------------------------------------
        /// <summary>
        ///     データベース照合種類 </summary>
        /// ---------------------------------------------------------------
        private DatabaseCollationType CollationType
        {
            get;
            set;
        }

        /// ---------------------------------------------------------------
        /// <summary>
        ///     配列チェック 摘要行情報一覧 </summary>
        /// ---------------------------------------------------------------
        private List<BEBudgetRemItem> RemItemList
        {
            get;
            set;
        }

        /// ---------------------------------------------------------------
        /// <summary>
        ///     更新フラグ </summary>
        /// ---------------------------------------------------------------
        private bool IsUpdate
        {
            get;
            set;
        }

        /// <summary>
        /// remItemList sets the mode of Check: when null, the key is compared against stored rows;
        /// otherwise it is compared against the list. isUpdate matters only in the stored-row mode.
        /// </summary>
        public ConstraintBudgetUniqueRem(List<BEBudgetRemItem> remItemList , DatabaseCollationType  collationType , bool isUpdate)
        {
            this.RemItemList    = remItemList;
            this.CollationType  = collationType;
            this.IsUpdate       = isUpdate;
        }

        public void Check(BCMethodContext methodContext)
        {
            BCBudgetMethodContext bcContext = methodContext as BCBudgetMethodContext;
            if (bcContext == null){return;}

            // Only summary-line targets are checked; any other target passes silently.
            BEBudgetRemItem remItem = methodContext.Target as BEBudgetRemItem;
            if (remItem == null){return;}

            // 配列チェックで入力した摘要情報が指定されていない場合
            if (this.RemItemList == null)
            {
                // リトリーブしてきたデータと比較
                if (bcContext.Retrieve(0, true))
                {
                    // Retrieve(0, true) must succeed and return rows. On insert, any retrieved row
                    // counts as a duplicate.
                    if (bcContext.SourceCoreList != null && bcContext.SourceCoreList.Count > 0)
                    {
                        bool isDup = true;
                        // On update, a duplicate exists only if some retrieved row differs from
                        // SourceRemItem1 in budget type, department, account or summary, compared
                        // under CollationType. If the only retrieved row is the one being edited,
                        // every field matches, the lambda returns false, Exists is false and no
                        // error is set.
                        if (this.IsUpdate)
                        {
                            isDup = bcContext.SourceCoreList.Exists(target =>
                                {
                                    if (target.BudgetType == bcContext.SourceRemItem1.BudgetType
                                        && target.BuId      == bcContext.SourceRemItem1.BuId
                                        && target.KmkId     == bcContext.SourceRemItem1.KmkId
                                        && StringTool.Equals(target.Summary , bcContext.SourceRemItem1.Summary , this.CollationType))
                                    {
                                        return false;
                                    }

                                    return true;
                                });
                        }

                        if (isDup)
                        {
                            methodContext.SetConstraintError("009", ErrorMessageConstraint.GetUniqueNameMessage3("摘要行", "登録"));
                        }
                    }
                }
            }
            else
            {
                // 指定されている場合は一覧内で重複チェック
                bool isDup = this.RemItemList.Exists(target =>
                    {
                        // In list mode the target is a duplicate if any list row matches it on all
                        // four keys. For example, two rows that share a budget type, department 3,
                        // account 10 and a summary equal under the collation give error 009.
                        if (target.BudgetType == remItem.BudgetType
                            && target.BuId    == remItem.BuId
                            && target.KmkId   == remItem.KmkId
                            && StringTool.Equals(target.Summary , remItem.Summary , this.CollationType))
                        {
                            return true;
                        }

                        return false;
                    });

                if (isDup)
                {
                    methodContext.SetConstraintError("009", ErrorMessageConstraint.GetUniqueNameMessage3("摘要行", "登録"));
                }
            }
        }
    }

    #endregion
}
