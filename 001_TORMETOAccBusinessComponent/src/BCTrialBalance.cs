/*
 * Builds trial balance sheets for the balance sheet, profit and loss and cost report from
 * per-account balance data and a configurable row layout. CalculateOutput_Internal syncs caches,
 * checks constraints, loads layout, edit and valuation masters, gets balances from GetZanCalc
 * unless a list is supplied, and obtains rows from the nested TrialBalcanceAxis helper. The rows
 * are shared mutable objects filled in a fixed order, SetKmkRow, SetCalcRow, then
 * CreateTransferRow, before FormatAxis locks and hides rows per sheet and ConvertTrialBalance
 * produces report entities. FindOutputCandidate separately lists departments that have balances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.DataAccess;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    [ExceptionContext("合計残高試算表", "BCTBL", ServerLayerType.BusinessComponent)]
    [LoggingContextAttribute]
    [SessionContext(SessionMode.Required)]
    public class BCTrialBalance :ContextBoundObject, IBCTrialBalanceInternal, IBCTrialBalance
    {
        #region 定数
        internal const string Name = "合計残高試算表";
        /// <summary>クラス識別コード(内部定義コード)</summary>
        internal const string Code = "BCTBL";
        /// <summary>処理エラーコード(ユーザ定義コード)</summary>
        /// <remarks>(リリース側がErrNoを判定するために使用するコード)</remarks>
        internal const string ExpErrCode = "900";
        /// <summary>メソッド識別コード（内部定義コード）</summary>
        internal const string MethodCode_CalculateOutput = "BCTBL080";
        /// <summary>
        /// Error code prefix for FindOutputCandidate; its attribute appends ExpErrCode, giving
        /// "BCTBL450900".
        /// </summary>
        internal const string MethodCode_FindOutputCandidate = "BCTBL450";
        /// <summary>
        /// Item name of the generated interdepartment transfer row. Together with LayoutId 0 it is
        /// how IsLock and ConvertTrialBalance tell that generated row apart from layout rows, so
        /// changing the text changes that detection.
        /// </summary>
        private const string TransferRow = "部門間振替";
        /// <summary>メソッド識別コード（内部定義コード）</summary>
        private const string MethodCode_GetAxis = "BCTBL912";
        #endregion

        #region CalculateOutput
        /// <summary>
        /// 渡された情報から帳票に出力するデータを作成する。
        /// </summary>
        /// <param name="type">合計残高試算表の種類</param>
        /// <param name="beCondition">帳票情報</param>
        /// <param name="sheetTypeFlags">出力帳票の種類</param>
        /// <returns>合計残高試算表の最大３帳表。ErrNoのBCTBL080901を含む</returns>
        /// <exception cref="TORMETO.Acc.BusinessEntity.TormetoAccBEException">
        /// 不正な値が設定された場合
        /// </exception> 
        [MethodException(ExceptionVerbType.Calculate, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BITrialBalanceResult CalculateOutput(TrialBalanceType type, BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags)
        {
            // Passing null as the balance list makes the internal method compute balances itself;
            // that null also switches on zero-row removal in FormatAxis and the clearing of locked
            // amounts in ConvertTrialBalance.
            return BCFactory.Instance.CreateBCTrialBalanceInternal().CalculateOutput_Internal(type, beCondition, sheetTypeFlags, null);
        }
        #endregion

        #region CalculateOutput_Internal

        /// <summary>
        /// 渡された情報から帳票に出力するデータを作成する。
        /// </summary>
        /// <param name="type">合計残高試算表の種類</param>
        /// <param name="beCondition">帳票情報</param>
        /// <param name="sheetTypeFlags">出力帳票の種類</param>
        /// <param name="kmkZanCalcList">科目残高計算データの一覧</param>
        /// <returns>合計残高試算表の最大３帳表。ErrNoのBCTBL080901を含む</returns>
        /// <exception cref="TORMETO.Acc.BusinessEntity.TormetoAccBEException">
        ///     不正な値が設定された場合
        /// </exception> 
        [MethodException(ExceptionVerbType.Calculate, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        BITrialBalanceResult IBCTrialBalanceInternal.CalculateOutput_Internal(TrialBalanceType type, BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags, List<BEZanCalc> kmkZanCalcList)
        {
            // Defaults returned if a step below bails out early: balanced, no journals, no lock
            // and zero totals.
            var result = new BITrialBalanceResult { InvalidKmkIdList = new List<int>(), IsBalance = true, JournalCount = 0, LockTotal = false, DrTotal = 0, CrTotal = 0 };

            #region 帳票シートのチェック

            try
            {
                // A TormetoBEException from the flag check is turned into a
                // TormetoArgumentException, so a bad sheet combination surfaces as an argument
                // error.
                AccEntityValidator.CheckFlags(sheetTypeFlags, true, typeof(OutputSheetTypeFlags), string.Empty, sheetTypeFlags);
            }
            catch (TormetoBEException)
            {
                throw new TormetoArgumentException("sheetTypeFlags に不正な値の組み合わせが渡されました。");
            }

            #endregion

            var bsList = new List<BETrialBalanceAxis>();
            var plList = new List<BETrialBalanceAxis>();
            var prList = new List<BETrialBalanceAxis>();

            #region チェック

            // Only Normal, MultiPeriod and ForeignCurrency are handled; anything else throws
            // before any cache or database work.
            if (type != TrialBalanceType.Normal && type != TrialBalanceType.MultiPeriod && type != TrialBalanceType.ForeignCurrency)
            {
                throw AccExceptionFactory.CreateInvalidEnumException("TrialBalanceType");
            }

            var userContext = new BCTrialBalanceMethodContext(result);

            userContext.Condition = beCondition;
            userContext.MethodCode = MethodCode_CalculateOutput;

            // Four master caches (Kmk, Kmk attribute group, Bu, Bu group) are synced before
            // constraints run; on failure the sync result goes to SetAccConstraintError and the
            // default result returns.
            var syncCacher = new BCReportLocalMastersSyncCacher();

            syncCacher.SyncCachers.Add(new KmkSyncCacher());
            syncCacher.SyncCachers.Add(new KmkAttributeGroupCacher());
            syncCacher.SyncCachers.Add(new BuSyncCacher());
            syncCacher.SyncCachers.Add(new BuGroupSyncCacher());

            if (!(syncCacher.SyncCacheLocalMasters()))
            {
                userContext.SetAccConstraintError(syncCacher.Result);
                return result;
            }

            // Loads Bu, Bu group, account list and trial balance header from cache into the
            // context; TrialBalanceHeader and KmkList are used from here on.
            userContext.GetMasterCache();

            // The local result variable is replaced by the object the constraint check returns, so
            // that object is what every later return hands back.
            result = userContext.ValidateConstraints_CalculateOutput(type, sheetTypeFlags);

            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Company info is needed for BuManageMode and ProductionCostKmkMode below; if it
            // cannot be loaded the current result returns as is.
            if (!userContext.RetrieveComp())
            {
                return result;
            }

            #endregion

            #region 帳票作成

            #region 条件に帳票を追加

            var paperTypeList = new List<PaperType>();

            // The paper list drives which layouts and edits are loaded. A balance sheet is never
            // included for MultiPeriod, nor when the company manages departments in PL mode and a
            // specific department (BuId above zero) is chosen.
            if (type != TrialBalanceType.MultiPeriod)
            {
                if (userContext.Comp.BuManageMode != BuManageMode.PL || beCondition.BuCondition.BuId <= 0)
                {
                    if ((sheetTypeFlags & OutputSheetTypeFlags.BSType01) != 0)
                    {
                        paperTypeList.Add(PaperType.BSType01);
                    }
                }
            }

            // Requesting a balance sheet also pulls in PL, and either of those pulls in CR.
            // Example: Normal type, non-PL mode and flags BSType01 only give papers BS, PL and CR,
            // yet only bsList is formatted below, because PL and CR formatting depend on the flags
            // themselves.
            if (paperTypeList.Exists(paperType => paperType == PaperType.BSType01) || ((sheetTypeFlags & OutputSheetTypeFlags.PLType01) != 0))
            {
                paperTypeList.Add(PaperType.PLType01);
            }

            if (paperTypeList.Exists(paperType => paperType == PaperType.BSType01 || paperType == PaperType.PLType01) || ((sheetTypeFlags & OutputSheetTypeFlags.CRType01) != 0))
            {
                paperTypeList.Add(PaperType.CRType01);
            }

            #endregion

            #region マスタ

            // One condition object serves both the layout and the edit lookups, filtering on the
            // header id and on the papers listed above with an In operator.
            var layoutEditCondition = new BETrialBalanceLayoutAndEditCondition { TrialBalanceHeaderId = userContext.TrialBalanceHeader.Id, PaperTypeCollection = paperTypeList, PaperTypeOperator = WhereQueryOperator.In };
            var layoutResult = BCFactory.Instance.CreateBCTrialBalancePattern().FindLayout(layoutEditCondition);

            if (layoutResult.Status == BusinessStatus.Error)
            {
                userContext.SetAccConstraintError(layoutResult);
                return result;
            }

            var editResult = BCFactory.Instance.CreateBCTrialBalancePatternInternal().FindEdit_Internal(layoutEditCondition);

            if (editResult.Status == BusinessStatus.Error)
            {
                userContext.SetAccConstraintError(editResult);
                return result;
            }

            // Valuation output settings for the normal book; only the first entry, Target[0], is
            // used when building rows.
            var valuationOutResult = BCFactory.Instance.CreateBCValuationOut().Find(new BEValuationOutCondition { BookType = BookType.Normal });

            if (valuationOutResult.Status == BusinessStatus.Error)
            {
                userContext.SetAccConstraintError(valuationOutResult);
                return result;
            }

            #endregion

            // KmkList normally comes from the cache loaded by GetMasterCache; the lookup by
            // pattern only runs when that cache gave nothing.
            if (userContext.KmkList == null)
            {
                var kmkResult = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition { Pattern = userContext.TrialBalanceHeader.Pattern, UseMode = true, ByCache = true });

                if (kmkResult.Status == BusinessStatus.Error)
                {
                    userContext.SetAccConstraintError(kmkResult);
                    return result;
                }

                userContext.KmkList = kmkResult.Target;
            }

            var kmkAttGroupResult = BCFactory.Instance.CreateBCKmkAttributeGroup().Find(new BEKmkAttributeGroupCondition { Pattern = userContext.TrialBalanceHeader.Pattern, ByCache = true, });

            if (kmkAttGroupResult.Status == BusinessStatus.Error)
            {
                userContext.SetAccConstraintError(kmkAttGroupResult);
                return result;
            }

            // 計算リストがとしてわたってこなかったら計算します。
            var isNullKmkZanCalcList = kmkZanCalcList == null;
            // Whether the caller supplied balances decides three things: balances are computed
            // here, zero rows are removed in FormatAxis, and locked amounts are cleared in
            // ConvertTrialBalance.
            if (isNullKmkZanCalcList)
            {
                kmkZanCalcList = GetZanCalc(type, beCondition, userContext.Comp, new List<BEKmk>()).Target;
            }

            // Join is called with the account list, and afterwards entries whose Kmk is
            // BEKmk.Empty are dropped. A list passed in by the caller is modified in place by both
            // calls.
            kmkZanCalcList.Join(userContext.KmkList);
            kmkZanCalcList.RemoveAll(item => item.Kmk == BEKmk.Empty);

            //計算した科目情報から科目行、計算行を生成する
            var axisListResult = GetAxis(beCondition, userContext.TrialBalanceHeader, layoutResult.Target, editResult.Target,
                valuationOutResult.Target[0], userContext.KmkList, kmkAttGroupResult.Target, userContext.Comp);

            // Collation is read once and shared by every FormatAxis call for its ratio step.
            var collationType = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(String.Empty).BusinessValue;
            // Foreign currency amounts are used only for a ForeignCurrency trial balance whose
            // output money type is FC; every other case uses the base amounts.
            var useFCMoney = type == TrialBalanceType.ForeignCurrency && beCondition.OutputMoneyType == OutputMoneyType.FC;
            
            // Order matters: account rows get amounts first, then calculation rows, then
            // CreateTransferRow compares calculation-row balances that only exist after
            // SetCalcRow.
            SetKmkRow(axisListResult.Target, kmkZanCalcList, useFCMoney);
            SetCalcRow(axisListResult.Target, kmkZanCalcList, userContext.TrialBalanceHeader.Pattern, useFCMoney);
            CreateTransferRow(axisListResult.Target, paperTypeList, beCondition.BuCondition.BuId, userContext.TrialBalanceHeader.Pattern);

            // Formatting is per paper type on the same shared row objects, so lock flags and
            // blanked names set for one sheet stay on those rows.
            if (paperTypeList.Exists(paper => paper == PaperType.BSType01))
            {
                //画面表示、帳票出力用の帳票仕様生成し、行データ作成
                bsList = FormatAxis(type, axisListResult.Target, userContext.KmkList, kmkZanCalcList, beCondition.OtherCondition.Is0Yen, userContext.TrialBalanceHeader.Pattern, PaperType.BSType01, collationType, beCondition.DisplayLockedItemName, isNullKmkZanCalcList);
                // IsBalance runs after CreateTransferRow, so when a department is chosen the
                // transfer row has already raised the smaller total to match the larger one.
                result.IsBalance = IsBalance(bsList, userContext.TrialBalanceHeader.Pattern);
            }
            if ((sheetTypeFlags & OutputSheetTypeFlags.PLType01) != 0)
            {
                plList = FormatAxis(type, axisListResult.Target, userContext.KmkList, kmkZanCalcList, beCondition.OtherCondition.Is0Yen, userContext.TrialBalanceHeader.Pattern, PaperType.PLType01, collationType, beCondition.DisplayLockedItemName, isNullKmkZanCalcList);
            }
            // The cost report is formatted only when the company has production cost accounts
            // enabled and the CR flag is set; otherwise prList stays empty.
            if (userContext.Comp.ProductionCostKmkMode && ((sheetTypeFlags & OutputSheetTypeFlags.CRType01) != 0))
            {
                prList = FormatAxis(type, axisListResult.Target, userContext.KmkList, kmkZanCalcList, beCondition.OtherCondition.Is0Yen, userContext.TrialBalanceHeader.Pattern, PaperType.CRType01, collationType, beCondition.DisplayLockedItemName, isNullKmkZanCalcList);
            }

            //画面表示、帳票出力用のクラスに変換
            result.BSList = ConvertTrialBalance(bsList, isNullKmkZanCalcList);
            // Every list is converted even when empty, so the three result lists are non-null at
            // this point.
            result.PLList = ConvertTrialBalance(plList, isNullKmkZanCalcList);
            result.CRList = ConvertTrialBalance(prList, isNullKmkZanCalcList);

            #endregion

            #region 総計関連

            // Normal and ForeignCurrency get the invalid-account list and totals from
            // SetOtherItems; MultiPeriod instead gets a null BSList (it never has a balance sheet)
            // and a null InvalidKmkIdList.
            if (type == TrialBalanceType.Normal || type == TrialBalanceType.ForeignCurrency)
            {
                SetOtherItems(type, result, beCondition, axisListResult.Target, kmkZanCalcList, userContext.KmkList, userContext.Comp);
            }
            else
            {
                result.BSList = null;
                result.InvalidKmkIdList = null;
            }

            #endregion

            return result;
        }

        #endregion

        #region FindOutputCandidate

        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_FindOutputCandidate + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition)
        {
            // The three context steps below must run in this order; each stops the method at the
            // first false, leaving Target unset.
            var result = new BusinessEntityResult<List<BEOutputCandidate>>();

            var userContext = new BCTrialBalanceFindOutputCandidateMethodContext(result, buOutputCondition);

            userContext.Condition = beCondition;
            userContext.MethodCode = MethodCode_FindOutputCandidate;

            // マスタキャッシュ同期
            if (!userContext.SyncCacheMasters())
            {
                return result;
            }

            // 制約チェック
            if (!userContext.ValidateConstraints())
            {
                return result;
            }

            // マスタ取得
            if (!userContext.LoadMasters())
            {
                return result;
            }

            // Candidates are built with AuxiliaryInformation as the attribute type, using the
            // company and the Bu group dictionary just loaded by LoadMasters.
            result.Target = userContext.CreateOutputCandidateList(KmkAttributeType.AuxiliaryInformation, userContext.Comp, userContext.BuGroupIdDict);

            return result;
        }
        #endregion

        #region GetZanCalc

        /// <summary>
        /// 科目毎の残高計算をして、計算データを作成する
        /// </summary>
        /// <param name="type">合計残高試算表の種類</param>
        /// <param name="beCondition">帳票情報</param>
        /// <param name="beComp">企業情報</param>
        /// <param name="beKmk">科目情報</param>
        /// <returns>科目毎の計算データ</returns>
        private BusinessEntityResult<List<BEZanCalc>> GetZanCalc(TrialBalanceType type, BEAccCondition beCondition, BEComp beComp, List<BEKmk> beKmk)
        {
            // ForeignCurrency ignores the first reverse entry; other types calculate over all
            // entries. The attribute type is AuxiliaryInformation only when the company is in PL
            // department mode and a department is chosen (BuId not zero), otherwise
            // ValuationCount.
            var beZanCondition = new BEZanCalcCondition
            {
                DataType = DataTypeForZanCalc.Account,
                CalcWay = type == TrialBalanceType.ForeignCurrency ? CalcWayForZanCalc.IgnoreFirstReverseEntry : CalcWayForZanCalc.All,
                CalcTypes = CalcTypeForZanCalcFlags.Temporary1 | CalcTypeForZanCalcFlags.Temporary2,
                KmkAttributeType = (beComp.BuManageMode == BuManageMode.PL && beCondition.BuCondition.BuId != 0) ? KmkAttributeType.AuxiliaryInformation : KmkAttributeType.ValuationCount,
                IsOccurInOrder = false,
            };

            // The caller passes an empty account list, so no account ids are added to the
            // condition here.
            beKmk.ForEach(kmk => beZanCondition.KmkIdList.Add(kmk.Id));

            // Date range, journal class range, management classes, tax inclusion and department
            // settings are copied field by field from the report condition.
            beZanCondition.CalcDateFrom = beCondition.CalcDateFrom;
            beZanCondition.CalcDateTo = beCondition.CalcDateTo;
            beZanCondition.JournalClassFrom = beCondition.JournalClassFrom;
            beZanCondition.JournalClassTo = beCondition.JournalClassTo;
            beZanCondition.ManageClassTypes = beCondition.ManageClassType;
            beZanCondition.IsInTax = beCondition.OtherCondition.IsInTax;
            beZanCondition.BuCondition.BuId = beCondition.BuCondition.BuId;
            beZanCondition.BuCondition.IsGroup = beCondition.BuCondition.IsGroup;
            beZanCondition.BuCondition.BuGroup = beCondition.BuCondition.BuGroup;
            // MultiPeriod also copies the Rem settings. ForeignCurrency replaces the currency list
            // with the single chosen currency and forces tax-inclusive amounts, overriding the
            // IsInTax copied above.
            if (type == TrialBalanceType.MultiPeriod)
            {
                beZanCondition.RemType = beCondition.RemType;
                beZanCondition.RemString1 = beCondition.RemString1;
                beZanCondition.RemString2 = beCondition.RemString2;
            }
            // 外貨
            else if (type == TrialBalanceType.ForeignCurrency)
            {
                beZanCondition.ForeignCurrencyIdList.Clear();
                beZanCondition.ForeignCurrencyIdList.Add(beCondition.ForeignCurrency);
                beZanCondition.IsInTax = true;
            }

            return BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(beZanCondition, beComp);
        }

        #endregion

        #region GetAxis

        /// <summary>
        /// 科目毎の残高計算結果を取得する
        /// </summary>
        /// <param name="beCondition">帳票情報</param>
        /// <param name="beHeader">帳票ヘッダー情報</param>
        /// <param name="beLayoutList">貸借対照表、損益計算書、費用帳票レイアウト情報</param>
        /// <param name="beEditList">貸借対照表、損益計算書、費用帳票への編集機能情報</param>
        /// <param name="beValuationOut">共通帳票情報</param>
        /// <param name="beKmkList">科目情報</param>
        /// <param name="beKmkAttGroupList">科目属性情報</param>
        /// <param name="beComp">企業情報</param>
        /// <returns>科目毎の残高計算結果</returns>
        private BusinessEntityResult<List<BETrialBalanceAxis>> GetAxis(BEAccCondition beCondition, BETrialBalanceHeader beHeader,
                                                                       List<BETrialBalanceLayout> beLayoutList, List<BETrialBalanceEdit> beEditList,
                                                                       BEValuationOut beValuationOut, List<BEKmk> beKmkList,
                                                                       List<BEKmkAttributeGroup> beKmkAttGroupList, BEComp beComp)
        {
            // Packages the masters into the condition object that GetAxis_Internal reads through
            // its helper's properties.
            var condition = new BETrialBalanceAxisCondition();
            condition.Header = beHeader;
            condition.LayoutList = beLayoutList;
            condition.EditList = beEditList;
            condition.ValuationOut = beValuationOut;
            condition.KmkList = beKmkList;
            condition.KmkAttributeGroupList = beKmkAttGroupList;
            // Contrast accounts are kept only when the report condition asks for contrast;
            // otherwise IgnoreContrastKmk leaves them out of the rows.
            condition.Option = beCondition.OtherCondition.IsContrast ? AxisOptionFlags.None : AxisOptionFlags.IgnoreContrastKmk;
            condition.Comp = beComp;

            return BCFactory.Instance.CreateBCTrialBalanceInternal().GetAxis_Internal(condition);
        }

        #endregion

        #region SetRow

        /// <summary>
        /// 科目行に残高などの計算値を設定する
        /// </summary>
        /// <param name="axisList">残高などを設定する科目行のリスト</param>
        /// <param name="zanList">計算値を取得するための情報</param>
        /// <param name="useFCMoney">外貨金額を利用するか</param>
        private void SetKmkRow(List<BETrialBalanceAxis> axisList, List<BEZanCalc> zanList, bool useFCMoney)
        {
            // Only Kmk rows are filled. Each row takes the first balance entry for its own account
            // and, when its CalcWay is Kmk, also the entry of each child account; children without
            // an entry are skipped.
            axisList.ForEach(axis =>
            {
                //科目行のみのみが処理対象
                if (axis.DisplayItemType != DisplayItemType.Kmk)
                {
                    return;
                }

                // Find may return null; SetKmkMoney then does nothing for the row's own account,
                // but children are still processed.
                var targetZan = zanList.Find(zan => zan.Kmk.Id == axis.Kmk.Id);

                //科目行の残高などを設定する
                SetKmkMoney(axis, axis.Kmk, targetZan, useFCMoney);

                //科目が合計の場合は子科目の残高を合計する
                if (axis.CalcWay != CalcWay.Kmk)
                {
                    return;
                }

                axis.ChildKmkList.ForEach(childKmk =>
                {
                    targetZan = zanList.Find(zan => zan.Kmk.Id == childKmk.Id);
                    if (targetZan == null)
                    {
                        return;
                    }

                    //科目行の残高などを設定する
                    SetKmkMoney(axis, childKmk, targetZan, useFCMoney);
                });
            });
        }

        /// <summary>
        /// 科目行の残高などを設定する
        /// </summary>
        /// <param name="axis">科目行</param>
        /// <param name="beKmk">科目情報</param>
        /// <param name="targetZan">設定する残高などの情報</param>
        /// <param name="useFCMoney">外貨金額を利用するか</param>
        private void SetKmkMoney(BETrialBalanceAxis axis, BEKmk beKmk, BEZanCalc targetZan, bool useFCMoney)
        {
            // Adds one balance entry into the row. ZenZan, DrMoney and CrMoney accumulate across
            // the row's own account and its children, while Zan is recomputed from the running
            // totals after each addition.
            if (targetZan == null)
            {
                return;
            }

            // These group tests look at the row's account, not at beKmk, so every child added to a
            // row is signed by the same rule as the row.
            var isExpensesMiddleItem = axis.Kmk.IsGroupType(KmkAttributeGroupType.TotalAssets);
            var isSalesOrAdministrativeExpensesMiddleItem = (axis.Kmk.IsGroupType(KmkAttributeGroupType.SalesMiddleItem) || axis.Kmk.IsGroupType(KmkAttributeGroupType.AdministrativeExpensesMiddleItem));
            var isIncomeMiddle = axis.Kmk.IsGroupType(KmkAttributeGroupType.IncomeMiddleItem);

            var zanMoney = GetTargetZenZanMoney(targetZan, useFCMoney);

            // Signing of the opening balance: for a row in both IncomeMiddleItem and TotalAssets a
            // Cr-mode account is negated; for IncomeMiddleItem with a sales or administrative
            // expense group a Dr-mode account is negated; a child whose mode differs from the row
            // account's is negated; the row's own entry is added as is.
            if (isIncomeMiddle && isExpensesMiddleItem)
            {
                axis.ZenZan += (DrCrMode.Cr == beKmk.DrCrMode) ? decimal.Negate(zanMoney) : zanMoney;
            }
            else if (isIncomeMiddle && isSalesOrAdministrativeExpensesMiddleItem)
            {
                axis.ZenZan += (DrCrMode.Dr == beKmk.DrCrMode) ? decimal.Negate(zanMoney) : zanMoney;
            }
            else if (axis.Kmk.Id != targetZan.Kmk.Id)
            {
                axis.ZenZan += (axis.Kmk.DrCrMode != beKmk.DrCrMode) ? decimal.Negate(zanMoney) : zanMoney;
            }
            else
            {
                axis.ZenZan += zanMoney;
            }
            // Debit and credit movements are always added unsigned.
            axis.DrMoney += GetTargetDrMoney(targetZan, useFCMoney);
            axis.CrMoney += GetTargetCrMoney(targetZan, useFCMoney);

            //当期残高を求める
            if (isIncomeMiddle && isExpensesMiddleItem)
            {
                axis.Zan = axis.ZenZan + axis.DrMoney - axis.CrMoney;
            }
            else if (isIncomeMiddle && isSalesOrAdministrativeExpensesMiddleItem)
            {
                axis.Zan = axis.ZenZan - axis.DrMoney + axis.CrMoney;
            }
            else if (DrCrMode.Dr == axis.Kmk.DrCrMode)
            {
                // Example for a Dr-mode row: ZenZan 100, DrMoney 50, CrMoney 30 gives Zan 120; the
                // same numbers on a Cr-mode row give 80. A row account in neither mode keeps its
                // previous Zan.
                axis.Zan = axis.ZenZan + axis.DrMoney - axis.CrMoney;
            }
            else if (DrCrMode.Cr == axis.Kmk.DrCrMode)
            {
                axis.Zan = axis.ZenZan - axis.DrMoney + axis.CrMoney;
            }
        }

        /// <summary>
        /// 計算行に残高などの計算値を設定する
        /// </summary>
        /// <param name="axisList">残高などを設定する計算行のリスト</param>
        /// <param name="zanList">計算値を取得するための情報</param>
        /// <param name="dataPattern">パターン情報</param>
        /// <param name="useFCMoney">外貨金額を利用するか</param>
        private void SetCalcRow(List<BETrialBalanceAxis> axisList, List<BEZanCalc> zanList, int dataPattern, bool useFCMoney)
        {
            // Fills Calc rows only. For each calculation row, every balance entry is tested for
            // membership and added when it belongs, so the work grows with rows times entries
            // times the row scans inside.
            axisList.ForEach(axis =>
            {
                //計算行のみが処理対象
                if (axis.DisplayItemType != DisplayItemType.Calc)
                {
                    return;
                }

                // Membership is decided on the account of the Kmk row that combines this entry as
                // a child, when one exists, so a child folded into a combined row counts under its
                // parent's groups.
                zanList.ForEach(zan =>
                {
                    //計算対象の科目行を取得する
                    var axisChild = axisList.Find(
                        axisTarget => axisTarget.DisplayItemType == DisplayItemType.Kmk && axisTarget.CalcWay == CalcWay.Kmk
                         && axisTarget.ChildKmkList.Exists(childKmk => childKmk.Id == zan.Kmk.Id));

                    // targetKmk falls back to the entry's own account when no combining row is
                    // found. A Calc row with CalcWay Kmk accepts targets among its children; other
                    // Calc rows accept targets in any of their GroupTypeList groups.
                    var targetKmk = (axisChild == null) ? zan.Kmk : axisChild.Kmk;

                    //計算対象の科目行を取得する
                    if (axis.CalcWay == CalcWay.Kmk)
                    {
                        //計算対象の科目行が子科目かどうか
                        if (!axis.ChildKmkList.Exists(kmk => kmk.Id == targetKmk.Id))
                        {
                            //計算対象行ではない場合は処理を抜ける
                            return;
                        }
                    }
                    else
                    {
                        //計算対象の科目行が科目属性に属しているかどうか
                        if (!axis.GroupTypeList.Exists(groupType => targetKmk.IsGroupType(groupType)))
                        {
                            //計算対象行ではない場合は処理を抜ける
                            return;
                        }
                    }

                    // The opening balance is added as is when the entry's account has the row's
                    // Dr/Cr mode and negated otherwise: a Cr-mode account with 500 on a Dr-mode
                    // row adds -500.
                    var zenZanMoney = GetTargetZenZanMoney(zan, useFCMoney);
                    var drMoney = this.GetTargetDrMoney(zan, useFCMoney);
                    var crMoney = this.GetTargetCrMoney(zan, useFCMoney);

                    // 計算元の残高が計算行の貸借と異なる場合は、計算行の残高は計算元の残高の符号反転値を符号反転して算出する
                    axis.ZenZan += (axis.DrCrMode == zan.Kmk.DrCrMode) ? zenZanMoney : decimal.Negate(zenZanMoney);

                    //製造原価項目は計算対象に含まれないため、貸借は貸方に現金を計上する
                    var isProductionCostItems = axis.PaperType == PaperType.BSType01 && zan.Kmk.IsGroupType(KmkAttributeGroupType.ProductionCosts);

                    //合計残高なら計算元の借方、貸方をそのまま合計し、算出可能なら当期残高が求める
                    if (axis.GroupCategory == GroupCategory.Calculation)
                    {
                        // For the listed calculate types of a Calculation-category row, and for
                        // production cost accounts on the balance sheet, only the net movement is
                        // added, on the credit side.
                        var calcType = KmkAttributeGroupTool.GetCalculateType(dataPattern, axis.GroupType);
                        if (calcType == KmkAttributeCalculateType.SalesAndOtherAccounts
                            || calcType == KmkAttributeCalculateType.OtherAccountsAndSales
                            || calcType == KmkAttributeCalculateType.SalesAndSales
                            || calcType == KmkAttributeCalculateType.SuspenseAccountsAndSuspenseAccounts
                            || calcType == KmkAttributeCalculateType.SuspenseAccounts
                            || isProductionCostItems)
                        {
                            //計算対象の現金の場合は現金は役務損益になるため、差引を貸方にいれる
                            axis.DrMoney += 0;
                            // Example: DrMoney 300 and CrMoney 100 add nothing to DrMoney and -200
                            // to CrMoney, so the row's Zan moves by the same amount as adding both
                            // sides would, on either Dr/Cr mode.
                            axis.CrMoney += crMoney - drMoney;
                        }
                        else
                        {
                            axis.DrMoney += drMoney;
                            axis.CrMoney += crMoney;
                        }
                    }
                    else
                    {
                        //製造原価項目の場合は現金は世の中に出ることがないため、差引を貸方にいれる
                        if (isProductionCostItems)
                        {
                            axis.DrMoney += 0;
                            axis.CrMoney += crMoney - drMoney;
                        }
                        else
                        {
                            axis.DrMoney += drMoney;
                            axis.CrMoney += crMoney;
                        }
                    }

                    //当期残高を求める
                    if (DrCrMode.Dr == axis.DrCrMode)
                    {
                        // Zan is recomputed after each entry from the running totals, as in
                        // SetKmkMoney.
                        axis.Zan = axis.ZenZan + axis.DrMoney - axis.CrMoney;
                    }
                    else if (DrCrMode.Cr == axis.DrCrMode)
                    {
                        axis.Zan = axis.ZenZan - axis.DrMoney + axis.CrMoney;
                    }
                });
            });
        }

        /// <summary>
        /// 部門間振替行を作成する
        /// </summary>
        /// <param name="axisList">部門間振替行を加える行のリスト</param>
        /// <param name="paperTypeList">帳票種類のリスト</param>
        /// <param name="buId">部門ID</param>
        /// <param name="pattern">パターン情報</param>
        private void CreateTransferRow(List<BETrialBalanceAxis> axisList, List<PaperType> paperTypeList, int buId, int pattern)
        {
            // Only runs when a balance sheet is being built for a specific department (buId not
            // zero).
            if (!paperTypeList.Exists(paperType => paperType == PaperType.BSType01) || buId == 0)
            {
                return;
            }

            // The assets row is found by group type and the liabilities-and-equity row by
            // calculate type; if either is missing or their balances already match, no row is
            // added.
            var totalAssets = FindCalculationRow(KmkAttributeGroupType.TotalAssets, axisList, pattern);
            var totalLiabilitiesAndNetAsset = FindCalculationRow(KmkAttributeCalculateType.LiabilitiesAndProprietaryInterests, axisList, pattern);

            if (totalAssets == null || totalLiabilitiesAndNetAsset == null)
            {
                return;
            }

            if (totalAssets.Zan == totalLiabilitiesAndNetAsset.Zan)
            {
                return;
            }

            var transferAxis = new BETrialBalanceAxis();

            transferAxis.LayoutId = 0;
            transferAxis.PaperType = PaperType.BSType01;
            transferAxis.DisplayItemType = DisplayItemType.Calc;
            transferAxis.ItemName = TransferRow;
            // The transfer row sits on the smaller side: Dr when assets are lower. Example: assets
            // Zan 1000 and liabilities Zan 800 give Cr; with ZenZan 900 and 700 the row's ZenZan
            // is 200.
            transferAxis.DrCrMode = totalAssets.Zan < totalLiabilitiesAndNetAsset.Zan ? DrCrMode.Dr : DrCrMode.Cr;
            transferAxis.ItemName = TransferRow;

            if (transferAxis.DrCrMode == DrCrMode.Dr)
            {
                transferAxis.ZenZan = totalLiabilitiesAndNetAsset.ZenZan - totalAssets.ZenZan;
            }
            else
            {
                transferAxis.ZenZan = totalAssets.ZenZan - totalLiabilitiesAndNetAsset.ZenZan;
            }

            // Movements are balanced across both totals: assets Dr 300 Cr 200 and liabilities Dr
            // 50 Cr 150 give 350 against 350, so both movement fields are 0 and, in the example
            // above, Zan is 200.
            var totalDr = totalAssets.DrMoney + totalLiabilitiesAndNetAsset.DrMoney;
            var totalCr = totalAssets.CrMoney + totalLiabilitiesAndNetAsset.CrMoney;

            if (totalDr < totalCr)
            {
                transferAxis.DrMoney = totalCr - totalDr;
                transferAxis.CrMoney = 0;
            }
            else
            {
                transferAxis.DrMoney = 0;
                transferAxis.CrMoney = totalDr - totalCr;
            }

            //当期残高を求める
            if (transferAxis.DrCrMode == DrCrMode.Dr)
            {
                transferAxis.Zan = transferAxis.ZenZan + transferAxis.DrMoney - transferAxis.CrMoney;
            }
            else
            {
                transferAxis.Zan = transferAxis.ZenZan - transferAxis.DrMoney + transferAxis.CrMoney;
            }

            var insertIndex = 0;

            // The transfer amounts are added to the smaller total: in the example liabilities Zan
            // 800 becomes 1000, matching assets, which is why IsBalance later reports true.
            if (transferAxis.DrCrMode == DrCrMode.Dr)
            {
                totalAssets.ZenZan += transferAxis.ZenZan;
                totalAssets.DrMoney += transferAxis.DrMoney;
                totalAssets.CrMoney += transferAxis.CrMoney;
                totalAssets.Zan += transferAxis.Zan;

                insertIndex = axisList.FindIndex(targetAxis => targetAxis == totalAssets);
            }
            else
            {
                totalLiabilitiesAndNetAsset.ZenZan += transferAxis.ZenZan;
                totalLiabilitiesAndNetAsset.DrMoney += transferAxis.DrMoney;
                totalLiabilitiesAndNetAsset.CrMoney += transferAxis.CrMoney;
                totalLiabilitiesAndNetAsset.Zan += transferAxis.Zan;

                insertIndex = axisList.FindIndex(targetAxis => targetAxis == totalLiabilitiesAndNetAsset);
            }

            // Inserting at the total's index puts the transfer row immediately before that total
            // row.
            axisList.Insert(insertIndex, transferAxis);
        }

        #endregion

        #region FormatAxis

        /// <summary>
        /// 貸借対照表、損益計算書、費用帳票のフォーマットを作成する。
        /// </summary>
        /// <param name="type">合計残高試算表の種類</param>
        /// <param name="masterAxisList">合計残高試算表作成用のマスタリスト</param>
        /// <param name="kmkList">科目情報のリスト</param>
        /// <param name="zanList">科目残高計算データの一覧</param>
        /// <param name="is0Yen">0円を含むか</param>
        /// <param name="pattern">パターン</param>
        /// <param name="paperType">合計残高試算表を作成する帳票</param>
        /// <param name="collationType">照合順</param>
        /// <param name="displayLockedItemName">ロック科目項目名表示</param>
        /// <param name="requiresRemoveAxis">行非表示があるか</param>
        /// <returns></returns>
        private List<BETrialBalanceAxis> FormatAxis(TrialBalanceType type, List<BETrialBalanceAxis> masterAxisList, List<BEKmk> kmkList, List<BEZanCalc> zanList, bool is0Yen, int pattern, PaperType paperType, DatabaseCollationType collationType, bool displayLockedItemName, bool requiresRemoveAxis)
        {
            // Works on the rows of one paper type. FindAll gives a new list but the same row
            // objects, so Lock and ItemName changes also show in the master list used by other
            // sheets and by SetOtherItems.
            var axisList = masterAxisList.FindAll(axis => axis.PaperType == paperType);
            if (axisList == null)
            {
                return axisList;
            }

            axisList.ForEach(axis =>
            {
                //帳票種類が処理対象の帳票種類が同じなら処理する
                if (axis.PaperType != paperType)
                {
                    return;
                }

                #region ロック中科目

                // Lock is decided on amounts already filled in, so FormatAxis must run after the
                // row amounts are set.
                axis.Lock = this.IsLock(type, axis, kmkList, zanList, is0Yen);

                if (axis.Lock && !displayLockedItemName)
                {
                    // A locked row keeps its amounts here; only its name is blanked unless
                    // DisplayLockedItemName is set. The amounts are zeroed later in
                    // ConvertTrialBalance when clearing is requested.
                    axis.ItemName = string.Empty;
                }

                #endregion

                //区切り、項目名、改ページ行の場合は項目名を表示しない
                if (axis.DisplayItemType == DisplayItemType.FormLine || axis.DisplayItemType == DisplayItemType.Kubun
                    || axis.DisplayItemType == DisplayItemType.PageBreak)
                {
                    // Separator, heading and page break rows always lose their item name, whatever
                    // the lock state.
                    axis.ItemName = string.Empty;
                }
            });

            //計算列の比率計算
            TrialBalanceTool.CalcRatio(axisList, pattern, false, 0, null, collationType);

            #region 非表示設定

            // Row removal happens only when balances were computed here, and only after ratios
            // were computed over all rows. IsDelete is evaluated against the full master list, not
            // just this sheet.
            if (requiresRemoveAxis)
            {
                Predicate<BETrialBalanceAxis> removePredicate = (axis) => IsDelete(type, axis, masterAxisList, pattern, paperType, is0Yen);
                axisList.RemoveAxis(removePredicate);
            }
            #endregion

            return axisList;
        }

        /// <summary>
        /// 渡された計算区分_項目明細種別に属する計算行を検索する
        /// </summary>
        /// <param name="calcType">計算区分_項目明細種別</param>
        /// <param name="axisList">合計残高試算表作成用のマスタリスト</param>
        /// <param name="pattern">パターン</param>
        /// <returns></returns>
        private BETrialBalanceAxis FindCalculationRow(KmkAttributeCalculateType calcType, List<BETrialBalanceAxis> axisList, int pattern)
        {
            // Returns the first Calc row of Calculation category whose group type maps to calcType
            // under the pattern, or null.
            return axisList.Find(axis =>
            {
                //区分行は処理対象にしない
                if (axis.DisplayItemType != DisplayItemType.Calc)
                {
                    return false;
                }

                if ((axis.GroupCategory == GroupCategory.Calculation) && (KmkAttributeGroupTool.GetCalculateType(pattern, axis.GroupType) == calcType))
                {
                    return true;
                }

                return false;
            });
        }

        /// <summary>
        /// 渡された科目属性に属する計算行を検索する
        /// </summary>
        /// <param name="groupType">科目属性種別</param>
        /// <param name="axisList">合計残高試算表作成用のマスタリスト</param>
        /// <param name="pattern">パターン</param>
        /// <returns></returns>
        private BETrialBalanceAxis FindCalculationRow(KmkAttributeGroupType groupType, List<BETrialBalanceAxis> axisList, int pattern)
        {
            // Returns the first Calc row of Group category whose group type equals the pattern's
            // mapping of groupType, or null.
            return axisList.Find(axis =>
            {
                //区分行は処理対象にしない
                if (axis.DisplayItemType != DisplayItemType.Calc)
                {
                    return false;
                }

                if ((axis.GroupCategory == GroupCategory.Group) && (KmkAttributeGroupTool.GetGroupType(pattern, groupType) == axis.GroupType))
                {
                    return true;
                }

                return false;
            });
        }

        /// <summary>
        /// 渡された行がロック中科目かどうかを判定
        /// </summary>
        /// <param name="type">合計残高試算表の種類</param>
        /// <param name="axis">処理対象行</param>
        /// <param name="kmkList">科目情報のリスト</param>
        /// <param name="zanList">科目残高計算データの一覧</param>
        /// <param name="is0Yen">残高と集計が0円の行を出力するか</param>
        /// <returns>ロック中科目の場合はtrue</returns>
        private bool IsLock(TrialBalanceType type, BETrialBalanceAxis axis, List<BEKmk> kmkList, List<BEZanCalc> zanList, bool is0Yen)
        {
            // Kmk rows and Calc rows are decided separately; every other row type is never locked.
            var locked = false;

            #region 科目行

            if (axis.DisplayItemType == DisplayItemType.Kmk)
            {
                var targetKmkList = new List<BEKmk>();

                // A row built from an account attribute checks only its own account; a combined
                // row collects its own account and any locked children. If none is locked, the row
                // is not locked.
                if (axis.CalcWay == CalcWay.KmkAttribute)
                {
                    if (axis.Kmk.KmkLockType != MasterLockType.Locked)
                    {
                        return false;
                    }

                    targetKmkList.Add(axis.Kmk);
                }
                else
                {
                    if (axis.Kmk.KmkLockType == MasterLockType.Locked)
                    {
                        targetKmkList.Add(axis.Kmk);
                    }
                    if (axis.ChildKmkList.Exists(kmk => kmk.KmkLockType == MasterLockType.Locked))
                    {
                        targetKmkList.AddRange(axis.ChildKmkList.FindAll(kmk => kmk.KmkLockType == MasterLockType.Locked));
                    }

                    if (targetKmkList.Count == 0)
                    {
                        return false;
                    }
                }

                // With a locked account present: in Normal and ForeignCurrency types a locked
                // capital stock or earned surplus account always locks the row. Otherwise the row
                // is locked unless zero rows are excluded and ZenZan, DrMoney and CrMoney are all
                // 0; a locked account with no movement and is0Yen false stays unlocked.
                locked = targetKmkList.Exists(target =>
                {
                    if (type == TrialBalanceType.Normal || type == TrialBalanceType.ForeignCurrency)
                    {
                        if (RequiresOutputsCapitalStockKmk(target))
                        {
                            return true;
                        }

                        if (target.IsGroupType(KmkAttributeGroupType.EarnedSurplusCarriedForward))
                        {
                            return true;
                        }
                    }
                    if (!is0Yen && axis.ZenZan == 0 && axis.DrMoney == 0 && axis.CrMoney == 0)
                    {
                        return false;
                    }

                    return true;
                });
            }

            #endregion

            #region 計算行

            else if (axis.DisplayItemType == DisplayItemType.Calc)
            {
                bool requiresOutputsCapital = false;
                bool isEarnedSurplusCarriedForward = false;

                // The generated transfer row is recognised by name plus LayoutId 0 and is never
                // locked.
                if (string.Equals(axis.ItemName, TransferRow)
                    && axis.LayoutId == 0)
                {
                    return false;
                }

                // For a combined calculation row, a locked child locks the row if any child at
                // all, not only the locked one, is a capital stock or earned surplus account in
                // Normal and ForeignCurrency types; otherwise, when zero rows are excluded, the
                // locked child must have a balance entry.
                if (axis.CalcWay == CalcWay.Kmk)
                {
                    locked = axis.ChildKmkList.Exists(kmk =>
                    {
                        if (kmk.KmkLockType != MasterLockType.Locked)
                        {
                            return false;
                        }

                        if (type == TrialBalanceType.Normal || type == TrialBalanceType.ForeignCurrency)
                        {
                            requiresOutputsCapital = axis.ChildKmkList.Exists(target => RequiresOutputsCapitalStockKmk(target));
                            isEarnedSurplusCarriedForward = axis.ChildKmkList.Exists(target => target.IsGroupType(KmkAttributeGroupType.EarnedSurplusCarriedForward));
                            if (requiresOutputsCapital || isEarnedSurplusCarriedForward)
                            {
                                return true;
                            }
                        }
                        // Here the zero test is the presence of a balance entry for the account,
                        // not the row's amounts as for Kmk rows.
                        if (!is0Yen && zanList.Find(zan => zan.KmkId == kmk.Id) == null)
                        {
                            return false;
                        }

                        return true;
                    });
                }
                else
                {
                    // For an attribute-based calculation row, every locked account in the row's
                    // groups is tested; the capital stock or earned surplus test scans all
                    // accounts in those groups, then the balance entry test applies as above.
                    locked = kmkList.Exists(kmk =>
                    {
                        if (kmk.KmkLockType != MasterLockType.Locked)
                        {
                            return false;
                        }

                        if (!axis.GroupTypeList.Exists(groupType => kmk.IsGroupType(groupType)))
                        {
                            return false;
                        }

                        if (type == TrialBalanceType.Normal || type == TrialBalanceType.ForeignCurrency)
                        {
                            if (kmkList.Exists(targetkmk =>
                            {
                                if (!axis.GroupTypeList.Exists(groupType => targetkmk.IsGroupType(groupType)))
                                {
                                    return false;
                                }

                                requiresOutputsCapital = RequiresOutputsCapitalStockKmk(targetkmk);
                                isEarnedSurplusCarriedForward = targetkmk.IsGroupType(KmkAttributeGroupType.EarnedSurplusCarriedForward);

                                if (!requiresOutputsCapital && !isEarnedSurplusCarriedForward)
                                {
                                    return false;
                                }

                                return true;
                            }))
                            {
                                return true;
                            }
                        }
                        if (!is0Yen && zanList.Find(zan => zan.KmkId == kmk.Id) == null)
                        {
                            return false;
                        }

                        return true;
                    });
                }
            }

            #endregion

            return locked;
        }

        /// <summary>
        /// 「発行済資本株式」科目か判断する
        /// </summary>
        /// <param name="kmk">科目情報</param>
        /// <returns>「発行済資本株式」科目ならtrue</returns>
        private static bool RequiresOutputsCapitalStockKmk(BEKmk kmk)
        {
            // True only for accounts in the OutputsCapital group when the application type is not
            // Financial; a Financial application never treats any account this way.
            var result = kmk.IsGroupType(KmkAttributeGroupType.OutputsCapital);
            if (!result)
            {
                return false;
            }

            if (ApplicationInfo.Type == ApplicationType.Financial)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 渡された行が削除対象かどうかを判定
        /// </summary>
        /// <param name="type">合計残高試算表の種類</param>
        /// <param name="axis">処理対象行</param>
        /// <param name="axisList">出力対象の一覧リスト</param>
        /// <param name="pattern">パターン</param>
        /// <param name="paperType">合計残高試算表を作成する帳票</param>
        /// <param name="is0Yen">残高と集計が0円の行を出力するか</param>
        /// <returns>削除対象の場合はtrue</returns>
        internal static bool IsDelete(TrialBalanceType type, BETrialBalanceAxis axis, List<BETrialBalanceAxis> axisList, int pattern, PaperType paperType, bool is0Yen)
        {
            #region 指定の帳票の行以外

            // Returns true to remove. Rows of another paper are removed; any row with a non-zero
            // ZenZan, DrMoney or CrMoney is kept whatever its type.
            if (axis.PaperType != paperType)
            {
                return true;
            }

            #endregion

            #region 残高なしなら、削除対象

            if (axis.ZenZan != 0 || axis.DrMoney != 0 || axis.CrMoney != 0)
            {
                return false;
            }

            // For MultiPeriod without zero rows, an all-zero Kmk or Calc row is removed straight
            // away, skipping the exceptions below.
            if (!is0Yen && type == TrialBalanceType.MultiPeriod)
            {
                if (axis.DisplayItemType == DisplayItemType.Kmk || axis.DisplayItemType == DisplayItemType.Calc)
                {
                    return true;
                }
            }

            #endregion

            #region 0円表示なし（+科目行）、0円

            // An all-zero Kmk row is kept when zero rows are requested or when its account is
            // capital stock or earned surplus; otherwise it falls through to removal.
            if (axis.DisplayItemType == DisplayItemType.Kmk)
            {
                if (is0Yen)
                {
                    return false;
                }

                if (RequiresOutputsCapitalStockKmk(axis.Kmk) || axis.Kmk.IsGroupType(KmkAttributeGroupType.EarnedSurplusCarriedForward))
                {
                    return false;
                }
            }

            #endregion

            #region 0円表示なし（+計算行）、0円

            else if (axis.DisplayItemType == DisplayItemType.Calc)
            {
                // An all-zero Calc row is kept when calcExists becomes true or one of the early
                // returns applies; otherwise it is removed.
                KmkAttributeCalculateType calcType = KmkAttributeCalculateType.None;
                var calcExists = false;
                long targetGroupType = 0;

                // 科目属性区分：合計
                if (axis.CalcWay == CalcWay.Kmk)
                {
                    // A combined calculation row survives if some child has a Kmk row in the full
                    // list that is capital stock, or zero rows are requested, or that Kmk row has
                    // non-zero amounts. A child with no Kmk row counts as absent.
                    calcExists = axis.ChildKmkList.Exists(kmk =>
                    {
                        // 子科目の科目行
                        var kmkAxis = axisList.Find(target => target.DisplayItemType == DisplayItemType.Kmk && target.Kmk.Id == kmk.Id);

                        if (kmkAxis == null)
                        {
                            return false;
                        }

                        //「発行済資本株式」科目はデータがなくても出力する
                        if (RequiresOutputsCapitalStockKmk(kmkAxis.Kmk))
                        {
                            return true;
                        }

                        if (is0Yen)
                        {
                            return true;
                        }

                        return kmkAxis.ZenZan != 0 || kmkAxis.DrMoney != 0 || kmkAxis.CrMoney != 0;
                    });
                }
                else
                {
                    // 「利益剰余金」科目はデータがなくても出力する
                    if (axis.GroupCategory == GroupCategory.Calculation)
                    {
                        // 計算区分：計算
                        calcType = KmkAttributeGroupTool.GetCalculateType(pattern, axis.GroupType);

                        // 売上原価、科目属性：利益剰余金
                        if (calcType == KmkAttributeCalculateType.SalesAndSales || calcType == KmkAttributeCalculateType.SuspenseAccounts)
                        {
                            // Calculation rows of SalesAndSales or SuspenseAccounts type are
                            // always kept; LiabilitiesAndProprietaryInterests rows are kept when
                            // zero rows are requested.
                            return false;
                        }

                        // 0円出力あり
                        if (is0Yen)
                        {
                            // 計算区分：計算
                            calcType = KmkAttributeGroupTool.GetCalculateType(pattern, axis.GroupType);

                            // 貸借平均チェック
                            if (calcType == KmkAttributeCalculateType.LiabilitiesAndProprietaryInterests)
                            {
                                return false;
                            }
                        }
                    }
                    else if (axis.GroupCategory == GroupCategory.Group)
                    {
                        // For Group-category rows, requesting zero rows keeps the TotalAssets row;
                        // otherwise the EarnedSurplusCarriedForward row is kept.
                        if (is0Yen)
                        {
                            targetGroupType = KmkAttributeGroupTool.GetGroupType(pattern, KmkAttributeGroupType.TotalAssets);
                            if (targetGroupType == axis.GroupType)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            targetGroupType = KmkAttributeGroupTool.GetGroupType(pattern, KmkAttributeGroupType.EarnedSurplusCarriedForward);
                            if (targetGroupType == axis.GroupType)
                            {
                                return false;
                            }
                        }
                    }

                    // Otherwise the row survives if some Kmk row in its groups is capital stock,
                    // non-zero, or zero rows are requested, or if any Calc row exists while the
                    // row's group list holds a group whose bits all lie inside the capital
                    // (non-Financial only) or earned surplus group type.
                    calcExists = axisList.Exists(targetAxis =>
                    {
                        //計算行のみを対象にすることで帳票種類のチェックを省くことができる
                        if (targetAxis.DisplayItemType == DisplayItemType.Kmk)
                        {
                            if (!axis.GroupTypeList.Exists(groupType => targetAxis.Kmk.IsGroupType(groupType)))
                            {
                                return false;
                            }

                            if (RequiresOutputsCapitalStockKmk(targetAxis.Kmk))
                            {
                                return true;
                            }

                            if (is0Yen)
                            {
                                return true;
                            }

                            return targetAxis.ZenZan != 0 || targetAxis.DrMoney != 0 || targetAxis.CrMoney != 0;
                        }
                        else if (targetAxis.DisplayItemType == DisplayItemType.Calc)
                        {
                            // 計算区分：計算
                            if (ApplicationInfo.Type != ApplicationType.Financial)
                            {
                                targetGroupType = KmkAttributeGroupTool.GetGroupType(pattern, KmkAttributeGroupType.OutputsCapital);
                                // (target & g) == g holds when every bit of g is set in target;
                                // for example target 0b110 matches g 0b010 but not g 0b001.
                                if (axis.GroupTypeList.Exists(groupType => (targetGroupType & groupType) == groupType))
                                {
                                    return true;
                                }
                            }

                            targetGroupType = KmkAttributeGroupTool.GetGroupType(pattern, KmkAttributeGroupType.EarnedSurplusCarriedForward);
                            if (axis.GroupTypeList.Exists(groupType => (targetGroupType & groupType) == groupType))
                            {
                                return true;
                            }
                        }

                        return false;
                    });
                }

                if (calcExists)
                {
                    return false;
                }
            }
            #endregion

            #region 表示対象外（+区切り、項目名、改ページ行）

            else
            {
                // Separators, headings, page breaks and other non-Kmk, non-Calc rows are never
                // removed here.
                return false;
            }

            #endregion

            return true;
        }

        #endregion

        #region ConvertTrialBalance

        /// <summary>
        /// 合計残高試算表のレポートレイヤに渡すデータに変換する
        /// </summary>
        /// <param name="axisList"></param>
        /// <param name="requiresClearLockMoney">ロック金額をクリアするか</param>
        /// <returns></returns>
        private List<BETrialBalance> ConvertTrialBalance(List<BETrialBalanceAxis> axisList, bool requiresClearLockMoney)
        {
            // Copies each row into a BETrialBalance; the original row is kept in Axis.
            var sheet = new List<BETrialBalance>();

            axisList.ForEach(axis =>
            {
                var trialBalance = new BETrialBalance();

                trialBalance.LayoutId = axis.LayoutId;
                trialBalance.DisplayItemType = axis.DisplayItemType;
                trialBalance.GroupCategory = axis.GroupCategory;
                trialBalance.GroupType = axis.GroupType;
                trialBalance.Lock = axis.Lock;
                trialBalance.KmkId = axis.DisplayItemType == DisplayItemType.Kmk ? axis.Kmk.Id : 0;
                trialBalance.ItemName = axis.ItemName;
                if (string.Equals(axis.ItemName, TransferRow)
                    && axis.LayoutId == 0)
                {
                    // The generated transfer row has no layout of its own, so its form output type
                    // follows its side: Kashikata for Dr, Hyojijun for Cr. Other rows copy the
                    // layout value.
                    trialBalance.AccountFormOutType = axis.DrCrMode == DrCrMode.Dr ? AccountFormOutType.Kashikata : AccountFormOutType.Hyojijun;
                }
                else
                {
                    trialBalance.AccountFormOutType = axis.AccountFormOutType;
                }
                trialBalance.AccountFormVerticalHeading = axis.AccountFormVerticalHeading;
                trialBalance.ParentId = axis.ParentId;
                trialBalance.Expanded = axis.Expanded;

                //ロック金額をクリアする場合はクリア
                if (trialBalance.Lock && requiresClearLockMoney)
                {
                    // When clearing is on, locked rows report zero in all four amounts; Ratio is
                    // still copied from the row.
                    trialBalance.ZenZan = 0;
                    trialBalance.DrMoney = 0;
                    trialBalance.CrMoney = 0;
                    trialBalance.Zan = 0;
                }
                else
                {
                    trialBalance.ZenZan = axis.ZenZan;
                    trialBalance.DrMoney = axis.DrMoney;
                    trialBalance.CrMoney = axis.CrMoney;
                    trialBalance.Zan = axis.Zan;
                }
                trialBalance.Ratio = axis.Ratio;

                trialBalance.HojoList = new List<BETrialBalanceHojo>();

                // Child account ids are copied into a new list, so later changes to the row's
                // children do not affect it.
                trialBalance.CombineFromKmkIdList = new List<int>(axis.ChildKmkList.Select(childKmk => childKmk.Id));

                trialBalance.Axis = axis;

                sheet.Add(trialBalance);
            });

            return sheet;
        }

        /// <summary>
        /// 貸借平均しているかどうか
        /// </summary>
        /// <param name="axisList">行情報リスト</param>
        /// <param name="pattern">勘定科目体系</param>
        /// <returns>貸借平均していたらTrue</returns>
        private Boolean IsBalance(List<BETrialBalanceAxis> axisList, int pattern)
        {
            // Missing either total counts as balanced; only two found totals with different Zan
            // return false.
            var totalAssets = FindCalculationRow(KmkAttributeGroupType.TotalAssets, axisList, pattern);
            var totalLiabilitiesAndNetAsset = FindCalculationRow(KmkAttributeCalculateType.LiabilitiesAndProprietaryInterests, axisList, pattern);

            if (totalAssets != null && totalLiabilitiesAndNetAsset != null && totalAssets.Zan != totalLiabilitiesAndNetAsset.Zan)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 「ロック中科目」リストを設定する
        /// </summary>
        /// <param name="result">結果</param>
        /// <param name="zanList">残高計算結果</param>
        /// <param name="axisList">行情報リスト</param>
        /// <param name="is0Yen">残高と集計が0円の行を出力するか</param>
        private void SetInvalidKmkIdList(BITrialBalanceResult result, List<BEZanCalc> zanList,
            List<BETrialBalanceAxis> axisList, bool is0Yen)
        {
            //0円含むを選択している場合は、合算科目行、科目行が対象
            if (is0Yen)
            {
                // With zero rows requested, every Kmk and Combine row whose account fails
                // IsActiveLawsMode is listed; a Combine row adds all its children too, whether or
                // not each child is active.
                axisList.ForEach(axis =>
                {
                    if (axis.DisplayItemType != DisplayItemType.Kmk && axis.DisplayItemType != DisplayItemType.Combine)
                    {
                        return;
                    }

                    if (!axis.Kmk.IsActiveLawsMode())
                    {
                        result.InvalidKmkIdList.Add(axis.Kmk.Id);

                        if (axis.DisplayItemType == DisplayItemType.Kmk)
                        {
                            return;
                        }

                        axis.ChildKmkList.ForEach(childKmk =>
                        {
                            result.InvalidKmkIdList.Add(childKmk.Id);
                        });
                    }
                });
            }
            else
            {
                //仕様変更により、0円含まないは比較科目行、科目行は比較対象外になったので、全部「ロック中科目」に適用する
                zanList.ForEach(zan =>
                {
                    // Without zero rows, only accounts that have a balance entry are checked, one
                    // id per inactive entry.
                    if (!zan.Kmk.IsActiveLawsMode())
                    {
                        result.InvalidKmkIdList.Add(zan.KmkId);
                    }
                });
            }
        }

        /// <summary>
        /// 帳票処理からこのメソッドでもらっていたので、変更を最小化するため、ここで設定しなおしている
        /// </summary>
        /// <param name="result">結果情報</param>
        /// <param name="zanList">残高計算結果情報</param>
        private void SetOtherItems(TrialBalanceType type, BITrialBalanceResult result, BEAccCondition beCondition,
            List<BETrialBalanceAxis> axisList, List<BEZanCalc> zanList, List<BEKmk> kmkList, BEComp beComp)
        {
            // Invalid accounts are set for both Normal and ForeignCurrency; journal count and
            // totals only for Normal.
            SetInvalidKmkIdList(result, zanList, axisList, beCondition.OtherCondition.Is0Yen);

            if (type == TrialBalanceType.ForeignCurrency)
            {
                return;
            }

            if (beCondition.OtherCondition.IsJournalCountEnable)
            {
                // The journal count is read from the database only when not in PL department mode
                // or when no department is chosen; otherwise it stays 0.
                if (beComp.BuManageMode != BuManageMode.PL || beCondition.BuCondition.BuId == 0)
                {
                    result.JournalCount = DAFactory.Instance.CreateDAReport().GetJournalCountForTrialBalance(beCondition, beComp);
                }

                // With zero rows, any locked account in the account list sets LockTotal; without,
                // only locked accounts that have balance entries do.
                if (beCondition.OtherCondition.Is0Yen)
                {
                    result.LockTotal = kmkList.Exists(kmk => kmk.KmkLockType == MasterLockType.Locked);
                }
                else
                {
                    result.LockTotal = zanList.Exists(zan => zan.Kmk.KmkLockType == MasterLockType.Locked);
                }

                // A lock sets both totals to zero; otherwise debit and credit movements of all
                // entries are summed.
                if (result.LockTotal)
                {
                    result.DrTotal = 0;
                    result.CrTotal = 0;
                }
                else
                {
                    zanList.ForEach(zan =>
                    {
                        //部門を指定しており、起点科目統括の場合は加算しない(DTからは計算データは作成されない)
                        if (beComp.BuManageMode == BuManageMode.PL && beCondition.BuCondition.BuId != 0 && zan.Kmk.IsGroupType(KmkAttributeGroupType.IncomeMiddleItem))
                        {
                            // In PL department mode with a department chosen, IncomeMiddleItem
                            // accounts are left out of the totals.
                            return;
                        }

                        result.DrTotal += zan.DrMoney;
                        result.CrTotal += zan.CrMoney;
                    });
                }
            }
        }

        /// <summary>
        /// ZanCalcの外貨情報を使用してお金を返す
        ///     - 外貨での金額を利用する場合は外貨情報でお金を返す。
        ///     - 外貨での金額を利用しない場合は純然たる金額を返す
        /// </summary>
        /// <param name="zanCalc">取得したい科目情報を持つZanCalcオブジェクト</param>
        /// <param name="useFCMoney">外貨金額を利用するか</param>
        /// <returns>外貨利用状況によって変わるので金額情報が一つ返ってきている</returns>
        private decimal GetTargetZenZanMoney(BEZanCalc zanCalc, bool useFCMoney)
        {
            // The three GetTarget helpers pick the FC field when useFCMoney is true and the base
            // field otherwise, keeping the currency choice in one place.
            if (!useFCMoney)
            {
                return zanCalc.ZenZanMoney;
            }

            return zanCalc.ZenZanFCMoney;
        }

        /// <summary>
        /// ZanCalcの外貨情報を使用してお金を返す
        ///     - 外貨での金額を利用する場合は外貨情報でお金を返す。
        ///     - 外貨での金額を利用しない場合は純然たる金額を返す
        /// </summary>
        /// <param name="zanCalc">取得したい科目情報を持つZanCalcオブジェクト</param>
        /// <param name="useFCMoney">外貨金額を利用するか</param>
        /// <returns>外貨利用状況によって変わるので金額情報が一つ返ってきている</returns>
        private decimal GetTargetDrMoney(BEZanCalc zanCalc, bool useFCMoney)
        {
            if (!useFCMoney)
            {
                return zanCalc.DrMoney;
            }

            return zanCalc.DrFCMoney;
        }

        /// <summary>
        /// ZanCalcの外貨情報を使用してお金を返す
        ///     - 外貨での金額を利用する場合は外貨情報でお金を返す。
        ///     - 外貨での金額を利用しない場合は純然たる金額を返す
        /// </summary>
        /// <param name="zanCalc">取得したい科目情報を持つZanCalcオブジェクト</param>
        /// <param name="useFCMoney">外貨金額を利用するか</param>
        /// <returns>外貨利用状況によって変わるので金額情報が一つ返ってきている</returns>
        private decimal GetTargetCrMoney(BEZanCalc zanCalc, bool useFCMoney)
        {
            if (!useFCMoney)
            {
                return zanCalc.CrMoney;
            }

            return zanCalc.CrFCMoney;
        }

        #endregion

        #region GetAxis_Internal

        /// <summary>
        /// 合計残高試算表（貸借対照表、損益計算書、費用）帳票作成用の行を取得する。 
        /// </summary>
        /// <param name="beCondition">合計残高試算表出力条件</param>
        /// <returns>合計残高試算表帳票作成用の行</returns>
        [MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_GetAxis + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BETrialBalanceAxis>> IBCTrialBalanceInternal.GetAxis_Internal(BETrialBalanceAxisCondition beCondition)
        {
            // A new helper is created per call, so no state carries between calls; Condition is
            // set before GetAxis because every property reads through it.
            return new TrialBalcanceAxis { Condition = beCondition }.GetAxis();
        }

        /// <summary>
        /// 合計残高試算表取得用の作業
        /// </summary>
        private class TrialBalcanceAxis : IAxisTool
        {
            /// <summary>ヘッダID</summary>
            public int HeaderId
            {
                get { return this.Condition.Header.Id; }
            }

            /// <summary>科目体系</summary>
            public int Pattern
            {
                get { return this.Condition.Header.Pattern; }
            }

            /// <summary>合計残高試算表ヘッダ</summary>
            public BETrialBalanceHeader Header
            {
                get { return this.Condition.Header; }
            }

            /// <summary>パターンのレイアウト情報</summary>
            public List<BETrialBalanceLayout> LayoutList
            {
                get { return this.Condition.LayoutList; }
            }

            /// <summary>汎用_項目明細のリスト</summary>
            public List<BETrialBalanceEdit> EditList
            {
                get { return this.Condition.EditList; }
            }

            /// <summary>共通帳票情報</summary>
            public BEValuationOut ValuationOut
            {
                get { return this.Condition.ValuationOut; }
            }

            /// <summary>科目情報のリスト</summary>
            public List<BEKmk> KmkList
            {
                get { return this.Condition.KmkList; }
            }

            /// <summary>追加オプション</summary>
            public AxisOptionFlags Option
            {
                get { return this.Condition.Option; }
            }

            /// <summary>合計残高試算表取得条件</summary>
            public BETrialBalanceAxisCondition Condition { get; set; }

            /// <summary>子科目の存在する行の最も若い科目番号の辞書</summary>
            public Dictionary<KmkAttributeGroupType, BEKmk> YoungestKasidaoreKmk { get; set; }

            /// <summary>科目属性情報リスト</summary>
            public List<BEKmkAttributeGroup> KmkAttributeGroupList
            {
                get { return this.Condition.KmkAttributeGroupList; }
            }

            /// <summary>入力注意由来（短期）</summary>
            public List<BEKmk> CautionShort
            {
                // The four Caution lists always return null here.
                get { return null; }
            }

            /// <summary>入力注意由来（長期）</summary>
            public List<BEKmk> CautionLong
            {
                get { return null; }
            }

            /// <summary>入力注意由来（原価）</summary>
            public List<BEKmk> CautionGenka
            {
                get { return null; }
            }

            /// <summary>入力注意由来（原価）</summary>
            public List<BEKmk> CautionGenson
            {
                get { return null; }
            }

            /// <summary>
            /// 合計残高試算表取得
            /// </summary>
            /// <returns>合計残高試算表行リスト</returns>
            public BusinessEntityResult<List<BETrialBalanceAxis>> GetAxis()
            {
                // Runs four stages on one list: layout merge, optional valuation merge, optional
                // edits, then RemoveAxis in the finally block.
                var result = new BusinessEntityResult<List<BETrialBalanceAxis>>();
                var collationType = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(String.Empty).BusinessValue;

                try
                {
                    // レイアウト情報と科目情報の元に表に出す場所を生成する。
                    var afterMergeResult = this.MergeKmkListWithLayout();

                    List<BETrialBalanceAxis> newResult = null;

                    // 評価金額算出に必要な情報が無ければ、マージを実行しない。
                    if ((0 < (this.Option & AxisOptionFlags.IgnoreValuationResult))
                        || this.ValuationOut == null)
                    {
                        // The valuation merge is skipped when IgnoreValuationResult is set or no
                        // ValuationOut was given; the merged layout list is then used as is.
                        newResult = afterMergeResult;
                    }
                    else
                    {
                        newResult = AxisTool.MergeBaseResultWithValuationOutHelper(this, afterMergeResult, collationType);
                    }

                    // 評価金額を表示しない場合はここで終了
                    if (0 < (this.Condition.Option & AxisOptionFlags.IgnoreEditing))
                    {
                        // Returning here still runs the finally block, so RemoveAxis also cleans
                        // up the unedited list.
                        result.Target = newResult;
                        return result;
                    }

                    // 「合計」、「部門間振替」、「評価金額」が基礎となるので、
                    // 最後に編集処理を実施する。
                    var edittedResult = this.MergeValuationResultWithEdit(newResult, collationType);

                    result.Target = edittedResult;
                }
                finally
                {
                    // IgnoreNeverOutputtedKmk turns off the removal of calculation rows that match
                    // no account. This cleanup runs even if an earlier stage throws.
                    this.RemoveAxis(result.Target, (0 < (this.Option & AxisOptionFlags.IgnoreNeverOutputtedKmk)));
                }

                return result;
            }

            /// <summary>
            /// 科目リストとレイアウトのマージ処理
            /// </summary>
            /// <returns>マージ結果</returns>
            private List<BETrialBalanceAxis> MergeKmkListWithLayout()
            {
                //返ってくる結果
                List<BETrialBalanceAxis> result = new List<BETrialBalanceAxis>();

                //対比科目
                List<BETrialBalanceAxis> contrastList = new List<BETrialBalanceAxis>();

                // Group type for EarnedSurplusCarriedForward under this pattern; AddCalculation
                // compares layout group types against it when LooseCostAttachment is set.
                var treatGroupType = KmkAttributeGroupTool.GetGroupType(this.Pattern, KmkAttributeGroupType.EarnedSurplusCarriedForward);

                // レイアウトごとに科目リストとマージする。
                this.LayoutList.ForEach(layout =>
                {
                    switch (layout.DisplayItemType)
                    {
                        // 科目出力
                        case DisplayItemType.Kmk:
                            // 処理科目でなく、処理科目を出力するフラグあり、なら処理を進めない。
                            if (0 < (this.Option & AxisOptionFlags.IgnoreErrorKmk))
                            {
                                // With IgnoreErrorKmk, Kmk layouts for HandlingItems are skipped
                                // entirely.
                                if (KmkAttributeGroupTool.EqualsGroupType(this.Pattern, KmkAttributeGroupType.HandlingItems, layout.GroupType))
                                {
                                    return;
                                }
                            }

                            // Unless editing is skipped, each Kmk layout first gets a row with
                            // BEKmk.Empty; RemoveAxis later drops Kmk rows whose account
                            // AxisTool.KmkIsNullOrEmpty reports empty, when editing is not
                            // skipped.
                            if (0 >= (this.Option & AxisOptionFlags.IgnoreEditing))
                            {
                                result.Add(this.CreateAxisFromLayout(layout, BEKmk.Empty));
                            }

                            this.AddKmk(layout, result, contrastList);
                            break;
                        // 計算行出力
                        case DisplayItemType.Calc:
                            // 利益剰余金出力しない。かつ、貸借対照表の行である、かつ、
                            // 計算区分参照による科目属性設定である、かつ、残高比率算出用の区分が利益剰余金、ならスルーする。
                            if ((0 < (this.Option & AxisOptionFlags.IgnoreEarnedSurplus))
                                 && (layout.PaperType == PaperType.BSType01)
                                 && (layout.GroupCategory == GroupCategory.Calculation)
                                 && (KmkAttributeGroupTool.GetCalculateType(this.Pattern, layout.GroupType)
                                     == KmkAttributeCalculateType.SuspenseAccounts))
                            {
                            }
                            else
                            {
                                // With IgnoreEarnedSurplus, balance-sheet Calculation rows of
                                // SuspenseAccounts type are not created; all other Calc layouts go
                                // through AddCalculation.
                                this.AddCalculation(layout, result, contrastList, treatGroupType);
                            }

                            break;
                        default:
                            // Any other display type becomes one plain row without an account.
                            result.Add(this.CreateAxisFromLayout(layout, BEKmk.Empty));
                            break;
                    }
                });

                // Contrast rows gathered by AddKmk are inserted only after all layouts are
                // processed.
                this.InsertContrastKmkAxis(result, contrastList);

                result.ForEach(item =>
                {
                    // OrderNumber is reset only after AddCalculation has used it to find shared
                    // rows; rows created later by edits keep their edit order number.
                    item.OrderNumber = 0;
                });

                if (0 < (this.Option & AxisOptionFlags.IgnoreBSIncome))
                {
                    // Only the first balance-sheet SuspenseAccounts Calculation row is removed; -1
                    // means there is none.
                    int bsIncomeIndex = this.GetBSIncomeIndex(result);

                    if (bsIncomeIndex >= 0)
                    {
                        result.RemoveAt(bsIncomeIndex);
                    }
                }

                return result;
            }

            private int GetBSIncomeIndex(List<BETrialBalanceAxis> axisList)
            {
                return axisList.FindIndex(axis =>
                {
                    if (axis.GroupCategory == GroupCategory.Calculation)
                    {
                        if (axis.PaperType == PaperType.BSType01)
                        {
                            if (KmkAttributeGroupTool.EqualsCalculateType(this.Pattern, axis.GroupType, KmkAttributeCalculateType.SuspenseAccounts))
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                });
            }

            /// <summary>
            /// 列にされた科目リストと評価金額入力情報のマージ処理
            /// </summary>
            /// <param name="valuationResult">評価金額情報が連結された合計残高試算表行リスト</param>
            /// <param name="collationType">照合順</param>
            /// <returns>マージ結果</returns>
            private List<BETrialBalanceAxis> MergeValuationResultWithEdit(List<BETrialBalanceAxis> valuationResult, DatabaseCollationType collationType)
            {
                // result and valuationResult are the same list, so rows inserted by earlier edits
                // are visible to later lookups and insert positions; edits apply in EditList
                // order.
                var result = valuationResult;

                //マスタ登録用編集情報から（合計科目を含む）を「結合先科目ＩＤ」でグルーピングした情報を作成する
                var addEditItemDictByCombineForKmkId = this.CreateAddEditItemDictionaryKeyByCombineForKmkId();

                #region 編集処理

                //編集毎にループ
                this.EditList.ForEach(edit =>
                {
                    int insertPos = 0;
                    BETrialBalanceAxis itaxis = null;

                    switch (edit.DisplayItemType)
                    {
                        case DisplayItemType.FormLine:
                        case DisplayItemType.KmkContrast:
                        case DisplayItemType.PageBreak:
                            #region 区切り、比較科目見出し、改ページの挿入処理

                            // Separator, contrast heading and page break edits become deletable
                            // Add rows at the position from GetInsertPosition.
                            insertPos = AxisTool.GetInsertPosition(result, edit, collationType);

                            itaxis = this.CreateAxisFromEdit(edit, valuationResult);

                            result.Insert(insertPos, itaxis);

                            #endregion
                            break;
                        case DisplayItemType.Calc:
                            #region 計算処理行の挿入処理

                            insertPos = AxisTool.GetInsertPosition(result, edit, collationType);

                            itaxis = this.CreateAxisFromEdit(edit, valuationResult);

                            // An inserted calculation row sums by child account; its children are
                            // the non-contrast accounts in the edit's code range or combined into
                            // its end account.
                            itaxis.CalcWay = CalcWay.Kmk;

                            itaxis.ChildKmkList.AddRange(this.FindCalculationKmkList(edit, collationType, addEditItemDictByCombineForKmkId));

                            result.Insert(insertPos, itaxis);

                            #endregion
                            break;
                        case DisplayItemType.Combine:
                            #region 計算・合算処理行の挿入処理

                            //合算範囲の終点の科目行を検索する
                            itaxis = result.Find(item => item.LayoutId == edit.TrialBalanceLayoutId && item.DisplayItemType == DisplayItemType.Kmk && item.Kmk.Id == edit.CombineForKmkId);

                            // Combine merges the source account's row into the target row of the
                            // same layout; if the target row or the source account is missing, the
                            // edit is ignored.
                            if (itaxis != null)
                            {
                                //合算元の科目リストから合算元科目を検索し、加算する
                                var fromKmk = this.KmkList.Find(item => item.Id == edit.CombineFromKmkId);

                                if (fromKmk != null)
                                {
                                    itaxis.CalcWay = CalcWay.Kmk;
                                    itaxis.ChildKmkList.Add(fromKmk);
                                    var fromAxis = result.Find(item => item.DisplayItemType == DisplayItemType.Kmk && item.Kmk.Id == edit.CombineFromKmkId);


                                    // The source row's own children move to the target, the source
                                    // row is removed, then linked valuation rows of both accounts
                                    // are folded in too.
                                    if (fromAxis.ChildKmkList.Count > 0)
                                    {
                                        itaxis.ChildKmkList.AddRange(fromAxis.ChildKmkList);
                                    }

                                    result.Remove(fromAxis);

                                    this.RemoveUnderConnectKmkAdd(itaxis.Kmk, fromKmk, result, itaxis);
                                }
                            }

                            #endregion
                            break;
                        case DisplayItemType.CloseHojoAccount:
                            #region 補助科目行の折畳み
                            // Folds the first non-deletable row of the layout, so only rows from
                            // layouts are matched, never edit rows.
                            var cha_axis = result.Find(axis => axis.LayoutId == edit.TrialBalanceLayoutId && axis.Deletable == false);
                            if (cha_axis != null)
                            {
                                cha_axis.Expanded = false;
                            }
                            #endregion
                            break;
                        case DisplayItemType.ChangeMasterName:
                            #region 行名称の変更
                            // Renames the first non-deletable row of the layout.
                            var cmn_axis = result.Find(axis => axis.LayoutId == edit.TrialBalanceLayoutId && axis.Deletable == false);
                            if (cmn_axis != null)
                            {
                                cmn_axis.ItemName = edit.ItemName;
                            }
                            #endregion
                            break;
                        case DisplayItemType.OpenChildKmkRow:
                            #region 子科目の設けられた科目行の展開
                            // Expands the Kmk row of the layout whose account is ExpandKmkId.
                            var oko_axis = result.Find(axis => axis.LayoutId == edit.TrialBalanceLayoutId && axis.DisplayItemType == DisplayItemType.Kmk && axis.Kmk.Id == edit.ExpandKmkId);
                            if (oko_axis != null)
                            {
                                oko_axis.Expanded = true;
                            }
                            #endregion
                            break;
                        default:
                            // Any other display type in an edit throws, stopping the whole merge.
                            throw AccExceptionFactory.CreateInvalidEnumException("出力区分");
                    }
                });

                #endregion

                return result;
            }

            /// <summary>
            /// マスタ登録用編集情報から「結合先科目ＩＤ」をキーにグルーピングした辞書を作成します
            /// </summary>
            /// <returns>マスタ登録用編集情報から「結合先科目ＩＤ」をキーにグルーピングした辞書</returns>
            private Dictionary<int, BETrialBalanceEditItem> CreateAddEditItemDictionaryKeyByCombineForKmkId()
            {
                // Groups Combine edits by target account. Example: edits (for 5, from 7) and (for
                // 5, from 9) give key 5 with source list [7, 9]. Keys are unique after grouping,
                // so ToDictionary meets no duplicate.
                var editItemListGrablingKeyByCombineForKmkId = this.EditList
                    .Where(edit => edit.DisplayItemType == DisplayItemType.Combine)
                    .GroupBy(edit => edit.CombineForKmkId);

                var editItemList = new List<BETrialBalanceEditItem>();

                foreach (var group in editItemListGrablingKeyByCombineForKmkId)
                {
                    var editItem = new BETrialBalanceEditItem { CombineForKmkId = group.Key };
                    editItem.CombineFromKmkIdList.AddRange(group.Select(edit => edit.CombineFromKmkId));
                    editItemList.Add(editItem);
                }

                var editItemDict = editItemList.ToDictionary(edit => edit.CombineForKmkId);
                return editItemDict;
            }

            //合算元で連結されている科目の再検索
            private void RemoveUnderConnectKmkAdd(BEKmk forKmk, BEKmk fromKmk, List<BETrialBalanceAxis> result, BETrialBalanceAxis axis)
            {
                BETrialBalanceAxis removeAxis;

                // For each valuation display setting that shows child accounts, the first Kmk row
                // connected to the target account and the first connected to the source account,
                // within the matching groups, are folded into axis. Each Find returns at most one
                // row, so further connected rows stay.
                if (this.ValuationOut.Kasidaore == ValuationDisplayType.DisplayChildKmk)
                {
                    //貸倒引当と繰入・戻入も引っ張ってくる
                    removeAxis = result.Find(item => item.DisplayItemType == DisplayItemType.Kmk && item.Kmk.ConnectionKmkId == forKmk.Id
                        && (item.Kmk.IsGroupType(KmkAttributeGroupType.CreditAllowance) || item.Kmk.IsGroupType(KmkAttributeGroupType.AllowanceTransferToCreditOrRefund) || item.Kmk.IsGroupType(KmkAttributeGroupType.ReserveShortTermBorrowing)));
                    this.RemoveUnderConnectKmk(removeAxis, result, axis);

                    removeAxis = result.Find(item => item.DisplayItemType == DisplayItemType.Kmk && item.Kmk.ConnectionKmkId == fromKmk.Id
                        && (item.Kmk.IsGroupType(KmkAttributeGroupType.CreditAllowance) || item.Kmk.IsGroupType(KmkAttributeGroupType.AllowanceTransferToCreditOrRefund) || item.Kmk.IsGroupType(KmkAttributeGroupType.ReserveShortTermBorrowing)));
                    this.RemoveUnderConnectKmk(removeAxis, result, axis);
                }

                if (this.ValuationOut.Genka == ValuationDisplayType.DisplayChildKmk)
                {
                    removeAxis = result.Find(item => item.DisplayItemType == DisplayItemType.Kmk && item.Kmk.ConnectionKmkId == forKmk.Id
                        && item.Kmk.IsGroupType(KmkAttributeGroupType.PeriodPurchase));
                    this.RemoveUnderConnectKmk(removeAxis, result, axis);

                    removeAxis = result.Find(item => item.DisplayItemType == DisplayItemType.Kmk && item.Kmk.ConnectionKmkId == fromKmk.Id
                        && item.Kmk.IsGroupType(KmkAttributeGroupType.PeriodPurchase));
                    this.RemoveUnderConnectKmk(removeAxis, result, axis);
                }

                // 原価明細・損益計算書は評価金額分を商品原価勘定も同時に引っ張ってくる。
                if (this.ValuationOut.Genson == ValuationDisplayType.DisplayChildKmk ||
                    (this.ValuationOut.Genka == ValuationDisplayType.DisplayChildKmk && this.ValuationOut.Genson == ValuationDisplayType.DisplayParentKmk))
                {
                    // Goods cost rows are folded when Genson shows children, or when Genka shows
                    // children while Genson shows the parent; the MGenson block below follows the
                    // same rule for material rows.
                    removeAxis = result.Find(item => item.DisplayItemType == DisplayItemType.Kmk && item.Kmk.ConnectionKmkId == forKmk.Id
                        && item.Kmk.IsGroupType(KmkAttributeGroupType.GoodsCost));
                    this.RemoveUnderConnectKmk(removeAxis, result, axis);

                    removeAxis = result.Find(item => item.DisplayItemType == DisplayItemType.Kmk && item.Kmk.ConnectionKmkId == fromKmk.Id
                        && item.Kmk.IsGroupType(KmkAttributeGroupType.GoodsCost));
                    this.RemoveUnderConnectKmk(removeAxis, result, axis);
                }

                if (this.ValuationOut.MGenka == ValuationDisplayType.DisplayChildKmk)
                {
                    removeAxis = result.Find(item => item.DisplayItemType == DisplayItemType.Kmk && item.Kmk.ConnectionKmkId == forKmk.Id
                        && item.Kmk.IsGroupType(KmkAttributeGroupType.UsedMaterialLoss));
                    this.RemoveUnderConnectKmk(removeAxis, result, axis);

                    removeAxis = result.Find(item => item.DisplayItemType == DisplayItemType.Kmk && item.Kmk.ConnectionKmkId == fromKmk.Id
                        && item.Kmk.IsGroupType(KmkAttributeGroupType.UsedMaterialLoss));
                    this.RemoveUnderConnectKmk(removeAxis, result, axis);
                }

                // 原価明細・損益計算書は評価金額分を商品原価勘定も同時に引っ張ってくる。
                if (this.ValuationOut.MGenson == ValuationDisplayType.DisplayChildKmk ||
                    (this.ValuationOut.MGenka == ValuationDisplayType.DisplayChildKmk && this.ValuationOut.MGenson == ValuationDisplayType.DisplayParentKmk))
                {
                    removeAxis = result.Find(item => item.DisplayItemType == DisplayItemType.Kmk && item.Kmk.ConnectionKmkId == forKmk.Id
                        && item.Kmk.IsGroupType(KmkAttributeGroupType.MaterialCostOfSavings));
                    this.RemoveUnderConnectKmk(removeAxis, result, axis);

                    removeAxis = result.Find(item => item.DisplayItemType == DisplayItemType.Kmk && item.Kmk.ConnectionKmkId == fromKmk.Id
                        && item.Kmk.IsGroupType(KmkAttributeGroupType.MaterialCostOfSavings));
                    this.RemoveUnderConnectKmk(removeAxis, result, axis);
                }
            }

            /// <summary>
            /// 貸借金額連結先科目の行を連結元の行に吸収させる。
            /// </summary>
            /// <param name="removeAxis">連結先</param>
            /// <param name="result">戻り値</param>
            /// <param name="axis">連結元科目</param>
            private void RemoveUnderConnectKmk(BETrialBalanceAxis removeAxis, List<BETrialBalanceAxis> result, BETrialBalanceAxis axis)
            {
                // A null removeAxis is ignored. Otherwise its children and its own account join
                // axis, and the row leaves the list.
                if (removeAxis != null)
                {
                    axis.ChildKmkList.AddRange(removeAxis.ChildKmkList);

                    axis.ChildKmkList.Add(removeAxis.Kmk);

                    result.Remove(removeAxis);
                }
            }

            /// <summary>
            /// 行調整オプション項目、評価行を調整する
            /// </summary>
            /// <param name="axisList">出力内容</param>
            /// <param name="includeAllCalculation">計算行をすべて残すか</param>
            private void RemoveAxis(List<BETrialBalanceAxis> axisList, bool includeAllCalculation)
            {
                // Placeholder removal is on when editing was not skipped;
                // CreateLayoutTargetKmkRowOnly removes every row that is neither Kmk nor Calc.
                // With both set, both predicates are combined.
                var removeLayoutAxisOption = ((0 >= (this.Option & AxisOptionFlags.IgnoreEditing)));
                var removeKmkAxisOption = (0 < (this.Option & AxisOptionFlags.CreateLayoutTargetKmkRowOnly));

                #region レイアウト行削除

                if (removeLayoutAxisOption || removeKmkAxisOption)
                {
                    Predicate<BETrialBalanceAxis> removePredicate = null;

                    if (removeLayoutAxisOption && !(removeKmkAxisOption))
                    {
                        // レイアウト行だけ削除
                        removePredicate = target => (target.DisplayItemType == DisplayItemType.Kmk && AxisTool.KmkIsNullOrEmpty(target.Kmk));
                    }
                    else if (!(removeLayoutAxisOption) && removeKmkAxisOption)
                    {
                        // 科目行だけ削除
                        removePredicate = target => (target.DisplayItemType != DisplayItemType.Kmk && !(target.DisplayItemType == DisplayItemType.Calc));
                    }
                    else
                    {
                        removePredicate = target =>
                            (target.DisplayItemType == DisplayItemType.Kmk && AxisTool.KmkIsNullOrEmpty(target.Kmk)) ||
                            (target.DisplayItemType != DisplayItemType.Kmk && !(target.DisplayItemType == DisplayItemType.Calc));
                    }
                    // Removes from the caller's list, which is result.Target of GetAxis.
                    axisList.RemoveAll(removePredicate);
                }

                #endregion

                // The value is -1 when the pattern has no valid TreatProfitAndLoss group type, so
                // the group test below then matches only rows whose GroupType is -1.
                var TreatGroupType = this.GetGroupType_当期製品製造原価();

                // 計算行の削除
                Predicate<BETrialBalanceAxis> pc = (item =>
                    (item.DisplayItemType == DisplayItemType.Calc)
                    // 計算行かつ
                    && (!(item.Deletable))
                    // 計算行かつ、行非表示不可がtrueかつ
                    && (((this.Condition.Comp == null || !this.Condition.Comp.ProductionCostKmkMode) && (item.GroupType == TreatGroupType)) // 製造原価項目を表示しないの場合、かつ、当期製造原価項目の科目属性ならば削除
                    || (!includeAllCalculation // 計算行をすべて残すオプションが付与されていないとき
                    && !item.GroupTypeList.Any(child => this.KmkList.Any(kmk => kmk.IsGroupType(child))))));

                // Removes non-deletable Calc rows that either carry the TreatProfitAndLoss group
                // type while Comp is null or lacks production cost mode, or, unless all
                // calculations are kept, share no group with any account.
                TrialBalanceTool.RemoveAxis(axisList, pc);
            }

            /// <summary>
            /// 「当期製品製造原価」科目属性を取得する
            /// </summary>
            /// <returns>科目属性が設定された科目があれば、その科目属性。なければ-1を返す</returns>
            private long GetGroupType_当期製品製造原価()
            {
                //科目属性あり
                if (KmkAttributeGroupTool.ValidGroupType(this.Condition.Header.Pattern, KmkAttributeGroupType.TreatProfitAndLoss))
                {
                    return KmkAttributeGroupTool.GetGroupType(this.Condition.Header.Pattern, KmkAttributeGroupType.TreatProfitAndLoss);
                }

                return -1;
            }

            /// <summary>
            /// 比較科目の挿入処理
            /// </summary>
            /// <param name="baseResult">合計残高試算表作成用データリスト</param>
            /// <param name="contrastList">比較科目のリスト</param>
            private void InsertContrastKmkAxis(List<BETrialBalanceAxis> baseResult, List<BETrialBalanceAxis> contrastList)
            {
                // Nothing happens without contrast rows. The walk starts at the row before the
                // first non-balance-sheet row, and rows go in only when that index is above zero,
                // so a list with no other paper type (FindIndex -1) or with another paper at
                // position 0 or 1 gets no contrast rows.
                if (0 < contrastList.Count)
                {
                    int bsLastIndex = baseResult.FindIndex(item => item.PaperType != PaperType.BSType01) - 1;
                    if (bsLastIndex > 0)
                    {
                        // 貸借対照表内の改ページ行を後ろから探し、その前を挿入位置にする。
                        BETrialBalanceAxis checkTarget;
                        do
                        {
                            // Walks backwards to the last non-deletable page break; the
                            // post-decrement leaves the index one before it, so the pre-increment
                            // below inserts the heading at the break's position, ahead of it. If
                            // none is found the walk ends at zero and insertion starts at position
                            // 1.
                            checkTarget = baseResult[bsLastIndex--];
                            if ((checkTarget.DisplayItemType == DisplayItemType.PageBreak)
                                && (checkTarget.Deletable == false))
                            {
                                break;
                            }
                        }
                        while (0 < bsLastIndex);

                        // The heading copies the first contrast row without an account and is
                        // retyped as a balance-sheet KmkContrast row; the contrast rows follow it
                        // in the order collected.
                        var contrastAxis = this.CreateAxisFromAxis(contrastList[0], null);

                        contrastAxis.AxisType = AxisType.Contrast;
                        contrastAxis.DisplayItemType = DisplayItemType.KmkContrast;
                        contrastAxis.PaperType = PaperType.BSType01;

                        // 貸借対照表の末尾にあたる場所に差し込んでいる
                        baseResult.Insert(++bsLastIndex, contrastAxis);
                        contrastList.ForEach(item =>
                        {
                            baseResult.Insert(++bsLastIndex, item);
                        });
                    }
                }
            }

            /// <summary>
            /// レイアウトに科目コードが設定されていた場合は科目を追加
            /// </summary>
            /// <param name="layout">レイアウト</param>
            /// <param name="baseResult">合計残高試算表作成用データリスト</param>
            /// <param name="contrastList">比較科目のリスト</param>
            private void AddKmk(BETrialBalanceLayout layout, List<BETrialBalanceAxis> baseResult, List<BETrialBalanceAxis> contrastList)
            {
                //科目コードが入っている場合
                if (layout.GroupCategory == GroupCategory.KmkCode)
                {
                    // 科目コードと一致した科目を追加
                    BEKmk kmk = this.KmkList.Find(item => item.KmkAttributeLinkNumber == layout.GroupType);
                    // KmkCode layouts carry an account link number in GroupType; the first account
                    // with that number gets the row, which is added even if Find found none.
                    BETrialBalanceAxis axis = this.CreateAxisFromLayout(layout, kmk);
                    baseResult.Add(axis);
                    return;
                }
                //科目属性なし
                else if (layout.GroupType == 0)
                {
                    // A zero group type adds nothing.
                    return;
                }

                this.KmkList.ForEach(kmk =>
                {
                    //対象の科目属性
                    if (!kmk.IsGroupType(layout.GroupType))
                    {
                        return;
                    }

                    //対象外の科目属性
                    if (kmk.KmkAttributeLinkNumber == 11210120
                        || kmk.KmkAttributeLinkNumber == 11211120
                        || kmk.KmkAttributeLinkNumber == 11220100
                        || kmk.KmkAttributeLinkNumber == 11221100)
                    {
                        // Accounts with these four fixed link numbers are skipped even when they
                        // are in the group.
                        return;
                    }

                    // 比較科目ならば別で出力する
                    if (kmk.IsGroupType(KmkAttributeGroupType.CompareKamoku))
                    {
                        //比較科目は出力しない
                        if (0 < (this.Option & AxisOptionFlags.IgnoreContrastKmk))
                        {
                            return;
                        }

                        //比較科目以外をすべて考慮に含めない場合
                        if (0 < (this.Option & AxisOptionFlags.CarryForwardEditContentMode))
                        {
                            // CarryForwardEditContentMode keeps contrast accounts inline at the
                            // layout's position; otherwise each contrast account is collected once
                            // by id for InsertContrastKmkAxis.
                            baseResult.Add(this.CreateAxisFromLayout(layout, kmk));
                        }
                        else
                        {
                            //重複を排除
                            if (!(contrastList.Exists(item => item.Kmk.Id == kmk.Id)))
                            {
                                contrastList.Add(this.CreateAxisFromLayout(layout, kmk));
                            }
                        }
                    }
                    //比較科目以外なので常に出力する
                    else
                    {
                        baseResult.Add(this.CreateAxisFromLayout(layout, kmk));
                    }
                });
            }

            /// <summary>
            /// 計算を出力する場合、計算金額の出力も行う。
            /// </summary>
            /// <param name="layout">レイアウト</param>
            /// <param name="baseResult">ベース情報</param>
            /// <param name="contrastList">比較科目のリスト</param>
            /// <param name="treatGroupType">製造明細科目</param>
            private void AddCalculation(BETrialBalanceLayout layout, List<BETrialBalanceAxis> baseResult, List<BETrialBalanceAxis> contrastList, long treatGroupType)
            {
                // 同じ出力順で先に登録されたレイアウトがあるかのチェック
                var existSameOrderNumberEvaluateRow = this.LayoutList.Exists(item =>
                    item.OrderNumber == layout.OrderNumber && item.Id < layout.Id);

                // When an earlier layout (smaller Id) shares this OrderNumber, its row receives
                // this layout's group types instead of a new row, so several layouts can feed one
                // calculation row. If no such row is in the list yet, nothing is added.
                BETrialBalanceAxis lastAxis = null;

                // 同じ出力順の既存行がある場合
                if (existSameOrderNumberEvaluateRow)
                {
                    // 同じ出力順で先に追加された行を計算対象の設定先にする。
                    lastAxis = baseResult.FirstOrDefault(item =>
                        item.OrderNumber == layout.OrderNumber &&
                        item.LayoutId < layout.Id);
                }
                // 同じ出力順の既存行がない場合
                else
                {
                    // 原価付テーブルかつ科目属性のマッチした行の場合は
                    // 科目を追加し、計算追加には行かない
                    if ((this.Option & AxisOptionFlags.LooseCostAttachment) > 0
                        && layout.GroupType == treatGroupType)
                    {
                        // 科目の動的出力
                        this.AddKmk(layout, baseResult, contrastList);

                        // With LooseCostAttachment, a layout whose group type equals
                        // treatGroupType lists its accounts instead of getting a calculation row.
                        return;
                    }
                    // 上記条件ではなく、科目属性のマッチした行のみ計算金額を出力する
                    else
                    {
                        lastAxis = this.CreateAxisFromLayout(layout, BEKmk.Empty);
                        baseResult.Add(lastAxis);
                    }
                }

                if (lastAxis != null)
                {
                    // Group types come from the attribute group list for the layout's category and
                    // type and are appended to the row.
                    var groupTypeList = AxisTool.GetKmkAttributeGroupList(this.KmkAttributeGroupList, layout.GroupCategory, layout.GroupType);
                    lastAxis.GroupTypeList.AddRange(groupTypeList);
                }
            }

            /// <summary>
            /// レイアウトデータ（BETrialBalanceLayout）から合計残高試算表作成用データ（BETrialBalanceAxis）を生成する
            /// </summary>
            /// <param name="layout">レイアウト情報</param>
            /// <param name="kmk">科目情報</param>
            /// <returns>合計残高試算表作成用データ行</returns>
            private BETrialBalanceAxis CreateAxisFromLayout(BETrialBalanceLayout layout, BEKmk kmk)
            {
                // Layout rows are Master type and non-deletable, which the fold and rename edits
                // rely on to find them.
                var axis = new BETrialBalanceAxis();

                axis.AxisType = AxisType.Master;
                axis.LayoutId = layout.Id;
                axis.AccountFormOutType = layout.AccountFormOutType;
                axis.AccountFormVerticalHeading = layout.AccountFormVerticalHeading;
                axis.DrCrMode = layout.DrCrMode;
                axis.GroupCategory = layout.GroupCategory;
                axis.GroupType = layout.GroupType;
                axis.ItemName = layout.ItemName;
                axis.ItemCode = layout.ItemCode;
                axis.DisplayItemType = layout.DisplayItemType;
                axis.Deletable = false;
                axis.ComponentRatioDivId = layout.ComponentRatioDivId;
                axis.PaperType = layout.PaperType;
                axis.ParentId = layout.ParentId;
                axis.Kmk = kmk;
                axis.OrderNumber = layout.OrderNumber;

                // When AxisTool.KmkIsNullOrEmpty reports the account as set, the row becomes a Kmk
                // row whatever the layout said.
                if (!AxisTool.KmkIsNullOrEmpty(kmk))
                {
                    axis.DisplayItemType = DisplayItemType.Kmk;
                }

                // 親IDがなく、かつ、表示項目種が科目以外ならデフォルト展開状態を「true」にする
                if ((axis.ParentId == 0) && (axis.DisplayItemType != DisplayItemType.Kmk))
                {
                    // Top-level rows that are not account rows start expanded.
                    axis.Expanded = true;
                }

                return axis;
            }

            /// <summary>
            /// 編集データ(BETrialBalanceEdit)から合計残高試算表の商品評価金額とのマージを容易にするため行データ(BETrialBalanceAxis)へ変換する
            /// </summary>
            /// <param name="edit">編集情報</param>
            /// <param name="result">戻り値</param>
            /// <returns>合計残高試算表作成用データ行</returns>
            private BETrialBalanceAxis CreateAxisFromEdit(BETrialBalanceEdit edit, List<BETrialBalanceAxis> result)
            {
                // Edit rows are Add type, deletable, not expanded, and use Special form output
                // with an empty heading.
                var axis = new BETrialBalanceAxis();

                axis.AxisType = AxisType.Add;
                axis.DisplayItemType = edit.DisplayItemType;
                axis.Deletable = true;
                axis.PaperType = edit.PaperType;
                axis.OrderNumber = edit.OrderNumber;
                axis.LayoutId = edit.TrialBalanceLayoutId;
                axis.ItemCode = edit.InsertPositionKmkCode;
                axis.ItemName = edit.ItemName;
                axis.DrCrMode = edit.DrCrMode;
                axis.Expanded = false;
                axis.ParentId = edit.ParentId;
                axis.InsertPositionKmkCode = edit.InsertPositionKmkCode;
                axis.AccountFormOutType = AccountFormOutType.Special;
                axis.AccountFormVerticalHeading = string.Empty;

                // The component ratio division comes from the first row of the same layout; it
                // stays at its default when none exists.
                var target = result.Find(item => item.LayoutId == edit.TrialBalanceLayoutId);

                if (target != null)
                {
                    axis.ComponentRatioDivId = target.ComponentRatioDivId;
                }

                return axis;
            }

            /// <summary>
            /// 別の行データ（BETrialBalanceAxis）から合計残高試算表へ作成用データを生成する
            /// </summary>
            /// <param name="axis">別の行データ</param>
            /// <param name="kmk">科目情報</param>
            /// <returns>合計残高試算表作成用データ行</returns>
            private BETrialBalanceAxis CreateAxisFromAxis(BETrialBalanceAxis axis, BEKmk kmk)
            {
                // Copies the display fields of a row and sets Kmk to the given account; ItemCode,
                // ChildKmkList and GroupTypeList are not taken from axis.
                var newAxis = new BETrialBalanceAxis();

                newAxis.AxisType = axis.AxisType;
                newAxis.LayoutId = axis.LayoutId;
                newAxis.AccountFormOutType = axis.AccountFormOutType;
                newAxis.AccountFormVerticalHeading = axis.AccountFormVerticalHeading;
                newAxis.DrCrMode = axis.DrCrMode;
                newAxis.GroupCategory = axis.GroupCategory;
                newAxis.GroupType = axis.GroupType;
                newAxis.ItemName = axis.ItemName;
                newAxis.DisplayItemType = axis.DisplayItemType;
                newAxis.Deletable = axis.Deletable;
                newAxis.PaperType = axis.PaperType;
                newAxis.ParentId = axis.ParentId;
                newAxis.ComponentRatioDivId = axis.ComponentRatioDivId;
                newAxis.Kmk = kmk;
                newAxis.OrderNumber = axis.OrderNumber;
                newAxis.Expanded = axis.Expanded;

                return newAxis;
            }

            /// <summary>
            /// 計算上必要な科目リストを作成する　
            /// </summary>
            /// <param name="edit">編集情報</param>
            /// <param name="collationType">照合順</param>
            /// <param name="addEditItemDictByCombineForKmkId">「結合先科目ＩＤ」をキーにした編集情報の辞書</param>
            /// <returns>上記情報に基づき構築された科目リスト情報</returns>
            private List<BEKmk> FindCalculationKmkList(BETrialBalanceEdit edit, DatabaseCollationType collationType, Dictionary<int, BETrialBalanceEditItem> addEditItemDictByCombineForKmkId)
            {
                var kmkAttributeRangeFrom = 0;
                var kmkAttributeRangeTo = 0;

                //帳票種別による絞込
                switch (edit.PaperType)
                {
                    // Each paper type limits accounts to a fixed KmkAttributeLinkNumber range,
                    // inclusive at both ends; any other paper type leaves the range at 0 and the
                    // filter off.
                    case PaperType.BSType01:
                        kmkAttributeRangeFrom = 10000000;
                        kmkAttributeRangeTo = 19999999;
                        break;
                    case PaperType.PLType01:
                        kmkAttributeRangeFrom = 20000000;
                        kmkAttributeRangeTo = 39999999;
                        break;
                    case PaperType.CRType01:
                        kmkAttributeRangeFrom = 23000000;
                        kmkAttributeRangeTo = 26999999;
                        break;
                }

                // Accounts combined into the calculation's end account also count, even outside
                // the code range.
                var calcEndKmkCombineForEditItem = this.GetCalcEndKmkCombineForEditItem(edit, collationType, addEditItemDictByCombineForKmkId);

                // An account is taken when it is not a contrast account and its code lies between
                // CalcStartKmkCode and CalcEndKmkCode under the database collation, or when it is
                // a combine source of the end account; the link number range then applies to both
                // cases.
                return this.KmkList.FindAll(kmk =>
                {
                    //比較科目は計算対象外
                    if (kmk.IsGroupType(KmkAttributeGroupType.CompareKamoku))
                    {
                        return false;
                    }

                    // 計算範囲内 or 合算元科目
                    if (StringTool.Compare(kmk.Code, edit.CalcStartKmkCode, collationType) >= 0 && StringTool.Compare(kmk.Code, edit.CalcEndKmkCode, collationType) <= 0
                        || ContainsCombineFromKmk(calcEndKmkCombineForEditItem, kmk))
                    {

                        if (kmkAttributeRangeFrom > 0)
                        {
                            return kmkAttributeRangeFrom <= kmk.KmkAttributeLinkNumber && kmk.KmkAttributeLinkNumber <= kmkAttributeRangeTo;
                        }
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                });

            }

            /// <summary>
            /// 計算終了の科目書きで使用された科目コードを参照し、計算対象の科目リストを探す。
            /// </summary>
            private BETrialBalanceEditItem GetCalcEndKmkCombineForEditItem(BETrialBalanceEdit edit, DatabaseCollationType collationType, Dictionary<int, BETrialBalanceEditItem> editItemDictByCombineForKmkId)
            {
                // The end code is matched under the same collation; the result is null if no
                // account has it or it has no Combine edits.
                var kmk = KmkList.Find(target => StringTool.Equals(target.Code, edit.CalcEndKmkCode, collationType));

                if (kmk == null)
                {
                    return null;
                }

                BETrialBalanceEditItem editItem;
                editItemDictByCombineForKmkId.TryGetValue(kmk.Id, out editItem);

                return editItem;
            }

            /// <summary>
            /// 指定したBETrialBalanceEditItemが、指定した科目の登録内容で構成されているかどうかを取得
            /// </summary>
            /// <param name="editItem">科目の設定情報</param>
            /// <param name="kmk">科目情報</param>
            /// <returns>テーブル内に存在していた場合</returns>
            private bool ContainsCombineFromKmk(BETrialBalanceEditItem editItem, BEKmk kmk)
            {
                // A null edit item means there are no combine sources.
                if (editItem == null)
                {
                    return false;
                }

                return editItem.CombineFromKmkIdList.Contains(kmk.Id);
            }

            #endregion
        }
    }
}
