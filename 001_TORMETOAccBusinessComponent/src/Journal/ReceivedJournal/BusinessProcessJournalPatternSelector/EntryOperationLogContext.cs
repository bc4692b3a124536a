/*
 * Builds operation-log entities for creating, modifying and erasing a received-journal pattern,
 * passes each one to the Entry call of a freshly created operation-log business component, and
 * returns that call's result. The constructor fixes the target pattern. EntryModifyLog also stores
 * the pre-save source pattern and the company, then runs a fixed sequence of comparisons that adds
 * one old/new detail row per changed item. Names for Bu, Kmk, Hojo, tax-class and fee-class ids
 * come from lists that are fetched on first use and cached for the life of the instance, and each
 * list is built from the ids on both patterns. Because those loaders read m_Source and m_Comp, the
 * modify path sets both fields before any comparison runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BusinessProcessJournalPatternSelector
{
    /// <summary>
    /// Holds one target pattern and, after a modify call, its pre-save source and company, so that
    /// one instance can log against that pair; the cached name lists are tied to the ids seen when
    /// each list is first loaded.
    /// </summary>
    internal class EntryOperationLogContext
    {
        #region Field

        /// <summary>
        /// The pattern being saved; set only by the constructor and read by every log method and
        /// every list loader.
        /// </summary>
        private BEReceivedJournalPattern m_Target;

        /// <summary>
        /// Pre-save pattern; stays null until EntryModifyLog, so list loaders reached only through
        /// create or delete collect target ids alone.
        /// </summary>
        private BEReceivedJournalPattern m_Source;

        /// <summary>
        /// Company used for the Bu manage mode and for the Kmk attribute pattern filter; GetKmkList
        /// dereferences it, so it must be set before KmkList is read.
        /// </summary>
        private BEComp m_Comp;

        /// <summary>
        /// Lazy cache behind BuList; null means not yet loaded, and once filled it is reused for
        /// every later lookup on this instance.
        /// </summary>
        private List<BEBu> m_BuList;

        /// <summary>
        /// Lazy cache behind KmkList, filled once on first read and reused afterwards.
        /// </summary>
        private List<BEKmk> m_KmkList;

        /// <summary>
        /// Lazy cache behind HojoList, filled once on first read and reused afterwards.
        /// </summary>
        private List<BEHojoSimple> m_HojoList;

        /// <summary>
        /// Lazy cache behind TaxClassList, filled once on first read and reused afterwards.
        /// </summary>
        private List<BETaxClass> m_TaxClassList;

        /// <summary>
        /// Lazy cache behind FeeClassList, filled once on first read and reused afterwards.
        /// </summary>
        private List<BEFeeClass> m_FeeClassList;

        #endregion

        #region Constructor

        /// <summary>
        /// The target and its TransactionDetailKey are both required because every summary is built
        /// from that key.
        /// </summary>
        public EntryOperationLogContext(BEReceivedJournalPattern target)
        {
            ObjectNullValidator.ExecuteThrowException(NullExceptionType.TormetoArgument, target, target.TransactionDetailKey);

            m_Target = target;
        }

        #endregion

        #region 操作ログ

        #region 操作ログ記録

        /// <summary>
        /// Logs creation with a summary only; no detail rows are attached, so no master lists are
        /// loaded.
        /// </summary>
        public BusinessEntityResult<BEOperationLog> EntryCreateLog()
        {
            BEOperationLog entity = CreateOperationLog(OperationLogType.Create, m_Target.TransactionDetailKey);

            return BCCommonFactory.Instance.CreateBCOperationLog().Entry(entity);
        }

        /// <summary>
        /// Logs a change from source to target; the collation decides how the two summary texts are
        /// compared, and the company supplies the Bu manage mode used to decide whether Bu rows are
        /// logged.
        /// </summary>
        public BusinessEntityResult<BEOperationLog> EntryModifyLog(BEReceivedJournalPattern source, BEComp comp, DatabaseCollationType collation)
        {
            ObjectNullValidator.ExecuteThrowException(NullExceptionType.TormetoArgument, source, source.TransactionDetailKey, comp);
            // Both fields must be assigned before CreateOperationLogDetails, because the lazy list
            // loaders it triggers read m_Source for ids and m_Comp for the Kmk filter.
            m_Source = source;
            m_Comp = comp;

            // The summary always uses the target's key, so it names the pattern as it will be
            // after saving.
            BEOperationLog entity = CreateOperationLog(OperationLogType.Modify, m_Target.TransactionDetailKey);
            // The detail list may be empty when nothing compared differs; the log is still entered
            // in that case.
            entity.Details = CreateOperationLogDetails(source, m_Target, comp, collation);

            return BCCommonFactory.Instance.CreateBCOperationLog().Entry(entity);
        }

        /// <summary>
        /// Logs erasure with a summary only, like the create path, using the Erase log type.
        /// </summary>
        public BusinessEntityResult<BEOperationLog> EntryDeleteLog()
        {
            BEOperationLog entity = CreateOperationLog(OperationLogType.Erase, m_Target.TransactionDetailKey);

            return BCCommonFactory.Instance.CreateBCOperationLog().Entry(entity);
        }

        #region ログ

        /// <summary>
        /// 操作ログを作成します。
        /// </summary>
        /// <param name="type">操作ログタイプ</param>
        /// <param name="key">取引明細キー</param>
        /// <returns>操作ログ</returns>
        private BEOperationLog CreateOperationLog(OperationLogType type, TransactionDetailKey key)
        {
            // Produces the common shell shared by all three log kinds; only the modify path adds
            // Details afterwards.
            BEOperationLog entity = new BEOperationLog();
            entity.TargetEntityName = "受入仕訳設定";
            entity.Type = type;
            // The summary text depends on the key's SourceType and may throw for an unsupported
            // value, so building the shell can fail before anything is entered.
            entity.Summary = CreateSummary(type, key);

            return entity;
        }

        /// <summary>
        /// 操作ログの要約を作成します。
        /// </summary>
        /// <param name="type">操作ログタイプ</param>
        /// <param name="key">取引明細キー</param>
        /// <returns>操作ログの要約</returns>
        private string CreateSummary(OperationLogType type, TransactionDetailKey key)
        {
            // The bracketed part lists the activity type text followed by the key values, each
            // trimmed by AdjustKeyTextLength, and the log type text goes last.
            switch (key.SourceType)
            {
                // Detail keys show all three key values; for example, keys "A", "B" and "C" give
                // the constant label followed by "[<activity text> A B C]" and the log type text.
                case SourceDetailType.Detail:
                    return string.Format("{0}[{1} {2} {3} {4}]を{5}",
                        "受入仕訳設定",
                        Tool.GetEnumFieldText(key.AccountActivityType),
                        AdjustKeyTextLength(key.Key1),
                        AdjustKeyTextLength(key.Key2), 
                        AdjustKeyTextLength(key.Key3),
                        Tool.GetEnumFieldText(type));
                // Canceled keys show only Key1 and Key2; Key3 is left out of the summary.
                case SourceDetailType.Canceled:
                    return string.Format("{0}[{1} {2} {3}]を{4}",
                        "受入仕訳設定",
                        Tool.GetEnumFieldText(key.AccountActivityType),
                        AdjustKeyTextLength(key.Key1),
                        AdjustKeyTextLength(key.Key2),
                        Tool.GetEnumFieldText(type));
                // Any other SourceType aborts the log entry with an invalid-enum exception rather
                // than writing a partial summary.
                default:
                    throw AccExceptionFactory.CreateInvalidEnumException("SourceDetailType");
            }
        }

        /// <summary>
        /// キー項目の文字列を操作ログの詳細情報に沿った長さに調整正規化します。
        /// </summary>
        /// <param name="keyText">キー項目テキスト</param>
        /// <returns>調整正規化したキー項目テキスト</returns>
        private string AdjustKeyTextLength(string keyText)
        {
            // Length is measured by StringTool.GetStringLength, so the 60 limit is in whatever
            // unit that method counts.
            if (StringTool.GetStringLength(keyText) > 60)
            {
                // Keeps the first 60 units and appends " ..."; for example, a key measuring 75
                // becomes its first 60 units plus the marker, 64 in all by the same count.
                return StringTool.GetStartSubString(keyText, 60) + " ...";
            }
            else
            {
                // Keys of 60 or fewer units pass through unchanged.
                return keyText;
            }
        }

        #endregion

        #region 詳細

        /// <summary>
        /// 操作ログの詳細情報を作成します。
        /// </summary>
        /// <param name="source">保存前の現在のエンティティ</param>
        /// <param name="target">保存対象の変更したエンティティ</param>
        /// <param name="comp">会社情報エンティティ</param>
        /// <param name="collation">データベース照合順序種別</param>
        /// <returns>操作ログ詳細情報データ要素</returns>
        private List<BEOperationLogDetail> CreateOperationLogDetails(BEReceivedJournalPattern source, BEReceivedJournalPattern target, BEComp comp, DatabaseCollationType collation)
        {
            // Rows are appended in the order of the checks below, which fixes the order of items
            // in the saved log.
            List<BEOperationLogDetail> detailList = new List<BEOperationLogDetail>();

            // 入出金区分
            if (source.TransactionDetailKey.AccountActivityType != target.TransactionDetailKey.AccountActivityType)
            {
                // Activity types are compared directly as enum values and shown through their
                // field text.
                detailList.Add(new BEOperationLogDetail
                {
                    ItemName = "入出金区分",
                    OldValue = Tool.GetEnumFieldText(source.TransactionDetailKey.AccountActivityType),
                    NewValue = Tool.GetEnumFieldText(target.TransactionDetailKey.AccountActivityType),
                });
            }

            // 取引内容、利用先
            if (source.TransactionDetailKey.Key1 != target.TransactionDetailKey.Key1)
            {
                // The item label follows the target's SourceType, so a change of source type is
                // labelled by the new type.
                string text = target.TransactionDetailKey.SourceType == SourceDetailType.Detail ? 
                    "取引内容" :
                    "利用先";
                // Key text uses plain string inequality, which is ordinal and case-sensitive,
                // unlike the summary texts further down; long values are trimmed before logging.
                detailList.Add(new BEOperationLogDetail
                {
                    ItemName = text,
                    OldValue = AdjustKeyTextLength(source.TransactionDetailKey.Key1),
                    NewValue = AdjustKeyTextLength(target.TransactionDetailKey.Key1),
                });
            }

            // 備考、利用者
            if (source.TransactionDetailKey.Key2 != target.TransactionDetailKey.Key2)
            {
                // Same labelling rule as Key1, again chosen from the target's SourceType.
                string text = target.TransactionDetailKey.SourceType == SourceDetailType.Detail ? 
                    "備考" :
                    "利用者";
                detailList.Add(new BEOperationLogDetail
                {
                    ItemName = text,
                    OldValue = AdjustKeyTextLength(source.TransactionDetailKey.Key2),
                    NewValue = AdjustKeyTextLength(target.TransactionDetailKey.Key2),
                });
            }

            // 取引先支店名
            if (target.TransactionDetailKey.SourceType == SourceDetailType.Detail)
            {
                // Key3 is compared only when the target is a Detail key; for a Canceled target, a
                // change to Key3 yields no row.
                if (source.TransactionDetailKey.Key3 != target.TransactionDetailKey.Key3)
                {
                    detailList.Add(new BEOperationLogDetail
                    {
                        ItemName = "取引先支店名",
                        OldValue = AdjustKeyTextLength(source.TransactionDetailKey.Key3),
                        NewValue = AdjustKeyTextLength(target.TransactionDetailKey.Key3),
                    });
                }
            }

            // 口座部門
            if (NeedBuDetail(source.MainBuId, target.MainBuId, comp.BuManageMode))
            {
                // Compared through NeedBuDetail, so no Bu rows appear at all when the company does
                // not manage Bu.
                detailList.Add(new BEOperationLogDetail
                {
                    ItemName = "口座部門",
                    OldValue = this.GetBuName(source.MainBuId),
                    NewValue = this.GetBuName(target.MainBuId),
                });
            }

            // 相手勘定科目
            if (NeedKmkDetail(source.MatchElements.KmkId, target.MatchElements.KmkId))
            {
                // Kmk ids are compared after resolving them against KmkList, so ids missing from
                // that list count as zero.
                detailList.Add(new BEOperationLogDetail
                {
                    ItemName = "相手勘定科目",
                    OldValue = this.GetKmkName(source.MatchElements.KmkId),
                    NewValue = this.GetKmkName(target.MatchElements.KmkId),
                });
            }

            // 相手補助科目
            if (NeedHojoDetail(source.MatchElements.HojoId, target.MatchElements.HojoId))
            {
                // Hojo ids are resolved against HojoList before comparing, with the same treatment
                // of missing ids.
                detailList.Add(new BEOperationLogDetail
                {
                    ItemName = "相手補助科目",
                    OldValue = this.GetHojoName(source.MatchElements.HojoId),
                    NewValue = this.GetHojoName(target.MatchElements.HojoId),
                });
            }

            // 相手税区分
            if (NeedTaxClassDetail(source.MatchElements.TaxClassId, target.MatchElements.TaxClassId))
            {
                detailList.Add(new BEOperationLogDetail
                {
                    ItemName = "相手税区分",
                    OldValue = this.GetTaxClassName(source.MatchElements.TaxClassId),
                    NewValue = this.GetTaxClassName(target.MatchElements.TaxClassId),
                });
            }

            // 相手税計算
            if (NeedTaxCalcModeDetail(source.MatchElements.TaxCalcMode, target.MatchElements.TaxCalcMode))
            {
                // Tax calculation modes are compared as raw enum values with no lookup.
                detailList.Add(new BEOperationLogDetail
                {
                    ItemName = "相手税計算",
                    OldValue = this.GetTaxCalcModeName(source.MatchElements.TaxCalcMode),
                    NewValue = this.GetTaxCalcModeName(target.MatchElements.TaxCalcMode),
                });
            }

            // 相手部門
            if (NeedBuDetail(source.MatchElements.BuId, target.MatchElements.BuId, comp.BuManageMode))
            {
                detailList.Add(new BEOperationLogDetail
                {
                    ItemName = "相手部門",
                    OldValue = this.GetBuName(source.MatchElements.BuId),
                    NewValue = this.GetBuName(target.MatchElements.BuId),
                });
            }

            // 摘要
            if (NeedSummaryDetail(source.SummaryText, target.SummaryText, collation))
            {
                // Summary text is logged in full, without the 60-unit trimming applied to key
                // values.
                detailList.Add(new BEOperationLogDetail
                {
                    ItemName = "摘要",
                    OldValue = source.SummaryText,
                    NewValue = target.SummaryText,
                });
            }

            // 手数料区分
            if (NeedFeeClassDetail(source.FeeElements, target.FeeElements))
            {
                // Compared on the adjusted fee type and id, while the row text comes from the raw
                // selection, so a Master id missing from the list shows the Included text.
                detailList.Add(new BEOperationLogDetail
                {
                    ItemName = "手数料区分",
                    OldValue = this.GetFeeTypeName(source.FeeElements),
                    NewValue = this.GetFeeTypeName(target.FeeElements),
                });
            }

            // 定額料金
            if (NeedFixedFeeValueDetail(source.FeeElements.FixedFeeValue, target.FeeElements.FixedFeeValue))
            {
                // Amounts are compared as decimals and shown with group separators and no decimal
                // places.
                detailList.Add(new BEOperationLogDetail
                {
                    ItemName = "定額料金",
                    OldValue = this.GetFixedFeeValueText(source.FeeElements.FixedFeeValue),
                    NewValue = this.GetFixedFeeValueText(target.FeeElements.FixedFeeValue),
                });
            }

            // 手数料勘定科目
            if (NeedKmkDetail(source.FeeElements.KmkId, target.FeeElements.KmkId))
            {
                detailList.Add(new BEOperationLogDetail
                {
                    ItemName = "手数料勘定科目",
                    OldValue = this.GetKmkName(source.FeeElements.KmkId),
                    NewValue = this.GetKmkName(target.FeeElements.KmkId),
                });
            }

            // 手数料補助科目
            if (NeedHojoDetail(source.FeeElements.HojoId, target.FeeElements.HojoId))
            {
                detailList.Add(new BEOperationLogDetail
                {
                    ItemName = "手数料補助科目",
                    OldValue = this.GetHojoName(source.FeeElements.HojoId),
                    NewValue = this.GetHojoName(target.FeeElements.HojoId),
                });
            }

            // 手数料税区分
            if (NeedTaxClassDetail(source.FeeElements.TaxClassId, target.FeeElements.TaxClassId))
            {
                detailList.Add(new BEOperationLogDetail
                {
                    ItemName = "手数料税区分",
                    OldValue = this.GetTaxClassName(source.FeeElements.TaxClassId),
                    NewValue = this.GetTaxClassName(target.FeeElements.TaxClassId),
                });
            }

            // 手数料税計算
            if (NeedTaxCalcModeDetail(source.FeeElements.TaxCalcMode, target.FeeElements.TaxCalcMode))
            {
                detailList.Add(new BEOperationLogDetail
                {
                    ItemName = "手数料税計算",
                    OldValue = this.GetTaxCalcModeName(source.FeeElements.TaxCalcMode),
                    NewValue = this.GetTaxCalcModeName(target.FeeElements.TaxCalcMode),
                });
            }

            // 手数料部門
            if (NeedBuDetail(source.FeeElements.BuId, target.FeeElements.BuId, comp.BuManageMode))
            {
                detailList.Add(new BEOperationLogDetail
                {
                    ItemName = "手数料部門",
                    OldValue = this.GetBuName(source.FeeElements.BuId),
                    NewValue = this.GetBuName(target.FeeElements.BuId),
                });
            }

            // 手数料摘要
            if (NeedSummaryDetail(source.FeeSummaryText, target.FeeSummaryText, collation))
            {
                detailList.Add(new BEOperationLogDetail
                {
                    ItemName = "手数料摘要",
                    OldValue = source.FeeSummaryText,
                    NewValue = target.FeeSummaryText,
                });
            }

            // Returned even when empty; the caller attaches it to the log unchanged.
            return detailList;
        }

        #region エンティティ

        /// <summary>
        /// The first read triggers one query; if that query raises an error the exception
        /// propagates and the cache stays null, so a later read retries.
        /// </summary>
        private List<BEBu> BuList
        {
            get { return m_BuList ?? (m_BuList = this.GetBuList()); }
        }

        private List<BEBu> GetBuList()
        {
            // Gathers the three Bu ids from the target: the main one, the match-side one and the
            // fee-side one.
            List<int> idList = new List<int>
            {
                m_Target.MainBuId,
                m_Target.MatchElements.BuId,
                m_Target.FeeElements.BuId,
            };
            // Source ids are added only on the modify path; otherwise the list covers target ids
            // alone.
            if (m_Source != null)
            {
                idList.AddRange(new int[]
                {
                    m_Source.MainBuId,
                    m_Source.MatchElements.BuId,
                    m_Source.FeeElements.BuId,
                });
            }
            // Zero is treated as no selection and never queried; duplicates collapse, so a target
            // with ids (2, 2, 0) and no source yields the single id 2.
            idList = idList.Where(id => id != 0).Distinct().ToList();
            // Skips the query entirely when every id is zero, returning an empty list that makes
            // every lookup miss.
            if (idList.Count == 0)
            {
                return new List<BEBu>();
            }

            // One IN query fetches every needed Bu at once, so each later comparison and name
            // lookup is an in-memory search.
            BusinessEntityResult<List<BEBu>> findResult = BCFactory.Instance.CreateBCBu().Find(new BEBuCondition
            {
                IdCollection = idList,
                IdOperator = WhereQueryOperator.In,
            });
            // Only an Error status aborts. Any other status returns whatever Target holds.
            if (findResult.Status == BusinessStatus.Error)
            {
                throw new TormetoBCException("部門の取得に失敗しました。");
            }

            return findResult.Target;
        }

        /// <summary>
        /// 部門の差分がある場合は true を返します。
        /// </summary>
        /// <param name="sourceBuId">保存前の入出金情報部門ID</param>
        /// <param name="targetBuId">保存対象の入出金情報部門ID</param>
        /// <param name="buManageMode">部門モード</param>
        /// <returns>部門の差分がある場合、true</returns>
        private bool NeedBuDetail(int sourceBuId, int targetBuId, BuManageMode buManageMode)
        {
            // When the company does not manage Bu, differences are never reported, whatever the
            // ids are.
            if (buManageMode == BuManageMode.NotManage)
            {
                return false;
            }

            // An id missing from BuList maps to zero; for example, source 5 (not found) and target
            // 0 both become 0 and report no change, while source 3 (found) and target 0 report a
            // change.
            int sourceBu = this.BuList.FirstOrDefault(bu => bu.Id == sourceBuId)?.Id ?? 0;
            int targetBu = this.BuList.FirstOrDefault(bu => bu.Id == targetBuId)?.Id ?? 0;

            return sourceBu != targetBu;
        }

        /// <summary>
        /// 部門名を取得します。
        /// </summary>
        /// <param name="buId">部門ID</param>
        /// <returns>部門名</returns>
        private string GetBuName(int buId)
        {
            // Unknown or zero ids yield an empty name rather than null, so the log row always has
            // a string.
            return this.BuList.FirstOrDefault(bu => bu.Id == buId)?.Name ?? string.Empty;
        }

        private List<BEKmk> KmkList
        {
            get { return m_KmkList ?? (m_KmkList = this.GetKmkList()); }
        }

        /// <summary>
        /// Same collect, filter and query shape as GetBuList, but over the Kmk ids on the match and
        /// fee sides only.
        /// </summary>
        private List<BEKmk> GetKmkList()
        {
            List<int> idList = new List<int>
            {
                m_Target.MatchElements.KmkId,
                m_Target.FeeElements.KmkId,
            };
            if (m_Source != null)
            {
                idList.AddRange(new int[]
                {
                    m_Source.MatchElements.KmkId,
                    m_Source.FeeElements.KmkId,
                });
            }
            idList = idList.Where(id => id != 0).Distinct().ToList();
            if (idList.Count == 0)
            {
                return new List<BEKmk>();
            }

            // Filters by the company's default attribute pattern and by UseMode, so an id excluded
            // by either filter is absent from the list and later counts as zero.
            BusinessEntityResult<List<BEKmk>> findResult = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition
            {
                Pattern = m_Comp.DefaultKmkAttributePattern,
                UseMode = true,
                IdCollection = idList,
                IdOperator = WhereQueryOperator.In,
            });
            if (findResult.Status == BusinessStatus.Error)
            {
                throw new TormetoBCException("勘定科目の取得に失敗しました。");
            }

            return findResult.Target;
        }

        /// <summary>
        /// 勘定科目の差分がある場合は true を返します。
        /// </summary>
        /// <param name="sourceKmkId">保存前の勘定科目ID</param>
        /// <param name="targetKmkId">保存対象の勘定科目ID</param>
        /// <returns>勘定科目の差分がある場合、true</returns>
        private bool NeedKmkDetail(int sourceKmkId, int targetKmkId)
        {
            // Resolving through the list means two ids that are both absent compare equal, even
            // when the raw ids differ.
            int sourceKmk = this.KmkList.FirstOrDefault(kmk => kmk.Id == sourceKmkId)?.Id ?? 0;
            int targetKmk = this.KmkList.FirstOrDefault(kmk => kmk.Id == targetKmkId)?.Id ?? 0;

            return sourceKmk != targetKmk;
        }

        /// <summary>
        /// 勘定科目名を取得します。
        /// </summary>
        /// <param name="kmkId">勘定科目ID</param>
        /// <returns>勘定科目名</returns>
        private string GetKmkName(int kmkId)
        {
            // Missing ids give an empty name.
            return this.KmkList.FirstOrDefault(kmk => kmk.Id == kmkId)?.Name ?? string.Empty;
        }

        private List<BEHojoSimple> HojoList
        {
            get { return m_HojoList ?? (m_HojoList = this.GetHojoList()); }
        }

        /// <summary>
        /// Collects Hojo ids from the match and fee sides of both patterns, drops zeros and
        /// duplicates, and issues one FindSimple query.
        /// </summary>
        private List<BEHojoSimple> GetHojoList()
        {
            List<int> idList = new List<int>
            {
                m_Target.MatchElements.HojoId,
                m_Target.FeeElements.HojoId,
            };
            if (m_Source != null)
            {
                idList.AddRange(new int[]
                {
                    m_Source.MatchElements.HojoId,
                    m_Source.FeeElements.HojoId,
                });
            }
            idList = idList.Where(id => id != 0).Distinct().ToList();
            if (idList.Count == 0)
            {
                return new List<BEHojoSimple>();
            }

            BusinessEntityResult<List<BEHojoSimple>> findResult = BCFactory.Instance.CreateBCHojo().FindSimple(new BEHojoCondition
            {
                IdCollection = idList,
                IdOperator = WhereQueryOperator.In,
            });
            // Any Error status aborts the whole log with an exception; other statuses return the
            // result's Target as is.
            if (findResult.Status == BusinessStatus.Error)
            {
                throw new TormetoBCException("補助科目の取得に失敗しました。");
            }

            return findResult.Target;
        }

        /// <summary>
        /// 補助科目の差分がある場合は true を返します。
        /// </summary>
        /// <param name="sourceHojoId">保存前の補助科目ID</param>
        /// <param name="targetHojoId">保存対象の補助科目ID</param>
        /// <returns>補助科目の差分がある場合、true</returns>
        private bool NeedHojoDetail(int sourceHojoId, int targetHojoId)
        {
            // Ids are resolved against HojoList before comparing, so an unmatched id behaves like
            // zero.
            int sourceHojo = this.HojoList.FirstOrDefault(hojo => hojo.Id == sourceHojoId)?.Id ?? 0;
            int targetHojo = this.HojoList.FirstOrDefault(hojo => hojo.Id == targetHojoId)?.Id ?? 0;

            return sourceHojo != targetHojo;
        }

        /// <summary>
        /// 補助科目名を取得します。
        /// </summary>
        /// <param name="hojoId">科目ID</param>
        /// <returns>補助科目名</returns>
        private string GetHojoName(int hojoId)
        {
            // Missing ids give an empty name.
            return this.HojoList.FirstOrDefault(hojo => hojo.Id == hojoId)?.Name ?? string.Empty;
        }

        private List<BETaxClass> TaxClassList
        {
            get { return m_TaxClassList ?? (m_TaxClassList = this.GetTaxClassList()); }
        }

        /// <summary>
        /// Collects tax-class ids from the match and fee sides of both patterns, skipping the query
        /// when none are non-zero.
        /// </summary>
        private List<BETaxClass> GetTaxClassList()
        {
            List<int> idList = new List<int>
            {
                m_Target.MatchElements.TaxClassId,
                m_Target.FeeElements.TaxClassId,
            };
            if (m_Source != null)
            {
                idList.AddRange(new int[]
                {
                    m_Source.MatchElements.TaxClassId,
                    m_Source.FeeElements.TaxClassId,
                });
            }
            idList = idList.Where(id => id != 0).Distinct().ToList();
            if (idList.Count == 0)
            {
                return new List<BETaxClass>();
            }

            BusinessEntityResult<List<BETaxClass>> findResult = BCFactory.Instance.CreateBCTaxClass().Find(new BETaxClassCondition
            {
                IdCollection = idList,
                IdOperator = WhereQueryOperator.In,
            });
            if (findResult.Status == BusinessStatus.Error)
            {
                throw new TormetoBCException("税区分の取得に失敗しました。");
            }

            return findResult.Target;
        }

        /// <summary>
        /// 税区分の差分がある場合は true を返します。
        /// </summary>
        /// <param name="sourceTaxClassId">保存前の税区分ID</param>
        /// <param name="targetTaxClassId">保存対象の税区分ID</param>
        /// <returns>税区分の差分がある場合、true</returns>
        private bool NeedTaxClassDetail(int sourceTaxClassId, int targetTaxClassId)
        {
            // Same resolve-then-compare rule as the other master lookups, with unmatched ids
            // treated as zero.
            int sourceTaxClass = this.TaxClassList.FirstOrDefault(taxClass => taxClass.Id == sourceTaxClassId)?.Id ?? 0;
            int targetTaxClass = this.TaxClassList.FirstOrDefault(taxClass => taxClass.Id == targetTaxClassId)?.Id ?? 0;

            return sourceTaxClass != targetTaxClass;
        }

        /// <summary>
        /// 税区分名を取得します。
        /// </summary>
        /// <param name="taxClassId">税区分ID</param>
        /// <returns>税区分名</returns>
        private string GetTaxClassName(int taxClassId)
        {
            // Missing ids give an empty name.
            return this.TaxClassList.FirstOrDefault(taxClass => taxClass.Id == taxClassId)?.Name ?? string.Empty;
        }

        /// <summary>
        /// 税計算の差分がある場合は true を返します。
        /// </summary>
        /// <param name="sourceMode">保存前の税計算モード</param>
        /// <param name="targetMode">保存対象の税計算モード</param>
        /// <returns>税計算の差分がある場合、true</returns>
        private bool NeedTaxCalcModeDetail(TaxCalcMode sourceMode, TaxCalcMode targetMode)
        {
            // No lookup is involved, so any change of enum value is reported.
            return sourceMode != targetMode;
        }

        /// <summary>
        /// 税計算の名称を取得します。
        /// </summary>
        /// <param name="mode">税計算モード</param>
        /// <returns>税計算名</returns>
        private string GetTaxCalcModeName(TaxCalcMode mode)
        {
            // Display text comes from the TaxCalcModeEx extension rather than from the enum field
            // text used elsewhere.
            return TaxCalcModeEx.ToStringEx(mode);
        }

        private List<BEFeeClass> FeeClassList
        {
            get { return m_FeeClassList ?? (m_FeeClassList = this.GetFeeClassList()); }
        }

        /// <summary>
        /// Only one fee id is taken per pattern, from the fee side, so the query covers at most two
        /// ids.
        /// </summary>
        private List<BEFeeClass> GetFeeClassList()
        {
            List<int> idList = new List<int>
            {
                m_Target.FeeElements.FeeId,
            };
            if (m_Source != null)
            {
                idList.Add(m_Source.FeeElements.FeeId);
            }
            idList = idList.Where(id => id != 0).Distinct().ToList();
            if (idList.Count == 0)
            {
                return new List<BEFeeClass>();
            }

            BusinessEntityResult<List<BEFeeClass>> findResult = BCFactory.Instance.CreateBCFeeClass().Find(new BEFeeClassCondition
            {
                IdCollection = idList,
                IdOperator = WhereQueryOperator.In,
            });
            if (findResult.Status == BusinessStatus.Error)
            {
                throw new TormetoBCException("手数料区分の取得に失敗しました。");
            }

            return findResult.Target;
        }

        /// <summary>
        /// 手数料区分の差分がある場合は true を返します。
        /// </summary>
        /// <param name="sourceFeeElements">保存前の手数料編集情報</param>
        /// <param name="targetFeeElements">保存対象の手数料編集情報</param>
        /// <returns>手数料区分の差分がある場合、true</returns>
        private bool NeedFeeClassDetail(BEJournalFeeElements sourceFeeElements, BEJournalFeeElements targetFeeElements)
        {
            // Both selections are normalised first, so a Master choice whose fee class is not in
            // the list is compared as Included.
            FeeType sourceFeeType = this.AdjustFeeType(sourceFeeElements.SelectedFeeType, sourceFeeElements.FeeId);
            FeeType targetFeeType = this.AdjustFeeType(targetFeeElements.SelectedFeeType, targetFeeElements.FeeId);

            // Each side's fee id counts only when that side's adjusted type is Master; otherwise
            // it is taken as zero.
            int targetFeeId = sourceFeeType == FeeType.Master ? sourceFeeElements.FeeId : 0;
            int sourceFeeId = targetFeeType == FeeType.Master ? targetFeeElements.FeeId : 0;

            // For example, source Master with id 4 and target Master with id 7, both found, report
            // a change; source Master with id 9 (not found) and target Included both become
            // Included with ids 0, so no change.
            return sourceFeeType != targetFeeType || targetFeeId != sourceFeeId;
        }

        private FeeType AdjustFeeType(FeeType feeType, int feeId)
        {
            // Reading FeeClassList here can trigger its query; a Master id that was not returned
            // falls back to Included.
            if (feeType == FeeType.Master && !this.FeeClassList.Exists(feeClass => feeClass.Id == feeId))
            {
                return FeeType.Included;
            }
            else
            {
                return feeType;
            }
        }

        private string GetFeeTypeName(BEJournalFeeElements feeElements)
        {
            // Uses the raw SelectedFeeType, not the adjusted one, so the Master branch handles a
            // missing fee class itself.
            switch (feeElements.SelectedFeeType)
            {
                case FeeType.Included:
                case FeeType.NotIncluded:
                    return FeeTypeEx.ToStringEx(feeElements.SelectedFeeType);
                case FeeType.Master:
                    // An unmatched Master id shows the Included text, which matches how
                    // AdjustFeeType compared it.
                    return this.FeeClassList.FirstOrDefault(feeClass => feeClass.Id == feeElements.FeeId)?.Name ?? FeeTypeEx.ToStringEx(FeeType.Included);
                default:
                    // Any other FeeType value aborts detail creation with an invalid-enum
                    // exception.
                    throw AccExceptionFactory.CreateInvalidEnumException("FeeType");
            }
        }

        #endregion

        #region テキスト

        /// <summary>
        /// 定額料金の差分がある場合は true を返します。
        /// </summary>
        /// <param name="sourceValue">保存前の定額料金</param>
        /// <param name="targetValue">保存対象の定額料金</param>
        /// <returns>定額料金の差分がある場合、true</returns>
        private bool NeedFixedFeeValueDetail(decimal sourceValue, decimal targetValue)
        {
            // decimal.Equals compares numeric value, so 100 and 100.00 are equal and produce no
            // row.
            return !decimal.Equals(sourceValue, targetValue);
        }

        /// <summary>
        /// 定額料金のテキストを取得します。
        /// </summary>
        /// <param name="value">定額料金</param>
        /// <returns>定額料金テキスト</returns>
        private string GetFixedFeeValueText(decimal value)
        {
            // The custom format adds group separators under the current culture and drops the
            // fraction by rounding; for example, 1234567.4 gives "1,234,567" where the group
            // separator is a comma.
            return value.ToString("#,0");
        }

        /// <summary>
        /// 摘要の差分がある場合は true を返します。
        /// </summary>
        /// <param name="sourceSummary">保存前の摘要</param>
        /// <param name="targetSummary">保存対象の摘要</param>
        /// <param name="collation">データベース照合順序種別</param>
        /// <returns>摘要の差分がある場合、true</returns>
        private bool NeedSummaryDetail(string sourceSummary, string targetSummary, DatabaseCollationType collation)
        {
            // Equality follows the database collation through StringTool, so texts that the
            // collation treats as equal produce no row even if their characters differ.
            return !StringTool.Equals(sourceSummary, targetSummary, collation);
        }

        #endregion

        #endregion

        #endregion

        #endregion
    }
}
