/*
 * Builds consumption-tax summary reports from ZanCalc balance results in two styles:
 * CalculateOutput groups Kmk or Bu rows under each tax class code and adds total, tax-excluded,
 * standard-taxable-value, tax and pile-tax rows, while CalculateOutput_KmkTaxClass emits each Kmk
 * row followed by its per-tax-class rows. Each public entry point runs the same sequence: sync
 * local master caches, load the BEComp through the method context, run the queued constraints,
 * fetch cached master lists, then call BCZanCalcInternal and shape the result. The
 * FindOutputCandidate methods run similar checks but only ask BCZanCalcInternal whether balances
 * exist for each requested Bu or Bu group. A failing step is copied into the returned result with
 * the first eight characters of its error code dropped and the failing result attached.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.BusinessComponent.Report.TaxReport;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 消費税集計表に関する計算を行うクラス
    /// </summary>
    [ExceptionContext("消費税集計表", "BCTRE", ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.UserId)]
    public class BCTaxReport : ContextBoundObject, IBCTaxReport
    {
        /// <summary>
        /// 名称
        /// </summary>
        internal const string Name = "消費税集計表";
        /// <summary>
        /// 識別コード
        /// </summary>
        internal const string Code = "BCTRE";
        /// <summary>
        /// エラーコードの末尾文字列
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        /// 消費税集計表作成処理のメソッド名
        /// </summary>
        internal const string MethodCode_CalculateOutput = "BCTRE080";
        /// <summary>
        /// 作成対象を探す処理のメソッド名
        /// </summary>
        internal const string MethodCode_FindOutputCandidate = "BCTRE450";

        /// <summary>
        /// 消費税課税扱いかの判定条件：末尾が0
        /// </summary>
        private const string LastOneDigits0 = "0";

        /// <summary>
        /// 消費税課税扱いかの判定条件：末尾が9
        /// </summary>
        private const string LastOneDigits9 = "9";

        /// <summary>
        /// 消費税計算に使用する判定条件：末尾が1(「3/103」計算処理用)
        /// </summary>
        private const string LastOneDigits1 = "1";

        /// <summary>
        /// 消費税計算に使用する判定条件：末尾が3　(「5/105」計算処理用)
        /// </summary>
        private const string LastOneDigits3 = "3";

        /// <summary>
        /// 消費税計算に使用する判定条件：末尾が4　(「8/108」計算処理用)
        /// </summary>
        private const string LastOneDigits4 = "4";

        /// <summary>
        /// 地方消費税(8％)
        /// </summary>
        private const string LocalConsumptionTax = "ｹ3";

        /// <summary>
        /// 消費税(3%相当分)
        /// </summary>
        private const string SalesTax3Percent = "B1";

        /// <summary>
        /// 消費税(5%相当分)
        /// </summary>
        private const string SalesTax5Percent = "B3";

        /// <summary>
        /// 消費税(8%相当分)
        /// </summary>
        private const string SalesTax8Percent = "B4";

        /// <summary>
        /// 業種の種別
        /// </summary>
        private enum BusinessType
        {
            /// <summary>
            /// Kmk is chosen in RWSuppliedAtTaxRate books when BuManageMode is NotManage or the tax
            /// info item's Numeric is 0; its rows are NormalKmkRow rows filtered by the Kmk's own
            /// TaxCategory.
            /// </summary>
            Kmk = 0,
            /// <summary>
            /// Bu is chosen in RWSuppliedAtTaxRate books when the tax info item's Numeric is
            /// nonzero; its rows are NormalBuRow rows filtered by the Bu's TaxCategory and merged
            /// per Bu and tax class in CalcOutput.
            /// </summary>
            Bu = 1,
            /// <summary>
            /// None is kept for books in any other tax mode; rows are per Kmk, and the requested Bu
            /// or Bu group is copied into the ZanCalc condition.
            /// </summary>
            None = 2,
        }

        #region 消費税集計表出力　按分計算を業種毎に行うVer

        /// <summary>
        /// 消費税集計表出力
        /// </summary>
        /// <param name="beCondition">消費税集計表出力検索条件情報</param>
        /// <returns>消費税集計表情報List</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Calculate,
            ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(
            TransactionMode.NotSupported)]
        public BITaxReportResult CalculateOutput(BEAccCondition beCondition)
        {
            // 消費税集計表出力検索結果
            BITaxReportResult result = new BITaxReportResult()
            {
                NoSpecification = null,
                Type1 = null,
                Type2 = null,
                Type3 = null,
                Type4 = null,
                Type5 = null,
                Type6 = null,
            };

            // 課税取引の計算タイプ
            BusinessType businessType = BusinessType.None;

            // 事前チェック
            var syncer = new BCReportLocalMastersSyncCacher();

            // 科目
            syncer.SyncCachers.Add(new KmkSyncCacher());

            // 部門
            syncer.SyncCachers.Add(new BuSyncCacher());

            // 部門グループ
            syncer.SyncCachers.Add(new BuGroupSyncCacher());

            // 事前チェック実施
            if (!syncer.SyncCacheLocalMasters())
            {
                // Each early exit copies the failing step's error into this method's result,
                // dropping the first eight characters of its ErrorCode, and attaches the failing
                // result as InnerResult; the same pattern repeats after every lookup below.
                result.SetErrorInfo(
                    syncer.Result.ErrorCode.Substring(8),
                    syncer.Result.ErrorMessage);
                result.InnerResult = syncer.Result;
                return result;
            }

            // 主コンテキスト設定
            var context = new BCTaxReportMethodContext(result);
            // Condition and MethodCode are set on the context before RetrieveComp and
            // CheckConstraints, which both run against this same context object.
            context.Condition = beCondition;
            context.MethodCode = MethodCode_CalculateOutput;

            // 帳簿マスタ検索
            if (!context.RetrieveComp())
            {
                result.SetErrorInfo(
                    context.BusinessResult.ErrorCode.Substring(8),
                    context.BusinessResult.ErrorMessage);
                result.InnerResult = context.BusinessResult;
                return result;
            }
            // beComp supplies TaxMode and BuManageMode, which decide below which constraints are
            // queued, how businessType is chosen and whether the Type1 to Type6 reports are built
            // at all.
            BEComp beComp = context.Comp;

            // 整合性制約リスト
            context.Constraints.Add(
                new ExceptionConstraintConditionNotNull());
            // The lambda is only a deferred check, so beCondition and beComp.TaxMode are read when
            // the constraint is evaluated, not when it is added.
            context.Constraints.Add(
                new ExceptionConstraintCondition(() =>
                {
                    // 入力条件チェック
                    return beCondition.Validate_TaxReport(false, beComp.TaxMode);
                }));
            // Master existence and lock checks are left out in the simplified taxation mode.
            if (beComp.TaxMode != TaxMode.RWSuppliedAtTaxRate)
            {
                // 参照マスタ存在チェック(ノーチェックモード以外)
                context.Constraints.Add(
                    new ConstraintExsistRefMasterCondition(
                        ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup,
                        ConstraintExsistRefMasterCondition.ConditionType.Condition));

                // 参照マスタロック状態チェック(ノーチェックモード以外)
                context.Constraints.Add(
                    new ConstraintRefMasterLockRefMaster(
                        ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup,
                        ConstraintRefMasterLockRefMaster.EntityType.Condition));

                if (beComp.BuManageMode != BuManageMode.NotManage)
                {
                    // 部門集計モード設定(全科目按分、損益科目整理按分)に依存する入力値のチェック
                    context.Constraints.Add(
                        new ConstraintRefMasterLockBuBuManageMode(
                            ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.ALLorPL));
                }
            }
            // A second block with the same TaxMode test adds the Bu consistency and Bu-group-entry
            // constraints; together with the block above, a book in RWSuppliedAtTaxRate mode is
            // checked only for a non-null, valid condition.
            if (beComp.TaxMode != TaxMode.RWSuppliedAtTaxRate)
            {
                context.Constraints.Add(
                    new ConstraintBuConsistency(
                        ConstraintBuConsistency.CheckBuManageType.None,
                        ConstraintBuConsistency.EntityType.Condition));
                context.Constraints.Add(new ConstraintBuGroupEntryNotExists());
            }
            // CheckConstraints returns a result that is cast back to BITaxReportResult and
            // replaces the local result, so the cast expects the context to hand back the result
            // type it was constructed with.
            result = (BITaxReportResult)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // パラメータデフォルト科目属性に対応する科目リストの取得
            var kmkResult =
                BCFactory.Instance.CreateBCKmk()
                .Find(new BEKmkCondition()
                {
                    Pattern = beComp.DefaultKmkAttributePattern,
                    UseMode = true,
                    ByCache = true
                });
            // The Kmk list is filtered by the book's default attribute pattern and read from
            // cache; it is passed to Join on the Zan results below, after which the report code
            // reads zan.Kmk for every row.
            if (kmkResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(
                    kmkResult.ErrorCode.Substring(8),
                    kmkResult.ErrorMessage);
                result.InnerResult = kmkResult;
                return result;
            }

            // 部門リストの取得
            var buResult =
                BCFactory.Instance.CreateBCBu().Find(new BEBuCondition() { ByCache = true });
            // The Bu list is read from cache without a filter; after Join it provides zan.Bu,
            // whose TaxCategory, Code and BuLockType are used in Bu grouping.
            if (buResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(
                    buResult.ErrorCode.Substring(8),
                    buResult.ErrorMessage);
                result.InnerResult = buResult;
                return result;
            }

            // 消費税区分情報の取得
            var taxClassResult =
                BCFactory.Instance.CreateBCTaxClass().Find(new BETaxClassCondition() { ByCache = true });
            // The tax class list comes from cache; the same list object is handed to all seven
            // SetTaxReport calls, and CalcOutput sorts it in place.
            if (taxClassResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(
                    taxClassResult.ErrorCode.Substring(8),
                    taxClassResult.ErrorMessage);
                result.InnerResult = taxClassResult;
                return result;
            }

            // 消費税方式の場合は、業種指定方法を取得します
            if (beComp.TaxMode == TaxMode.RWSuppliedAtTaxRate)
            {
                // Grouping is decided only for RWSuppliedAtTaxRate books: NotManage books group by
                // Kmk, otherwise the single tax info item decides, and every other book keeps
                // businessType None.
                if (beComp.BuManageMode == BuManageMode.NotManage)
                {
                    // 部門集計モードが集計なしの場合は、科目単位に出力を行います
                    businessType = BusinessType.Kmk;
                }
                else
                {
                    // 業種指定方法を取得します
                    var beTaxInfoCondition = new BETaxInfoCondition()
                    {
                        ItemName = "業種指定方法",
                    };
                    // The lookup must yield exactly one item; zero or several matching items throw
                    // TormetoBCException rather than returning an error result like the other
                    // failures in this method.
                    var taxInfoResult = BCFactory.Instance.CreateBCTaxInfo().Find(beTaxInfoCondition);
                    if (taxInfoResult.Status == BusinessStatus.Error)
                    {
                        result.SetErrorInfo(taxInfoResult.ErrorCode.Substring(8), taxInfoResult.ErrorMessage);
                        result.InnerResult = taxInfoResult;
                        return result;
                    }
                    if (taxInfoResult.Target.Count == 0)
                    {
                        throw new TormetoBCException("対象の業種指定方法がありませんでした", EventLogEntryType.Error);
                    }
                    if (taxInfoResult.Target.Count > 1)
                    {
                        throw new TormetoBCException("対象の業種指定方法が複数ありました", EventLogEntryType.Error);
                    }
                    // Example: Numeric 0 gives Kmk grouping, while Numeric 1 or any other nonzero
                    // value gives Bu grouping.
                    businessType = taxInfoResult.Target[0].Numeric == 0 ? BusinessType.Kmk : BusinessType.Bu;
                }
            }

            // DBの照合順序の取得
            DatabaseCollationType collationType =
                BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(String.Empty).BusinessValue;

            // ZanCalcStoreProcedureのデータ取得用条件設定
            var zanCondition = CreateZanCalcCondition(beCondition, businessType, beComp.BuManageMode, false);

            // ZanCalcStoreProcedureのデータ取得
            var zanResult = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanCondition, beComp);

            // After Join the report code reads zan.Kmk for every row and zan.Bu when grouping by
            // Bu, so Join must run before any SetTaxReport call.
            zanResult.Target.Join(buResult.Target, kmkResult.Target);

            // 業種指定なしの集計表を出力
            result.NoSpecification = SetTaxReport(
                beCondition,
                beComp,
                taxClassResult.Target,
                zanResult.Target,
                businessType,
                BusinessTypeFlags.NoSpecification,
                collationType);

            // 消費税方式の場合は、課税取引タイプ1～6も、集計結果を行う
            if (beComp.TaxMode == TaxMode.RWSuppliedAtTaxRate)
            {
                // 課税取引タイプ1の集計表を出力
                result.Type1 = SetTaxReport(
                    beCondition,
                    beComp,
                    taxClassResult.Target,
                    zanResult.Target,
                    businessType,
                    BusinessTypeFlags.Type1,
                    collationType);

                // 課税取引タイプ2の集計表を出力
                result.Type2 = SetTaxReport(
                    beCondition,
                    beComp,
                    taxClassResult.Target,
                    zanResult.Target,
                    businessType,
                    BusinessTypeFlags.Type2,
                    collationType);

                // 課税取引タイプ3の集計表を出力
                result.Type3 = SetTaxReport(
                    beCondition,
                    beComp,
                    taxClassResult.Target,
                    zanResult.Target,
                    businessType,
                    BusinessTypeFlags.Type3,
                    collationType);

                // 課税取引タイプ4の集計表を出力
                result.Type4 = SetTaxReport(
                    beCondition,
                    beComp,
                    taxClassResult.Target,
                    zanResult.Target,
                    businessType,
                    BusinessTypeFlags.Type4,
                    collationType);

                // 課税取引タイプ5の集計表を出力
                result.Type5 = SetTaxReport(
                    beCondition,
                    beComp,
                    taxClassResult.Target,
                    zanResult.Target,
                    businessType,
                    BusinessTypeFlags.Type5,
                    collationType);

                // 課税取引タイプ6の集計表を出力
                result.Type6 = SetTaxReport(
                    beCondition,
                    beComp,
                    taxClassResult.Target,
                    zanResult.Target,
                    businessType,
                    BusinessTypeFlags.Type6,
                    collationType);
            }

            // Outside RWSuppliedAtTaxRate mode only NoSpecification is filled and Type1 to Type6
            // remain null as initialised; each filled slot is an empty list when
            // beCondition.BusinessType lacks its flag.
            return result;
        }

        #region ZanCalcStoreProcedure用の検索条件設定

        /// <summary>
        /// ZanCalcStoreProcedure用の検索条件設定
        /// </summary>
        /// <param name="beCondition">消費税集計表出力条件情報</param>
        /// <param name="businessType">課税取引の計算タイプ</param>
        /// <param name="buManageMode">部門集計モード</param>
        /// <param name="isCandidate">作成対象を探す処理であるか（ZanCalcに出力順序を設定するかどうか）</param>
        private BEZanCalcCondition CreateZanCalcCondition(BEAccCondition beCondition, BusinessType businessType, BuManageMode buManageMode, bool isCandidate)
        {
            // Starts from the shared base condition and then sets CalcWay and the Kmk attribute
            // filter according to businessType.
            var condition = CreateCommonZanCalcCondition(beCondition, isCandidate);

            // Kmk and Bu grouping only choose the ZanCalc calc order and do not copy the requested
            // Bu, so balances for every Bu are fetched and split in memory; only None copies the
            // Bu or Bu group into the condition.
            switch (businessType)
            {
                case BusinessType.Kmk:
                    condition.CalcWay = CalcWayForZanCalc.KmkAndBu;
                    condition.KmkAttributeType = KmkAttributeType.NoKmkAttribute;
                    break;
                case BusinessType.Bu:
                    condition.CalcWay = CalcWayForZanCalc.BuAndKmk;
                    condition.KmkAttributeType = KmkAttributeType.NoKmkAttribute;
                    break;
                // None is the path for books outside RWSuppliedAtTaxRate mode, where the report is
                // restricted to the Bu or Bu group the user chose.
                case BusinessType.None:
                    condition.CalcWay = CalcWayForZanCalc.KmkAndBu;
                    condition.BuCondition.BuId = beCondition.BuCondition.BuId;
                    condition.BuCondition.IsGroup = beCondition.BuCondition.IsGroup;
                    condition.BuCondition.BuGroup = beCondition.BuCondition.BuGroup;
                    // In PL mode a specific Bu (BuId not 0) restricts the query to PLAccount
                    // attributes; SetZanCalcList applies the matching PLGroup filter again in
                    // memory for the same case.
                    if (buManageMode == BuManageMode.PL)
                    {
                        if (beCondition.BuCondition.BuId != 0)
                        {
                            // 損益科目整理按分モード、かつ、部門指定がある場合
                            // は損益科目のみを対象にする。
                            condition.KmkAttributeType = KmkAttributeType.PLAccount;
                        }
                        else
                        {
                            // 損益科目整理按分モード、かつ、部門指定なしの場合
                            // は属性条件指定なし。
                            condition.KmkAttributeType = KmkAttributeType.NoKmkAttribute;
                        }
                    }
                    else
                    {
                        // 他の部門集計モードの場合、属性条件指定なし。
                        condition.KmkAttributeType = KmkAttributeType.NoKmkAttribute;
                    }
                    break;
            }

            return condition;
        }

        #endregion ZanCalcStoreProcedure用の検索条件設定

        #region ZanCalcStoreProcedure結果格納用集合設定

        /// <summary>
        /// ZanCalcStoreProcedure結果格納用集合設定
        /// </summary>
        /// <param name="businessType">課税取引の計算タイプ</param>
        /// <param name="zanList">ZanCalcStoreProcedure結果格納用集合</param>
        /// <param name="buId">部門</param>
        /// <param name="buManageMode">部門集計モード</param>
        /// <param name="taxCategory">課税取引の区分</param>
        /// <param name="taxClassId">税区分ＩＤ</param>
        /// <returns></returns>
        private List<BEZanCalc> SetZanCalcList(BusinessType businessType, List<BEZanCalc> zanList, int buId, BuManageMode buManageMode, TaxCategory taxCategory, int taxClassId)
        {
            // FindAll builds a new list, so the shared zanList given to every SetTaxReport call
            // stays unchanged; a row is kept when its TaxClassId matches and, depending on
            // businessType, its Kmk or Bu category matches.
            var targetZanList = zanList.FindAll((BEZanCalc zan) =>
            {
                // 課税区分で検索する
                if (zan.TaxClassId != taxClassId) return false;

                // 科目単位
                if (businessType == BusinessType.Kmk)
                {
                    // BackwardCompatibility is the category used for the NoSpecification report
                    // and keeps every row of the tax class; for the Type1 to Type6 reports the
                    // Kmk's own TaxCategory must equal the requested one.
                    if (taxCategory != TaxCategory.BackwardCompatibility)
                    {
                        // 課税取引の区分で絞込む
                        if (zan.Kmk.TaxCategory != taxCategory) return false;
                    }
                }
                // 部門単位
                else if (businessType == BusinessType.Bu)
                {
                    // In Bu grouping the category comes from the Bu instead of the Kmk, so all
                    // rows of one Bu fall into the same Type report.
                    if (taxCategory != TaxCategory.BackwardCompatibility)
                    {
                        // 課税取引の区分で絞込む
                        if (zan.Bu.TaxCategory != taxCategory) return false;
                    }
                }
                // 科目単位で、部門単位での切分けはしない
                else if (businessType == BusinessType.None)
                {
                    // Example: BuManageMode PL with buId 12 keeps only rows whose Kmk is in the
                    // PLGroup, while buId 0 or another mode keeps every row of the tax class.
                    if ((buManageMode == BuManageMode.PL) && (buId != 0))
                    {
                        // 損益科目整理按分モード、かつ、部門指定がある場合
                        // は損益科目のみを対象にする。
                        if (!zan.Kmk.IsGroupType(KmkAttributeGroupType.PLGroup))
                        {
                            return false;
                        }
                    }
                }

                return true;
            });

            return targetZanList;
        }

        #endregion ZanCalcStoreProcedure結果格納用集合設定

        #region 消費税集計表計算結果算出

        /// <summary>
        /// 消費税集計表計算結果算出
        /// </summary>
        /// <param name="taxClassList">消費税区分情報List</param>
        /// <param name="zanList">ZanCalcStoreProcedure結果格納用List</param>
        /// <param name="businessType">課税取引の計算タイプ</param>
        /// <param name="buId">部門ID</param>
        /// <param name="beComp">帳簿情報</param>
        /// <param name="taxCategory">課税取引の区分</param>
        /// <param name="collationType">DBの照合順序</param>
        /// <returns>消費税集計表計算結果算出List</returns>
        private List<BETaxReport> CalcOutput(
            List<BETaxClass> taxClassList,
            List<BEZanCalc> zanList,
            BusinessType businessType,
            int buId,
            BEComp beComp,
            TaxCategory taxCategory,
            DatabaseCollationType collationType)
        {
            // Each tax class that yields rows adds a block in this order: a Space row (except
            // before the first block), a caption, a TaxClassRow caption when the first caption was
            // a band caption, the sorted detail rows, a TotalRow, then the optional tax-excluded,
            // standard taxable value, tax and pile-tax rows.
            List<BETaxReport> taxReportList = new List<BETaxReport>();
            // Only tax classes whose code is in this list, compared under the database collation,
            // can produce a block; the list's own order does not matter because blocks follow
            // TaxCalcOrderNumber.
            List<String> targetTaxClassCodeList =
                SetTaxClassCodeList(beComp.TaxMode, taxCategory);
            // Sorts the caller's taxClassList in place into ascending TaxCalcOrderNumber; since
            // every SetTaxReport call passes the same list, later calls sort an already ordered
            // list.
            taxClassList.Sort((BETaxClass taxClass1, BETaxClass taxClass2) =>
            {
                return taxClass1.TaxCalcOrderNumber - taxClass2.TaxCalcOrderNumber;
            });
            // previousOrderNumber holds the order number of the last tax class that actually
            // produced a block; 0 means none yet, which makes the next caption a band caption.
            int previousOrderNumber = 0;
            taxClassList.ForEach((BETaxClass taxClass) =>
            {
                if (!targetTaxClassCodeList.Exists((string code) => StringTool.Equals(code, taxClass.Code, collationType)))
                {
                    return;
                }

                // Rows are filtered per tax class; a class with no matching rows adds nothing to
                // the report, not even a caption or a Space row.
                List<BEZanCalc> targetZanList =
                    SetZanCalcList(businessType, zanList, buId, beComp.BuManageMode, taxCategory, taxClass.Id);

                if (targetZanList.Count == 0)
                {
                    return;
                }

                // Sorted by Kmk code, or by Bu code in Bu grouping, so detail rows appear in code
                // order under the database collation.
                SortZanCalc(targetZanList, businessType, collationType);

                List<BETaxReport> taxCalcRowList = new List<BETaxReport>();
                targetZanList.ForEach((BEZanCalc zan) =>
                    {
                        BETaxReport taxCalcRow =
                            CreateKmkAndBuRow(businessType, taxClass, zan, beComp.TaxMode, taxCategory, collationType);
                        // An unlocked row whose four money columns are all null or zero is
                        // dropped; a locked row is kept even with no amounts, so the lock still
                        // shows in the report.
                        if (taxCalcRow.Lock == false
                            && (taxCalcRow.TaxIncludedMoney == null || taxCalcRow.TaxIncludedMoney == 0)
                            && (taxCalcRow.PileTaxMoney == null || taxCalcRow.PileTaxMoney == 0)
                            && (taxCalcRow.TaxExcludedMoney == null || taxCalcRow.TaxExcludedMoney == 0)
                            && (taxCalcRow.TaxMoney == null || taxCalcRow.TaxMoney == 0))
                        {
                            return;
                        }
                        // Only Bu grouping merges rows: several Zan rows for the same Bu and tax
                        // class, one per Kmk, collapse into the first report row found with that
                        // TaxClassId and BuId.
                        BETaxReport bu = null;
                        if (businessType == BusinessType.Bu)
                        {
                            bu =
                                taxCalcRowList.Find((BETaxReport row) =>
                                    row.TaxClassId == taxCalcRow.TaxClassId && row.BuId == taxCalcRow.BuId);
                        }

                        if (bu == null)
                        {
                            // 同じ部門の行がない場合、そのまま追加
                            taxCalcRowList.Add(taxCalcRow);
                        }
                        else
                        {
                            // Once a merged Bu row is locked, later rows are ignored; a locked
                            // incoming row switches the existing row to locked and overwrites its
                            // amounts with the incoming ones, which CreateKmkAndBuRow fills with
                            // zero or null for locked rows.
                            if (bu.Lock == true)
                            {
                                return;
                            }
                            if (taxCalcRow.Lock == true)
                            {
                                bu.Lock = true;
                                bu.TaxIncludedMoney = taxCalcRow.TaxIncludedMoney;
                                bu.PileTaxMoney = taxCalcRow.PileTaxMoney;
                                bu.TaxExcludedMoney = taxCalcRow.TaxExcludedMoney;
                                bu.TaxMoney = taxCalcRow.TaxMoney;
                            }
                            // Null incoming amounts count as zero, but a column that is already
                            // null on the merged row stays null because lifted decimal? addition
                            // with null yields null; for example 540 plus an incoming 540 gives
                            // 1080.
                            bu.TaxIncludedMoney = bu.TaxIncludedMoney +
                                                  (taxCalcRow.TaxIncludedMoney == null
                                                      ? Decimal.Zero
                                                      : taxCalcRow.TaxIncludedMoney);
                            bu.PileTaxMoney = bu.PileTaxMoney +
                                              (taxCalcRow.PileTaxMoney == null
                                                  ? Decimal.Zero
                                                  : taxCalcRow.PileTaxMoney);
                            bu.TaxExcludedMoney = bu.TaxExcludedMoney +
                                                  (taxCalcRow.TaxExcludedMoney == null
                                                      ? Decimal.Zero
                                                      : taxCalcRow.TaxExcludedMoney);
                            // The tax is recalculated from the merged amounts instead of being
                            // summed; for code B4 and two rows of 100 the merged row gets
                            // 200*8/108 = 14.81 before Tool.RoundDown. Type1 to Type6 reports and
                            // codes ending 0 get null here.
                            bu.TaxMoney = CalcTaxMoney_BuRowTotal(taxCategory, taxClass, bu);
                        }
                    });

                // When every row of the class was dropped, the class is skipped without touching
                // previousOrderNumber, so the next caption is compared with the last class that
                // was written.
                if (taxCalcRowList.Count == 0)
                {
                    return;
                }

                // 行追加 「空白」行
                // 先頭の税区分でない場合のみ追加
                if (taxReportList.Count > 0)
                {
                    // The Space row separates blocks and is added only when taxReportList already
                    // holds an earlier block.
                    taxReportList.Add(CreateSpaceAndCaptionRow(true, taxClass, previousOrderNumber));
                }

                // 行追加 「タイトル」行
                var caption = CreateSpaceAndCaptionRow(false, taxClass, previousOrderNumber);
                // The caption compares against the previous block's order number: previous 1010
                // and current 1020 share band 1 and give a TaxClassRow, while previous 1020 and
                // current 3010 give a DomesticTaxed band caption.
                taxReportList.Add(caption);

                // Updating previousOrderNumber before the second caption call makes that call
                // compare the class with itself, so for a nonzero order number it yields a
                // TaxClassRow.
                previousOrderNumber = taxClass.TaxCalcOrderNumber;

                // 区分のタイトル行を追加した場合は、税区分のタイトル行を追加
                if (caption.Type != DataType.TaxClassRow)
                {
                    // 行追加 「税区分タイトル」行
                    taxReportList.Add(CreateSpaceAndCaptionRow(false, taxClass, previousOrderNumber));
                }

                // 行追加 科目別税区分行・部門別税区分行
                taxReportList.AddRange(taxCalcRowList);

                // 合計行を作成
                var total =
                    CreateTotalRow(taxClass.Id, taxClass.Code, taxCalcRowList, beComp.TaxMode, taxCategory, collationType);
                // The total carries Lock when any detail row is locked; its TaxIncludedMoney feeds
                // the tax-excluded and tax rows, and its PileTaxMoney feeds the pile-tax row.
                taxReportList.Add(total);

                // 消費税額を含まないの金額行を作成
                var taxExcluded = CreateTaxExcludedRow(taxClass.Id, taxClass.Code, total.TaxIncludedMoney, total.Lock, collationType);
                // Only the B and C codes ending 1, 3, 4, 5 or 6 return a tax-excluded row; other
                // codes and a null total return null and add nothing.
                if (taxExcluded != null)
                {
                    taxReportList.Add(taxExcluded);
                }

                // 標準税率計算の課税標準金額の行を作成
                if (taxExcluded != null)
                {
                    // The standard taxable value row is built from the tax-excluded row's amount,
                    // so it can only appear for B codes that already produced a tax-excluded row.
                    var stv = CreateStandardTaxableValueRow(
                        taxClass.Id, taxClass.Code, taxExcluded.TaxExcludedMoney, total.Lock, beComp.TaxMode, taxCategory, collationType);
                    if (stv != null)
                    {
                        taxReportList.Add(stv);
                    }
                }

                // 消費税額行を作成
                var tax = CreateTaxRow(taxClass.Id, taxClass.Code, total.TaxIncludedMoney, total.Lock, beComp.TaxMode, taxCategory, collationType);
                // CreateTaxRow returns null outside the C, D and E codes and for Type1 to Type6
                // reports of RWSuppliedAtTaxRate books.
                if (tax != null)
                {
                    taxReportList.Add(tax);
                }

                // 前払消費税行を作成
                var prepayTax = CreatePileTaxRow(taxClass.Id, taxClass.Code, total.PileTaxMoney, total.Lock, beComp.TaxMode, collationType);
                // Pile-tax rows appear only for B and C codes and never in RWSuppliedAtTaxRate
                // books.
                if (prepayTax != null)
                {
                    taxReportList.Add(prepayTax);
                }
            });

            return taxReportList;
        }

        #endregion 消費税集計表計算結果算出

        #region 集計の関数

        /// <summary>
        /// These are the leading characters of the reverse-charge tax codes.
        /// </summary>
        private readonly List<string> m_ReverseChargeTaxList = new List<string>()
        {
            "ｺ", "ｻ", "ｽ", "ｾ", "ﾀ", "ﾁ", "ﾃ", "ﾄ"
        };

        /// <summary>
        /// Sorts the list in place by code using StringTool.Compare under the database collation:
        /// the Kmk code for None and Kmk grouping, the Bu code for Bu grouping. Codes are read once
        /// into a dictionary keyed by the Zan objects, so ToDictionary throws if the same key
        /// appears twice.
        /// </summary>
        private void SortZanCalc(List<BEZanCalc> targetZanList, BusinessType businessType, DatabaseCollationType collationType)
        {
            Dictionary<BEZanCalc, string> zanDictionary = null;
            switch (businessType)
            {
                case BusinessType.None:
                case BusinessType.Kmk:
                    zanDictionary =
                        targetZanList.ToDictionary((BEZanCalc zan) => zan, (BEZanCalc zan) => zan.Kmk.Code);
                    break;
                case BusinessType.Bu:
                    zanDictionary =
                        targetZanList.ToDictionary((BEZanCalc zan) => zan, (BEZanCalc zan) => zan.Bu.Code);
                    break;
            }
            targetZanList.Sort(delegate(BEZanCalc zan1, BEZanCalc zan2)
            {
                string zanCode1 = zanDictionary[zan1];
                string zanCode2 = zanDictionary[zan2];
                return StringTool.Compare(zanCode1, zanCode2, collationType);
            });
        }


        /// <summary>
        /// 消費税区分リストの生成
        /// </summary>
        /// <param name="taxMode">帳簿消費税方式</param>
        /// <param name="taxCategory">課税取引の区分</param>
        /// <returns></returns>
        private List<string> SetTaxClassCodeList(TaxMode taxMode, TaxCategory taxCategory)
        {
            // The returned list is the set of tax class codes CalcOutput reports on; membership is
            // tested with StringTool.Equals under the database collation, not by list position.
            List<string> result = null;
            if (taxMode == TaxMode.RWSuppliedAtTaxRate)
            {
                // RWSuppliedAtTaxRate with BackwardCompatibility, which is the NoSpecification
                // report, covers the B to E codes plus F0, H0 and two further codes; the Type1 to
                // Type6 reports cover only the B and C codes.
                if (taxCategory == TaxCategory.BackwardCompatibility)
                {
                    result = new List<string>()
                    {
                        // 課税１
                        SalesTax3Percent, SalesTax5Percent, "B4", "B5", "B6",
                        // 課税２
                        "C1", "C3", "C4", "C5", "C6",
                        // 課税３
                        "D1", "D3", "D4", "D5", "D6",
                        // 課税４
                        "E1", "E3", "E4", "E5", "E6",
                        // 課税６
                        "F0",
                        // 対象外
                        "H0",
                        // 不課税
                        "ｱ0",
                        // 非課税
                        "ｲ0",
                    };
                }
                else
                {
                    result = new List<string>()
                    {
                        // 課税１
                        SalesTax3Percent, SalesTax5Percent, "B4", "B5", "B6",
                        // 課税２
                        "C1", "C3", "C4", "C5", "C6"
                    };
                }
            }
            else
            {
                // Other tax modes report on this full list, which includes the LocalConsumptionTax
                // code and the codes IsReverseChargeTax matches by their leading character.
                result = new List<string>()
                {
                    // 免税事業者
                    "00",
                    // 課税対象外
                    "99",
                    // 輸出免税
                    "A0",
                    // 課税１
                    SalesTax3Percent, SalesTax5Percent, "B4", "B5", "B6",
                    // 課税２
                    "C1", "C3", "C4", "C5", "C6",
                    // 課税３
                    "D1", "D3", "D4", "D5", "D6",
                    // 課税４
                    "E1", "E3", "E4", "E5", "E6",
                    // 課税６
                    "F0",
                    // 国外課税３
                    "G0",
                    // 対象外
                    "H0",
                    // 輸入免税
                    "P0",
                    // 国内課税１
                    "Q1", "Q3", "Q4", "Q5", "Q6",
                    // 国内課税２
                    "R1", "R3", "R4", "R5", "R6",
                    // 国内課税３
                    "S1", "S3", "S4", "S5", "S6",
                    // 国内課税４
                    "T1", "T3", "T4", "T5", "T6",
                    // 国内免税１
                    "U1", "U3", "U4", "U5", "U6",
                    // 国内免税２
                    "V1", "V3", "V4", "V5", "V6",
                    // 国内免税３
                    "W0",
                    // 国内免税４
                    "X0",
                    // 不課税
                    "ｱ0",
                    // 非課税
                    "ｲ0",
                    // 共通対応国内課税１
                    "ｳ1", "ｳ3", "ｳ4", "ｳ5", "ｳ6",
                    // 共通対応国内課税２
                    "ｴ1", "ｴ3", "ｴ4", "ｴ5", "ｴ6",
                    // 共通対応国内課税３
                    "ｵ1", "ｵ3", "ｵ4", "ｵ5", "ｵ6",
                    // 共通対応国内課税４
                    "ｶ1", "ｶ3", "ｶ4", "ｶ5", "ｶ6",
                    // 共通対応国内免税１
                    "ｷ1", "ｷ3", "ｷ4", "ｷ5", "ｷ6",
                    // 共通対応国内免税２
                    "ｸ1", "ｸ3", "ｸ4", "ｸ5", "ｸ6",
                    // 地方消費税(8％)の場合
                    LocalConsumptionTax,
                    // 逆算対象の税区分
                    "ｺ4", "ｺ5",
                    "ｻ4", "ｻ5",
                    "ｽ4", "ｽ5",
                    "ｾ4", "ｾ5",
                    "ﾀ4", "ﾀ5",
                    "ﾁ4", "ﾁ5",
                    "ﾃ4", "ﾃ5",
                    "ﾄ4", "ﾄ5",
                };
            }
            return result;
        }

        /// <summary>
        /// 部門別税区分行の合算後の消費税額を計算する
        /// </summary>
        /// <param name="taxCategory">課税取引の区分</param>
        /// <param name="beTaxClass">消費税区分情報</param>
        /// <param name="row">行</param>
        /// <returns></returns>
        private decimal? CalcTaxMoney_BuRowTotal(TaxCategory taxCategory, BETaxClass beTaxClass, BETaxReport row)
        {
            // Used only when merging Bu rows: the merged tax is recalculated through CalcTaxMoney
            // for the BackwardCompatibility report, and is null for Type1 to Type6 reports and for
            // codes ending 0.
            if (taxCategory != TaxCategory.BackwardCompatibility)
            {
                return null;
            }

            if (beTaxClass.Code.EndsWith(LastOneDigits0))
            {
                return null;
            }

            return CalcTaxMoney(beTaxClass, row);
        }

        /// <summary>
        /// 科目別税区分行・部門別税区分行を作成する
        /// </summary>
        /// <param name="businessType">課税取引の計算タイプ</param>
        /// <param name="beTaxClass">消費税区分情報</param>
        /// <param name="beZan">残高集計情報</param>
        /// <param name="taxMode">消費税区分集計表出力方式</param>
        /// <param name="taxCategory">課税取引の区分</param>
        /// <param name="collationType">DBの照合順序</param>
        /// <returns>科目別税区分行・部門別税区分行</returns>
        private BETaxReport CreateKmkAndBuRow(BusinessType businessType, BETaxClass beTaxClass, BEZanCalc beZan, TaxMode taxMode, TaxCategory taxCategory, DatabaseCollationType collationType)
        {
            // Each money column is decided first by the tax class code (suffix 0 or 9, the
            // LocalConsumptionTax code, reverse-charge codes), then by the two Kmk attribute link
            // numbers tested below, then by the tax class's DrCrMode; a locked Kmk or Bu turns
            // every computed amount into zero.
            var result = new BETaxReport();
            result.TaxClassId = beTaxClass.Id;
            // Kmk and None grouping make NormalKmkRow rows keyed by KmkId with the lock taken from
            // the Kmk; Bu grouping makes NormalBuRow rows keyed by BuId with the lock taken from
            // the Bu, and the unused id is set to 0.
            switch (businessType)
            {
                case BusinessType.Kmk:
                case BusinessType.None:
                    result.Type = DataType.NormalKmkRow;
                    result.KmkId = beZan.KmkId;
                    result.BuId = 0;
                    result.Lock = beZan.Kmk.KmkLockType == MasterLockType.Error;
                    break;
                case BusinessType.Bu:
                    result.Type = DataType.NormalBuRow;
                    result.KmkId = 0;
                    result.BuId = beZan.BuId;
                    result.Lock = beZan.Bu.BuLockType == MasterLockType.Error;
                    break;
            }

            // Reverse-charge codes are recognised by their first character only, not by the full
            // code.
            var isReverseChargeTax = IsReverseChargeTax(beTaxClass.Code);

            // 前払消費税額
            if (beTaxClass.Code.EndsWith(LastOneDigits0) || beTaxClass.Code.EndsWith(LastOneDigits9)
                || isReverseChargeTax)
            {
                // Codes ending 0 or 9 and reverse-charge codes carry no pile tax at all;
                // SetTotalMoney keeps the total's column null for the same codes.
                result.PileTaxMoney = null;
            }
            else if (
                beZan.Kmk.KmkAttributeLinkNumber == 11150100 || beZan.Kmk.KmkAttributeLinkNumber == 12120420)
            {
                // 立替金経費、仮払経費で、借方
                if (beTaxClass.DrCrMode == DrCrMode.Dr)
                {
                    // For the two attribute link numbers the pile tax is the whole net balance
                    // including tax; for a Dr class with DrMoney 1000, CrMoney 200, DrTaxMoney 80
                    // and CrTaxMoney 16 it is 1000 - 200 + 80 - 16 = 864.
                    result.PileTaxMoney =
                        result.Lock == true
                            ? Decimal.Zero
                            : beZan.DrMoney - beZan.CrMoney + beZan.DrTaxMoney - beZan.CrTaxMoney;
                }
                // 立替金経費、仮払経費で、貸方
                else if (beTaxClass.DrCrMode == DrCrMode.Cr)
                {
                    result.PileTaxMoney =
                        result.Lock == true
                            ? Decimal.Zero
                            : beZan.CrMoney - beZan.DrMoney + beZan.CrTaxMoney - beZan.DrTaxMoney;
                }
            }
            // 科目で、借方
            else if (beTaxClass.DrCrMode == DrCrMode.Dr)
            {
                // For other Kmks the pile tax is only the tax part of the balance in the class's
                // direction; with the same figures a Dr class gives 80 - 16 = 64 and a Cr class
                // gives 16 - 80 = -64.
                result.PileTaxMoney =
                    result.Lock == true
                        ? Decimal.Zero
                        : beZan.DrTaxMoney - beZan.CrTaxMoney;
            }
            // 科目で、貸方
            else if (beTaxClass.DrCrMode == DrCrMode.Cr)
            {
                result.PileTaxMoney =
                    result.Lock == true
                        ? Decimal.Zero
                        : beZan.CrTaxMoney - beZan.DrTaxMoney;
            }

            // 消費税を含まないの金額
            if (beTaxClass.Code.EndsWith(LastOneDigits0) || beTaxClass.Code.EndsWith(LastOneDigits9)
                || StringTool.Equals(beTaxClass.Code, LocalConsumptionTax, collationType))
            {
                // Codes ending 0 or 9 and the LocalConsumptionTax code have no tax-excluded
                // amount.
                result.TaxExcludedMoney = null;
            }
            else if (beZan.Kmk.KmkAttributeLinkNumber == 11150100 || beZan.Kmk.KmkAttributeLinkNumber == 12120420)
            {
                // 立替金経費、仮払経費の場合は、消費税を含まないの金額を計算しない
                if (result.Type == DataType.NormalBuRow)
                {
                    // For the two attribute link numbers the tax-excluded column is zero on Bu
                    // rows and null on Kmk rows, which keeps the merged Bu column numeric during
                    // Bu merging.
                    result.TaxExcludedMoney = Decimal.Zero;
                }
                else
                {
                    result.TaxExcludedMoney = null;
                }
            }
            // 科目で、借方
            else if (beTaxClass.DrCrMode == DrCrMode.Dr)
            {
                // Example: DrMoney 1000 and CrMoney 200 under a Dr class give a tax-excluded
                // amount of 800, or zero when the row is locked.
                result.TaxExcludedMoney =
                    result.Lock == true
                        ? Decimal.Zero
                        : beZan.DrMoney - beZan.CrMoney;
            }
            // 科目で、貸方
            else if (beTaxClass.DrCrMode == DrCrMode.Cr)
            {
                result.TaxExcludedMoney =
                    result.Lock == true
                        ? Decimal.Zero
                        : beZan.CrMoney - beZan.DrMoney;
            }

            // お買上げ金額
            if (StringTool.Equals(beTaxClass.Code, LocalConsumptionTax, collationType)
                || isReverseChargeTax)
            {
                // LocalConsumptionTax and reverse-charge codes have no tax-included amount.
                result.TaxIncludedMoney = null;
            }
            else if (beTaxClass.Code.EndsWith(LastOneDigits0) || beTaxClass.Code.EndsWith(LastOneDigits9))
            {
                // Codes ending 0 or 9 take the whole net balance including tax; the direction
                // comes from the tax class, or from the Kmk's own DrCrMode when the class has
                // neither Dr nor Cr.
                if (beTaxClass.DrCrMode == DrCrMode.Dr)
                {
                    result.TaxIncludedMoney =
                        result.Lock == true
                            ? Decimal.Zero
                            : beZan.DrMoney - beZan.CrMoney + beZan.DrTaxMoney - beZan.CrTaxMoney;
                }
                else if (beTaxClass.DrCrMode == DrCrMode.Cr)
                {
                    result.TaxIncludedMoney =
                        result.Lock == true
                            ? Decimal.Zero
                            : beZan.CrMoney - beZan.DrMoney + beZan.CrTaxMoney - beZan.DrTaxMoney;
                }
                else if (beZan.Kmk.DrCrMode == DrCrMode.Dr)
                {
                    result.TaxIncludedMoney =
                        result.Lock == true
                            ? Decimal.Zero
                            : beZan.DrMoney - beZan.CrMoney + beZan.DrTaxMoney - beZan.CrTaxMoney;
                }
                else if (beZan.Kmk.DrCrMode == DrCrMode.Cr)
                {
                    result.TaxIncludedMoney =
                        result.Lock == true
                            ? Decimal.Zero
                            : beZan.CrMoney - beZan.DrMoney + beZan.CrTaxMoney - beZan.DrTaxMoney;
                }
            }
            else if (result.Lock == false
                     && (result.TaxExcludedMoney != null || result.PileTaxMoney != null))
            {
                // Tax-included is the sum of whichever of tax-excluded and pile tax are present,
                // for example 800 + 64 = 864; when only one is present it is used alone.
                if (result.TaxExcludedMoney == null)
                {
                    result.TaxIncludedMoney = result.PileTaxMoney;
                }
                else if (result.PileTaxMoney == null)
                {
                    result.TaxIncludedMoney = result.TaxExcludedMoney;
                }
                else
                {
                    result.TaxIncludedMoney =
                        result.Lock == true ? Decimal.Zero : result.TaxExcludedMoney + result.PileTaxMoney;
                }
            }
            else
            {
                // Reached for locked rows and for rows where both tax-excluded and pile tax are
                // null; these rows show zero rather than null.
                result.TaxIncludedMoney = Decimal.Zero;
            }

            // 消費税
            if (taxMode == TaxMode.RWSuppliedAtTaxRate
                && taxCategory != TaxCategory.BackwardCompatibility)
            {
                // Type1 to Type6 reports of RWSuppliedAtTaxRate books show no tax on detail rows.
                result.TaxMoney = null;
            }
            else if (beTaxClass.Code.EndsWith(LastOneDigits0) || beTaxClass.Code.EndsWith(LastOneDigits9)
                     || StringTool.Equals(beTaxClass.Code, LocalConsumptionTax, collationType))
            {
                result.TaxMoney = null;
            }
            else if (beZan.Kmk.KmkAttributeLinkNumber == 11150100 || beZan.Kmk.KmkAttributeLinkNumber == 12120420)
            {
                // 立替金経費、仮払経費の場合は、消費税を計算しない
                if (result.Type == DataType.NormalBuRow)
                {
                    // As with tax-excluded, the two attribute link numbers get zero tax on Bu rows
                    // and null on Kmk rows.
                    result.TaxMoney = Decimal.Zero;
                }
                else
                {
                    result.TaxMoney = null;
                }
            }
            else if (isReverseChargeTax)
            {
                // Reverse-charge tax is worked out from the tax-excluded amount, because
                // tax-included is null for these codes.
                result.TaxMoney = CalcReverseChargeTaxMoney(beTaxClass.Code, result);
            }
            else
            {
                // Other codes work tax out from TaxIncludedMoney, which is why tax-included is
                // filled in before this step.
                result.TaxMoney = CalcTaxMoney(beTaxClass, result);
            }

            return result;
        }

        /// <summary>
        /// 逆算対象の消費税区分であるかを判定する
        /// </summary>
        /// <param name="taxClassCode"></param>
        /// <returns></returns>
        private bool IsReverseChargeTax(String taxClassCode)
        {
            // True when the code starts with any entry of m_ReverseChargeTaxList; each entry is a
            // single character, so only the code's first character decides.
            return
                m_ReverseChargeTaxList.Exists(delegate (string targetTax)
            {
                return taxClassCode.StartsWith(targetTax);
            });
        }

        /// <summary>
        /// 消費税額を計算する
        /// </summary>
        /// <param name="beTaxClass"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private decimal CalcTaxMoney(BETaxClass beTaxClass, BETaxReport row)
        {
            // A locked row or a null tax-included amount gives zero tax.
            if (row.Lock || row.TaxIncludedMoney == null)
            {
                return Decimal.Zero;
            }

            int coefficient = 0;
            int divisor = 0;
            // Suffixes 1, 3 and 4 use the tax-inclusive fractions 3/103, 5/105 and 8/108: 1080
            // with suffix 4 gives 1080*8/108 = 80, and 1000 with suffix 1 gives 1000*3/103 =
            // 29.12…, which is then passed to Tool.RoundDown with 0 digits.
            if (beTaxClass.Code.EndsWith(LastOneDigits1))
            {
                // 末尾が1の場合
                coefficient = 3;
                divisor = (100 + coefficient);
            }
            else if (beTaxClass.Code.EndsWith(LastOneDigits3))
            {
                // 末尾が3の場合
                coefficient = 5;
                divisor = (100 + coefficient);
            }
            else if (beTaxClass.Code.EndsWith(LastOneDigits4))
            {
                // 末尾が4の場合
                coefficient = 8;
                divisor = (100 + coefficient);
            }
            else
            {
                // 課税４、５の場合の計算クラスを呼び出して計算します
                return KmkAndBuRowCalculatorFactory.Get(beTaxClass.Code).GetTaxMoney(row.Lock, row.TaxIncludedMoney);
            }
            // Only suffixes 1, 3 and 4 reach this line; every other code returns the value from
            // the calculator that KmkAndBuRowCalculatorFactory.Get gives for that code.
            return Tool.RoundDown((row.TaxIncludedMoney.Value * coefficient / divisor), 0);
        }

        /// <summary>
        /// 消費税額（逆算用）
        /// </summary>
        /// <param name="code"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private decimal CalcReverseChargeTaxMoney(String code, BETaxReport row)
        {
            // Reverse charge applies a plain percentage to the tax-excluded amount: suffix 4 gives
            // TaxExcludedMoney*8/100, so 1000 gives 80, and other suffixes go to the factory
            // calculator for the code; a locked row or null amount gives zero.
            if (row.Lock || row.TaxExcludedMoney == null)
            {
                return Decimal.Zero;
            }

            var divisor = 0;
            if (code.EndsWith(LastOneDigits4))
            {
                divisor = 8;
            }
            else
            {
                // 課税４、５の場合の計算クラスを呼び出して計算します
                return KmkAndBuRowCalculatorFactory.Get(code).GetReverseChargeTaxMoney(row.Lock, row.TaxExcludedMoney);
            }
            return
                Tool.RoundDown((row.TaxExcludedMoney.Value * divisor / 100), 0);
        }

        /// <summary>
        /// 合計行を作成する
        /// </summary>
        /// <param name="taxClassId">税区分ID</param>
        /// <param name="taxCode">税区分コード</param>
        /// <param name="rowList">科目別税区分行、部門別税区分行のリスト</param>
        /// <param name="taxMode">消費税方式</param>
        /// <param name="taxCategory">課税取引の区分</param>
        /// <param name="collationType">DBの照合順序</param>
        /// <returns>合計行</returns>
        private BETaxReport CreateTotalRow(int taxClassId, string taxCode, List<BETaxReport> rowList, TaxMode taxMode, TaxCategory taxCategory, DatabaseCollationType collationType)
        {
            // The total starts at zero in all four columns and is filled by SetTotalMoney for each
            // detail row; when any row is locked the sums are skipped, and each column is zero if
            // any detail row has a value there, otherwise null.
            BETaxReport row = new BETaxReport()
            {
                TaxIncludedMoney = Decimal.Zero,
                PileTaxMoney = Decimal.Zero,
                TaxExcludedMoney = Decimal.Zero,
                TaxMoney = Decimal.Zero,
            };
            row.Type = DataType.TotalRow;
            row.Lock = rowList.Exists((BETaxReport target) =>
            {
                return target.Lock == true;
            });
            row.TaxClassId = taxClassId;
            row.KmkId = 0;
            row.BuId = 0;

            if (row.Lock)
            {
                row.TaxIncludedMoney =
                    (rowList.Exists((BETaxReport target) => target.TaxIncludedMoney != null)
                            ? Decimal.Zero
                            : null);
                row.PileTaxMoney =
                    (rowList.Exists((BETaxReport target) => target.PileTaxMoney != null)
                            ? Decimal.Zero
                            : null);
                row.TaxExcludedMoney =
                    (rowList.Exists((BETaxReport target) => target.TaxExcludedMoney != null)
                            ? Decimal.Zero
                            : null);
                row.TaxMoney =
                    (rowList.Exists((BETaxReport target) => target.TaxMoney != null) ? Decimal.Zero : null);
            }
            else
            {
                // SetTotalMoney decides null columns by the tax class code, so a column it sets to
                // null stays null for the rest of the loop, since null plus a value is null.
                rowList.ForEach((BETaxReport target) =>
                {
                    SetTotalMoney(row, target, taxCode, taxMode, taxCategory, collationType);
                });
            }

            return row;
        }

        /// <summary>
        /// 消費税額を含まないの金額行を作成する
        /// </summary>
        /// <param name="taxClassId"></param>
        /// <param name="taxCode"></param>
        /// <param name="totalMoney"></param>
        /// <param name="isLock"></param>
        /// <param name="collationType">DBの照合順序</param>
        /// <returns></returns>
        private BETaxReport CreateTaxExcludedRow(
            int taxClassId,
            string taxCode,
            decimal? totalMoney,
            bool isLock,
            DatabaseCollationType collationType)
        {
            // Only the B and C codes ending 1, 3, 4, 5 and 6 produce a row, and a null total
            // produces none.
            BETaxReport result = null;
            if (totalMoney == null)
            {
                return result;
            }

            var tax3Codes =
                new List<String>()
                {
                    // 課税１
                    SalesTax3Percent,
                    // 課税２
                    "C1",
                };
            var tax5Codes =
                new List<String>()
                {
                    // 課税１
                    SalesTax5Percent,
                    // 課税２
                    "C3",
                };
            var tax8Codes =
                new List<String>()
                {
                    // 課税１
                    SalesTax8Percent,
                    // 課税２
                    "C4",
                };
            var tax480Codes =
                new List<String>()
                {
                    // 課税１
                    "B5",
                    // 課税２
                    "C5",
                };
            var tax630Codes =
                new List<String>()
                {
                    // 課税１
                    "B6",
                    // 課税２
                    "C6",
                };

            var tax3 =
                tax3Codes.Exists((code) => StringTool.Equals(code, taxCode, collationType));
            var tax5 =
                tax5Codes.Exists((code) => StringTool.Equals(code, taxCode, collationType));
            var tax8 =
                tax8Codes.Exists((code) => StringTool.Equals(code, taxCode, collationType));
            var tax480 =
                tax480Codes.Exists((code) =>  StringTool.Equals(code, taxCode, collationType));
            var tax630 =
                tax630Codes.Exists((code) =>  StringTool.Equals(code, taxCode, collationType));

            if (!tax3 && !tax5 && !tax8 && !tax480 && !tax630)
            {
                return result;
            }

            result = new BETaxReport();
            result.Lock = isLock;
            result.TaxClassId = taxClassId;
            result.KmkId = 0;
            result.BuId = 0;
            result.TaxIncludedMoney = null;
            result.PileTaxMoney = null;
            result.TaxMoney = null;

            int divisor = 0;
            // Suffixes 1, 3 and 4 back out the tax-excluded amount: 1080 under B4 gives
            // 1080*100/108 = 1000, and 1000 under C1 gives 1000*100/103 = 970.87…, which is then
            // passed to Tool.RoundDown with 0 digits. A locked total gives zero.
            if (tax3)
            {
                // 課税１/課税２（3%）の場合
                result.Type = DataType.AboveTaxableMoney3;
                divisor = (100 + 3);
            }
            else if (tax5)
            {
                // 課税１/課税２（5%）の場合
                result.Type = DataType.AboveTaxableMoney5;
                divisor = (100 + 5);
            }
            else if (tax8)
            {
                // 課税１/課税２（8%）の場合
                result.Type = DataType.AboveTaxableMoney8;
                divisor = (100 + 8);
            }
            else
            {
                // 課税４、５の場合の計算クラスを呼び出して計算します
                var calc = TaxExcludedRowCalculatorFactory.Get(taxCode);
                // Codes ending 5 or 6 take both the row type and the amount from the calculator
                // for that code and return at once.
                result.Type = calc.DataType;
                result.TaxExcludedMoney = calc.GetTaxExcludedMoney(isLock, totalMoney);
                return result;
            }

            if (isLock || totalMoney == null || divisor == 0)
            {
                result.TaxExcludedMoney = Decimal.Zero;
            }
            else
            {
                result.TaxExcludedMoney = Tool.RoundDown((totalMoney.Value * 100 / divisor), 0);
            }

            return result;
        }

        /// <summary>
        /// 標準税率計算の課税標準金額の行を作成する
        /// </summary>
        /// <param name="taxClassId"></param>
        /// <param name="taxCode"></param>
        /// <param name="taxExcludedMoney"></param>
        /// <param name="isLock"></param>
        /// <param name="taxMode"></param>
        /// <param name="taxCategory"></param>
        /// <param name="collationType">DBの照合順序</param>
        /// <returns></returns>
        private BETaxReport CreateStandardTaxableValueRow(int taxClassId, string taxCode, decimal? taxExcludedMoney, bool isLock, TaxMode taxMode, TaxCategory taxCategory, DatabaseCollationType collationType)
        {
            // The row applies to B codes only; it is skipped for a null amount and for Type1 to
            // Type6 reports of RWSuppliedAtTaxRate books.
            BETaxReport result = null;
            var standardTaxCodes =
                new List<String>()
                {
                    // 課税１
                    SalesTax3Percent,
                    SalesTax5Percent,
                    "B4",
                    "B5",
                    "B6"
                };
            if (taxExcludedMoney == null)
            {
                return result;
            }
            if (taxMode == TaxMode.RWSuppliedAtTaxRate &&  taxCategory != TaxCategory.BackwardCompatibility)
            {
                return result;
            }
            if (!standardTaxCodes.Exists((code) => StringTool.Equals(code, taxCode, collationType)))
            {
                return result;
            }
            result = new BETaxReport();
            result.Type = DataType.StandardTaxableValue;
            result.Lock = isLock;
            result.TaxClassId = taxClassId;
            result.KmkId = 0;
            result.BuId = 0;
            result.TaxIncludedMoney = null;
            result.PileTaxMoney = null;

            if (isLock || taxExcludedMoney == null)
            {
                result.TaxExcludedMoney = Decimal.Zero;
            }
            else
            {
                // The base is cut to whole thousands: 123456 gives 123456/1000 = 123.456, which is
                // passed to Tool.RoundDown with 0 digits and multiplied back by 1000.
                result.TaxExcludedMoney = Tool.RoundDown(taxExcludedMoney.Value / 1000, 0) * 1000;
            }

            int coefficient = 0;
            int divisor = 0;
            // B1 takes 3/100, B3 takes 4/100 and B4 takes 63/1000 of the cut base, so a base of
            // 123000 under B4 gives 123000*63/1000 = 7749; B5 and B6 pass the already cut base to
            // the calculator for the code.
            if (StringTool.Equals(SalesTax3Percent, taxCode, collationType))
            {
                // 換算税抜1,000円(前払関係税区分の集計は課税1×3%の消費税額を使用する)
                coefficient = 3;
                divisor = 100;
            }
            else if (StringTool.Equals(SalesTax5Percent, taxCode, collationType))
            {
                // 換算税抜1,000円(前払関係税区分の集計は課税1×5%の消費税額を使用する)
                coefficient = 4;
                divisor = 100;
            }
            else if (StringTool.Equals(SalesTax8Percent, taxCode, collationType))
            {
                // 換算税抜1,000円(前払関係税区分の集計は課税1×8%の消費税額を使用する)
                coefficient = 63;
                divisor = 1000;
            }
            else
            {
                // 課税４、５の場合の計算クラスを呼び出して計算します
                result.TaxMoney =
                    StandardTaxableValueRowCalculatorFactory.Get(taxCode).GetTaxMoney(isLock, result.TaxExcludedMoney);
                return result;
            }

            if (isLock || result.TaxExcludedMoney == null)
            {
                result.TaxMoney = Decimal.Zero;
            }
            else
            {
                result.TaxMoney = Tool.RoundDown((result.TaxExcludedMoney.Value * coefficient / divisor)
                    , 0);
            }

            return result;
        }

        /// <summary>
        /// 消費税額行を作成する
        /// </summary>
        /// <param name="taxClassId"></param>
        /// <param name="taxCode"></param>
        /// <param name="taxIncludedMoney"></param>
        /// <param name="isLock"></param>
        /// <param name="taxMode"></param>
        /// <param name="taxCategory"></param>
        /// <param name="collationType">DBの照合順序</param>
        /// <returns></returns>
        private BETaxReport CreateTaxRow(
            int taxClassId,
            string taxCode,
            decimal? taxIncludedMoney,
            bool isLock,
            TaxMode taxMode,
            TaxCategory taxCategory,
            DatabaseCollationType collationType)
        {
            // Tax rows exist only for the C, D and E codes and never in Type1 to Type6 reports of
            // RWSuppliedAtTaxRate books.
            BETaxReport result = null;
            var taxCodes =
                new List<String>()
                {
                    // 課税２
                    "C1", "C3", "C4", "C5", "C6",
                    // 課税３
                    "D1", "D3", "D4", "D5", "D6",
                    // 課税４
                    "E1", "E3", "E4", "E5", "E6"
                };
            if (taxIncludedMoney == null)
            {
                return result;
            }
            if (taxMode == TaxMode.RWSuppliedAtTaxRate && taxCategory != TaxCategory.BackwardCompatibility)
            {
                return result;
            }

            if (!taxCodes.Exists((code) => StringTool.Equals(code, taxCode, collationType)))
            {
                return result;
            }

            result = new BETaxReport();
            result.Type = DataType.TaxMoney;
            result.Lock = isLock;
            result.TaxClassId = taxClassId;
            result.KmkId = 0;
            result.BuId = 0;
            result.TaxIncludedMoney = null;
            result.PileTaxMoney = null;
            result.TaxExcludedMoney = null;

            int coefficient = 0;
            int divisor = 0;
            // These fractions apply to the total tax-included amount and differ from
            // CalcTaxMoney's: suffix 1 uses 3/103, suffix 3 uses 4/105 and suffix 4 uses 63/1080.
            // For example 1080 under C4 gives 1080*63/1080 = 63.
            if (taxCode.EndsWith(LastOneDigits1))
            {
                // 末尾が1の場合
                coefficient = 3;
                divisor = (100 + coefficient);
            }
            else if (taxCode.EndsWith(LastOneDigits3))
            {
                // 末尾が3の場合
                coefficient = 4;
                divisor = (100 + 5);
            }
            else if (taxCode.EndsWith(LastOneDigits4))
            {
                // 末尾が4の場合

                coefficient = 63;
                divisor = (1000 + 80);
            }
            else
            {
                // 課税４、５の場合の計算クラスを呼び出して計算します
                result.TaxMoney = TaxRowCalculatorFactory.Get(taxCode).GetTaxMoney(isLock, taxIncludedMoney);
                // Codes ending 5 or 6 take the tax from the calculator for that code.
                return result;
            }

            if (isLock || taxIncludedMoney == null || divisor == 0)
            {
                result.TaxMoney = Decimal.Zero;
            }
            else
            {
                result.TaxMoney =
                    Tool.RoundDown((taxIncludedMoney.Value * coefficient / divisor)
                        , 0);
            }

            return result;
        }

        /// <summary>
        /// 前払消費税行を作成する
        /// </summary>
        /// <param name="taxClassId"></param>
        /// <param name="taxCode"></param>
        /// <param name="pileTaxMoney"></param>
        /// <param name="isLock"></param>
        /// <param name="taxMode"></param>
        /// <param name="collationType">DBの照合順序</param>
        /// <returns></returns>
        private BETaxReport CreatePileTaxRow(
            int taxClassId,
            string taxCode,
            decimal? pileTaxMoney,
            bool isLock,
            TaxMode taxMode,
            DatabaseCollationType collationType)
        {
            // Pile-tax rows cover the B and C codes and are never produced for RWSuppliedAtTaxRate
            // books, whatever the category.
            BETaxReport result = null;
            var pileTaxCodes =
                new List<String>()
                {
                    // 課税１
                    SalesTax3Percent,
                    SalesTax5Percent,
                    "B4",
                    "B5",
                    "B6",
                    // 課税２
                    "C1", "C3", "C4", "C5", "C6",
                };
            if (pileTaxMoney == null)
            {
                return result;
            }
            if (taxMode == TaxMode.RWSuppliedAtTaxRate)
            {
                return result;
            }
            if (!pileTaxCodes.Exists((code) => StringTool.Equals(code, taxCode, collationType)))
            {
                return result;
            }

            result = new BETaxReport();
            result.Type = DataType.PileTaxMoney;
            result.Lock = isLock;
            result.TaxClassId = taxClassId;
            result.KmkId = 0;
            result.BuId = 0;
            result.TaxIncludedMoney = null;
            result.TaxExcludedMoney = null;
            result.TaxMoney = null;

            // Suffix 1 keeps the summed pile tax as it is, suffix 3 takes 4/5 of it and suffix 4
            // takes 63/80: 80 under B4 gives 80*63/80 = 63, and 50 under C3 gives 50*4/5 = 40. A
            // locked total gives zero.
            if (taxCode.EndsWith(LastOneDigits1))
            {
                result.PileTaxMoney = (isLock || pileTaxMoney == null ? Decimal.Zero : pileTaxMoney);
            }
            else if (taxCode.EndsWith(LastOneDigits3))
            {
                result.PileTaxMoney =
                    (isLock || pileTaxMoney == null
                        ? Decimal.Zero
                        : Tool.RoundDown(pileTaxMoney.Value * 4 / 5, 0));
            }
            else if (taxCode.EndsWith(LastOneDigits4))
            {
                result.PileTaxMoney =
                    (isLock || pileTaxMoney == null
                        ? Decimal.Zero
                        : Tool.RoundDown(pileTaxMoney.Value * 63 / 80, 0));
            }
            else
            {
                // 課税４、５の場合の計算クラスを呼び出して計算します
                result.PileTaxMoney = PileTaxRowCalculatorFactory.Get(taxCode).GetPileTaxMoney(isLock, pileTaxMoney);
                return result;
            }
            return result;
        }

        /// <summary>
        /// 空白行・キャプション行を作成する
        /// </summary>
        /// <param name="isSpace">空白行フラグ</param>
        /// <param name="beTaxClass">消費税区分情報</param>
        /// <param name="previousOrderNumber">税区分リストの表示順をあらわす数値</param>
        /// <returns>空白行・キャプション行</returns>
        private BETaxReport CreateSpaceAndCaptionRow(bool isSpace, BETaxClass beTaxClass, int previousOrderNumber)
        {
            // A Space row only has its type set; a caption takes its band from the class's order
            // number and becomes a TaxClassRow when the previous block was in the same band, or a
            // band caption when the band changed or no block came before (previousOrderNumber 0).
            BETaxReport row = new BETaxReport();
            if (isSpace)
            {
                row.Type = DataType.Space;
            }
            else
            {
                DataType dataType = SelectDataType(beTaxClass.TaxCalcOrderNumber);
                if (previousOrderNumber == 0)
                {
                    row.Type = dataType;
                }
                else
                {
                    if (SelectDataType(previousOrderNumber) == dataType)
                    {
                        row.Type = DataType.TaxClassRow;
                    }
                    else
                    {
                        row.Type = dataType;
                    }
                }
            }
            // Captions and spaces are never locked and carry no amounts, only the tax class id.
            row.Lock = false;
            row.TaxClassId = beTaxClass.Id;
            row.KmkId = 0;
            row.BuId = 0;
            row.TaxIncludedMoney = null;
            row.PileTaxMoney = null;
            row.TaxExcludedMoney = null;
            row.TaxMoney = null;
            return row;
        }

        /// <summary>
        /// 合計行に金額を設定する
        /// </summary>
        /// <param name="row">合計行</param>
        /// <param name="target">科目別税区分行・部門別税区分行</param>
        /// <param name="taxCode">税区分コード</param>
        /// <param name="taxMode">消費税方式</param>
        /// <param name="taxCategory">課税取引の区分</param>
        /// <param name="collationType">DBの照合順序</param>
        private void SetTotalMoney(BETaxReport row, BETaxReport target, string taxCode, TaxMode taxMode, TaxCategory taxCategory, DatabaseCollationType collationType)
        {
            // Every decision here depends only on the tax class code and the report options, so
            // all detail rows of a block are treated alike, using the same code rules as the
            // detail rows.
            var isReverseChargeTax = IsReverseChargeTax(taxCode);
            // 前払消費税金額
            if (taxCode.EndsWith(LastOneDigits0) || taxCode.EndsWith(LastOneDigits9)
                || isReverseChargeTax)
            {
                row.PileTaxMoney = null;
            }
            else
            {
                // Null detail amounts add as zero; for example pile taxes of null, 64 and 36 give
                // a total of 100.
                row.PileTaxMoney = row.PileTaxMoney + (target.PileTaxMoney == null ? Decimal.Zero : target.PileTaxMoney);
            }

            // 消費税を含まないの金額
            if (taxCode.EndsWith(LastOneDigits0) || taxCode.EndsWith(LastOneDigits9)
                || StringTool.Equals(taxCode, LocalConsumptionTax, collationType))
            {
                row.TaxExcludedMoney = null;
            }
            else
            {
                row.TaxExcludedMoney = row.TaxExcludedMoney +
                    (target.TaxExcludedMoney == null ? Decimal.Zero : target.TaxExcludedMoney);
            }

            // お買上げ金額
            if (StringTool.Equals(taxCode, LocalConsumptionTax, collationType)
                || isReverseChargeTax)
            {
                row.TaxIncludedMoney = null;
            }
            else
            {
                row.TaxIncludedMoney = row.TaxIncludedMoney +
                                       (target.TaxIncludedMoney == null ? Decimal.Zero : target.TaxIncludedMoney);
            }

            // 消費税
            if (taxMode == TaxMode.RWSuppliedAtTaxRate
                && taxCategory != TaxCategory.BackwardCompatibility)
            {
                row.TaxMoney = null;
            }
            else if (taxCode.EndsWith(LastOneDigits0) || taxCode.EndsWith(LastOneDigits9)
                     || StringTool.Equals(taxCode, LocalConsumptionTax, collationType))
            {
                row.TaxMoney = null;
            }
            else
            {
                // For reverse-charge codes the tax is summed here even though their tax-included
                // total stays null.
                row.TaxMoney = row.TaxMoney + (target.TaxMoney == null ? Decimal.Zero : target.TaxMoney);
            }
        }

        /// <summary>
        /// データタイプを選択する
        /// </summary>
        /// <param name="orderNumber">税区分リストの表示順をあらわす数値</param>
        /// <returns>データタイプ</returns>
        private DataType SelectDataType(int orderNumber)
        {
            // Integer division makes each band 1000 order numbers wide: 999 gives band 0
            // (SomethingTaxClassCode), 3050 gives 3 (DomesticTaxed) and 5100 gives 5 (Other),
            // while 6000 or more falls back to SomethingTaxClassCode.
            DataType result = DataType.SomethingTaxClassCode;
            switch (Convert.ToInt32(Tool.RoundDown(orderNumber / 1000, 0)))
            {
                case 0:
                    result = DataType.SomethingTaxClassCode;
                    break;
                case 1:
                    result = DataType.ForeignTaxed;
                    break;
                case 2:
                    result = DataType.ForeignTaxExemption;
                    break;
                case 3:
                    result = DataType.DomesticTaxed;
                    break;
                case 4:
                    result = DataType.DomesticTaxExemption;
                    break;
                case 5:
                    result = DataType.Other;
                    break;
            }
            return result;
        }

        /// <summary>
        /// 消費税集計表計算結果算出List
        /// </summary>
        /// <param name="beCondition">条件情報</param>
        /// <param name="beComp">帳簿情報</param>
        /// <param name="taxClassList">税区分情報</param>
        /// <param name="zanList">残高集計情報</param>
        /// <param name="businessType">課税取引の計算タイプ</param>
        /// <param name="businessTypeFlags">業務分類フラグ</param>
        /// <param name="collationType"></param>
        /// <returns></returns>

        private List<BETaxReport> SetTaxReport(
            BEAccCondition beCondition,
            BEComp beComp,
            List<BETaxClass> taxClassList,
            List<BEZanCalc> zanList,
            BusinessType businessType,
            BusinessTypeFlags businessTypeFlags,
            DatabaseCollationType collationType)
        {
            // Every report slot starts as an empty list, so a report whose flag is not requested
            // comes back empty rather than null.
            List<BETaxReport> result = new List<BETaxReport>();
            var taxCategory = TaxCategory.BackwardCompatibility;
            // Each report flag maps to one TaxCategory; NoSpecification maps to
            // BackwardCompatibility, which CalcOutput and SetZanCalcList treat as no category
            // filter.
            switch (businessTypeFlags)
            {
                case BusinessTypeFlags.Type1:
                    taxCategory = TaxCategory.Taxable;
                    break;
                case BusinessTypeFlags.Type2:
                    taxCategory = TaxCategory.ForeignTaxable;
                    break;
                case BusinessTypeFlags.Type3:
                    taxCategory = TaxCategory.ForeignExemption;
                    break;
                case BusinessTypeFlags.Type4:
                    taxCategory = TaxCategory.DomesticTaxable;
                    break;
                case BusinessTypeFlags.Type5:
                    taxCategory = TaxCategory.DomesticExemption;
                    break;
                case BusinessTypeFlags.Type6:
                    taxCategory = TaxCategory.Other;
                    break;
                case BusinessTypeFlags.NoSpecification:
                    taxCategory = TaxCategory.BackwardCompatibility;
                    break;
            }
            // beCondition.BusinessType is a flag set: Type1 | Type3 builds only those two reports,
            // and the BuId passed on comes from the condition.
            if ((beCondition.BusinessType & businessTypeFlags) != BusinessTypeFlags.None)
            {
                result = CalcOutput(taxClassList, zanList, businessType, beCondition.BuCondition.BuId, beComp, taxCategory, collationType);
            }

            return result;
        }

        /// <summary>
        /// 出力条件一覧を作成する
        /// </summary>
        /// <param name="buOutputCondition">部門集計条件</param>
        /// <param name="zanCondition">残高集計情報</param>
        /// <param name="beComp">帳簿情報</param>
        /// <returns></returns>
        private List<BEOutputCandidate> CreateOutputCandidateList(
            BuOutputCondition buOutputCondition,
            BEZanCalcCondition zanCondition,
            BEComp beComp)
        {
            // Returns one candidate for each requested Bu or Bu group that has ZanCalc data;
            // groups missing from the loaded set, groups with an empty ExpandIdList and lookups
            // that fail are skipped without an error.
            List<BEOutputCandidate> outputCandidateList = new List<BEOutputCandidate>();
            // “すべて出力”の場合、リストをクリアして部門ＩＤ＝０，グループＩＤ＝０を設定する
            if (buOutputCondition.SelectType == SelectType.All)
            {
                // With SelectType.All the caller's BuIdList is replaced by a single entry with
                // BuId 0, so the caller sees the changed list after the call.
                buOutputCondition.BuIdList.Clear();
                buOutputCondition.BuIdList.Add(
                    new BuCondition()
                    {
                        BuId = 0,
                        BuGroup = null,
                        IsGroup = false,
                    });
            }
            // 部門グループ情報集合取得
            var beBuGroups = BCReportTool.LoadBuGroup(900, buOutputCondition);

            // 出力条件一覧を作成する
            buOutputCondition.BuIdList.ForEach((buCondition) =>
            {
                // 部門／グループ情報を設定する
                zanCondition.BuCondition = buCondition;
                // zanCondition is shared across iterations: BuCondition is reassigned each time
                // and, for groups, its BuGroup is set to the loaded group before IsExist_Internal
                // runs.
                if (buCondition.IsGroup)
                {
                    // グループIDに対応したグループ情報が取得できなければ、次の部門へ
                    if (!beBuGroups.ContainsKey(buCondition.BuId))
                    {
                        return;
                    }
                    var beBuGroup = beBuGroups[buCondition.BuId];
                    // グループに配下階層がない場合は次の部門へ
                    if (beBuGroup.ExpandIdList.Count == 0)
                    {
                        return;
                    }
                    zanCondition.BuCondition.BuGroup = beBuGroup;
                }

                // 集計対象が存在するかチェックを行う
                BusinessBoolResult isExistsResult =
                    BCFactory.Instance.CreateBCZanCalcInternal().IsExist_Internal(zanCondition, beComp);
                // An error from IsExist_Internal only drops this Bu from the candidates and is not
                // passed to the caller.
                if (isExistsResult.Status == BusinessStatus.Error)
                {
                    return;
                }
                if (isExistsResult.BusinessValue == false)
                {
                    return;
                }

                // 出力候補が決まったのでListに追加
                outputCandidateList.Add(new BEOutputCandidate()
                {
                    Bu = buCondition,
                });
            });

            return outputCandidateList;
        }

        #endregion 集計の関数

        #endregion 消費税集計表出力　按分計算を業種毎に行うVer

        #region 消費税集計表出力　KmkTaxClass 存在する科目毎に消費税区分行を出力するModeバージョン

        /// <summary>
        /// 消費税集計表出力
        /// </summary>
        /// <param name="beCondition">消費税集計表出力検索条件情報</param>
        /// <returns>消費税集計表情報List</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Calculate,
            ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(
            TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BETaxReport>> CalculateOutput_KmkTaxClass(BEAccCondition beCondition)
        {
            // Follows the same setup as CalculateOutput, but Kmk constraints are always queued and
            // no TaxMode exemption applies; the output is a flat list of Kmk rows, each followed
            // by its tax class rows.
            BusinessEntityResult<List<BETaxReport>> result =
                new BusinessEntityResult<List<BETaxReport>>();

            // 事前チェック
            var syncer = new BCReportLocalMastersSyncCacher();

            // 科目
            syncer.SyncCachers.Add(new KmkSyncCacher());

            // 部門
            syncer.SyncCachers.Add(new BuSyncCacher());

            // 部門グループ
            syncer.SyncCachers.Add(new BuGroupSyncCacher());

            // 事前チェック実施
            if (!syncer.SyncCacheLocalMasters())
            {
                result.SetErrorInfo(
                    syncer.Result.ErrorCode.Substring(8),
                    syncer.Result.ErrorMessage);
                result.InnerResult = syncer.Result;
                return result;
            }

            // 主コンテキスト設定
            var context = new BCTaxReportMethodContext(result);
            context.Condition = beCondition;
            context.MethodCode = MethodCode_CalculateOutput;

            // 帳簿マスタ検索
            if (!context.RetrieveComp())
            {
                result.SetErrorInfo(
                    context.BusinessResult.ErrorCode.Substring(8),
                    context.BusinessResult.ErrorMessage);
                result.InnerResult = context.BusinessResult;
                return result;
            }
            BEComp beComp = context.Comp;

            // 整合性制約リスト
            context.Constraints.Add(
                new ExceptionConstraintConditionNotNull());

            context.Constraints.Add(
                new ExceptionConstraintCondition(() =>
                {
                    // 入力条件チェック
                    return beCondition.Validate_TaxReport_KmkTaxClass(false, true);
                }));
            // KmkTaxClassモードは科目のチェック必要
            context.Constraints.Add(
                new ConstraintExsistRefMasterCondition(
                    ConstraintExsistRefMasterCondition.CheckType.Kmk,
                    ConstraintExsistRefMasterCondition.ConditionType.Condition));

            context.Constraints.Add(
                new ConstraintExsistRefMasterCondition(
                    ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup,
                    ConstraintExsistRefMasterCondition.ConditionType.Condition));

            context.Constraints.Add(
                new ConstraintRefMasterLockRefMaster(
                    ConstraintRefMasterLockRefMaster.CheckType.Kmk,
                    ConstraintRefMasterLockRefMaster.EntityType.Condition));

            context.Constraints.Add(
                new ConstraintRefMasterLockRefMaster(
                    ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup,
                    ConstraintRefMasterLockRefMaster.EntityType.Condition));

            // All mode adds the AllKmk check, and PL mode adds the specified-Kmk check only when a
            // Kmk is chosen; other modes add neither.
            if (beComp.BuManageMode == BuManageMode.All)
            {
                // 全科目按分モードに依存する入力値のチェック
                context.Constraints.Add(
                    new ConstraintRefMasterLockBuBuManageMode(
                        ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.AllKmk));
            }
            else if (beComp.BuManageMode == BuManageMode.PL
                     && beCondition != null && beCondition.Kmk > 0)
            {
                context.Constraints.Add(
                    new ConstraintRefMasterLockBuPLSpecifiedKmk());
            }

            context.Constraints.Add(
                new ConstraintBuConsistency(
                    ConstraintBuConsistency.CheckBuManageType.None,
                    ConstraintBuConsistency.EntityType.Condition));
            // beCondition is tested for null here because the queued constraints, including the
            // not-null one, have not run yet at this point.
            if (beCondition != null && beCondition.Kmk > 0)
            {
                context.Constraints.Add(
                    new ConstraintBuKmkConsistencyPL(
                        ConstraintBuKmkConsistencyPL.EntityType.Condition));
            }

            context.Constraints.Add(new ConstraintBuGroupEntryNotExists());
            // The result from CheckConstraints is cast back to the generic result type this method
            // was built with and replaces the local result.
            result = (BusinessEntityResult<List<BETaxReport>>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // 消費税区分情報の取得
            var taxClassResult =
                BCFactory.Instance.CreateBCTaxClass().Find(new BETaxClassCondition() { ByCache = true });
            if (taxClassResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(
                    taxClassResult.ErrorCode.Substring(8),
                    taxClassResult.ErrorMessage);
                result.InnerResult = taxClassResult;
                return result;
            }

            // パラメータデフォルト科目属性に対応する科目リストの取得
            var kmkResult =
                BCFactory.Instance.CreateBCKmk()
                .Find(new BEKmkCondition()
                {
                    Pattern = beComp.DefaultKmkAttributePattern,
                    UseMode = true,
                    ByCache = true
                });
            if (kmkResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(
                    kmkResult.ErrorCode.Substring(8),
                    kmkResult.ErrorMessage);
                result.InnerResult = kmkResult;
                return result;
            }

            // 部門リストの取得
            var buResult =
                BCFactory.Instance.CreateBCBu().Find(new BEBuCondition() { ByCache = true });
            if (buResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(
                    buResult.ErrorCode.Substring(8),
                    buResult.ErrorMessage);
                result.InnerResult = buResult;
                return result;
            }

            // DBの照合順序の取得
            DatabaseCollationType collation =
                BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(String.Empty).BusinessValue;

            // isBuReferenceLock is true only in PL mode with neither a Bu nor a Kmk chosen and at
            // least one cached Bu locked; Calc_KmkTaxClass_NotSpecofiedKmk then keeps only BSGroup
            // Kmk rows.
            bool isBuReferenceLock = false;
            if (beComp.BuManageMode == BuManageMode.PL
                && beCondition.BuCondition.BuId <= 0 && beCondition.Kmk <= 0)
            {
                isBuReferenceLock = buResult.Target.Exists((bu) => bu.BuLockType == MasterLockType.Error);
            }

            // An empty Kmk id list is passed, so CreateZanCalcCondition_KmkTaxClass puts only
            // beCondition.Kmk into the condition when a Kmk is chosen.
            var zanCondition = CreateZanCalcCondition_KmkTaxClass(beCondition, false, beComp.BuManageMode, new List<int>());
            var zanResult = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanCondition, beComp);
            // Join runs before either calculation path, so zan.Kmk is available when rows are
            // sorted, filtered and built.
            zanResult.Target.Join(buResult.Target, kmkResult.Target);

            // A chosen Kmk (Kmk > 0) yields at most one Kmk row with its tax class rows; otherwise
            // every Kmk with balances is listed in Kmk code order.
            if (beCondition.Kmk > 0)
            {
                result.Target = Calc_KmkTaxClass_SpecifiedKmk(
                    zanResult.Target,
                    taxClassResult.Target, kmkResult.Target, beCondition,
                    collation);
                return result;
            }

            result.Target = Calc_KmkTaxClass_NotSpecofiedKmk(
                beComp.BuManageMode, beCondition, isBuReferenceLock,
                zanResult.Target,
                taxClassResult.Target, kmkResult.Target,
                collation);
            return result;
        }

        #endregion 消費税集計表出力　KmkTaxClass 存在する科目毎に消費税区分行を出力するModeバージョン

        #region 出力条件取出し（作成対象存在チェック付き）　按分計算を業種毎に行うVer

        /// <summary>
        /// 出力条件取出し（作成対象存在チェック付き）
        /// </summary>
        /// <param name="beCondition">条件情報</param>
        /// <param name="buOutputCondition">出力部門条件情報</param>
        /// <returns>出力条件一覧集合</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Find,
            ErrCode = MethodCode_FindOutputCandidate + ExpErrCode)]
        [TransactionSupport(
            TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition)
        {
            // Runs the input checks, resolves businessType the same way CalculateOutput does, then
            // builds the ZanCalc condition with isCandidate true and tests each Bu or Bu group for
            // data; only the Bu group cache is synced here.
            BusinessEntityResult<List<BEOutputCandidate>> result = new BusinessEntityResult<List<BEOutputCandidate>>();

            // 課税取引の計算タイプ
            BusinessType businessType = BusinessType.None;

            // 事前チェック
            var syncer = new BCReportLocalMastersSyncCacher();

            // 部門グループ
            syncer.SyncCachers.Add(new BuGroupSyncCacher());

            // 事前チェック実施
            if (!syncer.SyncCacheLocalMasters())
            {
                result.SetErrorInfo(
                    syncer.Result.ErrorCode.Substring(8),
                    syncer.Result.ErrorMessage);
                result.InnerResult = syncer.Result;
                return result;
            }

            // 主コンテキスト設定
            BCTaxReportMethodContext context = new BCTaxReportMethodContext(result);
            context.Condition = beCondition;
            context.MethodCode = MethodCode_FindOutputCandidate;

            // 帳簿マスタ検索
            if (!context.RetrieveXComp())
            {
                // The book comes from RetrieveXComp here, and its TaxMode is what the validation
                // lambda below reads.
                result.SetErrorInfo(
                    context.BusinessResult.ErrorCode.Substring(8),
                    context.BusinessResult.ErrorMessage);
                result.InnerResult = context.BusinessResult;
                return result;
            }
            BEComp beComp = context.Comp;

            // 整合性制約リスト
            context.Constraints.Add(
                new ExceptionConstraintConditionNotNull());
            context.Constraints.Add(
                new ExceptionConstraintEntityNotNull(
                    ExceptionConstraintEntityNotNull.CheckEntityType.Condition,
                    buOutputCondition));
            context.Constraints.Add(
                new ExceptionConstraintCondition(() =>
                {
                    // 入力条件チェック
                    return beCondition.Validate_TaxReport(false, beComp.TaxMode);
                }));

            context.Constraints.Add(
                new ExceptionConstraintEntitySpec(buOutputCondition, "条件指示"));

            result = (BusinessEntityResult<List<BEOutputCandidate>>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // This block repeats CalculateOutput's businessType resolution, so both paths build
            // the same CalcWay and Kmk attribute filter for a given book.
            if (beComp.TaxMode == TaxMode.RWSuppliedAtTaxRate)
            {
                if (beComp.BuManageMode == BuManageMode.NotManage)
                {
                    // 部門集計モードが集計なしの場合は、科目単位に出力を行います
                    businessType = BusinessType.Kmk;
                }
                else
                {
                    // 業種指定方法を取得します
                    var beTaxInfoCondition = new BETaxInfoCondition()
                    {
                        ItemName = "業種指定方法",
                    };
                    var taxInfoResult = BCFactory.Instance.CreateBCTaxInfo().Find(beTaxInfoCondition);
                    if (taxInfoResult.Status == BusinessStatus.Error)
                    {
                        result.SetErrorInfo(taxInfoResult.ErrorCode.Substring(8), taxInfoResult.ErrorMessage);
                        result.InnerResult = taxInfoResult;
                        return result;
                    }
                    if (taxInfoResult.Target.Count == 0)
                    {
                        throw new TormetoBCException("対象の業種指定方法がありませんでした", EventLogEntryType.Error);
                    }
                    if (taxInfoResult.Target.Count > 1)
                    {
                        throw new TormetoBCException("対象の業種指定方法が複数ありました", EventLogEntryType.Error);
                    }
                    businessType = taxInfoResult.Target[0].Numeric == 0 ? BusinessType.Kmk : BusinessType.Bu;
                }
            }

            // isCandidate true sets IsOccurInOrder; the Bu filter that CreateZanCalcCondition
            // writes for None is overwritten per Bu inside CreateOutputCandidateList.
            var zanCondition = CreateZanCalcCondition(beCondition, businessType, beComp.BuManageMode, true);
            result.Target = CreateOutputCandidateList(buOutputCondition,
                zanCondition, beComp);

            return result;
        }

        #endregion 出力条件取出し（作成対象存在チェック付き）　按分計算を業種毎に行うVer

        #region 出力条件取出し（作成対象存在チェック付き）　存在する科目毎に消費税区分行を出力するModeバージョン

        /// <summary>
        /// 出力条件取出し（作成対象存在チェック付き）
        /// </summary>
        /// <param name="beCondition">条件情報</param>
        /// <param name="buOutputCondition">出力部門条件情報</param>
        /// <param name="kmkOutputCondition">出力科目条件情報</param>
        /// <returns>出力条件一覧集合</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Find,
            ErrCode = MethodCode_FindOutputCandidate + ExpErrCode)]
        [TransactionSupport(
            TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate_KmkTaxClass(BEAccCondition beCondition, BuOutputCondition buOutputCondition, KmkOutputCondition kmkOutputCondition)
        {
            // Unlike FindOutputCandidate, the constraints run before the book is loaded, which
            // works because Validate_TaxReport_KmkTaxClass does not take the book's TaxMode.
            BusinessEntityResult<List<BEOutputCandidate>> result = new BusinessEntityResult<List<BEOutputCandidate>>();

            // 事前チェック
            var syncer = new BCReportLocalMastersSyncCacher();

            // 部門グループ
            syncer.SyncCachers.Add(new BuGroupSyncCacher());

            // 事前チェック実施
            if (!syncer.SyncCacheLocalMasters())
            {
                result.SetErrorInfo(
                    syncer.Result.ErrorCode.Substring(8),
                    syncer.Result.ErrorMessage);
                result.InnerResult = syncer.Result;
                return result;
            }

            // 主コンテキスト設定
            BCTaxReportMethodContext context = new BCTaxReportMethodContext(result);
            context.Condition = beCondition;
            context.MethodCode = MethodCode_FindOutputCandidate;

            // 整合性制約リスト
            context.Constraints.Add(
                new ExceptionConstraintConditionNotNull());
            context.Constraints.Add(
                new ExceptionConstraintEntityNotNull(
                    ExceptionConstraintEntityNotNull.CheckEntityType.Condition,
                    buOutputCondition));
            context.Constraints.Add(
                new ExceptionConstraintEntityNotNull(
                    ExceptionConstraintEntityNotNull.CheckEntityType.Condition,
                    kmkOutputCondition));
            context.Constraints.Add(
                new ExceptionConstraintCondition(() =>
                {
                    // 入力条件チェック
                    return beCondition.Validate_TaxReport_KmkTaxClass(false, false);
                }));
            context.Constraints.Add(
                new ExceptionConstraintEntitySpec(buOutputCondition, "条件指示"));
            context.Constraints.Add(
                new ExceptionConstraintEntitySpec(kmkOutputCondition, "条件指示"));

            result = (BusinessEntityResult<List<BEOutputCandidate>>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // 帳簿マスタ検索
            if (!context.RetrieveXComp())
            {
                result.SetErrorInfo(
                    context.BusinessResult.ErrorCode.Substring(8),
                    context.BusinessResult.ErrorMessage);
                result.InnerResult = context.BusinessResult;
                return result;
            }
            BEComp beComp = context.Comp;

            // The Kmk ids from kmkOutputCondition go into the condition's KmkIdList, which makes
            // the candidate search return one entry per Bu and Kmk with balances.
            var zanCondition = CreateZanCalcCondition_KmkTaxClass(beCondition, true, beComp.BuManageMode, kmkOutputCondition.KmkIdList);
            result.Target = CreateOutputCandidateList_KmkTaxClass(buOutputCondition,
                zanCondition, beComp);

            return result;
        }

        #endregion 出力条件取出し（作成対象存在チェック付き）　存在する科目毎に消費税区分行を出力するModeバージョン

        #region Common

        /// <summary>
        /// Builds the report for one chosen Kmk: the lock state is read from the first Zan row, and
        /// a locked Kmk yields a single lock row. Otherwise rows are sorted by tax class code, and
        /// the Kmk row, whose sums CreateTaxClassRow accumulates, is placed before the tax class
        /// rows.
        /// </summary>
        private List<BETaxReport> Calc_KmkTaxClass_SpecifiedKmk(
            List<BEZanCalc> zanList, List<BETaxClass> taxClassList, List<BEKmk> kmkList,
            BEAccCondition beCondition, DatabaseCollationType collation)
        {
            var result = new List<BETaxReport>();
            // No balances give an empty report with no Kmk row.
            if (zanList.Count == 0)
            {
                return result;
            }

            var zan = zanList[0];

            if (zan.Kmk.KmkLockType == MasterLockType.Error)
            {
                result.Add(CreateLockKmkRow(zan.KmkId));
                return result;
            }

            // ToDictionary throws if two tax classes share an Id, and the comparer throws
            // KeyNotFoundException for a Zan row whose TaxClassId is not in the list.
            var taxClassDic = taxClassList.ToDictionary((TaxClass) => TaxClass.Id);
            zanList.Sort(new ComparerByTaxClassCode(taxClassDic, collation));

            bool isAmountExceptTaxClassCode00 = beCondition.OtherCondition.IsAmountExceptTaxClassCode00;
            // The chosen Kmk is expected in kmkList, since Find returns null when no entry has
            // that Id.
            var kmk = kmkList.Find((target) => target.Id == beCondition.Kmk);
            bool existExceptTaxClassCode00 = false;

            var kmkRow = new BETaxReport()
            {
                Type = DataType.NormalKmkRow,
                KmkId = kmk.Id,
                TaxIncludedMoney = Decimal.Zero,
                PileTaxMoney = Decimal.Zero,
                TaxExcludedMoney = Decimal.Zero
            };
            var taxClassRowList = new List<BETaxReport>();
            // existExceptTaxClassCode00 is passed by ref so CreateTaxClassRow can set it once a
            // kept row has a code other than 00.
            zanList.ForEach(delegate (BEZanCalc targetZan)
            {
                // Calc a tax class row.
                var taxClassRow = CreateTaxClassRow(taxClassDic, targetZan, kmk, isAmountExceptTaxClassCode00,
                    ref existExceptTaxClassCode00, collation, kmkRow);
                if (taxClassRow != null)
                {
                    taxClassRowList.Add(taxClassRow);
                }
            });

            // With IsAmountExceptTaxClassCode00 on, a Kmk whose only nonzero rows use code 00 is
            // left out; for example a single 00 row of 500 returns an empty list.
            if (taxClassRowList.Count == 0
                || (isAmountExceptTaxClassCode00 == true && existExceptTaxClassCode00 == false) )
            {
                return result;
            }

            result.Add(kmkRow);
            result.AddRange(taxClassRowList);
            return result;
        }

        /// <summary>
        /// Walks Zan rows sorted by Kmk code and then tax class code, writing a Kmk row and its tax
        /// class rows each time the KmkId changes, and once more after the loop. In PL mode rows
        /// are first narrowed to PLGroup Kmks when a Bu is chosen, or to BSGroup Kmks when no Bu is
        /// chosen and some Bu is locked.
        /// </summary>
        private List<BETaxReport> Calc_KmkTaxClass_NotSpecofiedKmk(
            BuManageMode buManageMode, BEAccCondition beCondition, bool isBuReferenceLock,
            List<BEZanCalc> zanList, List<BETaxClass> taxClassList, List<BEKmk> kmkList,
            DatabaseCollationType collation)
        {
            if (buManageMode == BuManageMode.PL && beCondition.BuCondition.BuId > 0)
            {
                // 「損益科目整理按分」
                // and
                // 「部門集計」が指定されている
                // ⇒　損益科目のみを対象とする

                zanList = zanList.FindAll((zan) => zan.Kmk.IsGroupType(KmkAttributeGroupType.PLGroup));
            }
            else if (buManageMode == BuManageMode.PL
                     && beCondition.BuCondition.BuId <= 0
                     && isBuReferenceLock)
            {
                // 「損益科目整理按分」
                // and
                // 「部門集計」が指定されていない
                //　and
                // ロックされている部門がある

                zanList = zanList.FindAll((zan) => zan.Kmk.IsGroupType(KmkAttributeGroupType.BSGroup));
            }

            var taxClassDic = taxClassList.ToDictionary((taxClass) => taxClass.Id);
            // kmkDic lookups below throw KeyNotFoundException for a Zan row whose KmkId is not in
            // kmkList, and ToDictionary throws on duplicate ids.
            var kmkDic = kmkList.ToDictionary((kmk) => kmk.Id);
            zanList.Sort(new ComparerByKmkCodeTaxClassCode(collation, taxClassDic));

            var result = new List<BETaxReport>();
            var isAmountExceptTaxClassCode00 = beCondition.OtherCondition.IsAmountExceptTaxClassCode00;
            var kmk = new BEKmk();
            BETaxReport kmkRow = null;
            var existExceptTaxClassCode00 = false;
            var taxClassRowList = new List<BETaxReport>();
            zanList.ForEach((BEZanCalc targetZan) =>
            {
                // A new KmkId flushes the previous group, which is written only if it kept at
                // least one tax class row and, when IsAmountExceptTaxClassCode00 is on, at least
                // one row with a code other than 00.
                if (kmk.Id != targetZan.KmkId)
                {
                    // Output the rows of the previous kmk.
                    if (kmk.Id > 0)
                    {
                        if (taxClassRowList.Count > 0
                            && (isAmountExceptTaxClassCode00 == false
                                || existExceptTaxClassCode00 == true)
                        )
                        {
                            result.Add(kmkRow);
                            // A locked Kmk shows only its Kmk row; its tax class rows are dropped.
                            if (kmk.KmkLockType != MasterLockType.Error)
                            {
                                result.AddRange(taxClassRowList);
                            }
                        }
                        // Both per-group states are reset for the next Kmk whether or not the
                        // previous group was written.
                        existExceptTaxClassCode00 = false;
                        taxClassRowList.Clear();
                    }

                    // Search a kmk from kmkList.
                    kmk = kmkDic[targetZan.KmkId];
                    // kmkRow is created once per Kmk and then accumulates every kept tax class row
                    // through CreateTaxClassRow.
                    if (kmk.KmkLockType == MasterLockType.Error)
                    {
                        kmkRow = CreateLockKmkRow(kmk.Id);
                    }
                    else
                    {
                        kmkRow = new BETaxReport()
                        {
                            Type = DataType.NormalKmkRow,
                            KmkId = kmk.Id,
                            TaxIncludedMoney = Decimal.Zero,
                            PileTaxMoney = Decimal.Zero,
                            TaxExcludedMoney = Decimal.Zero
                        };
                    }
                }

                // Calc a tax class row.
                var taxClassRow = CreateTaxClassRow(taxClassDic, targetZan, kmk, isAmountExceptTaxClassCode00,
                    ref existExceptTaxClassCode00, collation, kmkRow);
                if (taxClassRow != null)
                {
                    taxClassRowList.Add(taxClassRow);
                }
            });

            // Flushes the last Kmk group with the same rules, because the loop writes a group only
            // when the next KmkId appears; an empty zanList leaves taxClassRowList empty, so
            // nothing is added.
            if (taxClassRowList.Count > 0
                && (isAmountExceptTaxClassCode00 == false
                    || existExceptTaxClassCode00 == true)
            )
            {
                result.Add(kmkRow);
                if (kmk.KmkLockType != MasterLockType.Error)
                {
                    result.AddRange(taxClassRowList);
                }
            }


            return result;
        }

        /// <summary>
        /// Lock rows carry zeros in the three summed columns with Lock set; TaxMoney is not
        /// assigned.
        /// </summary>
        private BETaxReport CreateLockKmkRow(int kmkId)
        {
            var kmkRow = new BETaxReport()
            {
                Type = DataType.NormalKmkRow,
                KmkId = kmkId,
                TaxIncludedMoney = Decimal.Zero,
                PileTaxMoney = Decimal.Zero,
                TaxExcludedMoney = Decimal.Zero,
                Lock = true,
            };
            return kmkRow;
        }

        /// <summary>
        /// 科目別税区分行を作成する
        /// </summary>
        /// <param name="taxClassDic"></param>
        /// <param name="targetZan"></param>
        /// <param name="beKmk"></param>
        /// <param name="isAmountExceptTaxClassCode00"></param>
        /// <param name="existExceptTaxClassCode00"></param>
        /// <param name="collation"></param>
        /// <param name="kmkRow"></param>
        /// <returns></returns>
        private BETaxReport CreateTaxClassRow(
            Dictionary<int, BETaxClass> taxClassDic, BEZanCalc targetZan, BEKmk beKmk,
            bool isAmountExceptTaxClassCode00, ref bool existExceptTaxClassCode00,
            DatabaseCollationType collation,
            BETaxReport kmkRow)
        {
            // Search TaxClass from taxClassList.
            var beTaxClass = taxClassDic[targetZan.TaxClassId];

            // Calc fields except sumFields.
            var taxClassRow = CalcTaxClassRow(targetZan, beTaxClass, beKmk);

            // Delete unnecessary records, if all sumFields are zero.
            if (taxClassRow.TaxIncludedMoney == Decimal.Zero
                && taxClassRow.PileTaxMoney == Decimal.Zero
                && taxClassRow.TaxExcludedMoney == Decimal.Zero)
            {
                // A Zan row whose three computed amounts are all zero is discarded and changes
                // neither the Kmk row nor the 00 flag.
                return null;
            }

            // Within one Kmk group the flag only goes from false to true; the caller resets it
            // between groups.
            if (isAmountExceptTaxClassCode00
                && existExceptTaxClassCode00 == false
                && !StringTool.Equals(beTaxClass.Code, "00", collation)
            )
            {
                existExceptTaxClassCode00 = true;
            }

            // A row is added to the Kmk row when the tax class has no direction or matches the
            // Kmk's direction, and subtracted otherwise; a Dr Kmk with a Cr class row of
            // TaxIncludedMoney 1080 lowers the Kmk row's TaxIncludedMoney by 1080.
            if (beTaxClass.DrCrMode == DrCrMode.None
                || beKmk.DrCrMode == beTaxClass.DrCrMode)
            {
                kmkRow.TaxIncludedMoney = kmkRow.TaxIncludedMoney + taxClassRow.TaxIncludedMoney;
                kmkRow.PileTaxMoney = kmkRow.PileTaxMoney + taxClassRow.PileTaxMoney;
                kmkRow.TaxExcludedMoney = kmkRow.TaxExcludedMoney + taxClassRow.TaxExcludedMoney;
            }
            else
            {
                kmkRow.TaxIncludedMoney = kmkRow.TaxIncludedMoney - taxClassRow.TaxIncludedMoney;
                kmkRow.PileTaxMoney = kmkRow.PileTaxMoney - taxClassRow.PileTaxMoney;
                kmkRow.TaxExcludedMoney = kmkRow.TaxExcludedMoney - taxClassRow.TaxExcludedMoney;
            }

            return taxClassRow;
        }

        /// <summary>
        /// Derives one tax class row from a Zan balance: the tax class's direction decides the
        /// sign, and for the two attribute link numbers the whole balance including tax goes into
        /// PileTaxMoney with zero tax-excluded. TaxIncludedMoney is always tax-excluded plus pile
        /// tax.
        /// </summary>
        private BETaxReport CalcTaxClassRow(BEZanCalc targetZan, BETaxClass beTaxClass, BEKmk beKmk)
        {
            var result = new BETaxReport()
            {
                Type = DataType.TaxClassRow,
                KmkId = targetZan.KmkId,
                TaxClassId = beTaxClass.Id,
                TaxIncludedMoney = Decimal.Zero,
                PileTaxMoney = Decimal.Zero,
                TaxExcludedMoney = Decimal.Zero,
            };

            bool isLendingFeeOrProvisionalPay
                = (targetZan.Kmk.KmkAttributeLinkNumber == 11150100)
                  || (targetZan.Kmk.KmkAttributeLinkNumber == 12120420);
            switch (beTaxClass.DrCrMode)
            {
                case DrCrMode.Dr:
                    if (isLendingFeeOrProvisionalPay)
                    {
                        // Example: DrMoney 1000, CrMoney 200, DrTaxMoney 80 and CrTaxMoney 16 give
                        // PileTaxMoney 864 and TaxExcludedMoney 0 here, or 64 and 800 on the
                        // ordinary branch; both give TaxIncludedMoney 864.
                        result.PileTaxMoney = targetZan.DrMoney - targetZan.CrMoney +
                                              targetZan.DrTaxMoney - targetZan.CrTaxMoney;
                        result.TaxExcludedMoney = Decimal.Zero;
                    }
                    else
                    {
                        result.PileTaxMoney = targetZan.DrTaxMoney - targetZan.CrTaxMoney;
                        result.TaxExcludedMoney = targetZan.DrMoney - targetZan.CrMoney;
                    }
                    break;

                case DrCrMode.Cr:
                    if (isLendingFeeOrProvisionalPay)
                    {
                        result.PileTaxMoney = targetZan.CrMoney - targetZan.DrMoney +
                                              targetZan.CrTaxMoney - targetZan.DrTaxMoney;
                        result.TaxExcludedMoney = Decimal.Zero;
                    }
                    else
                    {
                        result.PileTaxMoney = targetZan.CrTaxMoney - targetZan.DrTaxMoney;
                        result.TaxExcludedMoney = targetZan.CrMoney - targetZan.DrMoney;
                    }
                    break;
                
                // A class with no direction uses the Kmk's direction and treats anything other
                // than Dr as Cr; for the two attribute link numbers it leaves all amounts at zero,
                // so CreateTaxClassRow discards the row.
                default:
                    if (!isLendingFeeOrProvisionalPay)
                    {
                        if (beKmk.DrCrMode == DrCrMode.Dr)
                        {
                            result.PileTaxMoney = targetZan.DrTaxMoney - targetZan.CrTaxMoney;
                            result.TaxExcludedMoney = targetZan.DrMoney - targetZan.CrMoney;
                        }
                        else
                        {
                            result.PileTaxMoney = targetZan.CrTaxMoney - targetZan.DrTaxMoney;
                            result.TaxExcludedMoney = targetZan.CrMoney - targetZan.DrMoney;
                        }
                    }
                    break;
            }
            result.TaxIncludedMoney = result.TaxExcludedMoney + result.PileTaxMoney;
            return result;
        }

        /// <summary>
        /// Builds the ZanCalc condition for the KmkTaxClass style; a Bu counts as chosen when its
        /// id is positive or a Bu group is set, and a Kmk when beCondition.Kmk is positive or
        /// kmkIdList has entries.
        /// </summary>
        private BEZanCalcCondition CreateZanCalcCondition_KmkTaxClass(
            BEAccCondition beCondition,
            bool isCandidate,
            BuManageMode buManageMode,
            List<int> kmkIdList)
        {
            // KmkTaxClassの検索条件ベース部
            var condition = CreateCommonZanCalcCondition(beCondition, isCandidate);

            // KmkAndBu指定
            condition.CalcWay = CalcWayForZanCalc.KmkAndBu;

            // 部門が選択されている
            var isBuSpecified = beCondition.BuCondition.BuId > 0 || beCondition.BuCondition.BuGroup != null;
            // 科目が選択されている
            var isKmkSpecified = beCondition.Kmk > 0 || kmkIdList.Count > 0;

            // Example: PL mode with BuId 7 and no Kmk gives PLAccount, while PL mode with Kmk 101
            // chosen keeps the attribute type the base condition left.
            if (buManageMode == BuManageMode.PL && isBuSpecified && !isKmkSpecified)
            {
                // 損益科目整理按分の場合、部門が指定されているが、科目が選択されていないときは、残高計算のSQLにて損益科目のみを対象にする
                condition.KmkAttributeType = KmkAttributeType.PLAccount;
            }

            // When searching for candidates the Bu is not copied here, because
            // CreateOutputCandidateList_KmkTaxClass sets it for each Bu in turn.
            if (!isCandidate && isBuSpecified)
            {
                // 作成対象を探す処理ではない場合（実際に出力を行う場合で、かつ）、部門が指定されているので条件に設定
                condition.BuCondition.BuId = beCondition.BuCondition.BuId;
                condition.BuCondition.IsGroup = beCondition.BuCondition.IsGroup;
                condition.BuCondition.BuGroup = beCondition.BuCondition.BuGroup;
            }

            if (!isKmkSpecified)
            {
                // 科目が指定されていなければ、この場で終了
                return condition;
            }

            // 科目が指定されているので、科目IDを条件にセットする
            if (isCandidate)
            {
                // 「作成対象を探す処理」の場合のみ入力画面の「科目」は複数指定されているので、残高計算ストアドではリストを設定する
                condition.KmkIdList.AddRange(kmkIdList);
            }
            else
            {
                // 仕訳集計表からの場合のみ入力画面の「科目」はひとつ指定されているので、
                // 残高計算ストアドには、指定された値をリストに１つセットすればよい
                condition.KmkIdList.Add(beCondition.Kmk);
            }

            return condition;
        }

        /// <summary>
        /// Works like CreateOutputCandidateList, but when the condition has Kmk ids it asks
        /// ExistsKmkZan_Internal which Kmks have balances and adds one candidate per returned Kmk
        /// id for this Bu.
        /// </summary>
        private List<BEOutputCandidate> CreateOutputCandidateList_KmkTaxClass(
            BuOutputCondition buOutputCondition,
            BEZanCalcCondition zanCondition,
            BEComp beComp)
        {
            List<BEOutputCandidate> outputCandidateList = new List<BEOutputCandidate>();
            // “すべて出力”の場合、リストをクリアして部門ＩＤ＝０，グループＩＤ＝０を設定する
            if (buOutputCondition.SelectType == SelectType.All)
            {
                // SelectType.All replaces the caller's BuIdList with a single BuId 0 entry, as the
                // other candidate builder does.
                buOutputCondition.BuIdList.Clear();
                buOutputCondition.BuIdList.Add(
                    new BuCondition()
                    {
                        BuId = 0,
                        BuGroup = null,
                        IsGroup = false,
                    });
            }
            // 部門グループ情報集合取得
            var beBuGroups = BCReportTool.LoadBuGroup(900, buOutputCondition);

            // 出力条件一覧を作成する
            buOutputCondition.BuIdList.ForEach((buCondition) =>
            {
                // 部門／グループ情報を設定する
                zanCondition.BuCondition = buCondition;

                // 作成チェック
                // 部門ＩＤが設定されている場合、処理を分ける
                if (buCondition.IsGroup)
                {
                    // グループIDに対応したグループ情報が取得できなければ、次の部門へ
                    if (!beBuGroups.ContainsKey(buCondition.BuId))
                    {
                        return;
                    }
                    var beBuGroup = beBuGroups[buCondition.BuId];
                    // グループに配下階層がない場合は次の部門へ
                    if (beBuGroup.ExpandIdList.Count == 0)
                    {
                        return;
                    }

                    zanCondition.BuCondition.BuGroup = beBuGroup;
                }

                // Example: Kmk ids 101, 102 and 103 requested, with ExistsKmkZan_Internal
                // returning 101 and 103 for Bu 5, give two candidates (Bu 5, Kmk 101) and (Bu 5,
                // Kmk 103).
                if (zanCondition.KmkIdList.Count > 0)
                {
                    // 科目が指定されている場合、
                    // TaxClassコード TaxClassの消費税区分行になる可能性があるのは、残高額がZEROでない科目
                    var existSpecifiedKmkResult =
                        BCFactory.Instance.CreateBCZanCalcInternal().ExistsKmkZan_Internal(zanCondition, beComp);
                    // A failing lookup skips this Bu without passing the error to the caller.
                    if (existSpecifiedKmkResult.Status == BusinessStatus.Error)
                    {
                        return;
                    }

                    var tempOutputCandidateList = new List<BEOutputCandidate>();
                    existSpecifiedKmkResult.Target.ForEach((int kmkId) =>
                    {
                        tempOutputCandidateList.Add(new BEOutputCandidate() { Bu = buCondition, Kmk = kmkId });
                    });

                    if (tempOutputCandidateList.Count > 0)
                    {
                        outputCandidateList.AddRange(tempOutputCandidateList);
                    }
                }
                else
                {
                    // KmkTaxClass　科目が指定されていない場合、消費税区分行を出力する可能性のある残高がある場合
                    var existNoSpecifiedKmkResult =
                        BCFactory.Instance.CreateBCZanCalcInternal().IsExist_Internal(zanCondition, beComp);
                    if (existNoSpecifiedKmkResult.Status == BusinessStatus.Error)
                    {
                        return;
                    }
                    if (existNoSpecifiedKmkResult.BusinessValue == false)
                    {
                        return;
                    }
                    outputCandidateList.Add(new BEOutputCandidate()
                    {
                        Bu = buCondition,
                    });
                }
            });

            return outputCandidateList;
        }

        #region Common

        /// <summary>
        /// Shared base for every ZanCalc condition here: it copies the date range and journal class
        /// range from beCondition, fixes NormalData, Prov and ManageClassTypeFlags.All with IsInTax
        /// false, and sets IsOccurInOrder from isCandidate.
        /// </summary>
        private BEZanCalcCondition CreateCommonZanCalcCondition(BEAccCondition beCondition, bool isCandidate)
        {
            var condition = new BEZanCalcCondition()
            {
                DataType = DataTypeForZanCalc.NormalData,
                CalcTypes = CalcTypeForZanCalcFlags.Prov,
                IsOccurInOrder = isCandidate,
                CalcDateFrom = beCondition.CalcDateFrom,
                CalcDateTo = beCondition.CalcDateTo,
                JournalClassFrom = beCondition.JournalClassFrom,
                JournalClassTo = beCondition.JournalClassTo,
                ManageClassTypes = ManageClassTypeFlags.All,
                IsInTax = false,
            };
            return condition;
        }

        #endregion Common

        /// <summary>
        /// Orders Zan rows by their tax class code under the database collation; a TaxClassId
        /// missing from the dictionary throws KeyNotFoundException.
        /// </summary>
        private class ComparerByTaxClassCode : IComparer<BEZanCalc>
        {
            private readonly Dictionary<int, BETaxClass> TaxClassDic;
            private readonly DatabaseCollationType Collation;

            public ComparerByTaxClassCode(Dictionary<int, BETaxClass> taxClassDic, DatabaseCollationType collation)
            {
                TaxClassDic = taxClassDic;
                Collation = collation;
            }

            public int Compare(BEZanCalc x, BEZanCalc y)
            {
                var taxClass1 = TaxClassDic[x.TaxClassId];
                var taxClass2 = TaxClassDic[y.TaxClassId];
                return StringTool.Compare(taxClass1.Code, taxClass2.Code, Collation);
            }
        }

        /// <summary>
        /// Orders Zan rows by Kmk code and then by tax class code, both under the database
        /// collation, so rows with the same Kmk code are adjacent for the grouping loop in
        /// Calc_KmkTaxClass_NotSpecofiedKmk.
        /// </summary>
        private class ComparerByKmkCodeTaxClassCode : IComparer<BEZanCalc>
        {
            private readonly DatabaseCollationType Collation;
            private readonly Dictionary<int, BETaxClass> TaxClassDic;

            public ComparerByKmkCodeTaxClassCode(DatabaseCollationType collation,
                Dictionary<int, BETaxClass> taxClassDic)
            {
                Collation = collation;
                TaxClassDic = taxClassDic;
            }

            public int Compare(BEZanCalc x, BEZanCalc y)
            {
                var xKmk = StringTool.Compare(x.Kmk.Code, y.Kmk.Code, Collation);
                if (xKmk != 0)
                {
                    return xKmk;
                }

                var taxClass1 = TaxClassDic[x.TaxClassId];
                var taxClass2 = TaxClassDic[y.TaxClassId];
                return StringTool.Compare(taxClass1.Code, taxClass2.Code, Collation);
            }
        }
        #endregion Common
    }
}
