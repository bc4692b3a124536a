using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 登録更新削除などの処理を行います。
    /// </summary>
    [ExceptionContext("過年度実績データ", "BCPZA", ServerLayerType.BusinessComponent)]
    [LoggingContext()]
    [SessionContext(SessionMode.None)]
    [OperationLogContext()]
    public class BCPastZan : ContextBoundObject, IBCPastZanInternal, IBCPastZan
    {
        #region 定数
        /// <summary>
        /// 項目の名称を表す文字列。
        /// </summary>
        internal const string Info = "過年度実績データ";

        /// <summary>
        /// エラーメッセージに表示するためのエラーコードを表現する文字列。
        /// </summary>
        internal const string ErrCode = "BCPZA";

        /// <summary>
        /// 不明なエラーを表現するエラーコード。
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        /// 更新メソッドのコード。
        /// </summary>
        private const string MethodCode_Modify = "BCPZA020";

        /// <summary>
        /// 検索メソッドのコード。
        /// </summary>
        private const string MethodCode_Find = "BCPZA050";

        /// <summary>
        /// 項目数取得メソッドのコード。
        /// </summary>
        private const string MethodCode_GetCount = "BCPZA070";

        /// <summary>
        /// データ領域データ件数取得メソッドのコード。
        /// </summary>
        private const string MethodCode_GetDataCount = "BCPZA071";

        /// <summary>
        /// 残高リスト取得メソッドのコード。
        /// </summary>
        private const string MethodCode_GetBalanceList = "BCPZA305";

        /// <summary>
        /// 一括登録メソッドのコード。
        /// </summary>
        private const string MethodCode_BatchCreate = "BCPZA601";

        /// <summary>
        /// 一括消去メソッドのコード。
        /// </summary>
        private const string MethodCode_BatchErase = "BCPZA701";

        /// <summary>
        /// データ領域から再集計メソッドのコード。
        /// </summary>
        private const string MethodCode_CalculateFromDataArea = "BCPZA652";

        /// <summary>
        /// 貸借区分存在メソッドのコード。
        /// </summary>
        private const string MethodCode_ContainsCRKmk_Internal = "BCPZA915";

        /// <summary>決算引継メソッドコード。</summary>
        private const string MethodCode_UpdateAnnual = "BCPZA951";

        /// <summary>補助金額から反映メソッドのコード。</summary>
        private const string MethodCode_ReflectKmkMoneyFromHojo = "BCPZA656";

        /// <summary>消費税課税区分と消去科目を元に消費税金額を相殺するメソッドのコード。</summary>
        private const string MethodCode_AdjustTaxKmkPastZan = "BCPZA664";

        /// <summary>月度と仕訳区分の整合性をチェック。</summary>
        private sealed class ExceptionConstraintMonthClass : IBusinessConstraint
        {
            /// <summary>
            /// The two message lines are joined with Environment.NewLine before string.Format runs,
            /// so {0} (the journal class name) and {1} (the allowed month text) are filled in one
            /// call across both lines.
            /// </summary>
            private const string ErrorMessageFirstLine = "過年度実績データの仕訳区分に [{0}] が設定されています。";
            private const string ErrorMessageSecondLine = "月度に '{1}' を指定してください。";

            /// <summary>
            /// Applies to single-entity calls only: when the context's Target is not a BEPastZan
            /// the check returns silently, so a collection call can reuse it by setting Target to
            /// each element in turn.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BEPastZan bePastZan = methodContext.Target as BEPastZan;

                if (bePastZan == null)
                {
                    return;
                }

                string strErrMessage = string.Empty;

                // An opening-balance row (JournalClass.Kisyu) must carry month 0. Only zero versus
                // nonzero is tested; the range "1～12" appears solely in the message text, so a
                // month such as 13 passes this check.
                if (bePastZan.JournalClass == JournalClass.Kisyu
                        && bePastZan.Month != 0)
                {
                    strErrMessage = string.Format(ErrorMessageFirstLine + Environment.NewLine + ErrorMessageSecondLine,
                                                        JournalClassEx.ToStringEx(JournalClass.Kisyu),
                                                        "0");
                }
                // The two conditions cannot both hold, so at most one message is built. Example: a
                // non-opening row with Month 0 produces a message naming that row's own journal
                // class and "1～12".
                if (bePastZan.JournalClass != JournalClass.Kisyu
                        && bePastZan.Month == 0)
                {
                    strErrMessage = string.Format(ErrorMessageFirstLine + Environment.NewLine + ErrorMessageSecondLine,
                                                           JournalClassEx.ToStringEx(bePastZan.JournalClass),
                                                           "1～12");
                }
                // The failure is thrown as a TormetoBCException at Warning level rather than
                // recorded on the result, so the first bad row stops the whole call.
                if (!string.IsNullOrEmpty(strErrMessage))
                {
                    throw new TormetoBCException(strErrMessage, System.Diagnostics.EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>過年度期間の設定が存在するかをチェック。</summary>
        private sealed class ExceptionConstraintCheckPastCompTerm : IBusinessConstraint
        {
            /// <summary>
            /// Chooses the past year to validate from the first available source: the single Target
            /// entity, then a report Condition, then TargetYearBefore; with none of these present
            /// it does nothing. Only the Target path supplies a month, so the per-month check
            /// applies only to single-entity writes.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCPastZanMethodContext context = methodContext as BCPastZanMethodContext;
                if (context == null)
                {
                    return;
                }
                YearBefore yearBefore = YearBefore.Current;
                int month = 0;
                if (context.Target != null)
                {
                    BEPastZan bePastZan = context.Target as BEPastZan;
                    yearBefore = bePastZan.YearBefore;
                    month = bePastZan.Month;
                }
                else if (context.Condition != null)
                {
                    // The Condition is cast to BEPastZanReportCondition, so this constraint is
                    // added only by methods whose condition has that type.
                    yearBefore = (context.Condition as BEPastZanReportCondition).YearBefore;
                }
                else if (context.TargetYearBefore.HasValue)
                {
                    yearBefore = context.TargetYearBefore.Value;
                }
                else
                {
                    return;
                }

                // RetrievePastCompTerm reports whether a term exists for the chosen year; the
                // checks below read the loaded term from context.PastCompTerm, and ModifyCore
                // relies on the same loaded term later to turn a month number into a stored
                // IntDate.
                if (!context.RetrievePastCompTerm(yearBefore))
                {
                    throw new TormetoBCException("過年度会計期間が登録されていません。",
                                            System.Diagnostics.EventLogEntryType.Warning);
                }
                // A term whose start or end is IntDate.Empty counts as not set up, even though it
                // exists.
                if (context.PastCompTerm.StartDate == IntDate.Empty ||
                    context.PastCompTerm.EndDate == IntDate.Empty)
                {
                    throw new TormetoBCException("過年度会計期間が有効ではありません。",
                                            System.Diagnostics.EventLogEntryType.Warning);
                }
                // Month 0 skips this test. Otherwise the first month range with the same month
                // number decides: for example Month 4 with a range whose State is false throws the
                // "month not enabled" warning.
                if (month > 0 &&
                    context.PastCompTerm.PastMonthRangeList.Find(target => target.Month == month).State == false)
                {
                    throw new TormetoBCException(string.Format("過年度会計期間の{0}月度は有効に設定されていません。", month)
                                            , System.Diagnostics.EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>過年度実績データの消費税計算区分の変更が可能かをチェック。</summary>
        private sealed class ExceptionConstraintTaxCalcMode : IBusinessConstraint
        {
            /// <summary>
            /// Opening-balance rows must use TaxCalcMode.NoCalc; any other mode is rejected with a
            /// Warning exception. Non-opening rows are not examined.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BEPastZan bePastZan = methodContext.Target as BEPastZan;

                if (bePastZan == null)
                {
                    return;
                }

                if (bePastZan.JournalClass == JournalClass.Kisyu
                     && bePastZan.TaxCalcMode != TaxCalcMode.NoCalc)
                {
                    throw new TormetoBCException("過年度実績データの仕訳区分に [期首残高] が設定されています。" + Environment.NewLine + "税計算モードに [税計算しない] を指定してください。",
                                             System.Diagnostics.EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>消費税額指定が可能かをチェック。</summary>
        private sealed class ExceptionConstraintTaxMoney : IBusinessConstraint
        {
            /// <summary>
            /// Opening-balance rows may not carry a tax amount: any nonzero TaxMoney on a Kisyu row
            /// throws. Negative amounts are rejected as well, since only inequality with zero is
            /// tested.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BEPastZan bePastZan = methodContext.Target as BEPastZan;

                if (bePastZan == null)
                {
                    return;
                }

                if (bePastZan.JournalClass == JournalClass.Kisyu
                     && bePastZan.TaxMoney != 0)
                {
                    throw new TormetoBCException("過年度実績データの仕訳区分に [期首残高] が設定されています。" + Environment.NewLine + "消費税額は指定できません。",
                                             System.Diagnostics.EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>過年度会計期間の設定が存在するかをチェック。</summary>
        private sealed class ExceptionConstraintCheckPastCompTermList : IBusinessConstraint
        {
            /// <summary>
            /// Batch version of the past-term check used by BatchCreate: it validates every
            /// registered term once instead of once per row, and loads the term list that
            /// BatchCreate later turns into month dictionaries.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCPastZanMethodContext context = methodContext as BCPastZanMethodContext;

                if (context == null)
                {
                    return;
                }
                // RetrievePastCompTermList fills context.PastCompTermList; both the month
                // validation below and the conversion in BatchCreate read that list.
                if (!context.RetrievePastCompTermList())
                {
                    throw new TormetoBCException("過年度会計期間が登録されていません。"
                                            , System.Diagnostics.EventLogEntryType.Warning);
                }

                // One list per past year collects the distinct month numbers that the target rows
                // actually use, so only months really being written are checked against the term's
                // enabled flags.
                List<int> yearBefore1MonthList = new List<int>();
                List<int> yearBefore2MonthList = new List<int>();
                List<int> yearBefore3MonthList = new List<int>();
                List<int> yearBefore4MonthList = new List<int>();

                // Exists is used as a loop with early exit: each row's month is added to its
                // year's list, and the scan stops once all four lists hold 12 distinct months,
                // because no further row can add anything. Opening rows (Month 0) are skipped
                // since they need no month range.
                context.Targets.Exists(
                        bePastZan =>
                        {
                            if (bePastZan.Month == 0)
                            {
                                return false;
                            }

                            List<int> targetList = null;
                            switch (bePastZan.YearBefore)
                            {
                                case YearBefore.Before1Year:
                                    targetList = yearBefore1MonthList;
                                    break;
                                case YearBefore.Before2Year:
                                    targetList = yearBefore2MonthList;
                                    break;
                                case YearBefore.Before3Year:
                                    targetList = yearBefore3MonthList;
                                    break;
                                case YearBefore.Before4Year:
                                    targetList = yearBefore4MonthList;
                                    break;
                            }
                            // Contains keeps each list free of duplicates, so Count reaches 12
                            // only when twelve different months were seen; for example 30 rows all
                            // in month 5 of one year leave that year's list at a single entry.
                            if (targetList.Contains(bePastZan.Month) == false)
                            {
                                targetList.Add(bePastZan.Month);
                            }
                            if (yearBefore1MonthList.Count == 12
                                && yearBefore2MonthList.Count == 12
                                && yearBefore3MonthList.Count == 12
                                && yearBefore4MonthList.Count == 12)
                            {
                                return true;
                            }
                            return false;
                        });

                // The predicate always returns false, so Exists walks every registered term. A
                // term with an empty start or end date throws here even if no target row uses that
                // year.
                context.PastCompTermList.Exists(
                    pastCompTerm =>
                    {

                        if (pastCompTerm.StartDate == IntDate.Empty || pastCompTerm.EndDate == IntDate.Empty)
                        {
                            throw new TormetoBCException("過年度会計期間が有効ではありません。",
                                                    System.Diagnostics.EventLogEntryType.Warning);
                        }

                        List<int> targetMonthList = null;
                        switch (pastCompTerm.YearBefore)
                        {
                            case YearBefore.Before1Year:
                                targetMonthList = yearBefore1MonthList;
                                break;
                            case YearBefore.Before2Year:
                                targetMonthList = yearBefore2MonthList;
                                break;
                            case YearBefore.Before3Year:
                                targetMonthList = yearBefore3MonthList;
                                break;
                            case YearBefore.Before4Year:
                                targetMonthList = yearBefore4MonthList;
                                break;
                        }

                        // For each month range of the term that is disabled, the check throws if
                        // any target row of the same year uses that month. Example: Before2Year
                        // month 7 disabled and one row dated Before2Year month 7 gives the warning
                        // for month 7.
                        pastCompTerm.PastMonthRangeList.ForEach(
                            targetMonthRange =>
                            {

                                if (targetMonthRange.State == false && targetMonthList.Contains(targetMonthRange.Month))
                                {
                                    throw new TormetoBCException(string.Format("過年度会計期間の{0}月度は有効に設定されていません。"
                                                                            , targetMonthRange.Month),
                                                            System.Diagnostics.EventLogEntryType.Warning);
                                }
                            }
                         );

                        return false;
                    }
                );
            }
        }

        /// <summary>過年度実績データ一覧の各データの月度、消費税計算区分、消費税額をチェック。</summary>
        private sealed class ExceptionConstraintCollectionPastZanEntityCheck : IBusinessConstraint
        {
            /// <summary>
            /// Runs the three single-entity checks (month/journal class, tax mode, tax amount) over
            /// every row of Targets by pointing bcContext.Target at each row in turn, because those
            /// checks read only Target.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCPastZanMethodContext bcContext = methodContext as BCPastZanMethodContext;

                if (bcContext == null)
                {
                    return;
                }

                ExceptionConstraintMonthClass checkMonthClass = new ExceptionConstraintMonthClass();
                ExceptionConstraintTaxCalcMode checkTaxCalcMode = new ExceptionConstraintTaxCalcMode();
                ExceptionConstraintTaxMoney checkTaxMoney = new ExceptionConstraintTaxMoney();

                // Target is saved so it can be restored after the loop; constraints that run later
                // in the same context would otherwise see the last list element as Target.
                IBusinessEntityBase temp = bcContext.Target;
                bcContext.Targets.ForEach(
                        target =>
                        {
                            bcContext.Target = target;
                            bcContext.CheckConstraint(checkMonthClass);
                            bcContext.CheckConstraint(checkTaxCalcMode);
                            bcContext.CheckConstraint(checkTaxMoney);
                        }
                    );
                bcContext.Target = temp;
            }
        }

        /// <summary>使用しない勘定科目かをチェック。</summary>
        private sealed class ConstraintCollectionUnusedKmk : IBusinessConstraint
        {
            /// <summary>
            /// Batch version of the unused-account check. If the account dictionary cannot be
            /// loaded the check returns without error, leaving the rest of the constraints to
            /// report the problem.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCPastZanMethodContext bcContext = methodContext as BCPastZanMethodContext;

                if (bcContext == null)
                {
                    return;
                }
                if (!bcContext.RetrieveKmkDictionary())
                {
                    return;
                }

                IBusinessEntityBase temp = bcContext.Target;
                bcContext.Targets.ForEach(
                        targetPastZan =>
                        {
                            bcContext.Target = targetPastZan;
                            // Kmk is cleared before each row's lookup so that the account examined
                            // always belongs to the current row and not to the row before it.
                            bcContext.Kmk = null;
                            if (!bcContext.RetrieveKmk(targetPastZan.KmkId))
                            {
                                return;
                            }
                            // An account with UseMode false is recorded through SetConstraintError
                            // with code "305" instead of being thrown, so the loop continues and
                            // every offending row adds its own message.
                            if (!bcContext.Kmk.UseMode)
                            {
                                bcContext.SetConstraintError("305", string.Format("勘定科目 '{0} {1}' の使用区分は [使用しない] に設定されているため、{2}を登録できません。", bcContext.Kmk.Code, bcContext.Kmk.Name, BCPastZan.Info));
                            }
                        }
                    );

                bcContext.Target = temp;
            }
        }

        /// <summary>使用しない勘定科目かをチェック。</summary>
        private sealed class ConstraintUnusedKmk : IBusinessConstraint
        {
            /// <summary>
            /// Single-row version used by ModifyCore and UpdateAnnual: it looks up the Target row's
            /// account and records error "305" when that account is marked as not in use; a failed
            /// lookup ends the check without an error.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCPastZanMethodContext bcContext = methodContext as BCPastZanMethodContext;
                BEPastZan beTargetPastZan = bcContext.Target as BEPastZan;

                if (bcContext == null || beTargetPastZan == null)
                {
                    return;
                }

                if (!bcContext.RetrieveKmk(beTargetPastZan.KmkId))
                {
                    return;
                }

                if (!bcContext.Kmk.UseMode)
                {
                    bcContext.SetConstraintError("305", string.Format("勘定科目 '{0} {1}' の使用区分は [使用しない] に設定されているため、{2}を登録できません。", bcContext.Kmk.Code, bcContext.Kmk.Name, BCPastZan.Info));
                }
            }
        }

        /// <summary>
        /// Names of the database constraints on the past-balance table; every catch block compares
        /// ReferenceConstraintException.Constraint against the three foreign-key names to pick
        /// which master the error message should mention.
        /// </summary>
        internal static class DbConstraints
        {
            public const string PK_PastZan = "PK_PastZan";
            public const string FK_PastZan_BuId = "FK_PastZan_BuId";
            public const string FK_PastZan_KmkId = "FK_PastZan_KmkId";
            public const string FK_PastZan_HojoId = "FK_PastZan_HojoId";
        }
        #endregion

        #region 登録メソッド

        /// <summary>
        /// 過年度実績データを登録します。
        /// </summary>
        /// <param name="bePastZan">過年度実績データ情報。</param>
        /// <returns>過年度実績データ情報を格納したビジネスエンティティ。</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BIPastZanResult Modify(BEPastZan bePastZan)
        {
            // Public single-row entry point: runs every check, lets the tax-account row be
            // generated automatically, and passes null for all master entities so that the context
            // and its constraints load them themselves.
            return this.ModifyCore(bePastZan, true, true, null, null, null, null, null, null);
        }

        /// <summary>
        /// 過年度実績データを登録・更新・削除します。
        /// </summary>
        /// <param name="bePastZan">過年度実績データ情報。</param>
        /// <param name="allCheck">すべてのチェックを行う場合はTrue。</param>
        /// <param name="autoTaxZanInsert">消費税科目の過年度実績データも更新する場合はTrue。</param>
        /// <param name="beComp">会社情報。</param>
        /// <param name="bePastCompTerm">過年度会計期間情報。</param>
        /// <param name="beKmk">勘定科目情報。</param>
        /// <param name="beHojo">補助科目情報。</param>
        /// <param name="beBu">部門情報。</param>
        /// <param name="beCommonBu">共通部門情報。</param>
        /// <returns>過年度実績データ情報を格納したビジネスエンティティ。</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        private BIPastZanResult ModifyCore(BEPastZan bePastZan, bool allCheck, bool autoTaxZanInsert, BEComp beComp, BEPastCompTerm bePastCompTerm, BEKmk beKmk, BEHojo beHojo, BEBu beBu, BEBu beCommonBu)
        {
            // The result object is handed to the method context; CheckConstraints returns that
            // same result, and later SetConstraintError calls write into it.
            BIPastZanResult results = new BIPastZanResult();
            BCPastZanMethodContext methodContext = new BCPastZanMethodContext(results);

            methodContext.Target = bePastZan;
            methodContext.MethodCode = MethodCode_Modify;
            methodContext.Bu = beBu;
            methodContext.Kmk = beKmk;
            methodContext.Hojo = beHojo;
            methodContext.Comp = beComp;
            methodContext.PastCompTerm = bePastCompTerm;
            // Constraint order matters: the not-null and specification checks come first so the
            // later checks can read the entity's fields without failing on a null or malformed
            // row.
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            if (allCheck)
            {
                // The lock check runs only when allCheck is true; with BuId 0 the row spans no
                // single department, so AllIdLocked asks for the all-department lock state instead
                // of one department's.
                methodContext.Constraints.Add(new ExceptionConstraintLocked() { AllIdLocked = (bePastZan != null) && (bePastZan.BuId == 0) });
            }
            // Besides validating the year and month, this check makes sure
            // methodContext.PastCompTerm is loaded, which the write loop below needs to convert
            // the month number into a dated IntDate.
            methodContext.Constraints.Add(new ExceptionConstraintCheckPastCompTerm());
            methodContext.Constraints.Add(new ExceptionConstraintMonthClass());
            methodContext.Constraints.Add(new ExceptionConstraintTaxCalcMode());
            methodContext.Constraints.Add(new ExceptionConstraintTaxMoney());
            methodContext.Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Register));
            methodContext.Constraints.Add(new ConstraintUnusedKmk());
            methodContext.Constraints.Add(new ConstraintPastZanAllRefMaster());
            // All constraints run here in the order added; on Error the method returns before
            // anything is read from or written to the past-balance table.
            results = methodContext.CheckConstraints() as BIPastZanResult;
            if (results.Status == BusinessStatus.Error)
            {
                return results;
            }

            // 共通部門が指定されていない場合は取得する
            BEBu commonBu = beCommonBu;
            // The common department is fetched only when the caller did not supply one, so batch
            // callers can avoid repeating the lookup for every row.
            if (commonBu == null)
            {
                commonBu = BCFactory.Instance.CreateBCBu().GetCommonBu().Target;
            }
            // When the company does not manage departments, or manages them for the
            // profit-and-loss side only, a non-opening row sent with BuId 0 is stored under the
            // common department. Opening rows keep BuId 0.
            if (methodContext.Comp.BuManageMode == BuManageMode.NotManage
                || methodContext.Comp.BuManageMode == BuManageMode.PL)
            {
                if ((bePastZan.JournalClass != JournalClass.Kisyu) && (bePastZan.BuId == 0))
                {
                    bePastZan.BuId = commonBu.Id;
                }
            }

            // 消費税勘定科目の場合は「0:税計算しない」で登録する
            if (methodContext.Kmk.KmkAttributeLinkNumber == 11150100 ||
                methodContext.Kmk.KmkAttributeLinkNumber == 12120420)
            {
                bePastZan.TaxCalcMode = TaxCalcMode.NoCalc;
            }

            // The select condition reuses the row's department, year, journal class and manage
            // class and sets IsOmitHojo, so it describes where the existing row for this row's
            // account and sub-account, and for the tax account, would be found.
            var daPastZan = DAFactory.Instance.CreateDAPastZan();
            var selectCondition = new BEPastZanReportCondition()
            {
                BuId = bePastZan.BuId,
                YearBefore = bePastZan.YearBefore,
                JournalClass = bePastZan.JournalClass,
                ManageClass = bePastZan.ManageClass,
                IsOmitHojo = true
            };

            // 登録済みの過年度実績データコア情報
            BEPastZanCore currentCore = null;
            // Only with allCheck is the existing stored row looked up; without it currentCore
            // stays null, so the row is always inserted and no previously stored tax amount is
            // backed out of the tax account.
            if (allCheck)
            {
                // Select returns all months for the account and sub-account; Find picks the one
                // whose IntDate month part equals the row's Month, for example Month 5 matches a
                // stored Month of Y*10000+500.
                currentCore = daPastZan.Select(selectCondition, bePastZan.KmkId, bePastZan.HojoId, true).Find(target => target.Month.Month == bePastZan.Month);
            }

            // 更新対象の過年度実績データと登録済みデータの組
            var targetPairList = new List<KeyValuePair<BEPastZan, BEPastZanCore>>();
            // Each pair holds the row to write and its stored counterpart, or null when nothing is
            // stored yet; the write loop inserts for null and updates by Id otherwise.
            targetPairList.Add(new KeyValuePair<BEPastZan, BEPastZanCore>(bePastZan, currentCore));

            // 消費税科目の過年度実績データ
            BEPastZan taxKmkPastZan = null;
            // A tax-account row is generated only for an account-level row (HojoId 0) that is not
            // an opening balance, so sub-account rows and opening balances never touch the tax
            // accounts.
            if (autoTaxZanInsert && bePastZan.HojoId == 0 && bePastZan.JournalClass != JournalClass.Kisyu)
            {
                int taxClassId = 0;
                // The tax class is taken from the side matching the account's debit/credit mode;
                // it stays 0 for any other mode.
                switch (bePastZan.DrCrMode)
                {
                    case DrCrMode.Dr:
                        taxClassId = methodContext.Kmk.DrTaxClassId;
                        break;
                    case DrCrMode.Cr:
                        taxClassId = methodContext.Kmk.CrTaxClassId;
                        break;
                }

                var cndTaxClass = new BETaxClassCondition();
                cndTaxClass.Id = taxClassId;
                cndTaxClass.ByCache = true;
                // The tax class is read from cache by Id, and the first returned entry's Code
                // decides which tax account receives the tax amount.
                var resultTaxClass = BCFactory.Instance.CreateBCTaxClass().Find(cndTaxClass);

                int taxKmkId = BCJournalTool.GetTaxKmkId(methodContext, resultTaxClass.Target[0].Code);
                // Nothing is generated when no tax account applies (Id 0) or when the account
                // being written is itself that tax account.
                if (taxKmkId > 0 && taxKmkId != methodContext.Kmk.Id)
                {
                    // RetrieveComp must succeed before the tax accounts are read from the context;
                    // if it fails, the method returns whatever the context has put in the result
                    // and writes nothing.
                    if (!methodContext.RetrieveComp())
                    {
                        return results;
                    }

                    // The tax account's stored row for the same department, year, journal class,
                    // manage class and month is read so the new totals can be derived from it.
                    BEPastZanCore taxKmkCore = daPastZan.Select(selectCondition, taxKmkId, 0, true).Find(target => target.Month.Month == bePastZan.Month);

                    BEKmk taxKmk = null;
                    // The tax account entity is chosen by comparing Ids with the context's two tax
                    // accounts, so the generated row takes the right debit/credit mode.
                    if (methodContext.KaribaraiZei.Id == taxKmkId)
                    {
                        taxKmk = methodContext.KaribaraiZei;
                    }
                    else if (methodContext.KariukeZei.Id == taxKmkId)
                    {
                        taxKmk = methodContext.KariukeZei;
                    }

                    // CreatePastZan copies department, year, manage class and journal class from
                    // the select condition and, when a stored row exists, starts from its signed
                    // Money and TaxMoney, so the adjustments below are applied to the current
                    // totals.
                    taxKmkPastZan = CreatePastZan(selectCondition, bePastZan.Month, 0, taxKmk, taxKmkCore, TaxCalcMode.NoCalc);
                    targetPairList.Add(new KeyValuePair<BEPastZan, BEPastZanCore>(taxKmkPastZan, taxKmkCore));

                    // 登録済みの消費税額を消費税科目から戻す
                    if (currentCore != null)
                    {
                        // Backing out moves the amount stored on the old row (its DrTaxMoney minus
                        // CrTaxMoney, seen from the tax account's side) from Money into TaxMoney.
                        // Example: tax account on the debit side, old row DrTax 100 and CrTax 0,
                        // tax Money 500 becomes 400 and TaxMoney rises by 100.
                        switch (taxKmkPastZan.DrCrMode)
                        {
                            case DrCrMode.Dr:
                                taxKmkPastZan.Money -= (currentCore.DrTaxMoney - currentCore.CrTaxMoney);
                                taxKmkPastZan.TaxMoney += (currentCore.DrTaxMoney - currentCore.CrTaxMoney);
                                break;
                            case DrCrMode.Cr:
                                taxKmkPastZan.Money -= (currentCore.CrTaxMoney - currentCore.DrTaxMoney);
                                taxKmkPastZan.TaxMoney += (currentCore.CrTaxMoney - currentCore.DrTaxMoney);
                                break;
                        }
                    }

                    // 今回の消費税額を消費税科目へ反映する
                    if (taxKmkPastZan.DrCrMode == bePastZan.DrCrMode)
                    {
                        taxKmkPastZan.Money += bePastZan.TaxMoney;
                        taxKmkPastZan.TaxMoney -= bePastZan.TaxMoney;
                    }
                    else
                    {
                        taxKmkPastZan.Money -= bePastZan.TaxMoney;
                        taxKmkPastZan.TaxMoney += bePastZan.TaxMoney;
                    }
                }
            }

            try
            {
                // Both the row and the generated tax row go through the same write path, so the
                // zero-amount rule and the insert/update choice apply to both.
                targetPairList.ForEach(
                        targetPair =>
                        {
                            BEPastZan targetPastZan = targetPair.Key;

                            // 金額が0円の場合は、登録済みデータを削除する
                            if ((targetPastZan.Money == 0) && (targetPastZan.TaxMoney == 0))
                            {
                                // A row whose Money and TaxMoney are both 0 is never stored: the
                                // stored row, if any, is deleted, and nothing is inserted when
                                // none exists.
                                if (targetPair.Value != null)
                                {
                                    DAFactory.Instance.CreateDAPastZan().Delete(targetPair.Value.Id);
                                }
                                return;
                            }

                            // 過年度実績データコア情報を作成し、過年度実績データ情報の情報をセットする
                            BEPastZanCore bePastZanCore = new BEPastZanCore();
                            bePastZanCore.YearBefore = targetPastZan.YearBefore;
                            // Opening balances are stored with Month 0. Other rows take the year
                            // from the term's month range, for example month 4 in range year Y
                            // gives Y*10000+400, leaving the day part 00.
                            if (targetPastZan.JournalClass == JournalClass.Kisyu)
                            {
                                bePastZanCore.Month = (IntDate)0;
                            }
                            else
                            {
                                // The first enabled or disabled range with the same month number
                                // is used; the past-term constraint has already refused disabled
                                // months for the main row.
                                BEPastMonthRange bePastMonthRange = methodContext.PastCompTerm.PastMonthRangeList.Find(target => target.Month == targetPastZan.Month);
                                bePastZanCore.Month = new IntDate(bePastMonthRange.Year * 10000 + targetPastZan.Month * 100);
                            }
                            bePastZanCore.JournalClass = targetPastZan.JournalClass;
                            // MonthClass is derived from the built IntDate and journal class, so
                            // it must be set after both of them.
                            bePastZanCore.MonthClass = BEJournalTool.GetMonthClass(bePastZanCore.Month, bePastZanCore.JournalClass);
                            bePastZanCore.ManageClass = targetPastZan.ManageClass;
                            bePastZanCore.TaxCalcMode = targetPastZan.TaxCalcMode;
                            bePastZanCore.BuId = targetPastZan.BuId;
                            bePastZanCore.KmkId = targetPastZan.KmkId;
                            bePastZanCore.HojoId = targetPastZan.HojoId;
                            // Only the columns of the row's own side are filled; the other side
                            // stays at its default, so a debit row with Money 700 is stored as
                            // DrMoney 700 and CrMoney untouched.
                            switch (targetPastZan.DrCrMode)
                            {
                                case DrCrMode.Dr:// 借方科目
                                    bePastZanCore.DrMoney = targetPastZan.Money;
                                    bePastZanCore.DrTaxMoney = targetPastZan.TaxMoney;
                                    break;
                                case DrCrMode.Cr:// 貸方科目
                                    bePastZanCore.CrMoney = targetPastZan.Money;
                                    bePastZanCore.CrTaxMoney = targetPastZan.TaxMoney;
                                    break;
                            }

                            // Insert returns the stored entity; on update the existing Id is
                            // copied over so the new values replace the stored row rather than
                            // adding a second one.
                            if (targetPair.Value == null)
                            {
                                bePastZanCore = DAFactory.Instance.CreateDAPastZan().Insert(bePastZanCore);
                            }
                            else
                            {
                                bePastZanCore.Id = targetPair.Value.Id;
                                int updateCount = 0;
                                bePastZanCore = DAFactory.Instance.CreateDAPastZan().Update(bePastZanCore, out updateCount);
                            }
                        }
                    );
            }
            catch (ReferenceConstraintException ex)
            {
                // Only the three foreign-key names are mapped to a "007" message naming the
                // department, account or sub-account master; the default branch rethrows so any
                // other database constraint failure propagates unchanged.
                ConstraintReferenceTo errorConst = null;

                switch (ex.Constraint)
                {
                    case BCPastZan.DbConstraints.FK_PastZan_BuId:
                        errorConst = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCPastZan.Info, "部門"));
                        break;
                    case BCPastZan.DbConstraints.FK_PastZan_KmkId:
                        errorConst = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCPastZan.Info, "勘定科目"));
                        break;
                    case BCPastZan.DbConstraints.FK_PastZan_HojoId:
                        errorConst = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCPastZan.Info, "補助科目"));
                        break;
                    default:
                        throw;
                }
                // The error result is built by the context and cast back to the result type of
                // this method; the method returns here without reaching Unlock.
                return (BIPastZanResult)methodContext.SetConstraintError(errorConst);
            }

            // Locks held by the context are released only after every write has succeeded.
            methodContext.Unlock();
            // The returned row carries any BuId or TaxCalcMode the method replaced, and
            // TaxKmkPastZan is null whenever no tax-account row was generated.
            results.Target = bePastZan;
            results.TaxKmkPastZan = taxKmkPastZan;
            return results;
        }

        #endregion

        #region 検索メソッド

        /// <summary>
        /// 過年度実績データ情報を指定して、該当する過年度実績データ情報を取得します。
        /// </summary>
        /// <param name="beCondition">過年度実績データ情報の取得条件。</param>
        /// <param name="kmkId">Id属性を指定するための勘定科目ID。</param>
        /// <param name="hojoId">Id属性を指定するための補助科目ID</param>
        /// <returns>該当する過年度実績データ情報を格納したビジネスエンティティ。</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEPastZan>> IBCPastZanInternal.Find_Internal(BEPastZanReportCondition beCondition, int kmkId, int hojoId)
        {
            // Reads stored rows for one account and sub-account under the given condition and
            // converts each into a signed BEPastZan; ReflectKmkMoneyFromHojo calls it to read
            // previous totals before rewriting them.
            BusinessEntityResult<List<BEPastZan>> results = new BusinessEntityResult<List<BEPastZan>>();

            BCPastZanMethodContext context = new BCPastZanMethodContext(results);

            context.Condition = beCondition;
            context.MethodCode = BCPastZan.MethodCode_Find;
            context.Constraints.Add(new ExceptionConstraintConditionSpec());
            results = context.CheckConstraints() as BusinessEntityResult<List<BEPastZan>>;
            if (results.Status == BusinessStatus.Error)
            {
                return results;
            }

            // The company record supplies DefaultKmkAttributePattern, which selects the account
            // list used to look up each row's debit/credit mode.
            if (!context.RetrieveComp())
            {
                return results;
            }

            BusinessEntityResult<List<BEKmk>> kmkResults = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition()
            {
                Pattern = context.Comp.DefaultKmkAttributePattern
            });
            // The dictionary is keyed by account Id; every stored row's KmkId must be present in
            // it, because the indexer below throws KeyNotFoundException for an unknown key.
            Dictionary<int, BEKmk> kmkDic = kmkResults.Target.ToDictionary(target => target.Id);

            List<BEPastZanCore> pastZanCoreTargetList = new List<BEPastZanCore>();
            pastZanCoreTargetList.AddRange(DAFactory.Instance.CreateDAPastZan().Select(beCondition, kmkId, hojoId));
            List<BEPastZan> pastZanTargetList = new List<BEPastZan>();
            pastZanCoreTargetList.ForEach(
                    bePastZanCore =>
                    {
                        BEKmk beKmk = kmkDic[bePastZanCore.KmkId];
                        // Passing null as the condition makes CreatePastZan take department, year,
                        // manage class and journal class from the stored row itself, and the month
                        // number comes from the row's IntDate.
                        pastZanTargetList.Add(CreatePastZan(null, bePastZanCore.Month.Month, bePastZanCore.HojoId, beKmk, bePastZanCore, bePastZanCore.TaxCalcMode));
                    }
                );

            // The converted rows go through the context's master-lock check before they are
            // returned.
            context.CheckMasterLock(pastZanTargetList);

            results.Target = pastZanTargetList;

            return results;
        }

        /// <summary>
        /// ビジネスエンティティを指定して、過年度実績データビジネスエンティティを取得します。
        /// </summary>
        /// <param name="beCondition">過年度実績データ情報の取得条件。</param>
        /// <param name="month">月。</param>
        /// <param name="hojoId">補助科目ID。</param>
        /// <param name="beKmk">勘定科目ビジネスエンティティ。</param>
        /// <param name="pastZanCore">過年度実績データコアビジネスエンティティ。</param>
        /// <param name="taxCalcModeBase">基本になる消費税計算区分。</param>
        /// <returns>過年度実績データ情報を格納したビジネスエンティティ。</returns>
        private static BEPastZan CreatePastZan(BEPastZanReportCondition beCondition, int month, int hojoId, BEKmk beKmk, BEPastZanCore pastZanCore, TaxCalcMode taxCalcModeBase)
        {
            // Builds a signed BEPastZan from a stored core row or from a condition. With a
            // condition, year, manage class and department come from it; without one they come
            // from the core, which must then be present.
            BEPastZan pastZanTarget = new BEPastZan();
            if (beCondition == null)
            {
                pastZanTarget.YearBefore = pastZanCore.YearBefore;
                pastZanTarget.ManageClass = pastZanCore.ManageClass;
                pastZanTarget.BuId = pastZanCore.BuId;
            }
            else
            {
                pastZanTarget.YearBefore = beCondition.YearBefore;
                pastZanTarget.ManageClass = beCondition.ManageClass;
                pastZanTarget.BuId = beCondition.BuId;
            }
            pastZanTarget.Month = month;
            // Month 0 always means an opening balance, whatever journal class the condition or
            // core carries.
            if (month == 0)
            {
                pastZanTarget.JournalClass = JournalClass.Kisyu;
            }
            else if (beCondition == null)
            {
                pastZanTarget.JournalClass = pastZanCore.JournalClass;
            }
            else
            {
                pastZanTarget.JournalClass = beCondition.JournalClass;
            }
            pastZanTarget.KmkId = beKmk.Id;
            pastZanTarget.HojoId = hojoId;
            pastZanTarget.DrCrMode = beKmk.DrCrMode;
            // The base tax mode is used only when no core is given; a stored core's own
            // TaxCalcMode replaces it.
            pastZanTarget.TaxCalcMode = taxCalcModeBase;

            if (pastZanCore != null)
            {
                pastZanTarget.TaxCalcMode = pastZanCore.TaxCalcMode;
                // The signed amount is the account side minus the other side. Example: core
                // DrMoney 1000 and CrMoney 300 give Money 700 for a debit account and -700 for a
                // credit account; the tax amounts follow the same rule.
                switch (beKmk.DrCrMode)
                {
                    case DrCrMode.Dr:
                        pastZanTarget.Money = (pastZanCore.DrMoney - pastZanCore.CrMoney);
                        pastZanTarget.TaxMoney = (pastZanCore.DrTaxMoney - pastZanCore.CrTaxMoney);
                        break;
                    case DrCrMode.Cr:
                        pastZanTarget.Money = (pastZanCore.CrMoney - pastZanCore.DrMoney);
                        pastZanTarget.TaxMoney = (pastZanCore.CrTaxMoney - pastZanCore.DrTaxMoney);
                        break;
                }
            }
            return pastZanTarget;
        }

        #endregion

        #region 項目数取得メソッド

        /// <summary>
        /// 過年度実績データ情報の取得条件に該当する件数を取得します。
        /// </summary>
        /// <param name="beCondition">過年度実績データ情報の取得条件。</param>
        /// <returns>過年度実績データ情報の取得条件に該当する件数。</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + MethodCode_GetCount + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessIntResult GetCount(BEPastZanCondition beCondition)
        {
            // Counts stored rows matching the condition; long Id filters are split into blocks so
            // that each count query stays within a fixed total number of Ids, and the block counts
            // are summed.
            BusinessIntResult results = new BusinessIntResult();

            BCMethodContext context = new BCPastZanMethodContext(results);

            context.Condition = beCondition;
            context.MethodCode = BCPastZan.MethodCode_GetCount;
            context.Constraints.Add(new ExceptionConstraintConditionSpec());
            results = context.CheckConstraints() as BusinessIntResult;
            if (results.Status == BusinessStatus.Error)
            {
                return results;
            }

            // A null condition or one with no account, sub-account or department Ids needs no
            // splitting and is counted with a single query.
            if ((beCondition == null) ||
                ((beCondition.KmkIdCollection.Count == 0) &&
                 (beCondition.HojoIdCollection.Count == 0) &&
                 (beCondition.BuIdCollection.Count == 0)))
            {
                results.BusinessValue = DAFactory.Instance.CreateDAPastZan().SelectCount(beCondition);
            }
            else
            {
                // Blocks are sized from a base of 600: accounts get up to 600 Ids, accounts plus
                // sub-accounts up to 1200, and all three together up to 1800 per query.
                int IN_LIMIT_500 = 600;
                int IN_LIMIT_2100 = IN_LIMIT_500 * 2;
                int IN_LIMIT_3000 = IN_LIMIT_500 * 3;
                // IN句に入れるIDをリスト化する。
                List<List<int>> blockKmkIdList = GetIdListBolcks(beCondition.KmkIdCollection, IN_LIMIT_500);
                // When the account Ids span several blocks, the largest block (600) is reserved;
                // otherwise the actual count is reserved. Example: 1000 account Ids give blocks of
                // 600 and 400 and reserve 600, leaving 600 for sub-account Ids.
                int remainKmkIdCount = (blockKmkIdList.Count > 1) ? IN_LIMIT_500 : beCondition.KmkIdCollection.Count;

                // Sub-account blocks use what remains of 1200. Example: 200 account Ids in one
                // block leave 1000 per sub-account block; 50 sub-account Ids then reserve 50, and
                // departments get 1800-200-50 = 1550 per block.
                List<List<int>> blockHojoIdList = GetIdListBolcks(beCondition.HojoIdCollection, IN_LIMIT_2100 - remainKmkIdCount);
                int remainHojoIdCount = (blockHojoIdList.Count > 1) ? (IN_LIMIT_2100 - remainKmkIdCount) : beCondition.HojoIdCollection.Count;

                // The budgets can never fall below 600 each, so a block size of zero cannot arise.
                List<List<int>> blockBuIdList = GetIdListBolcks(beCondition.BuIdCollection, IN_LIMIT_3000 - remainKmkIdCount - remainHojoIdCount);
                int pastZanCount = 0;

                //リストごとに条件をまとめるために、過年度実績データのコンディションをコピーする。
                BEPastZanCondition cloneCondition = beCondition.Clone();
                // The count runs once for every combination of one account block, one sub-account
                // block and one department block. Example: 2 account blocks, 1 sub-account block
                // and 3 department blocks give 6 count queries. The blocks do not overlap, so each
                // row is counted once.
                blockKmkIdList.ForEach(
                        kmkIdList =>
                        {
                            // A block whose first Id is 0 is the placeholder for an empty Id list;
                            // the clone's collection is then left as it is, which is empty because
                            // the original was empty.
                            if (kmkIdList[0] != 0)
                            {
                                cloneCondition.KmkIdCollection.Clear();
                                cloneCondition.KmkIdCollection.AddRange(kmkIdList);
                            }
                            blockHojoIdList.ForEach(
                                    hojoIdList =>
                                    {
                                        if (hojoIdList[0] != 0)
                                        {
                                            cloneCondition.HojoIdCollection.Clear();
                                            cloneCondition.HojoIdCollection.AddRange(hojoIdList);
                                        }
                                        blockBuIdList.ForEach(
                                                buIdList =>
                                                {
                                                    if (buIdList[0] != 0)
                                                    {
                                                        cloneCondition.BuIdCollection.Clear();
                                                        cloneCondition.BuIdCollection.AddRange(buIdList);
                                                    }
                                                    // The same cloned condition is reused across all
                                                    // queries; each level overwrites only its own Id
                                                    // collection before the inner loops run.
                                                    pastZanCount = pastZanCount + DAFactory.Instance.CreateDAPastZan().SelectCount(cloneCondition);
                                                }
                                            );
                                    }
                                );
                        }
                   );
                results.BusinessValue = pastZanCount;
            }
            return results;
        }

        /// <summary>
        /// ID一覧を分割します。
        /// </summary>
        /// <param name="targetIdCollection">ID一覧</param>
        /// <param name="blockMaxCount">ブロックのID取得上限</param>
        /// <returns>ブロックのID一覧のリスト</returns>
        private List<List<int>> GetIdListBolcks(List<int> targetIdCollection, int blockMaxCount)
        {
            // Splits an Id list into consecutive blocks of at most blockMaxCount. Example: 1300
            // Ids with a maximum of 600 give blocks of 600, 600 and 100.
            List<List<int>> resultIdCollection = new List<List<int>>();

            //指定数より大きな時はループしてブロックのID一覧に格納
            if (targetIdCollection.Count > blockMaxCount)
            {
                for (int count = 0; count < targetIdCollection.Count; count = count + blockMaxCount)
                {
                    // The last block takes whatever remains, so it may be shorter than the
                    // maximum.
                    if (targetIdCollection.Count <= count + blockMaxCount)
                    {
                        resultIdCollection.Add(targetIdCollection.GetRange(count, targetIdCollection.Count - count));
                    }
                    else
                    {
                        resultIdCollection.Add(targetIdCollection.GetRange(count, blockMaxCount));
                    }
                }
            }
            else if (targetIdCollection.Count > 0)
            {
                // A list no longer than the maximum is returned as the single block itself, not as
                // a copy.
                resultIdCollection.Add(targetIdCollection);
            }
            else
            {
                // An empty list yields one block containing only 0, so the caller's nested loops
                // still run once; the caller treats a leading 0 as "no filter on this field".
                resultIdCollection.Add(new List<int>() { 0 });
            }
            return resultIdCollection;
        }

        #endregion

        #region データ領域データ件数取得メソッド

        /// <summary>
        /// データ領域の過年度実績データ情報に該当する件数を取得します。
        /// </summary>
        /// <returns>データ領域の過年度実績データ情報に該当する件数。</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + MethodCode_GetDataCount + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessIntResult GetDataCount()
        {
            // Counts rows in the data area directly through the data access layer with no
            // constraints and no context.
            return new BusinessIntResult() { BusinessValue = DAFactory.Instance.CreateDAPastZan().SelectDataCount() };
        }

        #endregion

        #region 残高リスト取得メソッド

        /// <summary>
        /// 残高表で使用する勘定科目と補助科目毎の過年度実績データ残高情報を指定して、該当する過年度実績データ残高情報を取得します。
        /// </summary>
        /// <param name="beCondition">過年度実績データ情報の取得条件。</param>
        /// <param name="forUpdate">ロックを行う場合はTrueが指定されます。</param>
        /// <returns>該当する過年度実績データ残高情報を格納したビジネスエンティティ。</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + MethodCode_GetBalanceList + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityWithLockResult<List<BEPastZanReport>> GetBalanceList(BEPastZanReportCondition beCondition, bool forUpdate)
        {
            // Builds the balance report rows: one row per trial-balance axis entry, filled from
            // aggregated stored data, followed by a total row, with subtotals and the total
            // computed by BEPastZanReport.CalcLine.
            var results = new BusinessEntityWithLockResult<List<BEPastZanReport>>();

            var methodContext = new BCPastZanMethodContext(results);

            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_GetBalanceList;
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());
            // With forUpdate, a single department is locked when one is given (BuId > 0);
            // otherwise all locks are taken. The context's ExclusiveRecord is returned to the
            // caller at the end.
            if (forUpdate)
            {
                if ((beCondition != null) && (beCondition.BuId > 0))
                {
                    methodContext.Constraints.Add(new ConstraintBeginLock());
                }
                else
                {
                    methodContext.Constraints.Add(new ConstraintBeginAllLocks());
                }
            }
            // Validates the condition's past year and loads methodContext.PastCompTerm, whose
            // enabled month ranges later define the report columns.
            methodContext.Constraints.Add(new ExceptionConstraintCheckPastCompTerm());
            methodContext.Constraints.Add(new ConstraintPastZanExistRefBu());

            results = methodContext.CheckConstraints() as BusinessEntityWithLockResult<List<BEPastZanReport>>;
            if (results.Status == BusinessStatus.Error)
            {
                return results;
            }

            // PastComp,Compの取得
            if (!methodContext.RetrieveComp() ||
                !methodContext.RetrieveMasterLocks())
            {
                // Returns without a report when the company record or the master-lock information
                // cannot be loaded.
                return results;
            }

            //勘定科目のビジネスエンティティ取得
            var cndKmk = new BEKmkCondition();
            // Only accounts marked in use under the company's default pattern feed the axis, so
            // accounts not in use get no report row.
            cndKmk.Pattern = methodContext.Comp.DefaultKmkAttributePattern;
            cndKmk.UseMode = true;
            var resultsKmk = BCFactory.Instance.CreateBCKmk().Find(cndKmk);
            if (resultsKmk.Status == BusinessStatus.Error)
            {
                // On failure the inner result's code is passed on without its first eight
                // characters, and the inner result is kept as InnerResult; the four lookups that
                // follow handle errors the same way.
                methodContext.SetConstraintError(resultsKmk.ErrorCode.Substring(8), resultsKmk.ErrorMessage);
                results.InnerResult = resultsKmk;
                return results;
            }

            //補助科目のビジネスエンティティ取得
            var resultsHojo = BCFactory.Instance.CreateBCHojo().FindSimple(null);
            if (resultsHojo.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(resultsHojo.ErrorCode.Substring(8), resultsHojo.ErrorMessage);
                results.InnerResult = resultsHojo;
                return results;
            }

            //勘定科目属性グループのビジネスエンティティ取得
            var cndKAG = new BEKmkAttributeGroupCondition();
            cndKAG.Pattern = methodContext.Comp.DefaultKmkAttributePattern;
            cndKAG.ByCache = true;
            var resultsKAG = BCFactory.Instance.CreateBCKmkAttributeGroup().Find(cndKAG);
            if (resultsKAG.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(resultsKAG.ErrorCode.Substring(8), resultsKAG.ErrorMessage);
                results.InnerResult = resultsKAG;
                return results;
            }

            // 試算表パターン取得
            var cndBalancePattern = new BETrialBalancePatternCondition();
            cndBalancePattern.DataPattern = methodContext.Comp.DefaultKmkAttributePattern;

            // The first trial-balance pattern returned for the company's pattern is used as the
            // header for both the layout and the axis.
            var resultBalanceHeader = BCFactory.Instance.CreateBCTrialBalancePattern().Find(cndBalancePattern);
            if (resultBalanceHeader.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(resultBalanceHeader.ErrorCode.Substring(8), resultBalanceHeader.ErrorMessage);
                results.InnerResult = resultBalanceHeader;
                return results;
            }

            // 試算表編集・レイアウトを取得する。
            var beBalance = new BETrialBalanceLayoutAndEditCondition();
            // Chooses which statements appear. Balance sheet (BSType01) is included unless the
            // company manages departments for profit and loss only and a department is given; PL
            // and CR are included when departments are not managed or a department is given.
            beBalance.TrialBalanceHeaderId = resultBalanceHeader.Target[0].Id;
            if ((methodContext.Comp.BuManageMode != BuManageMode.PL)
                || (beCondition.BuId == 0))
            {
                beBalance.PaperTypeCollection.Add(PaperType.BSType01);
            }
            // Example: departments not managed gives BS, PL and CR; all-department mode with BuId
            // 0 gives BS only; profit-and-loss-only mode with BuId 5 gives PL and CR only.
            if ((methodContext.Comp.BuManageMode == BuManageMode.NotManage)
                || (beCondition.BuId > 0))
            {
                beBalance.PaperTypeCollection.Add(PaperType.PLType01);
                beBalance.PaperTypeCollection.Add(PaperType.CRType01);
            }
            beBalance.PaperTypeOperator = WhereQueryOperator.In;
            var resultsBalanceLayout = BCFactory.Instance.CreateBCTrialBalancePattern().FindLayout(beBalance);
            if (resultsBalanceLayout.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(resultsBalanceLayout.ErrorCode.Substring(8), resultsBalanceLayout.ErrorMessage);
                results.InnerResult = resultsBalanceLayout;
                return results;
            }

            // 試算表軸を取得する。
            var cndAxis = new BETrialBalanceAxisCondition() { Header = resultBalanceHeader.Target[0], LayoutList = resultsBalanceLayout.Target, KmkList = resultsKmk.Target, KmkAttributeGroupList = resultsKAG.Target, Option = AxisOptionFlags.SitekakuLimit, Comp = methodContext.Comp };
            // The axis is the ordered list of report lines (account rows and subtotal rows) that
            // the loop below turns into report rows one by one.
            var resultAxis = BCFactory.Instance.CreateBCTrialBalanceInternal().GetAxis_Internal(cndAxis);
            if (resultAxis.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(resultAxis.ErrorCode.Substring(8), resultAxis.ErrorMessage);
                results.InnerResult = resultAxis;
                return results;
            }

            //すべての補助科目
            List<BEHojoSimple> hojoList = resultsHojo.Target;

            List<BETrialBalanceAxis> targetAxisList = resultAxis.Target;

            List<BEPastMonthRange> monthRangeList = null;
            // In all-department mode with no department chosen there are no monthly columns, so
            // balance-sheet rows show only the opening (month 0) item; in every other case the
            // enabled month ranges become the columns.
            if (methodContext.Comp.BuManageMode == BuManageMode.All
                    && beCondition.BuId == 0)
            {
                monthRangeList = new List<BEPastMonthRange>();
            }
            else
            {
                monthRangeList = methodContext.PastCompTerm.PastMonthRangeList.FindAll(target => target.State);
            }

            // 大部門取得条件の場合
            BEPastZanReportCondition cloneCondition = beCondition.Clone();
            // Only the clone sent to the data layer has BuId 0 replaced by the common department;
            // beCondition still shows 0, which the later department tests depend on.
            if (cloneCondition.BuId == 0)
            {
                BusinessEntityResult<BEBu> commonBuResults = BCFactory.Instance.CreateBCBu().GetCommonBu();
                cloneCondition.BuId = commonBuResults.Target.Id;
            }

            // 部門IDの初期設定
            int targetBuId = 0;
            // 部門指定と部門管理区分が「１」の場合
            if ((beCondition.BuId > 0) && (methodContext.Comp.BuManageMode == BuManageMode.All))
            {
                // A specific department is passed separately only in all-department mode; in the
                // other modes targetBuId stays 0.
                targetBuId = beCondition.BuId;
            }

            // 税計算区分
            TaxCalcMode taxCalcBase = methodContext.Comp.TaxCalcMode;

            // 全部門データ集計フラグ
            bool allBuSum = false;
            // 全部門を集計する場合
            if ((methodContext.Comp.BuManageMode != BuManageMode.PL)
                    || (beCondition.BuId == 0))
            {
                // All departments are summed unless the company manages departments for profit and
                // loss only and a department was chosen.
                allBuSum = true;
            }

            // 過年度実績データの残高情報を取得する。
            List<BEPastZanReport> pastZanReportList = DAFactory.Instance.CreateDAPastZan().GetPastZanReportList(cloneCondition, monthRangeList, allBuSum, targetBuId, taxCalcBase);

            // The aggregated list is keyed by account Id, so the data layer must return at most
            // one report entry per account; ToDictionary throws on a duplicate key.
            Dictionary<int, BEPastZanReport> reportDic = pastZanReportList.ToDictionary(target => target.KmkId);

            // 部門ごとのマスタロック情報
            var buLockType = methodContext.GetTopBuMasterLock();

            // 出力する過年度残高試算表の明細行
            List<BEPastZanReport> reportTargetList = new List<BEPastZanReport>();
            // 補助金額からの計算行（明細を集計）
            List<BEPastZanReport> calcLineList = new List<BEPastZanReport>();

            Dictionary<int, BEPastZanReportHojo> hojoReportDic = null;

            // Groups every sub-account under its account Id so each account row can list its own
            // sub-accounts in one lookup.
            Dictionary<int, List<BEHojoSimple>> hojoListDictionary = new Dictionary<int, List<BEHojoSimple>>();
            hojoList.ForEach(
                    beHojo =>
                    {
                        List<BEHojoSimple> targetHojoList = null;
                        if (hojoListDictionary.ContainsKey(beHojo.KmkId))
                        {
                            targetHojoList = hojoListDictionary[beHojo.KmkId];
                        }
                        else
                        {
                            targetHojoList = new List<BEHojoSimple>();
                            hojoListDictionary.Add(beHojo.KmkId, targetHojoList);
                        }
                        targetHojoList.Add(beHojo);
                    }
                );

            // 試算表の軸分で繰り返し
            targetAxisList.ForEach(
                    target =>
                    {
                        // 過年度実績データの残高明細行を作成する
                        BEPastZanReport report = new BEPastZanReport();

                        // 科目行
                        if (target.DisplayItemType == DisplayItemType.Kmk)
                        {
                            BEPastZanReport reportTarget = null;
                            // Accounts with no stored data are still reported, with empty monthly
                            // items built for the statement type.
                            if (reportDic.ContainsKey(target.Kmk.Id))
                            {
                                reportTarget = reportDic[target.Kmk.Id];
                            }

                            report.DataType = DataType.Data;
                            report.KmkId = target.Kmk.Id;
                            report.KmkLockType = target.Kmk.KmkLockType;
                            // With a department chosen, its own lock type is shown; otherwise the
                            // top-level department lock obtained from the context is used.
                            if (beCondition.BuId != 0)
                            {
                                report.BuLockType = methodContext.Bu.BuLockType;
                            }
                            else
                            {
                                report.BuLockType = buLockType;
                            }
                            report.Kmk = target.Kmk;

                            // 月度データ
                            if (reportTarget != null)
                            {
                                // The stored monthly items are reused directly. For rows outside
                                // the balance sheet, the month 0 opening item is removed; Remove
                                // simply returns false when there is no such item.
                                report.MonthlyItem = reportTarget.MonthlyItem;

                                // 第一列〜第四列の場合
                                if (target.PaperType != PaperType.BSType01)
                                {
                                    // 月度が0のデータを対象外にする
                                    var targetMonthlyItem = report.MonthlyItem.Find(monthlyItem => monthlyItem.Month == 0);
                                    report.MonthlyItem.Remove(targetMonthlyItem);
                                }
                            }
                            else
                            {
                                // An empty set of items matching the statement type is added, so
                                // the report grid has the same columns for every account row.
                                report.MonthlyItem.AddRange(CreateMonthlyItemList(target.PaperType, monthRangeList, taxCalcBase));
                            }

                            // 消費税勘定科目の処理
                            if (report.Kmk.KmkAttributeLinkNumber == 11150100 ||
                                report.Kmk.KmkAttributeLinkNumber == 12120420)
                            {
                                //消費税勘定科目の消費税計算区分は「0:税計算しない」にすること。
                                report.MonthlyItem.ForEach(targetMonthlyItem => targetMonthlyItem.TaxCalcMode = TaxCalcMode.NoCalc);
                            }

                            // 補助科目を出力する場合
                            if (!beCondition.IsOmitHojo
                                    && report.KmkLockType != MasterLockType.Aggregation
                                    && report.BuLockType != MasterLockType.Aggregation
                                    && target.Kmk.HojoCount > 0)
                            {
                                // 補助月度データ
                                if (reportTarget != null && reportTarget.HojoList != null)
                                {
                                    // Stored sub-account figures are keyed by sub-account Id;
                                    // sub-accounts without stored data get empty items below.
                                    hojoReportDic = reportTarget.HojoList.ToDictionary(hojoReport => hojoReport.HojoId);
                                }
                                else
                                {
                                    hojoReportDic = new Dictionary<int, BEPastZanReportHojo>();
                                }

                                // Sub-account rows are emitted in the order of the sub-account
                                // master list, not in the order of the stored data.
                                hojoListDictionary[report.KmkId].ForEach(
                                        hojo =>
                                        {
                                            BEPastZanReportHojo beReportHojo = null;
                                            if (hojoReportDic.ContainsKey(hojo.Id))
                                            {
                                                beReportHojo = hojoReportDic[hojo.Id];
                                                // 第一列〜第四列の場合
                                                if (target.PaperType != PaperType.BSType01)
                                                {
                                                    // 月度が0のデータを対象外にする
                                                    var targetMonthlyItem = beReportHojo.MonthlyItem.Find(monthlyItem => monthlyItem.Month == 0);
                                                    // As for account rows, sub-account rows outside the
                                                    // balance sheet lose their month 0 item.
                                                    beReportHojo.MonthlyItem.Remove(targetMonthlyItem);
                                                }
                                            }
                                            else
                                            {
                                                beReportHojo = new BEPastZanReportHojo();
                                                beReportHojo.HojoId = hojo.Id;
                                                beReportHojo.MonthlyItem.AddRange(CreateMonthlyItemList(target.PaperType, monthRangeList, taxCalcBase));
                                            }

                                            if (beCondition.IsOmit0Yen)
                                            {
                                                // With IsOmit0Yen, a sub-account whose Money and
                                                // TaxMoney are zero in every month is not added to
                                                // the report.
                                                if (beReportHojo.MonthlyItem.Exists(monthlyItem => (monthlyItem.Money != 0) ||
                                                                                           (monthlyItem.TaxMoney != 0)) == false)
                                                {
                                                    return;
                                                }
                                            }

                                            report.HojoList.Add(beReportHojo);
                                        });
                            }

                            // 0円表示しない場合
                            if (beCondition.IsOmit0Yen)
                            {
                                // An account row is kept if any month is nonzero or if at least
                                // one sub-account row survived the zero filter; otherwise the
                                // lambda returns before the row is added to the list.
                                bool checkFlg =
                                    report.MonthlyItem.Exists(monthlyItem => (monthlyItem.Money != 0) ||
                                                                         (monthlyItem.TaxMoney != 0));

                                if (!checkFlg)
                                {
                                    checkFlg = report.HojoList.Count > 0;
                                }

                                if (!checkFlg)
                                {
                                    return;
                                }
                            }
                        }
                        else if (target.DisplayItemType == DisplayItemType.Subtotal)
                        {
                            // Subtotal rows start with empty monthly items and are remembered in
                            // calcLineList so the zero filter can drop them; their values are
                            // filled later by CalcLine.
                            report.DataType = DataType.Line;
                            report.DrCrMode = target.DrCrMode;
                            report.GroupTypeList = target.GroupTypeList;
                            report.ItemName = target.ItemName;

                            // 月度データ
                            report.MonthlyItem.AddRange(CreateMonthlyItemList(target.PaperType, monthRangeList, taxCalcBase));
                            calcLineList.Add(report);
                        }

                        // 過年度実績データの明細行をリストに追加する
                        reportTargetList.Add(report);
                    }
                );

            // 0円非表示の場合の明細行のチェック処理
            if (beCondition.IsOmit0Yen)
            {
                // With IsOmit0Yen, a subtotal row is removed when no remaining data row has an
                // account in any of the subtotal's group types. This reads each row's Kmk, so it
                // must run before Kmk is cleared.
                calcLineList.ForEach(report =>
                    {
                        // Example: a subtotal for one account group whose accounts were all
                        // dropped as zero has no matching data row and is removed.
                        if (!reportTargetList.Exists(target => (target.DataType == DataType.Data) && report.GroupTypeList.Exists(groupType => target.Kmk.IsGroupType(groupType))))
                        {
                            reportTargetList.Remove(report);
                        }
                    }
                );
            }

            // リストにデータが追加できた場合
            if (reportTargetList.Count > 0)
            {
                // 合計行
                BEPastZanReport lastReport = new BEPastZanReport();
                // The total row takes its column layout from the first statement type in the
                // collection, which is BS when it was included and PL otherwise, and uses NoCalc.
                lastReport.DataType = DataType.Total;
                // The total and the CalcLine step are added only when at least one row exists; an
                // empty list is returned without a total row.
                lastReport.MonthlyItem.AddRange(CreateMonthlyItemList(beBalance.PaperTypeCollection[0], monthRangeList, TaxCalcMode.NoCalc));
                reportTargetList.Add(lastReport);
                // 行計算を行う
                BEPastZanReport.CalcLine(reportTargetList);
                // 明細内の科目は返さないように初期化する
                reportTargetList.ForEach(target => target.Kmk = null);
            }

            // After CalcLine, the Kmk reference on every row is cleared, so callers receive the
            // Ids and lock types but not the account entities.
            results.Target = reportTargetList;
            // ExclusiveRecord carries the lock taken when forUpdate was set, so the caller can
            // write later under the same lock.
            results.ExclusiveRecord = methodContext.ExclusiveRecord;
            return results;
        }

        /// <summary>
        /// 過年度実績データ残高表の月度値リストを作成する。
        /// </summary>
        /// <param name="paperType">出力区分</param>
        /// <param name="monthRangeList">対象月度範囲情報リスト</param>
        /// <param name="taxCalcBase">基本になる消費税計算区分</param>
        /// <returns>過年度実績データ残高表の月度値リスト</returns>
        private static List<BEPastZanMonthlyItem> CreateMonthlyItemList(PaperType paperType, List<BEPastMonthRange> monthRangeList, TaxCalcMode taxCalcBase)
        {
            // 過年度実績データ残高表の月度値リスト
            List<BEPastZanMonthlyItem> monthlyItemList = new List<BEPastZanMonthlyItem>();

            // 貸借対照表の場合
            if (paperType == PaperType.BSType01)
            {
                // 過年度実績データ残高表の月度値情報(開始残高データ)
                BEPastZanMonthlyItem monthlyItem = new BEPastZanMonthlyItem();
                // Balance-sheet rows begin with an opening-balance item (month 0) that never takes
                // part in tax calculation.
                monthlyItem.Month = 0;
                monthlyItem.TaxCalcMode = TaxCalcMode.NoCalc;
                monthlyItemList.Add(monthlyItem);
            }
            // 対象月度範囲情報分で繰り返し
            monthRangeList.ForEach(
                    monthRange =>
                    {
                        // 過年度実績データ残高表の月度値情報	
                        BEPastZanMonthlyItem monthlyItem = new BEPastZanMonthlyItem();
                        // One item follows per month range in the given order, each using the base
                        // tax mode. Example: a balance sheet with 12 enabled months yields 13
                        // items, and a profit-and-loss statement yields 12.
                        monthlyItem.Month = monthRange.Month;
                        monthlyItem.TaxCalcMode = taxCalcBase;
                        monthlyItemList.Add(monthlyItem);
                    }
                 );
            return monthlyItemList;
        }

        #endregion

        #region 一括登録メソッド

        /// <summary>
        /// 過年度実績データを一括登録します。
        /// </summary>
        /// <param name="beComp">会社情報</param> 
        /// <param name="bePastZanList">過年度実績データ情報リスト。</param>
        /// <returns>処理実行結果情報を格納したビジネスエンティティ。</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = ErrCode + MethodCode_BatchCreate + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessResult BatchCreate(BEComp beComp, List<BEPastZan> bePastZanList)
        {
            // Inserts a list of rows in one database call after list-level checks; unlike
            // ModifyCore it neither looks up existing rows nor generates tax-account rows, and
            // rows with zero amounts are inserted as well.
            BusinessResult result = new BusinessResult();
            BCPastZanMethodContext methodContext = new BCPastZanMethodContext(result);

            methodContext.Targets = bePastZanList;
            methodContext.Comp = beComp;
            methodContext.MethodCode = MethodCode_BatchCreate;
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEPastZan>());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BEPastZan>());
            // All locks are taken before any list checks, so the checks and the insert run under
            // the same lock.
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());
            // Loads PastCompTermList and refuses months that are disabled in their term; the month
            // dictionaries built below come from that list.
            methodContext.Constraints.Add(new ExceptionConstraintCheckPastCompTermList());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionPastZanEntityCheck());
            // The account check calls RetrieveKmkDictionary on this context; KmkDic is read during
            // conversion to decide the tax mode.
            methodContext.Constraints.Add(new ConstraintCollectionPastZanMasterLock());
            methodContext.Constraints.Add(new ConstraintCollectionUnusedKmk());
            methodContext.Constraints.Add(new ConstraintCollectionPastZanRefKmkHojo());
            // The result of CheckConstraints is not reassigned here because the context writes
            // into the same result object that is returned.
            if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                return result;
            }

            // 共通部門ビジネスエンティティを作成する
            BEBu beCommonBu = new BEBu();
            // The common department is fetched only in the two modes that use it; in
            // all-department mode the empty BEBu created above is never read.
            if (methodContext.Comp.BuManageMode == BuManageMode.NotManage
                || methodContext.Comp.BuManageMode == BuManageMode.PL)
            {
                // 共通部門を取得する
                beCommonBu = BCFactory.Instance.CreateBCBu().GetCommonBu().Target;
            }

            // 過年度会計期間情報毎の過年度月度範囲情報のディクショナリ
            Dictionary<YearBefore, Dictionary<int, BEPastMonthRange>> monthDicYearKeyDic = new Dictionary<YearBefore, Dictionary<int, BEPastMonthRange>>();
            // Maps each past year to its month ranges keyed by month number, so each row's range
            // is a dictionary lookup; a repeated YearBefore in the term list would make Add throw.
            methodContext.PastCompTermList.ForEach(
                bePastCompTerm =>
                {
                    monthDicYearKeyDic.Add(bePastCompTerm.YearBefore, bePastCompTerm.PastMonthRangeList.ToDictionary(target => target.Month));
                }
            );

            // 過年度実績データ情報リストを過年度実績データコア情報リストに一括変換
            List<BEPastZanCore> pastZanCoreTargetList = bePastZanList.ConvertAll(
                    targetPastZan =>
                    {
                        //過年度実績データコア情報を作成し、過年度実績データ情報の情報をセットする
                        BEPastZanCore bePastZanCore = new BEPastZanCore();
                        bePastZanCore.YearBefore = targetPastZan.YearBefore;
                        if (targetPastZan.JournalClass == JournalClass.Kisyu)
                        {
                            bePastZanCore.Month = (IntDate)0;
                        }
                        else
                        {
                            // The dictionary lookup throws KeyNotFoundException when a row's year
                            // or month has no registered range.
                            BEPastMonthRange bePastMonthRange = monthDicYearKeyDic[bePastZanCore.YearBefore][targetPastZan.Month];
                            bePastZanCore.Month = new IntDate(bePastMonthRange.Year * 10000 + targetPastZan.Month * 100);
                        }
                        bePastZanCore.JournalClass = targetPastZan.JournalClass;
                        bePastZanCore.MonthClass = BEJournalTool.GetMonthClass(bePastZanCore.Month, bePastZanCore.JournalClass);
                        bePastZanCore.ManageClass = targetPastZan.ManageClass;
                        // Rows for the two tax accounts identified by their KmkAttributeLinkNumber
                        // are stored with NoCalc regardless of the mode the row carries.
                        if (methodContext.KmkDic[targetPastZan.KmkId].KmkAttributeLinkNumber == 11150100 ||
                            methodContext.KmkDic[targetPastZan.KmkId].KmkAttributeLinkNumber == 12120420)
                        {
                            // 消費税勘定科目の場合は「0:税計算しない」で登録する
                            bePastZanCore.TaxCalcMode = TaxCalcMode.NoCalc;
                        }
                        else
                        {
                            bePastZanCore.TaxCalcMode = targetPastZan.TaxCalcMode;
                        }
                        bePastZanCore.BuId = targetPastZan.BuId;
                        // Same department rule as in ModifyCore: non-opening rows without a
                        // department go to the common department when departments are not managed
                        // or are managed for profit and loss only.
                        if (methodContext.Comp.BuManageMode == BuManageMode.NotManage
                            || methodContext.Comp.BuManageMode == BuManageMode.PL)
                        {
                            if ((bePastZanCore.JournalClass != JournalClass.Kisyu) && (bePastZanCore.BuId == 0))
                            {
                                bePastZanCore.BuId = beCommonBu.Id;
                            }
                        }
                        bePastZanCore.KmkId = targetPastZan.KmkId;
                        bePastZanCore.HojoId = targetPastZan.HojoId;
                        switch (targetPastZan.DrCrMode)
                        {
                            case DrCrMode.Dr:// 借方科目
                                bePastZanCore.DrMoney = targetPastZan.Money;
                                bePastZanCore.DrTaxMoney = targetPastZan.TaxMoney;
                                break;
                            case DrCrMode.Cr:// 貸方科目
                                bePastZanCore.CrMoney = targetPastZan.Money;
                                bePastZanCore.CrTaxMoney = targetPastZan.TaxMoney;
                                break;
                        }
                        return bePastZanCore;
                    }
                );
            // 過年度実績データを一括登録する
            try
            {
                int resultCount;
                // All converted rows go into a single BatchInsert; the row count returned through
                // resultCount is not used.
                DAFactory.Instance.CreateDAPastZan().BatchInsert(pastZanCoreTargetList, out resultCount);
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo errorConst = null;

                switch (ex.Constraint)
                {
                    case BCPastZan.DbConstraints.FK_PastZan_BuId:
                        errorConst = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCPastZan.Info, "部門"));
                        break;
                    case BCPastZan.DbConstraints.FK_PastZan_KmkId:
                        errorConst = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCPastZan.Info, "勘定科目"));
                        break;
                    case BCPastZan.DbConstraints.FK_PastZan_HojoId:
                        errorConst = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCPastZan.Info, "補助科目"));
                        break;
                    default:
                        throw;
                }
                return methodContext.SetConstraintError(errorConst);
            }
            // Locks are released only after the insert succeeded; the foreign-key error path
            // returns before this point.
            methodContext.Unlock();
            return result;
        }

        #endregion

        #region 一括消去メソッド

        /// <summary>
        /// 過年度実績データを一括消去します。
        /// </summary>
        /// <param name="buId">部門ID。</param>
        /// <param name="kmkId">勘定科目ID。</param>
        /// <param name="hojoId">補助科目ID。</param>
        /// <param name="compTerm">会計期間。</param>
        /// <param name="manageClassList">管理区分情報リスト。</param>
        /// <returns>業務処理結果を表現したビジネスエンティティ。</returns>
        [MethodException(ExceptionVerbType.Erase, ErrCode = ErrCode + MethodCode_BatchErase + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        AccBusinessResult IBCPastZanInternal.BatchErase_Internal(int buId, int kmkId, int hojoId, BEPastCompTerm compTerm, List<ManageClass> manageClassList)
        {
            // The tax-account adjustment must run before the delete, because it reads the rows
            // about to be erased to find the tax amounts to take back out.
            AccBusinessResult result = new AccBusinessResult();

            // 消費税勘定に紐づく、課税区分勘定のみ処理
            AdjustTaxKmkPastZanByEraseKmk(buId, kmkId, hojoId, compTerm, manageClassList);

            // The same department, account, sub-account, term and manage-class filter used for the
            // adjustment is passed to the delete.
            DAFactory.Instance.CreateDAPastZan().BatchDelete(buId, kmkId, hojoId, compTerm, manageClassList);
            return result;
        }
        #endregion

        #region データ領域から再集計メソッド

        /// <summary>
        /// データ領域から再集計を実行します。
        /// </summary>
        /// <param name="yearBefore">前年度。</param>
        /// <param name="manageClass">管理区分。</param>
        /// <param name="dataAreaName">データ領域名。</param>
        /// <param name="isInTax">税込の場合はTrue。税抜の場合はFalse。</param>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_CalculateFromDataArea + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Calculate, "[データ領域 @AreaNameから再集計]を実行")]
        public BusinessResult CalculateFromDataArea(YearBefore yearBefore
            , ManageClass manageClass
            , string dataAreaName
            , bool isInTax)
        {
            // Only prior years Before1Year to Before4Year are valid; Current and any other value are refused.
            switch (yearBefore)
            {
                case YearBefore.Before1Year:
                case YearBefore.Before2Year:
                case YearBefore.Before3Year:
                case YearBefore.Before4Year:
                    break;

                default:
                    throw new TormetoArgumentException("yearBefore に不正な値が渡されました。");
            }

            // Only the listed manage classes are accepted; any other value is refused with
            // TormetoArgumentException before any lock is taken.
            switch (manageClass)
            {
                case ManageClass.NotManage:
                case ManageClass.Torihikisaki:
                case ManageClass.Bumon:
                case ManageClass.Project:
                case ManageClass.Dorito:
                case ManageClass.Sasimodoshi:
                case ManageClass.Bumon1:
                case ManageClass.Bumon2:
                case ManageClass.Bumon3:
                case ManageClass.Bumon4:
                case ManageClass.Bumon5:
                    break;

                default:
                    throw new TormetoArgumentException("manageClass に不正な値が渡されました。");
            }

            // This outer context exists only to take and release the all-department lock; the
            // recalculation itself runs in a second context inside CalculateFromDataAreaCore.
            BusinessResult results = new BusinessResult();

            BCPastZanMethodContext methodContext = new BCPastZanMethodContext(results);

            // The target year is stored on the context so that constraints which consult
            // TargetYearBefore can see it.
            methodContext.TargetYearBefore = yearBefore;

            methodContext.MethodCode = BCPastZan.MethodCode_CalculateFromDataArea;
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());
            results = methodContext.CheckConstraints() as BusinessResult;
            if (results.Status == BusinessStatus.Error)
            {
                return results;
            }

            // 会社マスタを取得する。
            var resultComp = BCFactory.Instance.CreateBPXComp().GetCache();
            // 全部門データを取得する。
            var resultBu = BCFactory.Instance.CreateBCBu().Find(null);
            // すべての勘定科目情報を取得する。
            var resultKmk = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition() { Pattern = resultComp.Target.Comp.DefaultKmkAttributePattern, UseMode = true });
            // すべての補助科目情報を取得する。
            var resultHojo = BCFactory.Instance.CreateBCHojo().Find(null);
            // Code comparison is switched on, and exactly one manage class is recalculated per
            // call.
            var calculateInfo = new CalculateFromDataAreaInfo();
            calculateInfo.ComparisonCode = true;
            calculateInfo.DataAreaName = dataAreaName;
            calculateInfo.IsInTax = isInTax;
            calculateInfo.ManageClassList = new List<ManageClass>() { manageClass };
            calculateInfo.YearBefore = yearBefore;
            // allCheck is true, so the core method runs its own checks on the past term and data
            // area; the previous-company entity and term are passed as null for the core's context
            // to resolve.
            results = this.CalculateFromDataAreaCore(true, calculateInfo, resultComp.Target, resultKmk.Target, resultHojo.Target, resultBu.Target, null, null);

            // The lock is released after the core method returns, whether the core reported an
            // error or not.
            methodContext.Unlock();

            // Fills the @AreaName placeholder of the operation log text declared on the method
            // with the data area name.
            CallContextAccessor.GetBPContext().SetOpLogSummary("@AreaName", dataAreaName);
            return results;
        }

        /// <summary>
        /// データ領域から過年度実績データを再集計します。
        /// </summary>
        /// <param name="allCheck">すべてのチェックを行う場合はTrue。</param>
        /// <param name="calculateInfo">データ領域データ取得時に必要なデータ。</param>
        /// <param name="beXComp">会社情報。</param>
        /// <param name="beKmkList">勘定科目一覧。</param>
        /// <param name="beHojoList">補助科目一覧。</param>
        /// <param name="beBuList">部門一覧。</param>
        /// <param name="pastAreaXComp">前年度会社情報。</param>
        /// <param name="bePastCompTerm">過年度会計期間情報。</param>
        /// <returns>処理実行結果情報。</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_CalculateFromDataArea + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        private BusinessResult CalculateFromDataAreaCore(bool allCheck, CalculateFromDataAreaInfo calculateInfo, BEXComp beXComp, List<BEKmk> beKmkList, List<BEHojo> beHojoList, List<BEBu> beBuList, BEXComp pastAreaXComp, BEPastCompTerm bePastCompTerm)
        {
            // Rebuilds all rows of one past year and the listed manage classes from a previous
            // data area: it checks the area when asked, loads that area's data into the context,
            // deletes the year's rows, builds new rows and inserts them in one batch.
            BusinessResult results = new BusinessResult();
            BCPastZanMethodContext methodContext = new BCPastZanMethodContext(results);

            // The context receives everything the data-area loader needs: year, manage classes,
            // area name, company, previous-area company, tax mode of that area, code-comparison
            // flag and past term.
            methodContext.TargetYearBefore = calculateInfo.YearBefore;
            methodContext.MethodCode = BCPastZan.MethodCode_CalculateFromDataArea;
            methodContext.ManageClassList = calculateInfo.ManageClassList;
            methodContext.PastDataAreaName = calculateInfo.DataAreaName;
            methodContext.Comp = beXComp.Comp;
            methodContext.PastXComp = pastAreaXComp;
            methodContext.IsInTax = calculateInfo.IsInTax;
            methodContext.CodeComparisonUpdate = calculateInfo.ComparisonCode;
            methodContext.PastCompTerm = bePastCompTerm;

            // Checks run only with allCheck; UpdateAnnual passes false because it already holds
            // the Before1Year term and the previous-area company.
            if (allCheck)
            {
                methodContext.Constraints.Add(new ExceptionConstraintCheckPastCompTerm());
                methodContext.Constraints.Add(new ConstraintExistPastDataArea(calculateInfo.DataAreaName));
                methodContext.Constraints.Add(new ConstraintPastDataAreaStatus(calculateInfo.DataAreaName));
                methodContext.Constraints.Add(new ConstraintPastDataAreaVersion());
                methodContext.Constraints.Add(new ConstraintCalcAreaUser());
                results = methodContext.CheckConstraints();
                if (results.Status == BusinessStatus.Error)
                {
                    return results;
                }
            }

            // 前年度データ領域のデータを読み込む
            methodContext.LoadPastAreaData();

            // After the previous area's data is loaded, any department or account locked for
            // aggregation there blocks the recalculation with error "012" before anything is
            // deleted.
            if (allCheck)
            {
                // 集計ロックされた部門がある場合
                if (methodContext.PastBuList.Exists(target => target.BuLockType == MasterLockType.Aggregation))
                {
                    methodContext.SetConstraintError("012", ErrorMessageConstraint.GetRefMasterLockMessage1("部門", "集計"));
                    return results;
                }
                // 集計ロックされた勘定科目がある場合
                if (methodContext.PastKmkList.Exists(target => target.KmkLockType == MasterLockType.Aggregation))
                {
                    methodContext.SetConstraintError("012", ErrorMessageConstraint.GetRefMasterLockMessage1("勘定科目", "集計"));
                    return results;
                }
            }

            // 対象年度・管理区分の過年度実績データを消去する
            DAFactory.Instance.CreateDAPastZan().BatchDelete(0, 0, 0, new BEPastCompTerm() { YearBefore = calculateInfo.YearBefore }, calculateInfo.ManageClassList);

            // 登録対象の過年度実績データコア情報を作成する
            List<BEPastZanCore> updateTargetList = methodContext.CreateUpdateTargetList(beXComp, beBuList, beKmkList, beHojoList);
            // The previous rows of the year and manage classes have just been deleted (0 for
            // department, account and sub-account and a term with only the year set) and the
            // replacement rows built; this reads the result the context writes to, so an error
            // recorded while building stops the method before the insert.
            if (results.Status == BusinessStatus.Error)
            {
                return results;
            }

            var daPastZan = DAFactory.Instance.CreateDAPastZan();
            try
            {
                // Two kinds of opening-balance rows built from the data area are dropped before
                // the insert.
                updateTargetList.RemoveAll(
                        target =>
                        {
                            // 期首残高は管理区分「初期値」のみ登録する
                            if (target.ManageClass != ManageClass.NotManage && target.JournalClass == JournalClass.Kisyu)
                            {
                                // Opening balances are kept only for ManageClass.NotManage; for
                                // example an opening row with ManageClass.Bumon is removed.
                                return true;
                            }
                            if (methodContext.Comp.BuManageMode != BuManageMode.All
                                && target.JournalClass == JournalClass.Kisyu
                                && target.BuId != 0)
                            {
                                // Outside all-department mode, opening balances are kept only
                                // without a department; for example an opening row with BuId 3 in
                                // profit-and-loss-only mode is removed.
                                return true;
                            }
                            return false;
                        }
                    );
                int resultCount;
                // The remaining rows go into a single BatchInsert.
                daPastZan.BatchInsert(updateTargetList, out resultCount);
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo errorConst = null;

                switch (ex.Constraint)
                {
                    case BCPastZan.DbConstraints.FK_PastZan_BuId:
                        errorConst = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCPastZan.Info, "部門"));
                        break;
                    case BCPastZan.DbConstraints.FK_PastZan_KmkId:
                        errorConst = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCPastZan.Info, "勘定科目"));
                        break;
                    case BCPastZan.DbConstraints.FK_PastZan_HojoId:
                        errorConst = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCPastZan.Info, "補助科目"));
                        break;
                    default:
                        throw;
                }
                return methodContext.SetConstraintError(errorConst);
            }
            return results;
        }

        /// <summary>
        /// データ領域データ取得時に必要なデータを格納しているクラス。 
        /// </summary>
        private class CalculateFromDataAreaInfo
        {
            /// <summary>過年度区分</summary>
            public YearBefore YearBefore { get; set; }

            /// <summary>管理区分一覧</summary>
            public List<ManageClass> ManageClassList { get; set; }

            /// <summary>データ領域名</summary>
            public string DataAreaName { get; set; }

            /// <summary>税込か</summary>
            public bool IsInTax { get; set; }

            /// <summary>
            /// コードを照合して更新するか。
            /// </summary>
            public bool ComparisonCode { get; set; }
        }

        #endregion

        #region 貸借区分存在メソッド

        /// <summary>
        /// 過年度実績データに貸借区分（DrCrMode）が「Cr」の存在をチェックします。
        /// </summary>
        /// <returns>業務処理結果。</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + MethodCode_ContainsCRKmk_Internal + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessBoolResult ContainsCRKmk_Internal()
        {
            // Reports whether any stored past-balance row belongs to a credit-side account, as
            // decided by the data layer.
            return new BusinessBoolResult() { BusinessValue = DAFactory.Instance.CreateDAPastZan().ExistsCRKmkPastZan() };
        }
        #endregion

        #region 決算引継メソッド

        /// <summary>
        /// 決算引継を実行します。<br />
        /// 過年度実績データに対する一括更新（決算時に使用）の際に使用されます。
        /// </summary>
        /// <param name="bePastZanList">過年度実績データのビジネスエンティティ。ここに期首残高の値が入る。</param>
        /// <param name="isInTax">前期が税込か。</param>
        /// <param name="reUpdate">全指定更新を行うか。</param>
        /// <param name="beKmkList">一時解除された勘定科目位置情報リスト。</param>
        /// <param name="beHojoList">補助科目一覧。</param>
        /// <param name="beBuList">部門一覧。</param>
        /// <param name="pastAreaBEXComp">前年度会社情報ビジネスエンティティ。</param>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_UpdateAnnual + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessResult IBCPastZanInternal.UpdateAnnual_Internal(List<BEPastZan> bePastZanList, bool isInTax, bool reUpdate, List<BEKmk> beKmkList, List<BEHojo> beHojoList, List<BEBu> beBuList, BEXComp pastAreaBEXComp)
        {
            // Year-end carry-over: rows of Before1Year to Before3Year are moved one slot older
            // with their Ids remapped to the new masters, checked row by row and inserted, and
            // then Before1Year is rebuilt from the previous data area for every manage class.
            BusinessResult results = new BusinessResult();
            BCPastZanMethodContext methodContext = new BCPastZanMethodContext(results);

            methodContext.Targets = bePastZanList;

            methodContext.MethodCode = BCPastZan.MethodCode_UpdateAnnual;
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEPastZan>());

            // At this stage only the list itself is checked for null; per-row checks are added
            // later, once the masters and terms are known.
            var checkResult = methodContext.CheckConstraints();

            if (checkResult.Status == BusinessStatus.Error)
            {
                return results;
            }

            // The current company record decides the department rule applied to the moved rows and
            // names the previous data area.
            var compResult = BCFactory.Instance.CreateBPXComp().Get(false);

            // 会計期間を取得する.
            var beCompTermResults = BCFactory.Instance.CreateBCPastCompTerm().Find(null);
            // Each past term is taken by its YearBefore from the full term list; the moved rows
            // are checked against the term of the slot they move into.
            BEPastCompTerm yearBefore1 = beCompTermResults.Target.Find(target => target.YearBefore == YearBefore.Before1Year);
            BEPastCompTerm yearBefore2 = beCompTermResults.Target.Find(target => target.YearBefore == YearBefore.Before2Year);
            BEPastCompTerm yearBefore3 = beCompTermResults.Target.Find(target => target.YearBefore == YearBefore.Before3Year);
            BEPastCompTerm yearBefore4 = beCompTermResults.Target.Find(target => target.YearBefore == YearBefore.Before4Year);
            // Year N is rolled into slot N+1, so each dictionary is built from the next older
            // period. This throws if any of the years Before2Year to Before4Year is missing.
            Dictionary<int, BEPastMonthRange> yearBefore1cndMonthDic = yearBefore2.PastMonthRangeList.ToDictionary(target => target.Month);
            Dictionary<int, BEPastMonthRange> yearBefore2cndMonthDic = yearBefore3.PastMonthRangeList.ToDictionary(target => target.Month);
            Dictionary<int, BEPastMonthRange> yearBefore3cndMonthDic = yearBefore4.PastMonthRangeList.ToDictionary(target => target.Month);

            // 全部門データリストから、共通部門を取得する
            BEBu beCommonBu = beBuList.Find(target => target.Deletable == false);

            // 部門、勘定科目、補助科目ビジネスエンティティのディクショナリ（ディクショナリのキー：元サーバID）
            var orgIdKeyBuDic = new Dictionary<int, BEBu>();
            // The three dictionaries map the Id a master had before the carry-over (OrgId) to its
            // new entity; masters with OrgId 0 are skipped and for a repeated OrgId the first
            // entity is kept.
            var orgIdKeyKmkDic = new Dictionary<int, BEKmk>();
            var orgIdKeyHojoDic = new Dictionary<int, BEHojo>();

            beBuList.ForEach(target =>
            {
                if (target.OrgId == 0)
                {
                    return;
                }

                if (!orgIdKeyBuDic.ContainsKey(target.OrgId))
                {
                    orgIdKeyBuDic.Add(target.OrgId, target);
                }
            });

            beKmkList.ForEach(target =>
            {
                if (target.OrgId == 0)
                {
                    return;
                }

                if (!orgIdKeyKmkDic.ContainsKey(target.OrgId))
                {
                    orgIdKeyKmkDic.Add(target.OrgId, target);
                }
            });

            beHojoList.ForEach(target =>
            {
                if (target.OrgId == 0)
                {
                    return;
                }

                if (!orgIdKeyHojoDic.ContainsKey(target.OrgId))
                {
                    orgIdKeyHojoDic.Add(target.OrgId, target);
                }
            });

            // 全指定更新を行う場合
            if (reUpdate == true)
            {
                // 過年度実績データをすべて消去する
                DAFactory.Instance.CreateDAPastZan().BatchDelete(0, 0, 0, null, null);
            }

            // The list-level constraint is removed, and the per-row constraints used by ModifyCore
            // are added; every row then runs the same checks with the context pointing at that
            // row.
            methodContext.Constraints.Clear();

            // 期首残高サーバ上の存在チェック、過年度会計期間チェック、
            // 月度区分チェック、消費税計算区分チェック、消費税二重計算不可チェック、入力ロック日付チェックを行う。
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ExceptionConstraintCheckPastCompTerm());
            methodContext.Constraints.Add(new ExceptionConstraintMonthClass());
            methodContext.Constraints.Add(new ExceptionConstraintTaxCalcMode());
            methodContext.Constraints.Add(new ExceptionConstraintTaxMoney());
            methodContext.Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Register));
            methodContext.Constraints.Add(new ConstraintUnusedKmk());
            methodContext.Constraints.Add(new ConstraintPastZanAllRefMaster());

            // 過年度実績データコア情報リスト
            List<BEPastZanCore> coreList = new List<BEPastZanCore>();

            // 期首残高リストの期首残高を設定して、過年度実績データ情報のリスト
            if (bePastZanList.Exists(bePastZan =>
            {
                // YearBefore Before4Year has no older slot and is dropped; Current is not a past year.
                if (bePastZan.YearBefore == YearBefore.Before4Year || bePastZan.YearBefore == YearBefore.Current)
                {
                    return false;
                }

                // 各IDを新しいものに変更
                BEBu beBu = null;
                // The Exists call below acts as a loop that stops at the first row failing its
                // checks; rows in Before4Year or Current, rows of accounts not in use and zero
                // rows return false and are skipped.
                if (bePastZan.BuId != 0)
                {
                    // Each row's old Ids are replaced with the new masters' Ids; an Id that has no
                    // entry among the OrgIds throws KeyNotFoundException.
                    beBu = orgIdKeyBuDic[bePastZan.BuId];
                    bePastZan.BuId = beBu.Id;
                }
                BEKmk beKmk = orgIdKeyKmkDic[bePastZan.KmkId];
                bePastZan.KmkId = beKmk.Id;
                // 使用区分が「使用しない」に設定されいる勘定科目の場合は集計対象外
                if (beKmk.UseMode == false)
                {
                    // The use flag is tested after the account Id has already been replaced on the
                    // row, so skipped rows are still left holding the new Id.
                    return false;
                }

                BEHojo beHojo = null;
                if (bePastZan.HojoId != 0)
                {
                    beHojo = orgIdKeyHojoDic[bePastZan.HojoId];
                    bePastZan.HojoId = beHojo.Id;
                }

                // 過年度実績データのチェック処理を行う。
                BEPastCompTerm pastCompTerm = null;
                Dictionary<int, BEPastMonthRange> cndMonthDic = null;
                // The row moves to the next older slot, the check uses that slot's term, and the
                // month dictionary built from the same older term gives the year for each month.
                switch (bePastZan.YearBefore)
                {
                    case YearBefore.Before1Year:
                        bePastZan.YearBefore = YearBefore.Before2Year;
                        pastCompTerm = yearBefore2;
                        cndMonthDic = yearBefore1cndMonthDic;
                        break;
                    case YearBefore.Before2Year:
                        bePastZan.YearBefore = YearBefore.Before3Year;
                        pastCompTerm = yearBefore3;
                        cndMonthDic = yearBefore2cndMonthDic;
                        break;
                    case YearBefore.Before3Year:
                        bePastZan.YearBefore = YearBefore.Before4Year;
                        pastCompTerm = yearBefore4;
                        cndMonthDic = yearBefore3cndMonthDic;
                        break;
                }
                // The context fields used by the per-row constraints are overwritten for each row,
                // so no state from the previous row is seen by the checks.
                methodContext.Target = bePastZan;
                methodContext.MethodCode = MethodCode_Modify;
                methodContext.Bu = beBu;
                methodContext.Kmk = beKmk;
                methodContext.Hojo = beHojo;
                methodContext.PastCompTerm = pastCompTerm;
                checkResult = methodContext.CheckConstraints();
                if (checkResult.Status == BusinessStatus.Error)
                {
                    // Returning true ends the scan; the method then returns the result, into which
                    // the failing check wrote its error, and nothing is inserted.
                    return true;
                }

                // Zero rows are skipped only after their checks passed, so an invalid zero row
                // still stops the carry-over.
                if ((bePastZan.Money == 0) && (bePastZan.TaxMoney == 0))
                {
                    return false;
                }

                // 過年度実績データコア情報を作成し、過年度実績データ情報の情報をセットする
                BEPastZanCore bePastZanCore = new BEPastZanCore();
                bePastZanCore.YearBefore = bePastZan.YearBefore;
                if (bePastZan.JournalClass == JournalClass.Kisyu)
                {
                    bePastZanCore.Month = (IntDate)0;
                }
                else
                {
                    // Example: a row moved into Before2Year for month 9 takes the year of month 9
                    // from the Before2Year term and gets Month Y*10000+900.
                    BEPastMonthRange bePastMonthRange = cndMonthDic[bePastZan.Month];
                    bePastZanCore.Month = new IntDate(bePastMonthRange.Year * 10000 + bePastZan.Month * 100);
                }
                bePastZanCore.JournalClass = bePastZan.JournalClass;
                bePastZanCore.MonthClass = BEJournalTool.GetMonthClass(bePastZanCore.Month, bePastZanCore.JournalClass);
                bePastZanCore.ManageClass = bePastZan.ManageClass;
                if (beKmk.KmkAttributeLinkNumber == 11150100 ||
                    beKmk.KmkAttributeLinkNumber == 12120420)
                {
                    // 消費税勘定科目の場合は「0:税計算しない」で登録する
                    bePastZanCore.TaxCalcMode = TaxCalcMode.NoCalc;
                }
                else
                {
                    bePastZanCore.TaxCalcMode = bePastZan.TaxCalcMode;
                }
                bePastZanCore.BuId = bePastZan.BuId;
                // Same department rule as the other write paths, using the current company's
                // department mode.
                if (compResult.Target.Comp.BuManageMode == BuManageMode.NotManage
                        || compResult.Target.Comp.BuManageMode == BuManageMode.PL)
                {
                    if ((bePastZanCore.JournalClass != JournalClass.Kisyu) && (bePastZanCore.BuId == 0))
                    {
                        bePastZanCore.BuId = beCommonBu.Id;
                    }
                }
                bePastZanCore.KmkId = bePastZan.KmkId;
                bePastZanCore.HojoId = bePastZan.HojoId;
                switch (bePastZan.DrCrMode)
                {
                    case DrCrMode.Dr:// 借方科目
                        bePastZanCore.DrMoney = bePastZan.Money;
                        bePastZanCore.DrTaxMoney = bePastZan.TaxMoney;
                        break;
                    case DrCrMode.Cr:// 貸方科目
                        bePastZanCore.CrMoney = bePastZan.Money;
                        bePastZanCore.CrTaxMoney = bePastZan.TaxMoney;
                        break;
                }

                // Rows are only collected here; every row is inserted together after the scan has
                // passed all of them.
                coreList.Add(bePastZanCore);

                return false;
            }))
            {
                // Reached when a row failed its checks; none of the collected rows are written.
                return results;
            }

            // 上記のデータを一括登録する
            try
            {
                int resultCount;
                // The moved rows are inserted in a single batch; resultCount is not used.
                DAFactory.Instance.CreateDAPastZan().BatchInsert(coreList, out resultCount);
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo errorConst = null;

                switch (ex.Constraint)
                {
                    case BCPastZan.DbConstraints.FK_PastZan_BuId:
                        errorConst = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCPastZan.Info, "部門"));
                        break;
                    case BCPastZan.DbConstraints.FK_PastZan_KmkId:
                        errorConst = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCPastZan.Info, "勘定科目"));
                        break;
                    case BCPastZan.DbConstraints.FK_PastZan_HojoId:
                        errorConst = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCPastZan.Info, "補助科目"));
                        break;
                    default:
                        throw;
                }
                return methodContext.SetConstraintError(errorConst);
            }

            // 前年度会社ビジネスエンティティが指定されていない場合
            if (pastAreaBEXComp == null)
            {
                // When no previous-area company was supplied, it is read by switching the session
                // to the previous data area and switching back by closing the session.
                string prevAreaName = compResult.Target.Comp.PreviousAreaName;
                // 前年度データ領域へ切り替える
                BPContext context = CallContextAccessor.GetBPContext();
                context.OpenSession();
                context.ChangeDatabase(prevAreaName);
                pastAreaBEXComp = BCFactory.Instance.CreateBPXComp().Get(false).Target;
                context.CloseSession();
            }

            // 残高集計処理を行う。
            var calculateInfo = new CalculateFromDataAreaInfo();
            // Code comparison is off here, unlike the interactive recalculation, because the
            // carry-over has already remapped Ids through OrgId.
            calculateInfo.ComparisonCode = false;
            calculateInfo.DataAreaName = compResult.Target.Comp.PreviousAreaName;
            calculateInfo.IsInTax = isInTax;
            // Once rows have moved up one year, Before1Year is rebuilt from the previous data area
            // for every manage class.
            calculateInfo.YearBefore = YearBefore.Before1Year;
            // Every value of the ManageClass enum is recalculated, so all Before1Year rows are
            // deleted and rebuilt.
            calculateInfo.ManageClassList = new List<ManageClass>(Enum.GetValues(typeof(ManageClass)) as IEnumerable<ManageClass>);
            // allCheck is false because the Before1Year term and the previous-area company are
            // passed in directly instead of being checked and loaded again.
            var ptemp = CalculateFromDataAreaCore(false, calculateInfo, compResult.Target, beKmkList, beHojoList, beBuList, pastAreaBEXComp, yearBefore1);
            if (ptemp.Status == BusinessStatus.Error)
            {
                // リソース更新失敗
                methodContext.SetConstraintError(ptemp.ErrorCode.Substring(8), ptemp.ErrorMessage);
                return results;
            }

            return results;
        }
        #endregion

        #region 補助金額から反映メソッド

        /// <summary>
        /// 補助金額から反映処理を実行し、過年度実績データを登録・更新します。
        /// </summary>
        /// <param name="beCondition">過年度実績データ一覧情報の取得条件（VO）。</param>
        /// <param name="kmkId">補助金額から反映を行う対象の勘定科目ID。</param>
        /// <returns>処理実行結果情報を格納したビジネスエンティティ。</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_ReflectKmkMoneyFromHojo + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BIPastZanReportResult ReflectKmkMoneyFromHojo(BEPastZanReportCondition beCondition, int kmkId)
        {
            // Replaces account-level rows with totals summed from their sub-account rows, then
            // when a department applies rebuilds the two tax accounts' rows so their tax amounts
            // follow the change, and optionally returns report rows for the requested account and
            // its tax account.
            BIPastZanReportResult results = new BIPastZanReportResult();

            BCPastZanMethodContext methodContext = new BCPastZanMethodContext(results);

            methodContext.MethodCode = MethodCode_ReflectKmkMoneyFromHojo;
            methodContext.Condition = beCondition;
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());
            // BuId 0 means the change covers all departments, so the lock check asks for the
            // all-department lock state.
            methodContext.Constraints.Add(new ExceptionConstraintLocked() { AllIdLocked = (beCondition != null) && (beCondition.BuId == 0) });
            methodContext.Constraints.Add(new ConstraintPastZanExistRefBu());
            methodContext.Constraints.Add(new ConstraintPastZanReflectMoneyMasterLock(kmkId));
            // kmkId 0 means every account; the existence check for one account and its
            // sub-accounts runs only when a specific account is named.
            if (kmkId != 0)
            {
                methodContext.Constraints.Add(new ConstraintPastZanExistRefKmkAndHojo(kmkId, 0));
            }

            if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                return results;
            }

            // PastComp,Compの取得
            if (!methodContext.RetrieveComp())
            {
                return results;
            }

            // One data-access object is reused for every read, delete and insert in this method.
            var dAPastZan = DAFactory.Instance.CreateDAPastZan();

            // 新検索用のCloneConditionを作る
            var beCompanyBu = BCFactory.Instance.CreateBCBu().GetCommonBu();
            // The clone is the condition actually sent to the data layer; beCondition keeps the
            // caller's values for the department tests further down.
            BEPastZanReportCondition cloneCondition = beCondition.Clone();

            // 大部門取得条件の場合
            if ((cloneCondition.BuId == 0) && (methodContext.Comp.BuManageMode != BuManageMode.All))
            {
                // Outside all-department mode, "no department" is read and written as the common
                // department.
                cloneCondition.BuId = beCompanyBu.Target.Id;
            }

            // 部門IDの初期設定
            int targetBuId = 0;
            // 部門指定と部門管理区分が「１」の場合
            if ((beCondition.BuId > 0) && (methodContext.Comp.BuManageMode == BuManageMode.All))
            {
                // Only in all-department mode with a department given is that department passed
                // separately to the data layer.
                targetBuId = beCondition.BuId;
            }

            // 税計算区分
            TaxCalcMode taxCalcBase = methodContext.Comp.TaxCalcMode;

            // 全部門データ集計フラグ
            bool allBuSum = false;
            // 全部門を集計する場合
            if ((methodContext.Comp.BuManageMode != BuManageMode.PL)
                    || (beCondition.BuId == 0))
            {
                // Departments are summed unless the company manages them for profit and loss only
                // and a department was chosen.
                allBuSum = true;
            }

            // 勘定科目の補助残高を大科目へ反映した過年度実績データコア情報リスト
            List<BEPastZanCore> reflectedCoreList = dAPastZan.SelectReflectKmkFromMoneyData(
                cloneCondition,
                kmkId,
                allBuSum,
                targetBuId,
                taxCalcBase,
                methodContext.Comp.BuManageMode);

            // The new account totals were read first; IsOmitHojo is then set so the previous
            // account-level rows can be read without their sub-account rows, for use in backing
            // out the old tax amounts.
            cloneCondition.IsOmitHojo = true;
            // 前回登録分の集計データを取得する
            BusinessEntityResult<List<BEPastZan>> prevPastZanResult
                = BCFactory.Instance.CreateBCPastZanInternal().Find_Internal(cloneCondition, kmkId, 0);
            // If reading the previous rows fails, nothing has been deleted or inserted yet when
            // the method returns.
            if (prevPastZanResult.Status == BusinessStatus.Error)
            {
                // リソース更新失敗
                methodContext.SetConstraintError(prevPastZanResult.ErrorCode.Substring(8), prevPastZanResult.ErrorMessage);
                results.InnerResult = prevPastZanResult;
                return results;
            }

            // 前回登録分のディクショナリ
            var prevPastZanDic = prevPastZanResult.Target.ToDictionary(
                    target => string.Format("{0} {1}", target.KmkId, target.Month)
                );

            // Deletes the account-level rows about to be replaced, using the same condition,
            // account, summing flag, department and mode as the read that produced the new rows.
            dAPastZan.BatchDeleteReflectMoneyTarget(cloneCondition, kmkId, allBuSum, targetBuId, methodContext.Comp.BuManageMode);

            // リストをBatchInsertを行う
            try
            {
                int resultCount;
                // The new account-level totals are inserted before the tax accounts are adjusted;
                // both steps run inside the same try block.
                dAPastZan.BatchInsert(reflectedCoreList, out resultCount);

                // 部門管理区分が「１」以外、または部門IDが指定されている場合
                if ((methodContext.Comp.BuManageMode != BuManageMode.All)
                    || (beCondition.BuId != 0))
                {
                    // 過年度会計期間情報を取得する。
                    if (!methodContext.RetrievePastCompTerm(beCondition.YearBefore))
                    {
                        return results;
                    }
                    // 消費税課税区分のビジネスエンティティを取得する
                    var cndBuXComp = new BETaxClassCondition() { ByCache = true };
                    // All tax classes are read from cache and keyed by Id to map each account's
                    // tax class to a tax account.
                    var resultBuXComp = BCFactory.Instance.CreateBCTaxClass().Find(cndBuXComp);
                    if (resultBuXComp.Status == BusinessStatus.Error)
                    {
                        methodContext.SetConstraintError(resultBuXComp.ErrorCode.Substring(8), resultBuXComp.ErrorMessage);
                        results.InnerResult = resultBuXComp;
                        return results;
                    }
                    // Every account's tax class Id must be present in this dictionary, because the
                    // indexer is used below without a check.
                    Dictionary<int, BETaxClass> taxClassDic = resultBuXComp.Target.ToDictionary(target => target.Id);

                    // 勘定科目情報を取得する
                    if (!methodContext.RetrieveKmkDictionary())
                    {
                        return results;
                    }

                    // 消費税勘定科目情報を取得する
                    if (!methodContext.RetrieveTaxKmk())
                    {
                        return results;
                    }

                    // 借方勘定科目の消費税科目となる科目を指しているディクショナリ
                    Dictionary<int, BEKmk> karibaraiKmkDic = new Dictionary<int, BEKmk>();
                    // 貸方勘定科目の消費税科目となる科目を指しているディクショナリ
                    Dictionary<int, BEKmk> kariukeKmkDic = new Dictionary<int, BEKmk>();
                    // Sorts every account other than the two tax accounts into the debit-tax or
                    // the credit-tax dictionary, according to where its tax class sends its tax
                    // amount; accounts whose tax class leads to neither are left out.
                    methodContext.KmkList.ForEach(
                            beKmk =>
                            {
                                // 消費税勘定科目は処理させない。
                                if ((beKmk.Id == methodContext.KaribaraiZei.Id) || (beKmk.Id == methodContext.KariukeZei.Id))
                                {
                                    return;
                                }

                                // The tax class is taken from the account's own side, as in
                                // ModifyCore.
                                int taxClassId = 0;
                                switch (beKmk.DrCrMode)
                                {
                                    case DrCrMode.Dr:
                                        taxClassId = beKmk.DrTaxClassId;
                                        break;
                                    case DrCrMode.Cr:
                                        taxClassId = beKmk.CrTaxClassId;
                                        break;
                                }

                                // BEJournalTool.GetTaxKmkId chooses between the two tax accounts
                                // from the tax class code.
                                int taxKmkId = BEJournalTool.GetTaxKmkId(methodContext.KaribaraiZei, methodContext.KariukeZei, taxClassDic[taxClassId].Code);

                                // Add throws if the same account appears twice in KmkList, since
                                // each account Id is a dictionary key.
                                if (taxKmkId == methodContext.KaribaraiZei.Id)
                                {
                                    karibaraiKmkDic.Add(beKmk.Id, beKmk);
                                    return;
                                }
                                if (taxKmkId == methodContext.KariukeZei.Id)
                                {
                                    kariukeKmkDic.Add(beKmk.Id, beKmk);
                                    return;
                                }
                            }
                        );

                    // In profit-and-loss-only mode the tax-account rows are read and written under
                    // the common department.
                    if (methodContext.Comp.BuManageMode == BuManageMode.PL)
                    {
                        cloneCondition.BuId = beCompanyBu.Target.Id;
                    }

                    // 借方消費税勘定と部門の過年度実績データを取得する
                    var karibaraiResult = BCFactory.Instance.CreateBCPastZanInternal().Find_Internal(cloneCondition, methodContext.KaribaraiZei.Id, 0);
                    // The current stored rows of both tax accounts are read with the clone
                    // condition; they are the starting values from which the rebuilt rows are
                    // derived.
                    if (karibaraiResult.Status == BusinessStatus.Error)
                    {
                        // リソース更新失敗
                        methodContext.SetConstraintError(karibaraiResult.ErrorCode.Substring(8), karibaraiResult.ErrorMessage);
                        results.InnerResult = karibaraiResult;
                        return results;
                    }

                    // 貸方消費税勘定と部門の過年度実績データを取得する
                    var kariukeResult = BCFactory.Instance.CreateBCPastZanInternal().Find_Internal(cloneCondition, methodContext.KariukeZei.Id, 0);
                    if (kariukeResult.Status == BusinessStatus.Error)
                    {
                        // リソース更新失敗
                        methodContext.SetConstraintError(kariukeResult.ErrorCode.Substring(8), kariukeResult.ErrorMessage);
                        results.InnerResult = kariukeResult;
                        return results;
                    }

                    // 月度ごとの借方消費税科目の過年度実績データコア情報のディクショナリ
                    Dictionary<int, BEPastZanCore> karibaraiCoreDic = new Dictionary<int, BEPastZanCore>();

                    // 月度ごとの貸方消費税科目の過年度実績データコア情報のディクショナリ
                    Dictionary<int, BEPastZanCore> kariukeCoreDic = new Dictionary<int, BEPastZanCore>();

                    // For each enabled month, a new core is built for each tax account, keyed by
                    // month number, starting from that account's currently stored signed amounts;
                    // disabled months get no core and are never adjusted.
                    methodContext.PastCompTerm.PastMonthRangeList.ForEach(
                            monthRange =>
                            {
                                // 無効の月度は処理しない
                                if (!monthRange.State)
                                {
                                    return;
                                }

                                // 借方消費税科目の過年度実績データを処理する
                                BEPastZanCore beKaribaraiZanCore = new BEPastZanCore();
                                // The new cores take department, journal class, manage class and
                                // year from the clone and always use NoCalc.
                                beKaribaraiZanCore.BuId = cloneCondition.BuId;
                                beKaribaraiZanCore.JournalClass = cloneCondition.JournalClass;
                                beKaribaraiZanCore.KmkId = methodContext.KaribaraiZei.Id;
                                beKaribaraiZanCore.ManageClass = cloneCondition.ManageClass;
                                beKaribaraiZanCore.Month = new IntDate(monthRange.Year * 10000 + monthRange.Month * 100);
                                beKaribaraiZanCore.MonthClass = BEJournalTool.GetMonthClass(beKaribaraiZanCore.Month, beKaribaraiZanCore.JournalClass);
                                beKaribaraiZanCore.TaxCalcMode = TaxCalcMode.NoCalc;
                                beKaribaraiZanCore.YearBefore = cloneCondition.YearBefore;
                                karibaraiCoreDic.Add(monthRange.Month, beKaribaraiZanCore);

                                // The stored signed Money and TaxMoney belong to the tax account's
                                // own side, so writing them into that side's columns reproduces
                                // the stored totals.
                                BEPastZan target = karibaraiResult.Target.Find(beTarget => beTarget.Month == monthRange.Month);

                                // 該当するデータが残っている場合、値をセットする
                                if (target != null)
                                {
                                    switch (methodContext.KaribaraiZei.DrCrMode)
                                    {
                                        case DrCrMode.Dr:
                                            beKaribaraiZanCore.DrMoney = target.Money;
                                            beKaribaraiZanCore.DrTaxMoney = target.TaxMoney;
                                            break;
                                        case DrCrMode.Cr:
                                            beKaribaraiZanCore.CrMoney = target.Money;
                                            beKaribaraiZanCore.CrTaxMoney = target.TaxMoney;
                                            break;
                                    }
                                }

                                // 貸方消費税科目の過年度実績データを処理する
                                BEPastZanCore beKariukeZanCore = new BEPastZanCore();
                                beKariukeZanCore.BuId = cloneCondition.BuId;
                                beKariukeZanCore.JournalClass = cloneCondition.JournalClass;
                                beKariukeZanCore.KmkId = methodContext.KariukeZei.Id;
                                beKariukeZanCore.ManageClass = cloneCondition.ManageClass;
                                beKariukeZanCore.Month = new IntDate(monthRange.Year * 10000 + monthRange.Month * 100);
                                beKariukeZanCore.MonthClass = BEJournalTool.GetMonthClass(beKariukeZanCore.Month, beKariukeZanCore.JournalClass);
                                beKariukeZanCore.TaxCalcMode = TaxCalcMode.NoCalc;
                                beKariukeZanCore.YearBefore = cloneCondition.YearBefore;
                                kariukeCoreDic.Add(monthRange.Month, beKariukeZanCore);

                                BEPastZan target2 = kariukeResult.Target.Find(beTarget => beTarget.Month == monthRange.Month);

                                // 該当するデータが残っている場合、値をセットする
                                if (target2 != null)
                                {
                                    switch (methodContext.KariukeZei.DrCrMode)
                                    {
                                        case DrCrMode.Dr:
                                            beKariukeZanCore.DrMoney = target2.Money;
                                            beKariukeZanCore.DrTaxMoney = target2.TaxMoney;
                                            break;
                                        case DrCrMode.Cr:
                                            beKariukeZanCore.CrMoney = target2.Money;
                                            beKariukeZanCore.CrTaxMoney = target2.TaxMoney;
                                            break;
                                    }
                                }
                            }
                    );

                    // For each reflected account row whose account sends tax to a tax account that
                    // has a core for the row's month, the old tax is backed out and the new tax
                    // applied; rows for months without a core, such as opening rows, are left
                    // alone.
                    reflectedCoreList.ForEach(
                            targetCore =>
                            {
                                BEKmk taxKmk;
                                // 「boolean Dictionary.TryGetValue(key, value out)」
                                // KeyIdに関連付けられている値が見つかった場合は true、それ以外の場合は false
                                if (karibaraiKmkDic.TryGetValue(targetCore.KmkId, out taxKmk))
                                {
                                    // Each tax-account core is shared by all accounts linked to it
                                    // in that month, so each account's change adds to the same
                                    // object.
                                    BEPastZanCore targetPastZanCore;

                                    // 「boolean Dictionary.TryGetValue(key, value out)」
                                    // KeyIdに関連付けられている値が見つかった場合は true、それ以外の場合は false
                                    if (karibaraiCoreDic.TryGetValue(targetCore.Month.Month, out targetPastZanCore))
                                    {
                                        // 前回の過年度実績データの値
                                        BEPastZan prevPastZan;

                                        // 「boolean Dictionary.TryGetValue(key, value out)」
                                        // KeyIdに関連付けられている値が見つかった場合は true、それ以外の場合は false
                                        if (prevPastZanDic.TryGetValue(string.Format("{0} {1}", targetCore.KmkId, targetCore.Month.Month), out prevPastZan))
                                        {
                                            // 各値を修正する。
                                            int calcFlag = 1;
                                            // calcFlag is -1 when the tax account and the source
                                            // account are on different sides, so the old tax
                                            // amount, which is signed on the source account's
                                            // side, is converted to the tax account's side.
                                            if (methodContext.KaribaraiZei.DrCrMode != taxKmk.DrCrMode)
                                            {
                                                calcFlag = -1;
                                            }
                                            // The old amount is moved from Money back into
                                            // TaxMoney. Example: tax account on the debit side,
                                            // same side as the account, old TaxMoney 50: DrMoney
                                            // falls by 50 and DrTaxMoney rises by 50.
                                            switch (methodContext.KaribaraiZei.DrCrMode)
                                            {
                                                case DrCrMode.Dr:
                                                    targetPastZanCore.DrMoney -= (prevPastZan.TaxMoney * calcFlag);
                                                    targetPastZanCore.DrTaxMoney += (prevPastZan.TaxMoney * calcFlag);
                                                    break;
                                                case DrCrMode.Cr:
                                                    targetPastZanCore.CrMoney -= (prevPastZan.TaxMoney * calcFlag);
                                                    targetPastZanCore.CrTaxMoney += (prevPastZan.TaxMoney * calcFlag);
                                                    break;
                                            }
                                        }
                                        // The new tax amount is then moved the other way. Example:
                                        // reflected row DrTax 80 and CrTax 0 gives DrMoney +80 and
                                        // DrTaxMoney -80; every move leaves Money plus TaxMoney
                                        // unchanged.
                                        switch (methodContext.KaribaraiZei.DrCrMode)
                                        {
                                            case DrCrMode.Dr:
                                                targetPastZanCore.DrMoney += (targetCore.DrTaxMoney - targetCore.CrTaxMoney);
                                                targetPastZanCore.DrTaxMoney -= (targetCore.DrTaxMoney - targetCore.CrTaxMoney);
                                                break;
                                            case DrCrMode.Cr:
                                                targetPastZanCore.CrMoney += (targetCore.CrTaxMoney - targetCore.DrTaxMoney);
                                                targetPastZanCore.CrTaxMoney -= (targetCore.CrTaxMoney - targetCore.DrTaxMoney);
                                                break;
                                        }
                                    }
                                }

                                BEKmk taxKmk2;
                                // 「boolean Dictionary.TryGetValue(key, value out)」
                                // KeyIdに関連付けられている値が見つかった場合は true、それ以外の場合は false
                                if (kariukeKmkDic.TryGetValue(targetCore.KmkId, out taxKmk2))
                                {
                                    BEPastZanCore targetPastZanCore;

                                    // 「boolean Dictionary.TryGetValue(key, value out)」
                                    // KeyIdに関連付けられている値が見つかった場合は true、それ以外の場合は false
                                    if (kariukeCoreDic.TryGetValue(targetCore.Month.Month, out targetPastZanCore))
                                    {
                                        // 前回の過年度実績データの値
                                        BEPastZan prevPastZan;

                                        // 「boolean Dictionary.TryGetValue(key, value out)」
                                        // KeyIdに関連付けられている値が見つかった場合は true、それ以外の場合は false
                                        if (prevPastZanDic.TryGetValue(string.Format("{0} {1}", targetCore.KmkId, targetCore.Month.Month), out prevPastZan))
                                        {
                                            // 各値を修正する。
                                            int calcFlag = 1;
                                            // Same side conversion for the credit-tax account as
                                            // for the debit-tax account above.
                                            if (methodContext.KariukeZei.DrCrMode != taxKmk2.DrCrMode)
                                            {
                                                calcFlag = -1;
                                            }
                                            switch (methodContext.KariukeZei.DrCrMode)
                                            {
                                                case DrCrMode.Dr:
                                                    targetPastZanCore.DrMoney -= (prevPastZan.TaxMoney * calcFlag);
                                                    targetPastZanCore.DrTaxMoney += (prevPastZan.TaxMoney * calcFlag);
                                                    break;
                                                case DrCrMode.Cr:
                                                    targetPastZanCore.CrMoney -= (prevPastZan.TaxMoney * calcFlag);
                                                    targetPastZanCore.CrTaxMoney += (prevPastZan.TaxMoney * calcFlag);
                                                    break;
                                            }
                                        }
                                        // Same application of the new tax amount for the
                                        // credit-tax account.
                                        switch (methodContext.KariukeZei.DrCrMode)
                                        {
                                            case DrCrMode.Dr:
                                                targetPastZanCore.DrMoney += (targetCore.DrTaxMoney - targetCore.CrTaxMoney);
                                                targetPastZanCore.DrTaxMoney -= (targetCore.DrTaxMoney - targetCore.CrTaxMoney);
                                                break;
                                            case DrCrMode.Cr:
                                                targetPastZanCore.CrMoney += (targetCore.CrTaxMoney - targetCore.DrTaxMoney);
                                                targetPastZanCore.CrTaxMoney -= (targetCore.CrTaxMoney - targetCore.DrTaxMoney);
                                                break;
                                        }
                                    }
                                }
                            }
                       );

                    // 借方消費税勘定と貸方消費税勘定のデータを削除する
                    dAPastZan.BatchDelete(cloneCondition, methodContext.KaribaraiZei.Id, 0);
                    // Both tax accounts' stored rows under the clone condition are deleted before
                    // the rebuilt cores are inserted, so an update is done as delete and reinsert.
                    dAPastZan.BatchDelete(cloneCondition, methodContext.KariukeZei.Id, 0);

                    // 消費税勘定をBatchInsertを行う
                    List<BEPastZanCore> taxKmkPastZanCoreList = karibaraiCoreDic.Values.ToList();
                    // Debit-tax cores come before credit-tax cores, which decides which tax
                    // account the optional report below describes.
                    taxKmkPastZanCoreList.AddRange(kariukeCoreDic.Values.ToList());
                    // Cores that are zero on all four columns are not stored, matching the zero
                    // rule used by ModifyCore.
                    taxKmkPastZanCoreList.RemoveAll(target => (target.DrMoney == 0) && (target.CrMoney == 0) && (target.DrTaxMoney == 0) && (target.CrTaxMoney == 0));
                    int insertResultCount;
                    // The rebuilt tax-account cores are inserted in one batch; the count returned
                    // is not used.
                    dAPastZan.BatchInsert(taxKmkPastZanCoreList, out insertResultCount);

                    // The tax-account report is built only when a specific account was requested
                    // and at least one tax-account core was stored; it describes the tax account
                    // of the first stored core.
                    if ((kmkId != 0) && (taxKmkPastZanCoreList.Count > 0))
                    {
                        // 過年度実績データ明細情報を作成する
                        BEPastZanReport taxKmkReport = new BEPastZanReport();
                        taxKmkReport.DataType = DataType.Data;
                        // KmkDic was loaded by RetrieveKmkDictionary earlier in this branch; its
                        // debit/credit mode decides how the report amounts are signed.
                        taxKmkReport.DrCrMode = methodContext.KmkDic[taxKmkPastZanCoreList[0].KmkId].DrCrMode;
                        taxKmkReport.KmkId = taxKmkPastZanCoreList[0].KmkId;

                        //補助科目が指定されている想定のため、補助科目は「0」固定
                        cloneCondition.BuId = targetBuId;
                        // The clone is changed to the opening journal class (and to targetBuId) so
                        // that the tax account's opening row can be read and added next to the
                        // monthly cores.
                        cloneCondition.JournalClass = JournalClass.Kisyu;

                        // 過年度実績データ情報を作成する
                        var taxKmkPastZanCoreSelectList = dAPastZan.Select(cloneCondition, taxKmkReport.KmkId, 0);
                        // Only the first row returned is added, as the source of the month 0 item.
                        if (taxKmkPastZanCoreSelectList.Count > 0)
                        {
                            // 過年度実績データコア情報.仕訳区分が「0:期首」の場合
                            // 月度が0のデータを取得 
                            taxKmkPastZanCoreList.Add(taxKmkPastZanCoreSelectList[0]);
                        }

                        // The tax-account report always uses the balance-sheet layout, so it
                        // includes an opening item followed by one item per enabled month.
                        PaperType targetPaperType = PaperType.BSType01;
                        List<BEPastMonthRange> monthRangeList = methodContext.PastCompTerm.PastMonthRangeList.FindAll(target => target.State);

                        // 勘定科目残高情報の月度値情報リストを作成する
                        taxKmkReport.MonthlyItem = CreateMonthlyItemList(targetPaperType, monthRangeList, taxCalcBase);
                        // Each item takes the first core whose month matches: month 0 matches a
                        // core whose Month equals IntDate.Empty, and other items match on the
                        // IntDate's month part.
                        taxKmkReport.MonthlyItem.ForEach(
                                monthlyItem =>
                                {
                                    // 過年度勘定科目残高情報の情報を作成する
                                    var targetPastZanCore = taxKmkPastZanCoreList.Find(target => ((monthlyItem.Month == 0)
                                                                                                ? (target.Month == IntDate.Empty)
                                                                                                : (target.Month.Month == monthlyItem.Month)));
                                    // Items with no matching core keep the zero values they were
                                    // created with.
                                    if (targetPastZanCore != null)
                                    {
                                        // 勘定科目残高情報の月度値情報を作成する
                                        switch (taxKmkReport.DrCrMode)
                                        {
                                            case DrCrMode.Dr:
                                                monthlyItem.Money = (targetPastZanCore.DrMoney - targetPastZanCore.CrMoney);
                                                monthlyItem.TaxMoney = (targetPastZanCore.DrTaxMoney - targetPastZanCore.CrTaxMoney);
                                                break;
                                            case DrCrMode.Cr:
                                                monthlyItem.Money = (targetPastZanCore.CrMoney - targetPastZanCore.DrMoney);
                                                monthlyItem.TaxMoney = (targetPastZanCore.CrTaxMoney - targetPastZanCore.DrTaxMoney);
                                                break;
                                        }
                                        monthlyItem.TaxCalcMode = TaxCalcMode.NoCalc;
                                    }
                                }
                         );
                        // The tax-account report is attached to the result alongside the main
                        // report set below.
                        results.TaxKmkPastZanReport = taxKmkReport;
                    }
                }
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo errorConst = null;

                switch (ex.Constraint)
                {
                    case BCPastZan.DbConstraints.FK_PastZan_BuId:
                        errorConst = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCPastZan.Info, "部門"));
                        break;
                    case BCPastZan.DbConstraints.FK_PastZan_KmkId:
                        errorConst = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCPastZan.Info, "勘定科目"));
                        break;
                    case BCPastZan.DbConstraints.FK_PastZan_HojoId:
                        errorConst = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCPastZan.Info, "補助科目"));
                        break;
                    default:
                        throw;
                }

                // Foreign-key errors are mapped to "007" messages as elsewhere, and the error
                // result is cast back to this method's result type.
                return (BIPastZanReportResult)methodContext.SetConstraintError(errorConst);
            }

            // 勘定科目が指定されている場合
            if (kmkId != 0)
            {
                // 会計期間情報を取得する。
                if (!methodContext.RetrievePastCompTerm(beCondition.YearBefore))
                {
                    // The past term is loaded again to build the report columns for the requested
                    // account.
                    return results;
                }

                // 過年度実績データ明細情報を作成する
                BEPastZanReport report = new BEPastZanReport();
                // The report row uses the requested account's debit/credit mode from
                // methodContext.Kmk to sign its amounts.
                report.DataType = DataType.Data;
                report.DrCrMode = methodContext.Kmk.DrCrMode;
                report.KmkId = kmkId;

                // 期首残高
                PaperType targetPaperType = PaperType.BSType01;

                // A Profit-group or Cost-group account uses PLType01 (no opening), and any other
                // keeps BSType01.
                if (methodContext.Kmk.IsGroupType(KmkAttributeGroupType.Profit))
                {
                    // Profit and cost accounts use PLType01, whose items have no opening balance;
                    // every other account keeps the balance-sheet layout with its month 0 item.
                    targetPaperType = PaperType.PLType01;
                }
                else if (methodContext.Kmk.IsGroupType(KmkAttributeGroupType.Cost))
                {
                    targetPaperType = PaperType.PLType01;
                }

                // 過年度実績データ残高情報の月度値情報リストを作成する
                List<BEPastMonthRange> monthRangeList = new List<BEPastMonthRange>();

                // 部門管理区分が「１」以外、または部門IDが指定されている場合
                if (methodContext.Comp.BuManageMode != BuManageMode.All
                        || beCondition.BuId != 0)
                {
                    // In all-department mode with no department given, no monthly columns are
                    // built, so the report then holds at most the opening item.
                    monthRangeList.AddRange(methodContext.PastCompTerm.PastMonthRangeList.FindAll(target => target.State));
                }

                // The report is filled from the reflected cores returned by the data layer, not
                // read back from storage, so it shows exactly what was inserted for the account.
                report.MonthlyItem = CreateMonthlyItemList(targetPaperType, monthRangeList, taxCalcBase);
                report.MonthlyItem.ForEach(
                        monthlyItem =>
                        {
                            // 過年度実績データ残高情報の情報を作成する
                            var beReflectedCore = reflectedCoreList.Find(target => ((monthlyItem.Month == 0) ? (target.Month == IntDate.Empty) : (target.Month.Month == monthlyItem.Month)));
                            // Cores are matched to items as in the tax-account report: month 0 to
                            // IntDate.Empty, other items by month number; items without a core
                            // stay zero.
                            if (beReflectedCore != null)
                            {
                                // 勘定科目残高情報の月度値情報を作成する
                                switch (report.DrCrMode)
                                {
                                    case DrCrMode.Dr:
                                        monthlyItem.Money = (beReflectedCore.DrMoney - beReflectedCore.CrMoney);
                                        monthlyItem.TaxMoney = (beReflectedCore.DrTaxMoney - beReflectedCore.CrTaxMoney);
                                        break;
                                    case DrCrMode.Cr:
                                        monthlyItem.Money = (beReflectedCore.CrMoney - beReflectedCore.DrMoney);
                                        monthlyItem.TaxMoney = (beReflectedCore.CrTaxMoney - beReflectedCore.DrTaxMoney);
                                        break;
                                }
                                // The item takes the stored core's tax mode instead of the company
                                // default set when it was created.
                                monthlyItem.TaxCalcMode = beReflectedCore.TaxCalcMode;
                            }
                        }
                 );
                // Target is set only when a specific account was requested; with kmkId 0 the
                // caller receives only the status and possibly an inner error.
                results.Target = report;
            }
            return results;
        }
        #endregion

        #region 消費税課税区分と消去科目を元に消費税金額を相殺するメソッド

        /// <summary>
        /// 消去する勘定科目の消費税金額を、消費税科目の過年度実績データから相殺する
        /// </summary>
        /// <param name="buId">消去する部門ID（0 は全て）</param>
        /// <param name="kmkId">消去する勘定科目ID</param>
        /// <param name="hojoId">消去する補助科目ID（0 は全て）</param>
        /// <param name="compTerm">消去する会計期間（null は全て）</param>
        /// <param name="manageClassList">消去する管理区分（null は全て）</param>
        /// <returns>業務実行結果</returns>
        private BusinessResult AdjustTaxKmkPastZanByEraseKmk(int buId, int kmkId, int hojoId, BEPastCompTerm compTerm, List<ManageClass> manageClassList)
        {
            // Before one account's rows are erased, takes that account's tax amounts back out of
            // the tax-account rows they were added to; the erase filters use 0 or null as "all".
            BusinessResult results = new BusinessResult();
            BCPastZanMethodContext methodContext = new BCPastZanMethodContext(results);

            // 消去対象の過年度実績データを取得（一括消去と同じ部門・補助・年度・管理区分の行だけ）
            var eraseKmkPastZanCoreList = methodContext.SelectPastZan(new List<int>() { kmkId }).FindAll(core =>
                (buId == 0 || core.BuId == buId) && (hojoId == 0 || core.HojoId == hojoId)
                && (compTerm == null || core.YearBefore == compTerm.YearBefore) && (manageClassList == null || manageClassList.Contains(core.ManageClass)));
            // Example: buId 0, hojoId 0 and a term for Before2Year select every department and
            // sub-account row of the account in Before2Year, for any manage class when the list is
            // null. With no matching row nothing is changed.
            if (eraseKmkPastZanCoreList.Count == 0)
            {
                return results;
            }

            // 消費税科目情報を取得
            if (!methodContext.RetrieveTaxKmk())
            {
                // Early returns on a failed lookup leave the result untouched, so the erase that
                // follows still runs.
                return results;
            }

            // 消費税科目の過年度実績データを取得する
            var taxKmkPastZanCoreList = methodContext.SelectPastZan(new List<int>() { methodContext.KaribaraiZei.Id, methodContext.KariukeZei.Id });
            // Both tax accounts' rows are read together; when neither has any rows there is
            // nothing to offset.
            if (taxKmkPastZanCoreList.Count == 0)
            {
                return results;
            }

            // 消去対象の勘定科目情報を取得
            if (!methodContext.RetrieveKmk(kmkId))
            {
                return results;
            }

            // 消去対象の勘定科目の消費税課税区分を取得
            var cndTaxClass = new BETaxClassCondition();
            // Both the debit-side and the credit-side tax classes of the account are read in one
            // IN query from cache.
            cndTaxClass.IdCollection = new List<int>() { methodContext.Kmk.DrTaxClassId, methodContext.Kmk.CrTaxClassId };
            cndTaxClass.IdOperator = WhereQueryOperator.In;
            cndTaxClass.ByCache = true;
            var taxClassResult = BCFactory.Instance.CreateBCTaxClass().Find(cndTaxClass);
            if (taxClassResult.Status == BusinessStatus.Error)
            {
                // Unlike the other paths, the error code is cut to three characters after the
                // first eight.
                results.SetErrorInfo(taxClassResult.ErrorCode.Substring(8, 3), taxClassResult.ErrorMessage);
                results.InnerResult = taxClassResult;
                return results;
            }

            // 相殺対象となった過年度実績データを格納するセット
            var updatePastZanCoreHashSet = new HashSet<BEPastZanCore>();
            // The offsetting changes the tax-account rows in memory and collects every changed row
            // in the set; the set is then written with one BatchUpdate.
            this.OffsetKmkTaxMoneyFromTaxKmkZan(methodContext, methodContext.Kmk, taxClassResult.Target, eraseKmkPastZanCoreList, taxKmkPastZanCoreList, updatePastZanCoreHashSet);

            // 相殺データを更新する
            DAFactory.Instance.CreateDAPastZan().BatchUpdate(updatePastZanCoreHashSet.ToList());

            // The result is returned without checking what BatchUpdate did.
            return results;
        }

        /// <summary>
        /// 消費税課税区分と消去科目を元に消費税金額を相殺する
        /// </summary>
        /// <param name="kmkIdList">消去する勘定科目ID</param>
        /// <returns>業務実行結果(エラーは科目消去処理で実装)</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_AdjustTaxKmkPastZan + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessResult IBCPastZanInternal.AdjustTaxKmkPastZan_Internal(List<int> kmkIdList)
        {
            // Bulk version of the offset used when several accounts are erased: for each account
            // its rows' tax amounts are taken out of the linked tax-account rows, and every
            // changed tax row is written with one BatchUpdate.
            BusinessResult results = new BusinessResult();
            BCPastZanMethodContext methodContext = new BCPastZanMethodContext(results);

            // 消去対象の過年度実績データを取得
            var targetPastZanCoreList = methodContext.SelectPastZan(kmkIdList);

            // Returns with no change when none of the accounts has stored rows.
            if (targetPastZanCoreList.Count == 0)
            {
                return results;
            }

            // 消費税科目情報を取得
            if (!methodContext.RetrieveTaxKmk())
            {
                return results;
            }

            // 消費税科目の過年度実績データを取得する(科目 2 件)
            var taxKmkPastZanCoreList = methodContext.SelectPastZan(new List<int>() { methodContext.KaribaraiZei.Id, methodContext.KariukeZei.Id });
            // Returns with no change when the tax accounts hold no rows to offset against.
            if (taxKmkPastZanCoreList.Count == 0)
            {
                return results;
            }

            // 勘定科目情報を取得
            if (!methodContext.RetrieveKmkDictionary())
            {
                return results;
            }

            // 消費税課税区分を取得
            var taxClassResult = BCFactory.Instance.CreateBCTaxClass().Find(null);
            // All tax classes are read so that any account in the list can be matched to its tax
            // account.
            if (taxClassResult.Status == BusinessStatus.Error)
            {
                // リソース更新失敗
                results.SetErrorInfo(taxClassResult.ErrorCode.Substring(8, 3), taxClassResult.ErrorMessage);
                results.InnerResult = taxClassResult;
                return results;
            }

            // 相殺対象となった過年度実績データを格納するセット
            var updatePastZanCoreHashSet = new HashSet<BEPastZanCore>();

            // ※注：勘定科目ごとに、借方消費税科目又は貸方消費税科目へ紐づけます。
            //       部門、年度、月度、仕訳区分、管理区分が同じ消費税科目のデータとだけ相殺を行います。
            var eraseKmkPastZanCoreLookup = targetPastZanCoreList.ToLookup(target => target.KmkId);
            // The lookup returns an empty sequence for an account with no rows, so such an account
            // changes nothing; KmkDic must contain every Id in the list because its indexer throws
            // otherwise.
            kmkIdList.ForEach(
                kmkId =>
                {
                    // All accounts share one set, so a tax row touched by several accounts is
                    // changed by each of them in place and is written once.
                    this.OffsetKmkTaxMoneyFromTaxKmkZan(methodContext, methodContext.KmkDic[kmkId], taxClassResult.Target, eraseKmkPastZanCoreLookup[kmkId], taxKmkPastZanCoreList, updatePastZanCoreHashSet);
                }
            );

            // 相殺データを更新する
            DAFactory.Instance.CreateDAPastZan().BatchUpdate(updatePastZanCoreHashSet.ToList());

            return results;
        }

        /// <summary>
        /// 過年度科目残高(消費税科目)データから、該当科目の消費税金額を相殺する
        /// </summary>
        /// <param name="methodContext">BC共通処理用メソッドコンテキスト</param>
        /// <param name="beKmk">消去対象勘定科目情報</param>
        /// <param name="taxClassList">消費税課税区分一覧</param>
        /// <param name="eraseKmkZanList">消去対象の過年度科目残高リスト</param>
        /// <param name="taxKmkZanList">消費税科目の過年度科目残高リスト</param>
        /// <param name="offsettingResults">相殺された過年度科目残高のセット</param>
        private void OffsetKmkTaxMoneyFromTaxKmkZan(BCPastZanMethodContext methodContext, BEKmk beKmk, List<BETaxClass> taxClassList, IEnumerable<BEPastZanCore> eraseKmkZanList, List<BEPastZanCore> taxKmkZanList, HashSet<BEPastZanCore> offsettingResults)
        {
            // 対象科目の消費税科目取得
            var taxKmk = methodContext.GetTargetTaxKmk(beKmk, taxClassList);
            // Returns without change when the account's tax class leads to no tax account.
            // Otherwise that tax account's rows are grouped by department, and each erased row is
            // matched to the first of them with the same year, month, journal class and manage
            // class; a row with no match changes nothing.
            if (taxKmk == null)
            {
                return;
            }

            // 対象の消費税科目の過年度実績データのみを抜き出し、部門でグループ化
            var taxkmkLookup =
                taxKmkZanList
                    .Where(target => target.KmkId == taxKmk.Id)
                    .ToLookup(target => target.BuId);

            // 消去対象となる過年度実績データ全てを処理する
            foreach (var kmkRecord in eraseKmkZanList)
            {
                //消去対象の過年度実績データと、部門、年度、管理区分などの情報が一致したレコードを取得します。
                var taxkmkRecord =
                    taxkmkLookup[kmkRecord.BuId].FirstOrDefault(
                        taxkmk => kmkRecord.YearBefore == taxkmk.YearBefore &&
                                  kmkRecord.Month == taxkmk.Month &&
                                  kmkRecord.JournalClass == taxkmk.JournalClass &&
                                  kmkRecord.ManageClass == taxkmk.ManageClass
                    );

                // 消費税科目取得に成功した場合
                if (taxkmkRecord != null)
                {
                    // The offset is the erased row's tax on the account's own side. Example: a
                    // debit account row with DrTax 100 and CrTax 20 gives 80.
                    decimal offsetValue = 0;

                    switch (beKmk.DrCrMode)
                    {
                        // 借方消去対象から消去される借方消費税額を抽出する
                        case DrCrMode.Dr:
                            offsetValue = (kmkRecord.DrTaxMoney - kmkRecord.CrTaxMoney);
                            break;
                        // 貸方消去対象から消去される貸方消費税額を抽出する
                        case DrCrMode.Cr:
                            offsetValue = (kmkRecord.CrTaxMoney - kmkRecord.DrTaxMoney);
                            break;
                    }

                    // 対象科目と消費税科目の貸借が異なる場合、
                    if (beKmk.DrCrMode != taxKmk.DrCrMode)
                    {
                        // When the tax account is on the other side, the sign is flipped so the
                        // amount is expressed on the tax account's side.
                        offsetValue = offsetValue * -1;
                    }

                    // 消費税科目の貸借から判定して、過年度実績データを修正する
                    switch (taxKmk.DrCrMode)
                    {
                        // The offset is moved from Money into TaxMoney, the reverse of the move
                        // made when the tax was added, so Money plus TaxMoney of the tax row stays
                        // the same. Example: offset 80 on a debit-side tax row lowers DrMoney by
                        // 80 and raises DrTaxMoney by 80.
                        case DrCrMode.Dr:
                            taxkmkRecord.DrMoney -= offsetValue;
                            taxkmkRecord.DrTaxMoney += offsetValue;
                            break;
                        case DrCrMode.Cr:
                            taxkmkRecord.CrMoney -= offsetValue;
                            taxkmkRecord.CrTaxMoney += offsetValue;
                            break;
                    }

                    // The changed tax row is recorded for the later BatchUpdate; further erased
                    // rows that match the same tax row keep adjusting that same object.
                    offsettingResults.Add(taxkmkRecord);
                }
            }
        }
        #endregion
    }
}
