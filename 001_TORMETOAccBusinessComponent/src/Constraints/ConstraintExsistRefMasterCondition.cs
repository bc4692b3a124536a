/*
 * Checks that the master records referenced by an accounting report's 条件指示 or 印刷指示 still exist,
 * and raises constraint error 007 when one does not. The constructor fixes which kind of master to
 * check and which condition label goes into the message. Check casts the method context to
 * BCReportMethodContext, reads its BEAccCondition and dispatches to one private check method. Each
 * check method asks the context to retrieve the record and returns true on success or when nothing
 * was specified. On failure it stores the item label in m_ErrorName before returning false, so
 * Check can format the message from that shared field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.Menu;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
    /// <summary>
    /// 参照マスタの存在チェック
    /// 条件指示 or 印刷指示
    /// </summary>
    internal class ConstraintExsistRefMasterCondition : IBusinessConstraint
    {
        /// <summary>
        /// Formatted with the condition label and the failing item label; for example 条件指示 and 部門
        /// give 条件指示の [部門] は存在しません。
        /// </summary>
        private const string ErrorMessage = "{0}の [{1}] は存在しません。";
        /// <summary>
        /// Written by a check method just before it returns false, and read by Check only on that
        /// path; it is instance state, so it holds whatever label the last failing check set.
        /// </summary>
        private string m_ErrorName = string.Empty;
        /// <summary>
        /// Selects which master Check validates; Bu and BuAndBuGroup share CheckBu, which reads
        /// this value again to decide whether a group ID is tested against BuGroup.
        /// </summary>
        public enum CheckType
        {
            /// <summary>部門</summary>
            Bu,
            /// <summary>部門 + 部門グループ</summary>
            BuAndBuGroup,
            /// <summary>勘定科目</summary>
            Kmk,
            /// <summary>補助科目</summary>
            Hojo,
            /// <summary>共通補助科目</summary>
            CommonHojo,
            /// <summary>税区分</summary>
            TaxClass,
            /// <summary>会社口座</summary>
            BankAccount,
            /// <summary>振込先</summary>
            BankTransfer,
            /// <summary>振込先(複数)</summary>
            BankTransferList,
            /// <summary>外貨</summary>
            ForeignCurrency,
            /// <summary>勘定科目(複数)</summary>
            KmkList,            
            /// <summary>外貨(複数)</summary>
            ForeignCurrencyList,
            /// <summary>キャッシュ・フロー項目</summary>            
            CashFlowItem,
            /// <summary>資金繰計算項目</summary>            
            FinancingItem,
            /// <summary>科目・補助</summary>
            KmkHojoList,
            /// <summary>部門(複数)</summary>
            BuList
        }

        /// <summary>
        /// Chooses only the label placed at the front of the error message; it does not change what
        /// is checked.
        /// </summary>
        public enum ConditionType
        {
            /// <summary>条件指示</summary>
            Condition,
            /// <summary>印刷指示</summary>
            OutputCondition
        }

        readonly CheckType m_CheckType;
        readonly ConditionType m_ConditionType;
        /// <summary>
        /// Set once by the constructor from the ConditionType; only the two defined values assign
        /// it.
        /// </summary>
        readonly string m_TargetConditonName;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConstraintExsistRefMasterCondition(CheckType type, ConditionType conditionType)
        {
            m_CheckType = type;
            m_ConditionType = conditionType;
            // Maps the condition kind to its display label, which is the only use of
            // conditionType.
            switch (m_ConditionType)
            {
                case ConditionType.Condition: m_TargetConditonName = "条件指示"; break;
                case ConditionType.OutputCondition: m_TargetConditonName = "印刷指示"; break;
            }
        }
        /// <summary>
        /// チェック
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            // Expects a BCReportMethodContext whose Condition is a BEAccCondition; the checks read
            // the specified IDs from that condition and the retrieved masters from the context.
            var context = methodContext as BCReportMethodContext;
            var condition = context.Condition as BEAccCondition;
            // Each case returns early when its check passes; a failing check breaks out, so the
            // single error call below runs with the label that check stored.
            switch (m_CheckType)
            {
                case CheckType.Bu:
                case CheckType.BuAndBuGroup:
                    if (CheckBu(context, condition))
                        return;
                    break;
                case CheckType.Kmk:
                    if (CheckKmk(context, condition))
                        return;
                    break;
                case CheckType.Hojo:
                    if (CheckHojo(context, condition))
                        return;
                    break;
                case CheckType.CommonHojo:
                    if (CheckCommonHojo(context, condition))
                        return;
                    break;
                case CheckType.TaxClass:
                    if (CheckTaxClass(context, condition))
                        return;
                    break;
                case CheckType.BankAccount:
                    if (CheckBankAccount(context))
                        return;
                    break;
                case CheckType.BankTransfer:
                    if (CheckBankTransfer(context))
                        return;
                    break;
                case CheckType.BankTransferList:
                    if (CheckBankTransferList(context))
                        return;
                    break;
                case CheckType.ForeignCurrency:
                    if (CheckForeignCurrency(context, condition))
                        return;
                    break;
                case CheckType.KmkList:
                    if (CheckKmkList(context, condition))
                        return;
                    break;
                case CheckType.ForeignCurrencyList:
                    if (CheckForeignCurrencyList(context, condition))
                        return;
                    break;
                case CheckType.CashFlowItem:
                    if (CheckCashFlowItem(context))
                        return;
                    break;
                case CheckType.FinancingItem:
                    if (CheckFinancingItem(context))
                        return;
                    break;
                case CheckType.KmkHojoList:
                    if (CheckKmkHojoList(context, condition))
                        return;
                    break;
                case CheckType.BuList:
                    if (CheckBuList(context, condition))
                        return;
                    break;
            }
            // Registers error 007 on the method context; reached only after a check returned false
            // and set m_ErrorName.
            methodContext.SetConstraintError("007", string.Format(ErrorMessage, m_TargetConditonName, m_ErrorName));
        }

        /// <summary>
        /// 振込先が存在するかチェックします。
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        bool CheckBankTransfer(BCReportMethodContext context)
        {
            // The return value of the retrieval is not consulted here; only whether
            // BankTransferList ends up non-null decides the result.
            context.RetrieveBankTransferList();
            if (context.BankTransferList != null)
                return true;
            else
            {
                m_ErrorName = "振込先";
                return false;
            }
        }

        /// <summary>
        /// 振込先が存在するかチェックします。
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        bool CheckBankTransferList(BCReportMethodContext context)
        {
            // A failed retrieval and a null list produce the same 振込先 error, so the message does
            // not tell them apart.
            if (!context.RetrieveBankTransferList())
            {
                m_ErrorName = "振込先";
                return false;
            }

            if (context.BankTransferList != null)
                return true;
            else
            {
                m_ErrorName = "振込先";
                return false;
            }

        }

        /// <summary>
        /// 会社口座が存在するかチェックします。
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        bool CheckBankAccount(BCReportMethodContext context)
        {
            context.RetrieveBankAccount();
            if (context.BankAccount != null)
                return true;
            else
            {
                // The label passes through Organization.ReplaceCompanyText before it is stored, so
                // the message uses the text that call returns rather than the literal.
                m_ErrorName = Organization.ReplaceCompanyText("会社口座");
                return false;
            }
        }

        /// <summary>
        /// 税区分が存在するかチェックします。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        bool CheckTaxClass(BCReportMethodContext context, BEAccCondition condition)
        {
            // A tax ID of zero or below means no tax class was specified, so there is nothing to
            // look up and the check passes.
            if (condition.Tax <= 0)
                return true;

            // The company is retrieved before the tax class, the same order used by the 補助科目 and
            // 部門 checks.
            context.RetrieveComp();
            context.RetrieveTaxClass();
            if (context.TaxClass != null)
                return true;
            else
            {
                m_ErrorName = "税区分";
                return false;
            }
        }

        /// <summary>
        /// 補助科目が存在するかチェックします。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        bool CheckHojo(BCReportMethodContext context, BEAccCondition condition)
        {
            // Zero or below means no sub-account was given, so the check passes without touching
            // the context.
            if (condition.Hojo <= 0)
                return true;

            context.RetrieveComp();
            context.RetrieveHojo();
            if (context.Hojo != null)
                return true;
            else
            {
                m_ErrorName = "補助科目";
                return false;
            }
        }

        /// <summary>
        /// 共通補助科目が存在するかチェックします。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        bool CheckCommonHojo(BCReportMethodContext context, BEAccCondition condition)
        {
            // Uses the same Hojo ID as CheckHojo, but looks the ID up in the common sub-account
            // list instead.
            if (condition.Hojo <= 0)
                return true;

            context.RetrieveComp();
            context.RetrieveCommonHojo();
            // An empty list counts as missing and is reported with the same 補助科目 label as
            // CheckHojo.
            if (context.CommonHojoList != null
                && context.CommonHojoList.Count > 0)
                return true;
            else
            {
                m_ErrorName = "補助科目";
                return false;
            }
        }

        /// <summary>
        /// 勘定科目が存在するかチェックします。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        bool CheckKmk(BCReportMethodContext context, BEAccCondition condition)
        {
            if (condition.Kmk <= 0)
                return true;

            // Success needs both a true result from RetrieveKmk and a non-null Kmk; either one
            // failing reports 勘定科目.
            if (context.RetrieveKmk()
                && context.Kmk != null)
                return true;
            else
            {
                m_ErrorName = "勘定科目";
                return false;
            }
        }

        /// <summary>
        /// 部門が存在するかチェックします。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        bool CheckBu(BCReportMethodContext context, BEAccCondition condition)
        {
            // Only a BuId of exactly 0 counts as unspecified; any other value, negatives included,
            // goes on to the lookup.
            if (condition.BuCondition.BuId == 0)
                return true; // 指定なし

            context.RetrieveComp();
            // With department management off for the company, a given department ID is accepted
            // without any lookup.
            if (context.Comp.BuManageMode == BuManageMode.NotManage)
                return true; //部門管理オフ

            // チェック対象部門
            context.RetrieveBu(condition.BuCondition);
            // In Bu mode the IsGroup flag is ignored and only Bu is tested. In BuAndBuGroup mode a
            // group ID is tested against BuGroup and any other ID against Bu.
            if (m_CheckType == CheckType.Bu)
            {
                // 部門のみ
                if (context.Bu != null)
                    return true;
                else
                    m_ErrorName = "部門";
            }
            else
            {
                // 部門 + 部門グループ
                if (condition.BuCondition.IsGroup)
                {
                    if (context.BuGroup != null)
                        return true;
                    else
                        m_ErrorName = "部門グループ";
                }
                else
                {
                    if (context.Bu != null)
                        return true;
                    else
                        m_ErrorName = "部門";
                }
            }

            // Reached only after one of the branches above stored a label.
            return false;
        }

        /// <summary>
        /// 外貨が存在するかチェックします。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        bool CheckForeignCurrency(BCReportMethodContext context, BEAccCondition condition)
        {
            // Zero or below means no currency was given; otherwise both the retrieval result and
            // the loaded currency must be present.
            if (condition.ForeignCurrency <= 0)
                return true;

            if (context.RetrieveForeignCurrency()
                && context.ForeignCurrency != null)
                return true;
            else
            {
                m_ErrorName = "外貨";
                return false;
            }
        }

        /// <summary>
        /// 科目のリストが存在するかチェックします。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        bool CheckKmkList(BCReportMethodContext context, BEAccCondition condition)
        {
            // An empty KmkList means no accounts were chosen.
            if (condition.KmkList.Count == 0)
                return true;

            // Any non-empty result passes, so three requested accounts with one found still
            // succeed; only an empty or failed retrieval reports 勘定科目.
            if (context.RetrieveKmkList_InCollection()
                && context.KmkList != null
                && context.KmkList.Count > 0)
                return true;
            else
            {
                m_ErrorName = "勘定科目";
                return false;
            }
        }

        /// <summary>
        /// 外貨のリストが存在するかチェックします。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        bool CheckForeignCurrencyList(BCReportMethodContext context, BEAccCondition condition)
        {
            if (condition.ForeignCurrencyList.Count == 0)
                return true;

            // Same rule as CheckKmkList: finding at least one currency is enough.
            if (context.RetrieveForeignCurrencyList_InCollection()
                && context.ForeignCurrencyList != null
                && context.ForeignCurrencyList.Count > 0)
                return true;
            else
            {
                m_ErrorName = "外貨";
                return false;
            }
        }

        /// <summary>
        /// キャッシュ・フロー項目が存在するかチェックします。
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        bool CheckCashFlowItem(BCReportMethodContext context)
        {
            // There is no unspecified case here; the method retrieves every time and fails when
            // CashFlowItem stays null.
            context.RetrieveCashFlowItem();
            if (context.CashFlowItem != null)
                return true;
            else
            {
                m_ErrorName = "キャッシュ・フロー項目";
                return false;
            }
        }

        /// <summary>
        /// 資金繰計算項目が存在するかチェックします。
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        bool CheckFinancingItem(BCReportMethodContext context)
        {
            // As in the cash flow check, nothing is skipped: a null FinancingItem after retrieval
            // fails.
            context.RetrieveFinancingItem();
            if (context.FinancingItem != null)
                return true;
            else
            {
                m_ErrorName = "資金繰計算項目";
                return false;
            }
        }

        /// <summary>
        /// 科目・補助のリストが存在するかチェックします。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        bool CheckKmkHojoList(BCReportMethodContext context, BEAccCondition condition)
        {
            // An empty list passes. Otherwise accounts are validated before sub-accounts; a
            // failure in the account step returns without checking sub-accounts and leaves the
            // 勘定科目 label.
            if (condition.KmkHojoConditionList.Count == 0)
                return true;

            if (!CheckKmkHojoList_Kmk(context, condition.KmkHojoConditionList))
                return false;

            if (!CheckKmkHojoList_Hojo(context, condition.KmkHojoConditionList))
                return false;

            return true;
        }

        /// <summary>
        /// 科目・補助リストの科目が存在するかチェックします。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="kmkHojoConditionList"></param>
        /// <returns></returns>
        private bool CheckKmkHojoList_Kmk(BCReportMethodContext context, List<KmkHojoCondition> kmkHojoConditionList)
        {
            // Every distinct account ID must be found, because the retrieved list must be exactly
            // as long as the ID list. For entries (10,1), (10,2) and (20,none) the IDs are 10 and
            // 20, so two accounts must come back.
            List<int> kmkIdList = GetKmkIdList(kmkHojoConditionList);
            if (context.RetrieveKmkList_InCollection(kmkIdList)
                && context.KmkList != null
                && context.KmkList.Count == kmkIdList.Count)
                return true;
            else
            {
                m_ErrorName = "勘定科目";
                return false;
            }
        }

        /// <summary>
        /// 科目・補助リストから科目IDを抽出します。
        /// </summary>
        /// <param name="kmkHojoConditionList"></param>
        /// <returns></returns>
        private List<int> GetKmkIdList(List<KmkHojoCondition> kmkHojoConditionList)
        {
            // Distinct keeps repeated account IDs from inflating the expected count, since several
            // entries can share one account.
            return kmkHojoConditionList.Select(kmkHojo => kmkHojo.KmkId).Distinct().ToList();
        }
        /// <summary>
        /// 科目・補助リストの補助が存在するかチェックします。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="kmkHojoConditionList"></param>
        /// <returns></returns>
        private bool CheckKmkHojoList_Hojo(BCReportMethodContext context, List<KmkHojoCondition> kmkHojoConditionList)
        {
            // Only entries with HasSetHojo contribute, and the found count must equal the count of
            // distinct sub-account IDs.
            List<int> hojoIdList = GetHojoIdList(kmkHojoConditionList);
            if (context.RetrieveHojoList_InCollection(hojoIdList)
                && context.HojoList != null
                && context.HojoList.Count == hojoIdList.Count)
                return true;
            else
            {
                m_ErrorName = "補助科目";
                return false;
            }
        }

        /// <summary>
        /// 科目・補助リストから補助IDを抽出します。
        /// </summary>
        /// <param name="kmkHojoConditionList"></param>
        /// <returns></returns>
        private List<int> GetHojoIdList(List<KmkHojoCondition> kmkHojoConditionList)
        {
            // The lookup indexer returns an empty sequence when no entry has HasSetHojo true, so
            // the list is then empty and no exception is thrown.
            return kmkHojoConditionList.ToLookup(kmkHojo => kmkHojo.HasSetHojo)[true]
                                                    .Select(kmkHojo => kmkHojo.HojoId)
                                                    .Distinct()
                                                    .ToList();
        }

        /// <summary>
        /// 部門のリストが存在するかチェックします。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        bool CheckBuList(BCReportMethodContext context, BEAccCondition condition)
        {
            if (condition.BuList.Count == 0)
                return true; // 指定なし

            // Passes only when the retrieved count equals the number of requested entries. Three
            // requested and three found pass; three requested and two found report 部門. Unlike
            // CheckBu, there is no department-management mode test here.
            if (context.RetrieveBuList_InCollection()
                && context.BuList != null
                && context.BuList.Count == condition.BuList.Count)
                return true;
            else
            {
                m_ErrorName = "部門";
                return false;
            }
        }
    }
}
