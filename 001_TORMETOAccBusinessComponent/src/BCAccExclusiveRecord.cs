/*
 * Provides lock, unlock and lock-check entry points for exclusive-control records, and fills in
 * the human-readable ProgramDetails text of lock records. Lock, Unlock and IsLocking each get a
 * common exclusive-record component from BCCommonFactory and pass the entity straight to it,
 * returning that component's result unchanged. OnRetrieveExclusiveRecords walks a list of lock
 * records and, keyed on each record's Name, leaves the text as it is, writes a fixed label, or
 * calls a private helper. Most helpers query a master table by TargetId and write a label followed
 * by the found code and name. A TargetId of 0 is read as company-wide and gives the word "すべて" in
 * most helpers. The class keeps no fields, so calls share no state and can come in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.Menu;
using TORMETO.BusinessComponent;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 排他制御レコード用ビジネスコンポーネントクラス
    /// 既存の排他制御機構では管理できないレコードを管理するために使用
    /// </summary>
    [ExceptionContext("排他制御レコード", BCAccExclusiveRecord.Code, ServerLayerType.BusinessComponent)]
    [SessionContext(SessionMode.Required)]
    [LoggingContext]
    public class BCAccExclusiveRecord : ContextBoundObject, IBCAccExclusiveRecord, IBCAppExclusiveRecordPlugin
    {
        /// <summary>
        /// Display name of this component, matching the first argument of the ExceptionContext
        /// attribute on the class.
        /// </summary>
        internal const string Name = "排他制御レコード";
        /// <summary>
        /// Component code used by the ExceptionContext attribute; each method code below begins
        /// with these same five characters.
        /// </summary>
        internal const string Code = "BCERD";
        /// <summary>
        /// Suffix appended to every method code to form the ErrCode in each MethodException
        /// attribute; for Lock this gives "BCERD010" + "900" = "BCERD010900".
        /// </summary>
        internal const string ExpErrCode = "900";
        /// <summary>
        /// Per-method codes, one for each public method; the attribute on that method joins its
        /// code with ExpErrCode.
        /// </summary>
        private const string MethodCode_Lock = "BCERD010";
        private const string MethodCode_Unlock = "BCERD020";
        private const string MethodCode_IsLocking = "BCERD030";
        /// <summary>
        /// Code for OnRetrieveExclusiveRecords, giving the error code "BCERD390900" once joined
        /// with ExpErrCode.
        /// </summary>
        private const string MethodCode_Retrieve = "BCERD390";

        /// <summary>
        /// ロック
        /// </summary>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_Lock + BCAccExclusiveRecord.ExpErrCode)]
        public BIExclusiveRecordResult Lock(BEExclusiveRecord beExclusiveReocrd)
        {
            // A new component comes from the factory on every call and is not kept on this
            // instance, so Lock holds no lock state of its own; the lock lives wherever that
            // component records it.
            var objBC = BCCommonFactory.Instance.CreateBCExclusiveRecord();

            // The entity goes through unchanged and the component's result comes back as is; any
            // check for a conflicting lock is made inside that component, not here.
            return objBC.Lock(beExclusiveReocrd);
        }

        /// <summary>
        /// ロック解除
        /// </summary>
        [MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_Unlock + BCAccExclusiveRecord.ExpErrCode)]
        public BusinessResult Unlock(BEExclusiveRecord beExclusiveReocrd)
        {
            // Like Lock, a fresh component is created per call, so Unlock does not need the same
            // instance that took the lock.
            var objBC = BCCommonFactory.Instance.CreateBCExclusiveRecord();

            // Unlock forwards the same kind of entity as Lock; the inner component decides which
            // lock the entity identifies and reports through the returned BusinessResult.
            return objBC.Unlock(beExclusiveReocrd);
        }

        /// <summary>
        /// ロック検索
        /// </summary>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_IsLocking + BCAccExclusiveRecord.ExpErrCode)]
        public BusinessBoolResult IsLocking(BEExclusiveRecord beExclusiveReocrd)
        {
            // Read-only check; it also gets a new component per call and changes nothing on this
            // class.
            var objBC = BCCommonFactory.Instance.CreateBCExclusiveRecord();

            // The boolean result is passed back unchanged; this class adds no caching, so two
            // calls can return different answers if another session locks in between.
            return objBC.IsLocking(beExclusiveReocrd);
        }

        /// <summary>
        /// ロック取得時処理
        /// </summary>
        /// <param name="beExclusiveRecords">プログラム詳細を設定する排他制御レコード</param>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_Retrieve + BCAccExclusiveRecord.ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public void OnRetrieveExclusiveRecords(List<BEExclusiveRecord> beExclusiveRecords)
        {
            // Records are changed in place, so the caller reads the new ProgramDetails from the
            // same objects it passed in. An empty list does nothing. The list and every Name must
            // be non-null, since foreach and StartsWith on null throw NullReferenceException.
            foreach (BEExclusiveRecord beRec in beExclusiveRecords)
            {
                // 前方一致なのかFrom Toなのかしか判別が難しいため、プログラム詳細を直接設定

                // 期首残高外貨(前方一致)
                if (beRec.Name.StartsWith("BeginningBalanceFC_"))
                {
                    // The prefix test runs before the switch because switch matches whole strings
                    // only; without it a name such as "BeginningBalanceFC_5" would reach the
                    // default case and have its ProgramDetails overwritten with the raw name.
                    continue;

                }
                // プログラム詳細を直接設定する
                switch (beRec.Name)
                {
                    // These six names break without assigning anything, so whatever ProgramDetails
                    // the record already carried is kept; this differs from the default case,
                    // which replaces the text with the Name.
                    case "AreaUser": break; // なにもしない
                    case "SystemUser": break; // なにもしない
                    case "ProgramLevel": break; // なにもしない
                    case "Common_Global_SystemUserMailAccount": break; // なにもしない
                    case "Reminder_Global_Schedule": break; // なにもしない
                    case "Reminder_Global_Task": break; // なにもしない
                    // Journal headers are labelled by date and number, not by code and name; see
                    // RetrieveJournalHeaderDetails.
                    case "JournalHeader": RetrieveJournalHeaderDetails(beRec); break; // 検索する
                    case "Kmk": RetrieveKmkDetails(beRec); break; // 検索する
                    case "Hojo": RetrieveHojoDetails(beRec); break; // 検索する
                    // HojoUnion uses a different lookup from Hojo, yet writes the same "補助科目 "
                    // label, so both kinds of lock read alike to the user.
                    case "HojoUnion": RetrieveHojoUnionDetails(beRec); break; // 検索する
                    // Bu, Budget and PastZan all query the department master by TargetId; only the
                    // leading label differs between the three.
                    case "Bu": RetrieveBuDetails(beRec); break; // 検索する
                    case "BuGroup": RetrieveBuGroupDetails(beRec); break; // 検索する
                    case "Rem": RetrieveRemDetails(beRec); break; // 検索する
                    case "Auto": RetrieveAutoDetails(beRec); break; // 検索する
                    case "Reserve": RetrieveReserveDetails(beRec); break; // 検索する
                    // The helper for this case creates its component with new instead of through
                    // BCFactory.
                    case "AllocationPattern": RetrieveAllocationPatternDetails(beRec); break; // 検索する
                    case "JournalErrorMessage": RetrieveJournalErrorMessageDetails(beRec); break; // 検索する
                    case "TaxClass": RetrieveTaxClassDetails(beRec); break; // 検索する
                    // Fixed text with no lookup; TargetId is ignored, so every BeginningBalance
                    // lock reads the same.
                    case "BeginningBalance": beRec.ProgramDetails = "期首残高"; break; // 固定名を入れる
                    case "Hs": RetrieveHsDetails(beRec); break; // 検索する
                    // No lookup is made; the id is printed as a number, so TargetId 42 gives
                    // "分散データ伝票リンク情報 42".
                    case "HsJournalHeaderLinkInfo": beRec.ProgramDetails = string.Format("{0} {1}", "分散データ伝票リンク情報", beRec.TargetId); break;    // 「分散データ伝票リンク情報」と入れる
                    case "FinancingItem": RetrieveFinancingItemDetails(beRec); break; // 検索する
                    case "FinancingPattern": RetrieveFinancingPatternDetails(beRec); break; // 検索する
                    case "CashFlowItem": RetrieveCashFlowItemDetails(beRec); break; // 検索する
                    case "CashFlowPattern": RetrieveCashFlowPatternDetails(beRec); break; // 検索する
                    case "TrialBalance": RetrieveTrialBalancePatternDetails(beRec); break; // 検索する
                    case "FinancialStatements": RetrieveFinancialStatementsDetails(beRec); break; // 検索する
                    case "ValuationOut": RetrieveValuationOutDetails(beRec); break; // 検索する
                    case "Budget": RetrieveBudgetDetails(beRec); break; // 検索する
                    case "PastZan": RetrievePastZanDetails(beRec); break; // 検索する
                    case "BusinessAnalysisExpression": RetrieveBusinessAnalysisExpressionDetails(beRec); break; // 検索する
                    case "FileReceivePattern": RetrieveFileReceivePatternDetails(beRec); break; // 検索する
                    // Unlike most helpers, this one replaces the whole text and picks the label
                    // from the found record's type.
                    case "ListCondition": RetrieveListConditionDetails(beRec); break; // パターンの種別は判別できないためTargetIdが0の時のみ「すべて」にする
                    case "TitleSet": RetrieveTitleSetDetails(beRec); break; // 検索する
                    case "BankAccount": RetrieveBankAccountDetails(beRec); break; // 検索する
                    case "Bank": RetrieveBankDetails(beRec); break; // 検索する
                    case "BankBranch": RetrieveBankBranchDetails(beRec); break; // 検索する
                    // Fixed labels like this one ignore TargetId, so locks on different rows of
                    // the same table cannot be told apart by their text.
                    case "BankFeeGroup": beRec.ProgramDetails = "手数料グループ"; break; // 固定名を入れる
                    case "TaxInfo": beRec.ProgramDetails = "消費税申告書設定項目"; break; // 固定名を入れる
                    case "ReserveKmkHojo": RetrieveReserveKmkHojoDetails(beRec); break; // 検索する。会社単位コントロールで参照するので、参照側と名称をそろえること
                    // The id is printed directly after the label, for example TargetId 7 gives
                    // "eDOC連動 7".
                    case "EDocLink": beRec.ProgramDetails = string.Format("eDOC連動 {0}", beRec.TargetId); break; // eDOC連動を入れる
                    // The label is read from a static member of BEComp rather than written here.
                    case "Comp": beRec.ProgramDetails = BEComp.MasterName; break;　// 会社
                    case "PastCompTerm": beRec.ProgramDetails = "過年度会計期間"; break;　// 過年度会計期間
                    case "ApprovalCaption": beRec.ProgramDetails = "承認印名称"; break;　// 承認印名称
                    case "Label": beRec.ProgramDetails = "フセン"; break;　// フセン
                    case "ManageClassName": beRec.ProgramDetails = "管理仕訳名称"; break;　// 管理仕訳名称
                    case "JournalPay": beRec.ProgramDetails = "給与仕訳"; break;　// 給与仕訳
                    case "FeeClass": RetrieveFeeClassDetails(beRec); break;　// 手数料区分
                    case "EBBankSetting": RetrieveEBBankSettingDetails(beRec); break;　// 入出金口座設定
                    case "EBJournalSetting": RetrieveEBJournalSettingDetails(beRec); break;　// 入出金仕訳設定
                    case "TsConnectionItem": RetrieveTsConnectionItemDetails(beRec); break;　// 達人シリーズ連動項目
                    case "ForeignCurrency": RetrieveForeignCurrencyDetails(beRec); break;  // 外貨
                    case "ExchangeRate": RetrieveExchangeRateDetails(beRec); break;　// 為替レート
                    case "ExchangePattern": RetrieveExchangePatternDetails(beRec); break;　// 為替換算パターン
                    case "BudgetClass": RetrieveBudgetClassDetails(beRec); break;  // 予算区分
                    case "HnReceiveMatching": RetrieveHnReceiveMatchingDetails(beRec); break;  // ほのぼのNext受入設定
                    case "AllocationCalculatedItem": RetrieveAllocationCalculatedItemDetails(beRec); break;//実績計算項目
                    case "AllocationBasis": RetrieveAllocationBasisDetails(beRec); break;//配賦基準
                    case "FCManageKmkHojo": beRec.ProgramDetails = "外貨管理科目・補助"; break; // 外貨管理科目・補助
                    case "JournalExtensionItemSetting": beRec.ProgramDetails = "伝票拡張項目設定"; break; // 伝票拡張項目設定
                    case "McaBusinessAnalysisInputItem": beRec.ProgramDetails = "経営分析表入力項目"; break;  // 経営分析表入力項目
                    case "McaBusinessAnalysisLayout": beRec.ProgramDetails = "経営分析表レイアウト"; break;  // 経営分析表レイアウト
                    case "McaBusinessAnalysisCalculationItem": RetrieveMcaBusinessAnalysisCalculationItemDetails(beRec); break;  // 経営分析表計算項目
                    case "JournalNumber": RetrieveJournalNumberDetails(beRec); break;//月別自動付番カウンタ
                    // These three helpers return a string instead of setting the record, so the
                    // assignment is done here in the switch.
                    case "MLBankSetting": beRec.ProgramDetails = GetProgramDetailsMLBankSetting(beRec); break;  // MoneyLook銀行口座設定
                    case "MLCardSetting": beRec.ProgramDetails = GetProgramDetailsMLCardSetting(beRec); break;  // MoneyLookカード口座設定
                    case "McaFinancialDeliverablesSetting": beRec.ProgramDetails = "決算届設定"; break; // 決算届設定
                    // Returns the label with the pattern header's name; see
                    // GetProgramDetailsMcaFinancialDeliverablesPattern.
                    case "McaFinancialDeliverables": beRec.ProgramDetails = GetProgramDetailsMcaFinancialDeliverablesPattern(beRec); break; // 決算届パターン
                    // Any name not listed above gets its own Name as the text, so a new lockable
                    // table shows its table name until a case is added here.
                    default: beRec.ProgramDetails = beRec.Name; break; // プログラム詳細無しの場合は、テーブル名入れる
                }
            }
        }
        /// <summary>
        /// プログラム詳細に勘定科目情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveKmkDetails(BEExclusiveRecord beRecord)
        {
            // Shared shape of most helpers: set the label with a trailing space, overwriting any
            // earlier text, then append "すべて" for TargetId 0 or the found code and name. TargetId
            // 0 gives "勘定科目 すべて"; a found row with code "100" and name "Cash" gives "勘定科目 100
            // Cash".
            beRecord.ProgramDetails = "勘定科目 ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // The condition sets only Id, and only the first row of the result is used, so
                // extra rows have no effect on the text.
                BusinessEntityResult<List<BEKmk>> retKmk = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition() { Id = beRecord.TargetId });
                // The && short-circuits, so Target.Count is read only once the status is
                // Completed. If the status is not Completed or no row comes back, the text stays
                // as the bare label "勘定科目 " with its trailing space.
                if (retKmk.Status == BusinessStatus.Completed && 0 < retKmk.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BEKmk entity = retKmk.Target[0];
                    // Code and name are joined by one space after the label's own trailing space.
                    beRecord.ProgramDetails += string.Format("{0} {1}", entity.Code, entity.Name);
                }
            }
        }
        /// <summary>
        /// プログラム詳細に補助科目情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveHojoDetails(BEExclusiveRecord beRecord)
        {
            // Same flow as the account helper, using the sub-account master and its own label.
            beRecord.ProgramDetails = "補助科目 ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // Looked up through the sub-account component's Find with only Id set.
                BusinessEntityResult<List<BEHojo>> retHojo = BCFactory.Instance.CreateBCHojo().Find(new BEHojoCondition() { Id = beRecord.TargetId });
                if (retHojo.Status == BusinessStatus.Completed && 0 < retHojo.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BEHojo entity = retHojo.Target[0];
                    // Code and name of the first matching sub-account are appended.
                    beRecord.ProgramDetails += string.Format("{0} {1}", entity.Code, entity.Name);
                }
            }
        }
        /// <summary>
        /// プログラム詳細に補助科目情報を検索して入れる（共通）
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveHojoUnionDetails(BEExclusiveRecord beRecord)
        {
            // Shares the "補助科目 " label with RetrieveHojoDetails, so the text alone does not show
            // which of the two lock kinds it came from.
            beRecord.ProgramDetails = "補助科目 ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // Uses GetCommonHojoSimpleList with TargetId and a second argument of 0 instead of
                // Find; the result holds BEHojoSimple rows, of which the first is used.
                BusinessEntityResult<List<BEHojoSimple>> retHojo = BCFactory.Instance.CreateBCHojo().GetCommonHojoSimpleList(beRecord.TargetId, 0);
                if (retHojo.Status == BusinessStatus.Completed && 0 < retHojo.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BEHojoSimple entity = retHojo.Target[0];
                    // Code and name are read from the simple entity, in the same format as the
                    // other sub-account text.
                    beRecord.ProgramDetails += string.Format("{0} {1}", entity.Code, entity.Name);
                }
            }
        }
        /// <summary>
        /// プログラム詳細に部門情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveBuDetails(BEExclusiveRecord beRecord)
        {
            // Department lookup; Budget and PastZan repeat this same query under other labels.
            beRecord.ProgramDetails = "部門 ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // Only the department's Id is set in the condition.
                BusinessEntityResult<List<BEBu>> retBu = BCFactory.Instance.CreateBCBu().Find(new BEBuCondition() { Id = beRecord.TargetId });
                if (retBu.Status == BusinessStatus.Completed && 0 < retBu.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BEBu entity = retBu.Target[0];
                    // Appends the department code and name; when the department is not found the
                    // bare label remains.
                    beRecord.ProgramDetails += string.Format("{0} {1}", entity.Code, entity.Name);
                }
            }
        }
        /// <summary>
        /// プログラム詳細に部門情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveBuGroupDetails(BEExclusiveRecord beRecord)
        {
            // Department-group lookup; the Japanese summary above says department, but the label
            // and query here are for groups.
            beRecord.ProgramDetails = "部門グループ ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // Queried through the group component's Find by Id.
                BusinessEntityResult<List<BEBuGroup>> retBuGroup = BCFactory.Instance.CreateBCBuGroup().Find(new BEBuGroupCondition() { Id = beRecord.TargetId });
                if (retBuGroup.Status == BusinessStatus.Completed && 0 < retBuGroup.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BEBuGroup entity = retBuGroup.Target[0];
                    // Code and name of the first matching group are appended.
                    beRecord.ProgramDetails += string.Format("{0} {1}", entity.Code, entity.Name);
                }
            }
        }
        /// <summary>
        /// プログラム詳細に本社支社情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveHsDetails(BEExclusiveRecord beRecord)
        {
            // Head office and branch lookup following the same label, 0 check and Find pattern.
            beRecord.ProgramDetails = "本社支社情報 ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // Found through the Hs component with only Id set in its condition.
                BusinessEntityResult<List<BEHs>> retHsRcd = BCFactory.Instance.CreateBCHs().Find(new BEHsCondition() { Id = beRecord.TargetId });
                if (retHsRcd.Status == BusinessStatus.Completed && 0 < retHsRcd.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BEHs entity = retHsRcd.Target[0];
                    // Code and name of the first matching row are appended after the label.
                    beRecord.ProgramDetails += string.Format("{0} {1}", entity.Code, entity.Name);
                }
            }
        }
        /// <summary>
        /// プログラム詳細に資金繰計算項目情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveFinancingItemDetails(BEExclusiveRecord beRecord)
        {
            // Cash-flow-planning item lookup with the usual 0 and Find handling.
            beRecord.ProgramDetails = "資金繰計算項目 ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // Finds by Id on the financing-item component.
                BusinessEntityResult<List<BEFinancingItem>> retFinancingItemRecd = BCFactory.Instance.CreateBCFinancingItem().Find(new BEFinancingItemCondition() { Id = beRecord.TargetId });
                if (retFinancingItemRecd.Status == BusinessStatus.Completed && 0 < retFinancingItemRecd.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BEFinancingItem entity = retFinancingItemRecd.Target[0];
                    // Code and name are both appended for items, while the pattern helper below
                    // appends the name only.
                    beRecord.ProgramDetails += string.Format("{0} {1}", entity.Code, entity.Name);
                }
            }
        }
        /// <summary>
        /// プログラム詳細に資金繰計算パターン(ヘッダ情報)を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveFinancingPatternDetails(BEExclusiveRecord beRecord)
        {
            // Pattern header lookup: patterns are shown by name only, without a code.
            beRecord.ProgramDetails = "資金繰計算パターン ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // The result rows are header entities, not full patterns; only the first row's
                // name is used.
                BusinessEntityResult<List<BEFinancingHeader>> retFinancingPatternRecd = BCFactory.Instance.CreateBCFinancingPattern().Find(new BEFinancingPatternCondition() { Id = beRecord.TargetId });
                if (retFinancingPatternRecd.Status == BusinessStatus.Completed && 0 < retFinancingPatternRecd.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BEFinancingHeader entity = retFinancingPatternRecd.Target[0];
                    // The "{0}" format only converts the name to text, so a pattern named "P"
                    // gives "資金繰計算パターン P".
                    beRecord.ProgramDetails += string.Format("{0}", entity.Name);
                }
            }
        }
        /// <summary>
        /// プログラム詳細にキャッシュ・フロー計算項目情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveCashFlowItemDetails(BEExclusiveRecord beRecord)
        {
            // Cash-flow calculation item lookup, shown by code and name.
            beRecord.ProgramDetails = "キャッシュ・フロー計算項目 ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // Finds by Id on the cash-flow item component.
                BusinessEntityResult<List<BECashFlowItem>> retCashFlowItemRecd = BCFactory.Instance.CreateBCCashFlowItem().Find(new BECashFlowItemCondition() { Id = beRecord.TargetId });
                if (retCashFlowItemRecd.Status == BusinessStatus.Completed && 0 < retCashFlowItemRecd.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BECashFlowItem entity = retCashFlowItemRecd.Target[0];
                    // Code and name are appended as for other item masters.
                    beRecord.ProgramDetails += string.Format("{0} {1}", entity.Code, entity.Name);
                }
            }
        }
        /// <summary>
        /// プログラム詳細にキャッシュ・フローパターン(ヘッダ情報)を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveCashFlowPatternDetails(BEExclusiveRecord beRecord)
        {
            // Cash-flow pattern header lookup, shown by name only, like the financing pattern.
            beRecord.ProgramDetails = "キャッシュ・フローパターン ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // The condition type is the pattern condition while the rows are header entities.
                BusinessEntityResult<List<BECashFlowHeader>> retCashFlowPatternRecd = BCFactory.Instance.CreateBCCashFlowPattern().Find(new BECashFlowPatternCondition() { Id = beRecord.TargetId });
                if (retCashFlowPatternRecd.Status == BusinessStatus.Completed && 0 < retCashFlowPatternRecd.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BECashFlowHeader entity = retCashFlowPatternRecd.Target[0];
                    // Only the header name is appended.
                    beRecord.ProgramDetails += string.Format("{0}", entity.Name);
                }
            }
        }
        /// <summary>
        /// プログラム詳細に試算表パターン情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveTrialBalancePatternDetails(BEExclusiveRecord beRecord)
        {
            // Trial-balance pattern lookup, shown by name only.
            beRecord.ProgramDetails = "試算表パターン ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // Rows are trial-balance headers; the first is used.
                BusinessEntityResult<List<BETrialBalanceHeader>> retTrialBalancePatternRecd = BCFactory.Instance.CreateBCTrialBalancePattern().Find(new BETrialBalancePatternCondition() { Id = beRecord.TargetId });
                if (retTrialBalancePatternRecd.Status == BusinessStatus.Completed && 0 < retTrialBalancePatternRecd.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BETrialBalanceHeader entity = retTrialBalancePatternRecd.Target[0];
                    // Only the header name is appended after the label.
                    beRecord.ProgramDetails += string.Format("{0}", entity.Name);
                }
            }
        }
        /// <summary>
        /// プログラム詳細に決算書パターン情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveFinancialStatementsDetails(BEExclusiveRecord beRecord)
        {
            // Financial-statement pattern lookup, shown by name only.
            beRecord.ProgramDetails = "決算書パターン ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // The condition here is a header condition, unlike the financing and cash-flow
                // pattern lookups.
                BusinessEntityResult<List<BEFinancialStatementsHeader>> retFinancialStatementsPatternRecd = BCFactory.Instance.CreateBCFinancialStatementsPattern().Find(new BEFinancialStatementsHeaderCondition() { Id = beRecord.TargetId });
                if (retFinancialStatementsPatternRecd.Status == BusinessStatus.Completed && 0 < retFinancialStatementsPatternRecd.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BEFinancialStatementsHeader entity = retFinancialStatementsPatternRecd.Target[0];
                    // Only the header name is appended after the label.
                    beRecord.ProgramDetails += string.Format("{0}", entity.Name);
                }
            }
        }
        /// <summary>
        /// プログラム詳細に摘要文情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveRemDetails(BEExclusiveRecord beRecord)
        {
            // Description-text (摘要文) lookup with the usual code and name result.
            beRecord.ProgramDetails = "摘要文 ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // Finds by Id on the Rem component.
                BusinessEntityResult<List<BERem>> retRem = BCFactory.Instance.CreateBCRem().Find(new BERemCondition() { Id = beRecord.TargetId });
                if (retRem.Status == BusinessStatus.Completed && 0 < retRem.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BERem entity = retRem.Target[0];
                    // Appends code and name of the first match.
                    beRecord.ProgramDetails += string.Format("{0} {1}", entity.Code, entity.Name);
                }
            }
        }
        /// <summary>
        /// プログラム詳細に自動仕訳情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveAutoDetails(BEExclusiveRecord beRecord)
        {
            // Automatic-journal lookup with the usual code and name result.
            beRecord.ProgramDetails = "自動仕訳 ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // Finds by Id on the Auto component.
                BusinessEntityResult<List<BEAuto>> retAuto = BCFactory.Instance.CreateBCAuto().Find(new BEAutoCondition() { Id = beRecord.TargetId });
                if (retAuto.Status == BusinessStatus.Completed && 0 < retAuto.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BEAuto entity = retAuto.Target[0];
                    // Appends code and name of the first match.
                    beRecord.ProgramDetails += string.Format("{0} {1}", entity.Code, entity.Name);
                }
            }
        }
        /// <summary>
        /// プログラム詳細に予約伝票情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveReserveDetails(BEExclusiveRecord beRecord)
        {
            // Reserved-slip lookup with the usual code and name result.
            beRecord.ProgramDetails = "予約伝票 ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // Finds by Id on the Reserve component.
                BusinessEntityResult<List<BEReserve>> retReserve = BCFactory.Instance.CreateBCReserve().Find(new BEReserveCondition() { Id = beRecord.TargetId });
                if (retReserve.Status == BusinessStatus.Completed && 0 < retReserve.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BEReserve entity = retReserve.Target[0];
                    // Appends code and name of the first match.
                    beRecord.ProgramDetails += string.Format("{0} {1}", entity.Code, entity.Name);
                }
            }
        }
        /// <summary>
        /// プログラム詳細に税区分情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveTaxClassDetails(BEExclusiveRecord beRecord)
        {
            // Tax-class lookup with the usual code and name result.
            beRecord.ProgramDetails = "税区分 ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // Finds by Id on the tax-class component obtained from the factory.
                BusinessEntityResult<List<BETaxClass>> retTaxClass = BCFactory.Instance.CreateBCTaxClass().Find(new BETaxClassCondition() { Id = beRecord.TargetId });
                if (retTaxClass.Status == BusinessStatus.Completed && 0 < retTaxClass.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BETaxClass entity = retTaxClass.Target[0];
                    // Appends code and name of the first match.
                    beRecord.ProgramDetails += string.Format("{0} {1}", entity.Code, entity.Name);
                }
            }
        }
        /// <summary>
        /// プログラム詳細に配賦パターン情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveAllocationPatternDetails(BEExclusiveRecord beRecord)
        {
            // Allocation-pattern lookup; unlike the pattern headers above, this one shows code and
            // name.
            beRecord.ProgramDetails = "配賦パターン ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // The component is created with new here rather than obtained from BCFactory.
                BusinessEntityResult<List<BEAllocationPattern>> retAllocationPattern = new BCAllocationPattern().Find(new BEAllocationPatternCondition() { Id = beRecord.TargetId });
                if (retAllocationPattern.Status == BusinessStatus.Completed && 0 < retAllocationPattern.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BEAllocationPattern entity = retAllocationPattern.Target[0];
                    // Appends code and name of the first match.
                    beRecord.ProgramDetails += string.Format("{0} {1}", entity.Code, entity.Name);
                }
            }
        }
        /// <summary>
        /// プログラム詳細に伝票エラーメッセージ情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveJournalErrorMessageDetails(BEExclusiveRecord beRecord)
        {
            // Journal error-message lookup with code and name.
            beRecord.ProgramDetails = "伝票エラーメッセージ ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // This component is also created with new instead of through the factory.
                BusinessEntityResult<List<BEJournalErrorMessage>> retJournalErrirMessageDetails = new BCJournalErrorMessage().Find(new BEJournalErrorMessageCondition() { Id = beRecord.TargetId });
                if (retJournalErrirMessageDetails.Status == BusinessStatus.Completed && 0 < retJournalErrirMessageDetails.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BEJournalErrorMessage entity = retJournalErrirMessageDetails.Target[0];
                    // Appends code and name of the first match.
                    beRecord.ProgramDetails += string.Format("{0} {1}", entity.Code, entity.Name);
                }
            }
        }
        /// <summary>
        /// プログラム詳細に会社口座情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveBankAccountDetails(BEExclusiveRecord beRecord)
        {
            // 会社を会社（共通の会社）に置換する
            beRecord.ProgramDetails = Organization.ReplaceCompanyText("会社口座 ");
            // The label was passed through Organization.ReplaceCompanyText before this test, so
            // the word in it can differ from the literal "会社口座 ".
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // The bank component serves three lookups; bank accounts use FindAccount, banks
                // FindBank and branches FindBankBranch.
                BusinessEntityResult<List<BEBankAccount>> retBankInfo = BCFactory.Instance.CreateBCBank().FindAccount(new BEBankAccountCondition() { Id = beRecord.TargetId });
                if (retBankInfo.Status == BusinessStatus.Completed && 0 < retBankInfo.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BEBankAccount entity = retBankInfo.Target[0];
                    // Appends the account's code and name after the adjusted label.
                    beRecord.ProgramDetails += string.Format("{0} {1}", entity.Code, entity.Name);
                }
            }
        }
        /// <summary>
        /// プログラム詳細に金融機関情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveBankDetails(BEExclusiveRecord beRecord)
        {
            // Financial-institution lookup through the same bank component.
            beRecord.ProgramDetails = "金融機関 ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // FindBank with only Id set returns bank rows.
                BusinessEntityResult<List<BEBank>> retBank = BCFactory.Instance.CreateBCBank().FindBank(new BEBankCondition() { Id = beRecord.TargetId });
                if (retBank.Status == BusinessStatus.Completed && 0 < retBank.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BEBank entity = retBank.Target[0];
                    // Appends the bank's code and name.
                    beRecord.ProgramDetails += string.Format("{0} {1}", entity.Code, entity.Name);
                }
            }
        }
        /// <summary>
        /// プログラム詳細に支店情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveBankBranchDetails(BEExclusiveRecord beRecord)
        {
            // Branch lookup through the bank component again.
            beRecord.ProgramDetails = "支店 ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // FindBankBranch with only Id set returns branch rows.
                BusinessEntityResult<List<BEBankBranch>> retBankBranch = BCFactory.Instance.CreateBCBank().FindBankBranch(new BEBankBranchCondition() { Id = beRecord.TargetId });
                if (retBankBranch.Status == BusinessStatus.Completed && 0 < retBankBranch.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BEBankBranch entity = retBankBranch.Target[0];
                    // Appends the branch's code and name.
                    beRecord.ProgramDetails += string.Format("{0} {1}", entity.Code, entity.Name);
                }
            }
        }
        /// <summary>
        /// プログラム詳細に予約科目・補助排他情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveReserveKmkHojoDetails(BEExclusiveRecord beRecord)
        {
            // Here TargetId is an area-user id, not a subject id, and the text names the user who
            // holds the reservation.
            beRecord.ProgramDetails = "予約科目・補助 ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // Get returns one entity, not a list, and is called with false as its second
                // argument; only the status is checked before Target is read.
                BusinessEntityWithLockResult<BEAreaUser> retAreaUser = BCFactory.Instance.CreateBCAreaUser().Get(beRecord.TargetId, false);
                if (retAreaUser.Status == BusinessStatus.Completed)
                {
                    // The user id is appended directly after the label's trailing space, with no
                    // code and name pair.
                    beRecord.ProgramDetails += retAreaUser.Target.UserId;
                }
            }
        }
        /// <summary>
        /// 伝票情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveJournalHeaderDetails(BEExclusiveRecord beRecord)
        {
            // Journal-slip lookup, shown by date and slip number instead of code and name.
            beRecord.ProgramDetails = "伝票 ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // Uses FindHeader_Internal on the internal journal component, with only Id set in
                // the header condition.
                BusinessEntityResult<List<BEJournalHeader>> retHeader = BCFactory.Instance.CreateBCJournalInternal().FindHeader_Internal(new BEJournalHeaderCondition() { Id = beRecord.TargetId });
                if (retHeader.Status == BusinessStatus.Completed && 0 < retHeader.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BEJournalHeader entity = retHeader.Target[0];
                    // Date and Number are formatted with their default string conversion, so the
                    // date's look follows that conversion.
                    beRecord.ProgramDetails += string.Format("{0} {1}", entity.Date, entity.Number);
                }
            }
        }
        /// <summary>
        /// プログラム詳細に部門情報（予算）を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveBudgetDetails(BEExclusiveRecord beRecord)
        {
            // The budget label but the department master: TargetId here is a department id.
            beRecord.ProgramDetails = "予算 ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // Same query as RetrieveBuDetails; only the label set above differs.
                BusinessEntityResult<List<BEBu>> retBu = BCFactory.Instance.CreateBCBu().Find(new BEBuCondition() { Id = beRecord.TargetId });
                if (retBu.Status == BusinessStatus.Completed && 0 < retBu.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BEBu entity = retBu.Target[0];
                    // Appends the department code and name after "予算 ".
                    beRecord.ProgramDetails += string.Format("{0} {1}", entity.Code, entity.Name);
                }
            }
        }
        /// <summary>
        /// プログラム詳細に部門情報（過年度実績）を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrievePastZanDetails(BEExclusiveRecord beRecord)
        {
            // Past-results lock keyed by department id, like the budget lock.
            beRecord.ProgramDetails = "過年度実績 ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // Same department query as the budget and department helpers.
                BusinessEntityResult<List<BEBu>> retBu = BCFactory.Instance.CreateBCBu().Find(new BEBuCondition() { Id = beRecord.TargetId });
                if (retBu.Status == BusinessStatus.Completed && 0 < retBu.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BEBu entity = retBu.Target[0];
                    // Appends the department code and name after "過年度実績 ".
                    beRecord.ProgramDetails += string.Format("{0} {1}", entity.Code, entity.Name);
                }
            }
        }
        /// <summary>
        /// プログラム詳細に経営分析計算項目情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveBusinessAnalysisExpressionDetails(BEExclusiveRecord beRecord)
        {
            // Business-analysis calculation item fetched with Get rather than Find.
            beRecord.ProgramDetails = "経営分析計算項目 ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // Get returns a single entity, not a list, so there is no count check. A Completed
                // status alone is taken to mean Target is set.
                BusinessEntityWithLockResult<BEBusinessAnalysisItem> retBusinessAnalysisItem = BCFactory.Instance.CreateBCBusinessAnalysisExpression().Get(beRecord.TargetId, false);
                if (retBusinessAnalysisItem.Status == BusinessStatus.Completed)
                {
                    BEBusinessAnalysisItem entity = retBusinessAnalysisItem.Target;
                    // Code and name come from the single entity returned by Get.
                    beRecord.ProgramDetails += string.Format("{0} {1}", entity.Code, entity.Name);
                }
            }
        }
        /// <summary>
        /// プログラム詳細にファイル受入パターン情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveFileReceivePatternDetails(BEExclusiveRecord beRecord)
        {
            // File-receive pattern lookup, shown by name only.
            beRecord.ProgramDetails = "ファイル受入パターン ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // Finds by Id on the file-receive pattern component.
                BusinessEntityResult<List<BEFileReceivePattern>> retFileReceivePattern = BCFactory.Instance.CreateBCFileReceivePattern().Find(new BEFileReceivePatternCondition() { Id = beRecord.TargetId });
                if (retFileReceivePattern.Status == BusinessStatus.Completed && 0 < retFileReceivePattern.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BEFileReceivePattern entity = retFileReceivePattern.Target[0];
                    // Only the pattern name is appended.
                    beRecord.ProgramDetails += string.Format("{0}", entity.Name);
                }
            }
        }
        /// <summary>
        /// プログラム詳細に一覧表出力パターン情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveListConditionDetails(BEExclusiveRecord beRecord)
        {
            // Unlike the other helpers, no label is set before this test; each branch writes the
            // whole text itself.
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合は固定で「すべて」
                beRecord.ProgramDetails = "一覧表出力パターン すべて";
                // Returns early with the fixed company-wide text, so the lookup below is skipped
                // for TargetId 0.
                return;
            }
            else
            {
                // Looks up the list-output condition by Id so that its Type can pick the label.
                BusinessEntityResult<List<BEListCondition>> retListCondition = BCFactory.Instance.CreateBCListCondition().Find(new BEListConditionCondition() { Id = beRecord.TargetId });
                if (retListCondition.Status == BusinessStatus.Completed && 0 < retListCondition.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BEListCondition entity = retListCondition.Target[0];

                    // 種別
                    if (entity.Type == ListConditionType.Bumon)
                    {
                        // Only these three types set a label; for any other type the name below is
                        // appended to whatever ProgramDetails held on entry.
                        beRecord.ProgramDetails = "部門別一覧表パターン ";
                    }
                    else if (entity.Type == ListConditionType.Tekiyo)
                    {
                        beRecord.ProgramDetails = "摘要一覧表パターン ";
                    }
                    else if (entity.Type == ListConditionType.KyotsuHojo)
                    {
                        beRecord.ProgramDetails = "共通補助一覧表パターン ";
                    }

                    // With type Bumon and name "P1" the result is "部門別一覧表パターン P1".
                    beRecord.ProgramDetails += string.Format("{0}", entity.Name);
                    // Returning here keeps the fallback text below from replacing the found label
                    // and name.
                    return;
                }

                //表示しているのにデータが存在しない場合
                beRecord.ProgramDetails = "一覧表出力パターン";
            }
        }
        /// <summary>
        /// プログラム詳細に帳票タイトル情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveTitleSetDetails(BEExclusiveRecord beRecord)
        {
            // Report-title lookup, shown by name only.
            beRecord.ProgramDetails = "帳票タイトル ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // The title-set component is created with new instead of through the factory.
                BusinessEntityResult<List<BETitleSet>> retTitleSet = new BCTitleSet().Find(new BETitleSetCondition() { Id = beRecord.TargetId });
                if (retTitleSet.Status == BusinessStatus.Completed && 0 < retTitleSet.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BETitleSet entity = retTitleSet.Target[0];
                    // Only the title-set name is appended.
                    beRecord.ProgramDetails += string.Format("{0}", entity.Name);
                }
            }
        }

        /// <summary>
        /// プログラム詳細に評価勘定の出力方法情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveValuationOutDetails(BEExclusiveRecord beRecord)
        {
            // Valuation-output lookup: the appended text comes from the entry's book type, not
            // from a code or name.
            beRecord.ProgramDetails = "評価勘定の出力方法 ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // Finds by Id on the valuation-output component; only the first row's BookType is
                // used.
                BusinessEntityResult<List<BEValuationOut>> retValuationOut = BCFactory.Instance.CreateBCValuationOut().Find(new BEValuationOutCondition() { Id = beRecord.TargetId });
                if (retValuationOut.Status == BusinessStatus.Completed && 0 < retValuationOut.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BEValuationOut entity = retValuationOut.Target[0];
                    // The switch has no default, so a book type not listed leaves just the label
                    // "評価勘定の出力方法 ".
                    switch (entity.BookType)
                    {
                        // Each case appends a fixed report name for its book type.
                        case BookType.TotalBalance:
                            {
                                beRecord.ProgramDetails += "合計残高試算表";
                                break;
                            }
                        case BookType.FinancialReports:
                            {
                                // The text depends on the running application type; when it is
                                // neither Account nor Hp nothing is appended for this book type.
                                if (ApplicationInfo.Type == ApplicationType.Account)
                                {
                                    beRecord.ProgramDetails += "決算書（報告式）";
                                }
                                else if (ApplicationInfo.Type == ApplicationType.Hp)
                                {
                                    beRecord.ProgramDetails += "病院会計準則の決算書（報告式）";
                                }
                                break;
                            }
                        // The account-form statement has one text for all application types.
                        case BookType.FinancialAccount:
                            {
                                beRecord.ProgramDetails += "決算書（勘定式）";
                                break;
                            }
                        case BookType.FinancialCompare:
                            {
                                // Same application-type split as the report-form case, here for
                                // the comparison form.
                                if (ApplicationInfo.Type == ApplicationType.Account)
                                {
                                    beRecord.ProgramDetails += "決算書（比較式）";
                                }
                                else if (ApplicationInfo.Type == ApplicationType.Hp)
                                {
                                    beRecord.ProgramDetails += "病院会計準則の決算書（比較式）";
                                }
                                break;
                            }
                        // Each of the remaining cases appends one fixed text.
                        case BookType.XBRLFS:
                            {
                                beRecord.ProgramDetails += "FR形式XBRL出力";
                                break;
                            }
                        case BookType.SettlementOfAccounts:
                            {
                                beRecord.ProgramDetails += "決算届";
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// プログラム詳細に手数料区分情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveFeeClassDetails(BEExclusiveRecord beRecord)
        {
            // Fee-class lookup, shown by name only.
            beRecord.ProgramDetails = "手数料区分 ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // The fee-class component is created with new instead of through the factory.
                BusinessEntityResult<List<BEFeeClass>> ret = new BCFeeClass().Find(new BEFeeClassCondition() { Id = beRecord.TargetId });
                if (ret.Status == BusinessStatus.Completed && 0 < ret.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BEFeeClass entity = ret.Target[0];
                    // The name is appended with no code and no format call.
                    beRecord.ProgramDetails += entity.Name;
                }
            }
        }

        /// <summary>
        /// プログラム詳細に入出金口座設定情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveEBBankSettingDetails(BEExclusiveRecord beRecord)
        {
            // Deposit and withdrawal account-setting lookup, shown by its bank information text.
            beRecord.ProgramDetails = "入出金口座設定 ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // The component is created with new and queried by Id.
                BusinessEntityResult<List<BEEBBankSetting>> ret = new BCEBBankSetting().Find(new BEEBBankSettingCondition() { Id = beRecord.TargetId });
                if (ret.Status == BusinessStatus.Completed && 0 < ret.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BEEBBankSetting entity = ret.Target[0];
                    // Only the exact Environment.NewLine sequence becomes a space, so multi-line
                    // bank information is shown on one line; any other line-break form in the
                    // stored text is left as it is.
                    beRecord.ProgramDetails += entity.EBBankInformation.Replace(Environment.NewLine, " ");
                }
            }
        }

        /// <summary>
        /// プログラム詳細に入出金仕訳設定情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveEBJournalSettingDetails(BEExclusiveRecord beRecord)
        {
            // Deposit and withdrawal journal-setting lookup, shown by three fields.
            beRecord.ProgramDetails = "入出金仕訳設定 ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // The component is created with new and queried by Id.
                BusinessEntityResult<List<BEEBJournalSetting>> ret = new BCEBJournalSetting().Find(new BEEBJournalSettingCondition() { Id = beRecord.TargetId });
                if (ret.Status == BusinessStatus.Completed && 0 < ret.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BEEBJournalSetting entity = ret.Target[0];
                    // Sender name, EDI information and summary are joined by single spaces, so an
                    // empty field leaves two spaces in a row.
                    beRecord.ProgramDetails += string.Format("{0} {1} {2}", entity.SenderName, entity.EDIInformation, entity.Summary);
                }
            }
        }

        /// <summary>
        /// プログラム詳細に達人シリーズ連動項目情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveTsConnectionItemDetails(BEExclusiveRecord beRecord)
        {
            // Tatsujin-series link item lookup, shown by name only.
            beRecord.ProgramDetails = "達人シリーズ連動項目 ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // Created with new; the check below is written Count > 0, which is the same test
                // as 0 < Count in the other helpers.
                BusinessEntityResult<List<BETsConnectionItem>> ret = new BCTsConnectionItem().Find(new BETsConnectionItemCondition() { Id = beRecord.TargetId });
                if (ret.Status == BusinessStatus.Completed && ret.Target.Count > 0)
                {
                    // 一致したコードのレコードあり
                    BETsConnectionItem entity = ret.Target[0];
                    // Only the item name is appended.
                    beRecord.ProgramDetails += entity.Name;
                }
            }
        }

        /// <summary>
        /// プログラム詳細に外貨情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveForeignCurrencyDetails(BEExclusiveRecord beRecord)
        {
            // Foreign-currency lookup through the factory, shown by code and name.
            beRecord.ProgramDetails = "外貨 ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // Finds by Id with only Id set.
                BusinessEntityResult<List<BEForeignCurrency>> ret = BCFactory.Instance.CreateBCForeignCurrency().Find(new BEForeignCurrencyCondition() { Id = beRecord.TargetId });
                if (ret.Status == BusinessStatus.Completed && 0 < ret.Target.Count)
                {
                    // 一致したコードのレコードあり
                    BEForeignCurrency entity = ret.Target[0];
                    // Appends the currency's code and name.
                    beRecord.ProgramDetails += string.Format("{0} {1}", entity.Code, entity.Name);
                }
            }
        }

        /// <summary>
        /// プログラム詳細に為替レート情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveExchangeRateDetails(BEExclusiveRecord beRecord)
        {
            // Exchange-rate lookup, shown by code and name.
            beRecord.ProgramDetails = "為替レート ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // The component is created with new and queried by Id.
                BusinessEntityResult<List<BEExchangeRate>> ret = new BCExchangeRate().Find(new BEExchangeRateCondition() { Id = beRecord.TargetId });
                if (ret.Status == BusinessStatus.Completed && ret.Target.Count > 0)
                {
                    // 一致したコードのレコードあり
                    BEExchangeRate entity = ret.Target[0];
                    // Appends the rate's code and name.
                    beRecord.ProgramDetails += string.Format("{0} {1}", entity.Code, entity.Name);
                }
            }
        }

        /// <summary>
        /// プログラム詳細に為替換算パターン情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveExchangePatternDetails(BEExclusiveRecord beRecord)
        {
            // Exchange-conversion pattern lookup, shown by code and name.
            beRecord.ProgramDetails = "為替換算パターン ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // The component is created with new and queried by Id.
                BusinessEntityResult<List<BEExchangePattern>> ret = new BCExchangePattern().Find(new BEExchangePatternCondition() { Id = beRecord.TargetId });
                if (ret.Status == BusinessStatus.Completed && ret.Target.Count > 0)
                {
                    // 一致したコードのレコードあり
                    BEExchangePattern entity = ret.Target[0];
                    // Appends the pattern's code and name.
                    beRecord.ProgramDetails += string.Format("{0} {1}", entity.Code, entity.Name);
                }
            }
        }

        /// <summary>
        /// プログラム詳細に予算区分情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveBudgetClassDetails(BEExclusiveRecord beRecord)
        {
            // Budget-class lookup, shown by name only.
            beRecord.ProgramDetails = "予算区分 ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // The first row's Name is appended inside the check, with no local entity
                // variable.
                BusinessEntityResult<List<BEBudgetClass>> ret = BCFactory.Instance.CreateBCBudgetClass().Find(new BEBudgetClassCondition() { Id = beRecord.TargetId }); 
                if (ret.Status == BusinessStatus.Completed && ret.Target.Count > 0)
                {
                    // 一致したコードのレコードあり
                    beRecord.ProgramDetails += ret.Target[0].Name;
                }
            }
        }

        /// <summary>
        /// プログラム詳細にほのぼのNext受入設定情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveHnReceiveMatchingDetails(BEExclusiveRecord beRecord)
        {
            // １レコードのみのため、詳細は固定
            beRecord.ProgramDetails = "ほのぼのNEXT受入設定 すべて";
        }

        /// <summary>
        /// プログラム詳細に予実データの計算項目情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveAllocationCalculatedItemDetails(BEExclusiveRecord beRecord)
        {
            // There is no TargetId-0 branch here, so an id of 0 is sent to Find like any other id,
            // and the bare label remains if nothing matches.
            beRecord.ProgramDetails = "実績計算項目 ";
            // The component is created with new and queried by Id.
            BusinessEntityResult<List<BEAllocationCalculatedItem>> ret = new BCAllocationCalculatedItem().Find(new BEAllocationCalculatedItemCondition() { Id = beRecord.TargetId });
            if (ret.Status == BusinessStatus.Completed && ret.Target.Count > 0)
            {
                // 一致したコードのレコードあり
                BEAllocationCalculatedItem entity = ret.Target[0];
                // Appends the item's code and name when found.
                beRecord.ProgramDetails += string.Format("{0} {1}", entity.Code, entity.Name);
            }
        }

        /// <summary>
        /// プログラム詳細に配賦基準情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveAllocationBasisDetails(BEExclusiveRecord beRecord)
        {
            // Allocation-basis lookup with the usual 0 and Find handling.
            beRecord.ProgramDetails = "配賦基準 ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // The component is created with new and queried by Id.
                BusinessEntityResult<List<BEAllocationBasis>> ret = new BCAllocationBasis().Find(new BEAllocationBasisCondition() { Id = beRecord.TargetId });
                if (ret.Status == BusinessStatus.Completed && ret.Target.Count > 0)
                {
                    // 一致したコードのレコードあり
                    BEAllocationBasis entity = ret.Target[0];
                    // Appends the basis code and name.
                    beRecord.ProgramDetails += string.Format("{0} {1}", entity.Code, entity.Name);
                }
            }
        }

        /// <summary>
        /// プログラム詳細に経営分析表計算項目情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveMcaBusinessAnalysisCalculationItemDetails(BEExclusiveRecord beRecord)
        {
            // Business-analysis-table calculation item, fetched with Get like the other
            // single-entity lookups.
            beRecord.ProgramDetails = "経営分析表計算項目 ";
            if (beRecord.TargetId == 0)
            {
                // 会社共通の場合
                beRecord.ProgramDetails += "すべて";
            }
            else
            {
                // Like the other Get-based lookups, only a Completed status is checked before Target
                // is read.
                BusinessEntityWithLockResult<BEMcaBusinessAnalysisCalculationItem> ret = BCFactory.Instance.CreateBCMcaBusinessAnalysisCalculationItem().Get(beRecord.TargetId, false);
                if (ret.Status == BusinessStatus.Completed)
                {
                    // Code and name are read straight from ret.Target with no local variable.
                    beRecord.ProgramDetails += string.Format("{0} {1}", ret.Target.Code, ret.Target.Name);
                }
            }
        }

        /// <summary>
        /// プログラム詳細に月別自動付番カウンタの情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private void RetrieveJournalNumberDetails(BEExclusiveRecord beRecord)
        {
            // Two lookups in a row: the journal-number row gives a department id, and that
            // department's code and name end the text.
            beRecord.ProgramDetails = "月別自動付番カウンタ ";

            // Here the test is for Error, a null Target or an empty list, not for Completed, so
            // any other status with rows lets the code go on; there is also no TargetId-0 branch.
            BusinessEntityResult<List<BEJournalNumber>> beRetJournalNumberResult = new BCJournalNumber().Find(new BEJournalNumberCondition() { Id = beRecord.TargetId });
            if ((beRetJournalNumberResult.Status == BusinessStatus.Error) || (beRetJournalNumberResult.Target == null) || (beRetJournalNumberResult.Target.Count == 0))
            {
                // Early return leaves just the label "月別自動付番カウンタ ".
                return;
            }

            // The department is found by the BuId of the first journal-number row, using a BCBu
            // created with new.
            BusinessEntityResult<List<BEBu>> beRetBuResult = new BCBu().Find(new BEBuCondition() { Id = beRetJournalNumberResult.Target[0].BuId });
            if ((beRetBuResult.Status == BusinessStatus.Error) || (beRetBuResult.Target == null) || (beRetBuResult.Target.Count == 0))
            {
                // A missing department also leaves only the label.
                return;
            }

            // With department code "10" and name "Sales" the text is "月別自動付番カウンタ 10 Sales".
            beRecord.ProgramDetails += string.Format("{0} {1}", beRetBuResult.Target[0].Code, beRetBuResult.Target[0].Name);
        }

        /// <summary>
        /// プログラム詳細にMoneyLook銀行口座設定情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private string GetProgramDetailsMLBankSetting(BEExclusiveRecord beRecord)
        {
            // Builds and returns the text instead of setting it on the record; the caller assigns
            // it.
            StringBuilder sbProgramDetails = new StringBuilder();

            // Label plus a trailing space, the same spacing the other helpers use.
            sbProgramDetails.AppendFormat("{0} ", "MoneyLook銀行口座設定");

            // 口座共通の場合
            if (beRecord.TargetId == 0)
            {
                // TargetId 0 returns "MoneyLook銀行口座設定 すべて" at once.
                sbProgramDetails.Append("すべて");
                return sbProgramDetails.ToString();
            }

            // The condition sets SystemId, not Id, so TargetId is matched against that field.
            BusinessEntityResult<List<BEMLBankSetting>> ret = BCFactory.Instance.CreateBCMLBankSetting().Find(new BEMLBankSettingCondition() { SystemId = beRecord.TargetId });
            if (ret.Status == BusinessStatus.Completed && ret.Target.Count > 0)
            {
                BEMLBankSetting beBankSetting = ret.Target[0];
                // Bank name, branch name, deposit type and number are joined by spaces; the
                // deposit type is turned into display text through Tool.GetEnumFieldText with
                // AccountKind.
                sbProgramDetails.AppendFormat("{0} {1} {2} {3}", beBankSetting.BankName, beBankSetting.BranchName,
                                                Tool.GetEnumFieldText<AccountKind>(beBankSetting.DepositType), beBankSetting.Number);
            }

            // When nothing is found the result is the label with its trailing space and nothing
            // after it.
            return sbProgramDetails.ToString();
        }

        /// <summary>
        /// プログラム詳細にMoneyLookカード口座設定情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private string GetProgramDetailsMLCardSetting(BEExclusiveRecord beRecord)
        {
            // Card-account counterpart of the bank-setting helper, with the same shape.
            StringBuilder sbProgramDetails = new StringBuilder();

            sbProgramDetails.AppendFormat("{0} ", "MoneyLookカード口座設定");

            // 口座共通の場合
            if (beRecord.TargetId == 0)
            {
                // TargetId 0 returns "MoneyLookカード口座設定 すべて".
                sbProgramDetails.Append("すべて");
                return sbProgramDetails.ToString();
            }

            // Matched on SystemId, as in the bank-setting helper.
            BusinessEntityResult<List<BEMLCardSetting>> ret = BCFactory.Instance.CreateBCMLCardSetting().Find(new BEMLCardSettingCondition() { SystemId = beRecord.TargetId });
            if (ret.Status == BusinessStatus.Completed && ret.Target.Count > 0)
            {
                BEMLCardSetting beCardSetting = ret.Target[0];
                // Type and Name are joined by a space; Type is formatted with its default string
                // conversion, not through Tool.GetEnumFieldText.
                sbProgramDetails.AppendFormat("{0} {1}",beCardSetting.Type,beCardSetting.Name);
            }

            // The label alone is returned when the lookup fails or finds nothing.
            return sbProgramDetails.ToString();
        }

        /// <summary>
        /// プログラム詳細に決算届パターン情報を検索して入れる
        /// </summary>
        /// <param name="beRecord"></param>
        private string GetProgramDetailsMcaFinancialDeliverablesPattern(BEExclusiveRecord beRecord)
        {
            // TargetId 0 returns "決算届パターン すべて" with no lookup.
            if (beRecord.TargetId == 0)
            {
                return string.Format("{0} {1}", "決算届パターン", "すべて");
            }
            BusinessEntityWithLockResult<BEMcaFinancialDeliverablesPattern> retMcaFinancialDeliverablesPattern;
            // Get with false as its second argument returns one pattern entity, whose Header holds
            // the name.
            retMcaFinancialDeliverablesPattern = BCFactory.Instance.CreateBCMcaFinancialDeliverablesPattern().Get(beRecord.TargetId, false);
            // If the lookup is not Completed, strName stays empty. The result is then "決算届パターン " with
            // a trailing space and no name.
            string strName = string.Empty;
            if (retMcaFinancialDeliverablesPattern.Status == BusinessStatus.Completed)
            {
                // This relies on Header being set whenever the status is Completed.
                strName = retMcaFinancialDeliverablesPattern.Target.Header.Name;
            }
            return string.Format("{0} {1}", "決算届パターン", strName);
        }
    }
}
