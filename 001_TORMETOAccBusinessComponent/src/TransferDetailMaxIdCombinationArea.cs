/*
 * Manages the id generators around the adoption-type migration step, with TableName
 * Common_Unit_MaxId. Before the base update, it resets the generators for Common_Unit_OpLog and
 * Common_App_AreaUser. After the base update, it resets every table in ResetTableList and then
 * passes to New the operation log count and the largest area user Id. The base PreUpdate and
 * OnUpdated run only when these steps succeed. Any exception is recorded as a database error under
 * Common_Unit_MaxId and returns false without calling the base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 採用区分移行MaxId管理テーブル更新処理クラスです。
	/// </summary>
	/// <br>Created on: 2013/04/01</br>
    internal class TransferDetailMaxIdCombinationArea : BackupRecoveryTransferDetailBase
    {
        /// <summary>
        /// 削除済ID管理テーブルのリセット処理のリストです。
        /// </summary>
        /// <remarks>
        /// 以下の条件を全て満たすテーブルがDAIDGeneratorのリセット対象です。
        /// ・EntityがIIdClearable(インターフェイス)を実装している。
        /// ・物リリース済み
        /// </remarks>
        private static readonly List<string> ResetTableList = new List<string>()
        {
            "Bu",
            "BuGroup",
            "Hojo",
            "HojoUnion",
            "Rem",
            "Auto",
            "Reserve",
            "AllocationPattern",
            "AllocationSource",
            "BankTransfer",
            "ReserveKmkHojo",
            "ListCondition",
            "PastCompTerm",
            "PastMonthRange",
            "PastZan",
            "DateZan",
            "JournalData",
            "JournalErrorMessage",
            "JournalHeader",
            "JournalNumber",
            "JournalPay",
            "JournalRem",
            "HsJournalHeaderLinkInfo",
            "EDocLink",
            "BankAccountConnectionKmk",
            "DateZanFCInfo",
            "JournalDataFCInfo",
            "ExchangeRate",
            "ExchangePattern",
            "ForeignKmkSetting",
            "Common_Unit_ExclusiveRecord",
            "Common_Unit_OpLog",
            "EDoc_UploadSetting",
            "Common_App_AreaUser",
            "Budget",
            "HnReceiveMatching",
            "XMRelationalSetting",
            "TransactionDetailKey",
        };

        /// <summary>
		/// 処理詳細を取得します。
		/// </summary>
		/// <returns>処理詳細</returns>
		/// <br>Created on: 2013/04/01</br>
        public override string ProgressDetails
        {
            get { return "データ領域情報を登録中..."; }
        }

        /// <summary>
		/// 転送対象とするテーブル名を取得します。
		/// </summary>
		/// <returns>転送対象とするテーブル名</returns>
		/// <br>Created on: 2013/04/01</br>
        protected override string TableName
        {
            get { return "Common_Unit_MaxId"; }
        }

        /// <summary>
		/// 転送対象とするテーブル名を取得します。
		/// </summary>
		/// <returns>転送対象とするテーブル名</returns>
		/// <br>Created on: 2013/04/01</br>
        protected override BackupDataTarget BackupDataTarget
        {
            get{ return BackupDataTarget.ExtraSetting; }
        }

        /// <summary>
		/// 更新前処理を実行します。
		/// </summary>
		/// <param name="methodContext">BC転送メソッドコンテキストの基底クラス</param>
		/// <returns>更新前処理の結果</returns>
		/// <br>Created on: 2013/04/01</br>
        protected override bool PreUpdate(BCTransferMethodContextBase methodContext)
        {
            // リセットを実行する
            try
            {
                // Both resets sit inside the try, so a failure comes back as false instead of
                // being thrown.
                DAIdGenerator idGenerator = new DAIdGenerator();
                // 会計伝票OPクリア
                idGenerator.Reset("Common_Unit_OpLog");
                // ユーザー管理OPリセット
                idGenerator.Reset("Common_App_AreaUser");
            }
            catch (Exception ex)
            {
                methodContext.SetDatabaseError("Common_Unit_MaxId", ex);
                return false;
            }

            // Reached only when both resets have succeeded.
            return base.PreUpdate(methodContext);
        }

        /// <summary>
		/// 更新が実行された際の処理を行います。
		/// </summary>
		/// <param name="methodContext">BC転送メソッドコンテキストの基底クラス</param>
		/// <returns>正常終了ならtrue、それ以外はfalse</returns>
		/// <br>Created on: 2013/04/01</br>
        protected override bool OnUpdated(BCTransferMethodContextBase methodContext)
        {
            // 削除済IDのリセットを行う
            try
            {
                DAIdGenerator idGenerator = new DAIdGenerator();
                // Resets run in list order over every listed table, which includes
                // Common_Unit_OpLog and Common_App_AreaUser, before New is called for those two
                // below.
                ResetTableList.ForEach(target => idGenerator.Reset(target));

                // 会計伝票OPのリセット
                BusinessIntResult operationLogResult = BCCommonFactory.Instance.CreateBCOperationLog().GetCount(null);
                // An error status records the ErrorCode text from index 8 to its end and returns
                // false before any New call, skipping base.OnUpdated.
                if (operationLogResult.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(operationLogResult.ErrorCode.Substring(8), operationLogResult.ErrorMessage);
                    return false;
                }
                // The count of operation log entries is passed to New; for example, 120 entries
                // give New("Common_Unit_OpLog", 120).
                idGenerator.New("Common_Unit_OpLog", operationLogResult.BusinessValue);

                // ユーザー管理OPのリセット
                int areaUserId = BCFactory.Instance.CreateBCAreaUser().Find(null).Target.Max(target => target.Id);
                // areaUserId is the largest Id among all area users Find(null) returns, so users
                // with Ids 3 and 7 give 7. With no users, Max throws InvalidOperationException,
                // and the catch below records it as a database error.
                idGenerator.New("Common_App_AreaUser", areaUserId);
            }
            catch (Exception exceptoinDataAccess)
            {
                // Exceptions from the resets, the count, Find, Max or New all arrive here, and
                // base.OnUpdated is skipped.
                methodContext.SetDatabaseError("Common_Unit_MaxId", exceptoinDataAccess);
                return false;
            }

            // Runs only after the resets and both New calls have succeeded.
            return base.OnUpdated(methodContext);
        }
    }
}
