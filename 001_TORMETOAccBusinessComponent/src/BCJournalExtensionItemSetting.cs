/*
 * Exposes the journal extension item settings through two operations. Modify validates the given
 * list, writes it, and turns known unique-key violations into constraint errors with their own
 * codes. Get validates, reads the settings and passes back lock details. Both hand the checks and
 * the database work to a BCJournalExtensionItemSettingMethodContext built for each call, so calls
 * share no state beyond the constants here.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    [ExceptionContext("伝票拡張項目設定", "BCJES", ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext]
    [OperationLogContext]
    public class BCJournalExtensionItemSetting : ContextBoundObject, IBCJournalExtensionItemSetting
    {
        internal const string Info = "伝票拡張項目設定";
        internal const string ErrCode = "BCJES";
        /// <summary>
        /// Appended to a method's code to form its exception error code; for Modify, ErrCode +
        /// "020" + ExpErrCode gives "BCJES020900".
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        /// Constraint names as reported in DuplicateKeyConstraintException.Constraint; Modify picks
        /// a message by comparing against these strings.
        /// </summary>
        internal static class DbConstraints
        {
            public const string UK_JournalExtensionItemSetting_StandardName = "UK_JournalExtensionItemSetting_StandardName";
            public const string UK_JournalExtensionItemSetting_OrderNumber = "UK_JournalExtensionItemSetting_OrderNumber";
            public const string UK_JournalExtensionItemSetting_StandardOrderNumber = "UK_JournalExtensionItemSetting_StandardOrderNumber";
        }

        #region "Modify"

        //ログ用メソッドコード
        private const string MethodCode_Modify = "BCJES020";

        /// <summary>
        /// 伝票拡張項目設定の更新処理
        /// </summary>
        /// <param name="journalExtensionItemSettingList"></param>
        /// <returns></returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + "020" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Modify, "伝票拡張項目を修正")]
        public BusinessEntityResult<List<BEJournalExtensionItemSetting>> Modify(List<BEJournalExtensionItemSetting> journalExtensionItemSettingList)
        {
            var result = new BusinessEntityResult<List<BEJournalExtensionItemSetting>>();
            // The context gets its own fresh result object, and the local result is replaced by
            // whatever CheckConstraintsModify returns.
            var methodContext = new BCJournalExtensionItemSettingMethodContext(
                new BusinessEntityResult<List<BEJournalExtensionItemSetting>>())
            {
                Targets = journalExtensionItemSettingList,
                MethodCode = MethodCode_Modify,
            };

            result = methodContext.CheckConstraintsModify();
            // Stops before any write when validation has recorded an error, returning that result
            // unchanged.
            if (result.Status == BusinessStatus.Error) return result;

            try
            {
                // A duplicate key raised during the write is caught below, so for the two known
                // keys the caller receives a constraint error instead of an exception.
                result.Target = methodContext.ExecuteModify();
            }
            catch (DuplicateKeyConstraintException e)
            {

                ConstraintUnique unique = null;
                switch (e.Constraint)
                {
                    case DbConstraints.UK_JournalExtensionItemSetting_StandardName:
                        unique = new ConstraintUnique("548", "重複する標準項目名があるため、登録できません。");
                        break;
                    case DbConstraints.UK_JournalExtensionItemSetting_OrderNumber:
                        unique = new ConstraintUnique("547", "重複する並び順があるため、登録できません。");
                        break;
                    // Any other constraint is rethrown as a TormetoBCException with the original
                    // message, including UK_JournalExtensionItemSetting_StandardOrderNumber, which
                    // has no case here.
                    default:    // 上記以外の一意制約違反
                        throw new TormetoBCException(e.Message);
                }
                // Records the mapped code and message on the context and returns its result, cast
                // back to the list result type.
                return (BusinessEntityResult<List<BEJournalExtensionItemSetting>>)methodContext.SetConstraintError(unique);
            }
            return result;
        }
        #endregion

        #region "Get"
        //ログ用メソッドコード
        private const string MethodCode_Get = "BCJES060";

        /// <summary>
        /// 取得
        /// </summary>
        /// <param name="forUpdate"></param>
        /// <returns></returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + "060" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityWithLockResult<List<BEJournalExtensionItemSetting>> Get(bool forUpdate)
        {
            var result = new BusinessEntityWithLockResult<List<BEJournalExtensionItemSetting>>();
            var methodContext = new BCJournalExtensionItemSettingMethodContext(
                new BusinessEntityWithLockResult<List<BEJournalExtensionItemSetting>>())
            {
                MethodCode = MethodCode_Get
            };

            result = methodContext.CheckConstraintsGet(forUpdate);
            if (result.Status == BusinessStatus.Error) return result;

            // Reading happens only after the checks pass; the lock record and repeated-lock flag
            // are copied from the context so the caller receives the lock details gathered during
            // the call.
            result.Target = methodContext.ExecuteGet(forUpdate);  //取得処理
            result.ExclusiveRecord = methodContext.ExclusiveRecord;
            result.IsRepeatedLock = methodContext.IsRepeatedLock;

            return result;
        }
        #endregion

    }
}
