/*
 * Changes the debit and credit tax class of a set of Kmk records in one batch, optionally
 * including their Hojo records, and writes operation logs that describe each change.
 * ValidateConstraints runs checks that load the target tax classes and KmkList into this context
 * as a side effect. When Execute runs on the same instance, it finds those lists already cached.
 * Execute takes a before snapshot, calls the data-access batch update, clears the cache, re-reads
 * an after snapshot, and passes both snapshots with tax class captions to LogCreator, which
 * compares them to build the logs. Each Retrieve method records failures on BusinessResult and
 * returns false so the caller stops.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 税区分一括変更処理のコンテキスト
    /// </summary>
    internal class BCKmkBatchModifyTaxClassContext : BCMasterMethodContext
    {
        #region overrideプロパティ

        public override string MasterName
        {
            get { return "勘定科目"; }
        }

        #endregion

        #region コンストラクタ

        public BCKmkBatchModifyTaxClassContext(BusinessResult result)
            : base(result)
        {
        }

        #endregion

        #region 制約エラー検出

        /// <summary>
        /// メソッドの制約エラーを検出します
        /// </summary>
        /// <returns>BusinessResult</returns>
        public BusinessResult ValidateConstraints()
        {
            // The constraints are listed in a fixed order so that the null check on Condition
            // comes before the lambda that calls Condition.Validate(). The last two checks also
            // fill BeforeTaxClass, AfterTaxClass and KmkList, and Execute later reuses these.
            var constraints = new List<IBusinessConstraint>();
            constraints.Add(new ExceptionConstraintConditionNotNull());
            constraints.Add(new ExceptionConstraintCondition(() => Condition.Validate()));
            constraints.Add(new ExceptionConstraintExistsRefTaxClassId());
            constraints.Add(new ExceptionConstraintUnmodifiableKmk());

            return CheckConstraints<BusinessResult>(constraints);
        }

        /// <summary>
        /// 指定された税区分の存在をチェックします
        /// </summary>
        private class ExceptionConstraintExistsRefTaxClassId : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                // Both the context and the condition must be of the batch-modify types; any other
                // type is an argument error.
                var context = methodContext as BCKmkBatchModifyTaxClassContext;
                if (context == null)
                {
                    throw AccExceptionFactory.CreateArgumentException("methodContext");
                }

                var condition = methodContext.Condition as BEKmkBatchModifyTaxClassCondition;
                if (condition == null)
                {
                    throw AccExceptionFactory.CreateArgumentException("methodContext.Condition");
                }

                // A false result means the lookup error is already recorded on BusinessResult, so
                // the check returns without throwing.
                if (!context.RetrieveTaxClass(condition.ModifyInfo))
                {
                    return;
                }

                // A BeforeTaxClassId of 0 skips the before check. AfterTaxClassId always has to
                // resolve, and an AfterTaxClassId of 0 also fails here, because RetrieveTaxClass
                // drops zero IDs and leaves AfterTaxClass null.
                if (condition.ModifyInfo.BeforeTaxClassId != 0 && context.BeforeTaxClass == null)
                {
                    throw new TormetoBCException("変更前税区分に不正な税区分が指定されました。", EventLogEntryType.Warning);
                }

                if (context.AfterTaxClass == null)
                {
                    throw new TormetoBCException("変更後税区分に不正な税区分が指定されました。", EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// 税区分を変更できない勘定科目が指定されていないかをチェックします
        /// </summary>
        private class ExceptionConstraintUnmodifiableKmk : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                var context = methodContext as BCKmkBatchModifyTaxClassContext;
                if (context == null)
                {
                    throw AccExceptionFactory.CreateArgumentException("methodContext");
                }

                var condition = methodContext.Condition as BEKmkBatchModifyTaxClassCondition;
                if (condition == null)
                {
                    throw AccExceptionFactory.CreateArgumentException("methodContext.Condition");
                }

                if (!context.RetrieveKmkList(condition.IdList))
                {
                    return;
                }

                // If even one selected record belongs to any of these three attribute groups, the
                // whole batch is rejected, not just that record.
                if (context.KmkList.Exists(kmk => kmk.IsGroupType(KmkAttributeGroupType.ConsumptionTax)
                    || kmk.IsGroupType(KmkAttributeGroupType.ImpossibilityEditTaxClass)
                    || kmk.IsGroupType(KmkAttributeGroupType.ImpossibilityEditTaxClass2)))
                {
                    throw new TormetoBCException("税区分を変更できない勘定科目が指定されました。", EventLogEntryType.Warning);
                }
            }
        }

        #endregion

        #region 実行処理

        /// <summary>
        /// 税区分の一括変更を実行します
        /// </summary>
        /// <param name="condition">一括変更の条件</param>
        /// <returns>BusinessResult</returns>
        public BusinessResult Execute(BEKmkBatchModifyTaxClassCondition condition)
        {
            // Each step of Execute returns BusinessResult as soon as a call fails. By that point
            // the failing Retrieve or Register method has already written the error into
            // BusinessResult.
            var logCreator = new LogCreator();

            // 変更前の情報を取得
            if (!RetrieveKmkList(condition.IdList))
            {
                return BusinessResult;
            }
            if (condition.WithHojo && !RetrieveHojoList(condition.IdList))
            {
                return BusinessResult;
            }
            // When ValidateConstraints ran first on this instance, KmkList comes from its cache.
            // HojoList stays null when WithHojo is false, and SetBeforeMaster ignores a null list.
            logCreator.SetBeforeMaster(KmkList, HojoList);

            // 税区分の一括変更
            if (!DAFactory.Instance.CreateDAKmk().BatchModifyTaxClass(condition))
            {
                // A false result from the batch update ends the method before any log is built.
                // This method sets no error of its own for that case.
                return BusinessResult;
            }

            // 変更後の情報を取得
            ResetKmkHojo();
            // The ResetKmkHojo call just above is required. Without it, RetrieveKmkList would
            // return the cached pre-update list, and the before and after snapshots would be
            // identical, which would produce no logs.
            if (!RetrieveKmkList(condition.IdList))
            {
                return BusinessResult;
            }
            if (condition.WithHojo && !RetrieveHojoList(condition.IdList))
            {
                return BusinessResult;
            }
            logCreator.SetAfterMaster(KmkList, HojoList);

            // 税区分の情報を設定
            if (condition.ModifyInfo.BeforeTaxClassId != 0)
            {
                // With a specific before ID, only the before and after tax classes are needed for
                // captions, and these are usually cached from validation.
                if (!RetrieveTaxClass(condition.ModifyInfo))
                {
                    return BusinessResult;
                }
                // Grouping by Id removes the duplicate when the before and after classes are the
                // same. For example, IDs 5 and 5 become a single entry. This matters because
                // SetTaxClass builds a dictionary, and ToDictionary throws on duplicate keys.
                logCreator.SetTaxClass(new List<BETaxClass>() { BeforeTaxClass, AfterTaxClass }.GroupBy(taxClass => taxClass.Id).Select(group => group.First()));
            }
            else
            {
                // With no before ID, the accounts may have started from any tax class, so the full
                // TaxClassList is loaded to give CreateLogDetailList a caption for whatever old ID
                // it meets.
                if (!RetrieveTaxClassList())
                {
                    return BusinessResult;
                }
                logCreator.SetTaxClass(TaxClassList);
            }

            // 操作ログを登録
            List<BEOperationLog> logList = logCreator.CreateOperationLog(condition.ModifyInfo, condition.WithHojo);
            // An empty log list skips registration. If registration fails, the failure reaches the
            // caller only through BusinessResult, which RegisterOperationLog sets.
            if (logList.Count > 0)
            {
                RegisterOperationLog(logList);
                return BusinessResult;
            }

            return BusinessResult;
        }

        #endregion

        #region 動作処理

        /// <summary>
        /// 一括変更対象の勘定科目リスト
        /// </summary>
        public List<BEKmk> KmkList
        {
            // This property is set only by RetrieveKmkList and cleared only by ResetKmkHojo.
            get;
            private set;
        }

        /// <summary>
        /// 勘定科目リストを取得します
        /// </summary>
        /// <param name="conditionKmkIdList">勘定科目ID</param>
        /// <returns>成功ならtrue</returns>
        public bool RetrieveKmkList(IEnumerable<int> conditionKmkIdList)
        {
            // 取得済ならそのまま返します
            if (KmkList != null && KmkList.Count > 0)
            {
                // A non-empty list counts as already loaded. An empty or null list triggers a
                // fresh query on every call.
                return true;
            }

            // 指定の科目IDリストを分割して取得します
            IEnumerable<IEnumerable<int>> partConditionKmkIdLists = DACommonTool.SplitCollection(conditionKmkIdList);
            // DACommonTool.SplitCollection breaks the IDs into chunks, so each Find receives a
            // smaller IN list. The results of the chunks are appended in chunk order.
            var kmkList = new List<BEKmk>();
            foreach (IEnumerable<int> partConditionKmkIdList in partConditionKmkIdLists)
            {
                BusinessEntityResult<List<BEKmk>> kmkResult = new BCKmk().Find(new BEKmkCondition()
                {
                    IdCollection = partConditionKmkIdList.ToList(),
                    IdOperator = WhereQueryOperator.In,
                });
                if (kmkResult.Status == BusinessStatus.Error)
                {
                    // The constraint error code is the three characters starting at index 8 of the
                    // inner error code. Substring throws if that code is shorter than 11
                    // characters.
                    SetConstraintError(kmkResult.ErrorCode.Substring(8, 3), kmkResult.ErrorMessage);
                    BusinessResult.InnerResult = kmkResult;
                    // On a failed chunk, the rows collected so far are discarded and KmkList keeps
                    // its previous value.
                    return false;
                }
                kmkList.AddRange(kmkResult.Target);
            }

            KmkList = kmkList;

            return true;
        }

        /// <summary>
        /// 補助科目リスト
        /// </summary>
        protected List<BEHojoSimple> HojoList
        {
            get;
            private set;
        }

        /// <summary>
        /// 補助科目リストを取得します
        /// </summary>
        /// <param name="kmkIdList">取得対象の勘定科目ID</param>
        /// <returns>成功ならtrue</returns>
        protected bool RetrieveHojoList(IEnumerable<int> kmkIdList)
        {
            // 取得済ならそのまま返します
            if (HojoList != null && HojoList.Count > 0)
            {
                return true;
            }

            // 指定の科目IDリストを分割して取得します
            IEnumerable<IEnumerable<int>> partKmkIdLists = DACommonTool.SplitCollection(kmkIdList);
            // Hojo records are queried by their parent KmkId, chunked the same way as the Kmk IDs.
            // This fetches every Hojo under the given Kmk records.
            var hojoList = new List<BEHojoSimple>();
            foreach (IEnumerable<int> partKmkIdList in partKmkIdLists)
            {
                BusinessEntityResult<List<BEHojoSimple>> hojoResult = BCFactory.Instance.CreateBCHojo().FindSimple(new BEHojoCondition()
                {
                    KmkIdCollection = partKmkIdList.ToList(),
                    KmkIdOperator = WhereQueryOperator.In,
                });
                if (hojoResult.Status == BusinessStatus.Error)
                {
                    SetConstraintError(hojoResult.ErrorCode.Substring(8, 3), hojoResult.ErrorMessage);
                    BusinessResult.InnerResult = hojoResult;
                    return false;
                }
                hojoList.AddRange(hojoResult.Target);
            }

            HojoList = hojoList;

            return true;
        }

        /// <summary>
        /// 勘定科目補助の情報をリセットします
        /// </summary>
        public void ResetKmkHojo()
        {
            // This clears both caches so that the next Retrieve calls query again. Execute relies
            // on this to read the post-update state.
            KmkList = null;
            HojoList = null;
        }

        /// <summary>
        /// 変更前の税区分
        /// </summary>
        public BETaxClass BeforeTaxClass
        {
            get;
            private set;
        }

        /// <summary>
        /// 変更後の税区分
        /// </summary>
        public BETaxClass AfterTaxClass
        {
            get;
            private set;
        }

        /// <summary>
        /// 変更前と変更後の税区分をリストから取得
        /// </summary>
        /// <param name="modifyInfo">修正情報</param>
        /// <returns>成功ならtrue</returns>
        public bool RetrieveTaxClass(TaxClassModifyInfo modifyInfo)
        {
            // The cache counts as valid when AfterTaxClass is loaded and either no before ID was
            // requested or BeforeTaxClass is loaded too.
            if ((modifyInfo.BeforeTaxClassId == 0 || BeforeTaxClass != null)
                && AfterTaxClass != null)
            {
                return true;
            }

            var taxClassIdList = new List<int>() { 
                modifyInfo.BeforeTaxClassId, 
                modifyInfo.AfterTaxClassId, 
            };
            // Zero IDs are dropped, but a before ID equal to the after ID stays twice in the list,
            // which the IN query tolerates.
            taxClassIdList.RemoveAll(id => id == 0);

            // 0を除いた結果0件なら取得しない
            if (taxClassIdList.Count == 0)
            {
                // If both IDs are zero, this returns true with nothing fetched, and AfterTaxClass
                // stays null for the caller to detect.
                return true;
            }

            // 税区分の取得
            BusinessEntityResult<List<BETaxClass>> taxClassResult = BCFactory.Instance.CreateBCTaxClass().Find(new BETaxClassCondition()
            {
                IdCollection = taxClassIdList,
                IdOperator = WhereQueryOperator.In,
            });
            if (taxClassResult.Status == BusinessStatus.Error)
            {
                SetConstraintError(taxClassResult.ErrorCode.Substring(8, 3), taxClassResult.ErrorMessage);
                BusinessResult.InnerResult = taxClassResult;
                return false;
            }

            // List.Find returns null when no fetched row has the ID. A before ID of 0 therefore
            // leaves BeforeTaxClass null.
            BeforeTaxClass = taxClassResult.Target.Find(target => target.Id == modifyInfo.BeforeTaxClassId);
            AfterTaxClass = taxClassResult.Target.Find(target => target.Id == modifyInfo.AfterTaxClassId);

            return true;
        }

        /// <summary>
        /// 税区分のリスト
        /// </summary>
        protected List<BETaxClass> TaxClassList
        {
            get;
            private set;
        }

        /// <summary>
        /// 税区分リストを取得
        /// </summary>
        /// <returns>成功ならtrue</returns>
        protected bool RetrieveTaxClassList()
        {
            if (TaxClassList != null && TaxClassList.Count > 0)
            {
                return true;
            }

            // Find is called with a null condition. Its result becomes TaxClassList, which
            // SetTaxClass receives when no before ID was given.
            BusinessEntityResult<List<BETaxClass>> taxClassResult = BCFactory.Instance.CreateBCTaxClass().Find(null);
            if (taxClassResult.Status == BusinessStatus.Error)
            {
                SetConstraintError(taxClassResult.ErrorCode.Substring(8, 3), taxClassResult.ErrorMessage);
                BusinessResult.InnerResult = taxClassResult;
                return false;
            }

            TaxClassList = taxClassResult.Target;

            return true;
        }

        /// <summary>
        /// 操作ログを登録
        /// </summary>
        /// <param name="logList">登録対象の操作ログのリスト</param>
        /// <returns>成功ならtrue</returns>
        protected bool RegisterOperationLog(List<BEOperationLog> logList)
        {
            // All log entries are sent in one BatchEntry call. A failure is recorded the same way
            // as in the Retrieve methods.
            var logResult = BCCommonFactory.Instance.CreateBCOperationLog().BatchEntry(logList);
            if (logResult.Status == BusinessStatus.Error)
            {
                SetConstraintError(logResult.ErrorCode.Substring(8, 3), logResult.ErrorMessage);
                BusinessResult.InnerResult = logResult;
                return false;
            }

            return true;
        } 
        
        /// <summary>
        /// 操作ログの作成用クラス
        /// </summary>
        protected class LogCreator
        {
            #region メンバ変数

            /// <summary>
            /// 変更前の主科目の情報（Key:科目ID,Value:科目の情報）
            /// </summary>
            private Dictionary<int, BEKmk> m_KmkDictBefore;

            /// <summary>
            /// 変更前の補助科目のリスト（Key:主科目ID,Value:補助科目の情報リスト）
            /// </summary>
            private ILookup<int, BEHojoSimple> m_HojoLookupBefore;

            /// <summary>
            /// 変更後の主科目の情報
            /// </summary>
            private List<BEKmk> m_KmkListAfter;

            /// <summary>
            /// 変更後の補助科目の情報（Key:補助科目ID,Value:科目の情報）
            /// </summary>
            private Dictionary<int, BEHojoSimple> m_HojoDictAfter;

            /// <summary>
            /// 税区分の情報（Key:税区分ID,Value:税区分の情報）
            /// </summary>
            private Dictionary<int, BETaxClass> m_TaxClassDict;

            #endregion

            #region 公開メソッド

            /// <summary>
            /// 変更前の情報を設定します
            /// </summary>
            /// <param name="kmkList">登録前の勘定科目リスト</param>
            /// <param name="hojoList">登録前の補助科目リスト</param>
            public void SetBeforeMaster(IEnumerable<BEKmk> kmkList, IEnumerable<BEHojoSimple> hojoList)
            {
                if (kmkList != null)
                {
                    // ToDictionary throws if two Kmk records share an Id. After-records are
                    // matched against this dictionary by Id.
                    m_KmkDictBefore = kmkList.ToDictionary(kmk => kmk.Id);
                }
                if (hojoList != null)
                {
                    // 同一の勘定科目に複数の補助科目があるため、LookUpを使用しています
                    m_HojoLookupBefore = hojoList.ToLookup(hojo => hojo.KmkId);
                }
            }

            /// <summary>
            /// 変更後の情報を設定
            /// </summary>
            /// <param name="kmkList">登録後の勘定科目リスト</param>
            /// <param name="hojoList">登録後の補助科目リスト</param>
            public void SetAfterMaster(IEnumerable<BEKmk> kmkList, IEnumerable<BEHojoSimple> hojoList)
            {
                if (kmkList != null)
                {
                    // The List constructor copies the element references, so later changes to the
                    // caller's list do not affect this snapshot.
                    m_KmkListAfter = new List<BEKmk>(kmkList);
                }
                if (hojoList != null)
                {
                    // The after Hojo records are keyed by their own Id, while the before records
                    // are grouped by KmkId. CreateLogDetailList walks the before group of an
                    // account and looks up each member's after record here.
                    m_HojoDictAfter = hojoList.ToDictionary(hojo => hojo.Id);
                }
            }

            /// <summary>
            /// 税区分の情報を設定
            /// </summary>
            /// <param name="taxClassList">登録対象の税区分リスト</param>
            public void SetTaxClass(IEnumerable<BETaxClass> taxClassList)
            {
                if (taxClassList != null)
                {
                    m_TaxClassDict = taxClassList.ToDictionary(taxClass => taxClass.Id);
                }
            }

            /// <summary>
            /// 操作ログを作成します
            /// </summary>
            /// <param name="modifyInfo">修正内容</param>
            /// <param name="withHojo">補助科目の修正フラグ</param>
            /// <returns>作成された操作ログのリスト</returns>
            public List<BEOperationLog> CreateOperationLog(TaxClassModifyInfo modifyInfo, bool withHojo)
            {
                // SetBeforeMaster, SetAfterMaster and SetTaxClass must all run before this method.
                // The Hojo snapshots are required only when withHojo is true.
                if (m_TaxClassDict == null
                    || m_KmkDictBefore == null
                    || m_KmkListAfter == null
                    || withHojo && (m_HojoLookupBefore == null || m_HojoDictAfter == null))
                {
                    throw AccExceptionFactory.CreateInvalidOperationException("CreateOperationLog");
                }

                var logList = new List<BEOperationLog>();
                // At most one log is built per after-record. For example, if three records changed
                // and one did not, three logs result. A record that has no before entry, or that
                // yields no details, produces no log.
                m_KmkListAfter.ForEach(afterKmk =>
                {
                    BEKmk beforeKmk;
                    if (!m_KmkDictBefore.TryGetValue(afterKmk.Id, out beforeKmk))
                    {
                        // Returning from the lambda acts as continue for this ForEach.
                        return;
                    }

                    List<BEOperationLogDetail> logDetailList = CreateLogDetailList(beforeKmk, afterKmk, modifyInfo, withHojo);
                    if (logDetailList.Count > 0)
                    {
                        var log = new BEOperationLog();
                        log.TargetEntityName = "勘定科目";
                        log.Type = OperationLogType.Modify;
                        log.Summary = string.Format("勘定科目[{0} {1}]の[税区分の一括変更]を実行", beforeKmk.Code, beforeKmk.Name);
                        log.Details.AddRange(logDetailList);
                        logList.Add(log);
                    }
                });

                return logList;
            }

            #endregion

            #region 非公開メソッド

            /// <summary>
            /// 変更前と変更後の情報を元に操作ログの明細を作成
            /// </summary>
            /// <param name="beforeKmk">勘定科目の変更前の情報</param>
            /// <param name="afterKmk">勘定科目の変更後の情報</param>
            /// <param name="modifyInfo">修正情報</param>
            /// <param name="withHojo">補助科目の修正フラグ</param>
            /// <returns>操作ログの明細</returns>
            private List<BEOperationLogDetail> CreateLogDetailList(BEKmk beforeKmk, BEKmk afterKmk, TaxClassModifyInfo modifyInfo, bool withHojo)
            {
                var logDetailList = new List<BEOperationLogDetail>();
                // The indexer throws KeyNotFoundException if either the old or the new debit ID is
                // missing from m_TaxClassDict. Every ID that appears in a change therefore has to
                // be in the list passed to SetTaxClass.
                if (beforeKmk.DrTaxClassId != afterKmk.DrTaxClassId)
                {
                    BETaxClass beforeTaxClass = m_TaxClassDict[beforeKmk.DrTaxClassId];
                    BETaxClass afterTaxClass = m_TaxClassDict[afterKmk.DrTaxClassId];
                    logDetailList.Add(new BEOperationLogDetail()
                    {
                        ItemName = "借方税区分",
                        OldValue = beforeTaxClass.Caption,
                        NewValue = afterTaxClass.Caption,
                    });
                }
                if (beforeKmk.CrTaxClassId != afterKmk.CrTaxClassId)
                {
                    BETaxClass beforeTaxClass = m_TaxClassDict[beforeKmk.CrTaxClassId];
                    BETaxClass afterTaxClass = m_TaxClassDict[afterKmk.CrTaxClassId];
                    logDetailList.Add(new BEOperationLogDetail()
                    {
                        ItemName = "貸方税区分",
                        OldValue = beforeTaxClass.Caption,
                        NewValue = afterTaxClass.Caption,
                    });
                }
                // Contains is true only if this Kmk had at least one Hojo in the before snapshot.
                if (withHojo && m_HojoLookupBefore.Contains(afterKmk.Id))
                {
                    // 補助科目に変更があったかどうかのフラグ
                    bool modifyHojoDrTaxClassId = false;
                    bool modifyHojoCrTaxClassId = false;
                    // The flags only record whether any Hojo changed on each side. The loop stops
                    // once both are set. For example, if the first Hojo changed only its debit ID
                    // and the second changed its credit ID, the loop ends after the second.
                    foreach (BEHojoSimple beforeHojo in m_HojoLookupBefore[afterKmk.Id])
                    {
                        BEHojoSimple afterHojo;
                        if (m_HojoDictAfter.TryGetValue(beforeHojo.Id, out afterHojo))
                        {
                            if (beforeHojo.DrTaxClassId != afterHojo.DrTaxClassId)
                            {
                                modifyHojoDrTaxClassId = true;
                            }
                            if (beforeHojo.CrTaxClassId != afterHojo.CrTaxClassId)
                            {
                                modifyHojoCrTaxClassId = true;
                            }
                            if (modifyHojoDrTaxClassId && modifyHojoCrTaxClassId)
                            {
                                break;
                            }
                        }
                    }
                    // 変更箇所をログに格納
                    if (modifyHojoDrTaxClassId)
                    {
                        // Unlike the Kmk details, the Hojo details take their captions from
                        // modifyInfo rather than from each Hojo's actual IDs. The old value stays
                        // empty when no before ID was given.
                        string beforeCaption = String.Empty;
                        if (modifyInfo.BeforeTaxClassId != 0)
                        {
                            beforeCaption = m_TaxClassDict[modifyInfo.BeforeTaxClassId].Caption;
                        }
                        BETaxClass afterTaxClass = m_TaxClassDict[modifyInfo.AfterTaxClassId];
                        logDetailList.Add(new BEOperationLogDetail()
                        {
                            ItemName = "補助科目の借方税区分",
                            OldValue = beforeCaption,
                            NewValue = afterTaxClass.Caption,
                        });
                    }
                    if (modifyHojoCrTaxClassId)
                    {
                        string beforeCaption = String.Empty;
                        if (modifyInfo.BeforeTaxClassId != 0)
                        {
                            beforeCaption = m_TaxClassDict[modifyInfo.BeforeTaxClassId].Caption;
                        }
                        BETaxClass afterTaxClass = m_TaxClassDict[modifyInfo.AfterTaxClassId];
                        logDetailList.Add(new BEOperationLogDetail()
                        {
                            ItemName = "補助科目の貸方税区分",
                            OldValue = beforeCaption,
                            NewValue = afterTaxClass.Caption,
                        });
                    }
                }

                // An empty list tells CreateOperationLog to skip this Kmk.
                return logDetailList;
            }

            #endregion
        }

        #endregion
    }
}
