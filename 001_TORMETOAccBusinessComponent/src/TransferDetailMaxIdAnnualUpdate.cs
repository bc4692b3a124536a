/*
 * Manages the id generators around the annual update step. Before the base update, it resets the
 * generators for Common_Unit_OpLog and Common_App_AreaUser. After the base update, it resets every
 * table in ResetTableList and then passes current values for those two tables to New. The base
 * PreUpdate and OnUpdated run only when these steps succeed. Any exception in them is recorded as
 * a database error under Common_Unit_MaxId and makes the method return false without calling the
 * base.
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
    /// PCA会計削除済IDリセット処理です。
    /// </summary>
    /// <br>Created on: 2013/03/27</br>
    internal class TransferDetailMaxIdAnnualUpdate : BackupRecoveryTransferDetailBase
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
            "DateZan",
            "JournalData",
            "JournalHeader",
            "JournalRem",
            "JournalNumber",
            "PastCompTerm",
            "PastMonthRange",
            "PastZan",
            "Rem",
            "Reserve",
            "ListCondition",
            "HsJournalHeaderLinkInfo",
            "EDocLink",
            "Common_Unit_ExclusiveRecord",
            "Common_Unit_OpLog",
            "Common_App_AreaUser",
            "JournalErrorMessage",
            "DateZanFCInfo",
            "JournalDataFCInfo",
            "ExchangeRate",
            "ExchangePattern",
            "ForeignKmkSetting",
            "Budget",
        };
        #region プロパティ
        /// <summary>
        /// 処理詳細を取得します。
        /// </summary>
        /// <returns>処理詳細</returns>
        /// <br>Created on: 2013/03/27</br>
        public override string ProgressDetails
        {
            get { return "データ領域情報を登録中..."; }
        }

        /// <summary>
        /// 転送対象とするテーブル名を取得します。
        /// </summary>
        /// <returns>転送対象とするテーブル名</returns>
        /// <br>Created on: 2013/03/27</br>
        protected override string TableName
        {
            get { return "IdGenerator"; }
        }

        /// <summary>
        /// 転送対象とするテーブル名を取得します。
        /// </summary>
        /// <returns>転送対象とするテーブル名</returns>
        /// <br>Created on: 2013/03/27</br>
        protected override BackupDataTarget BackupDataTarget
        {
            get{ return BackupDataTarget.ExtraSetting; }
        }
        #endregion プロパティ

        #region メソッド
        /// <summary>
        /// 更新前処理を実行します。
        /// </summary>
        /// <param name="methodContext">BC転送メソッドコンテキストの基底クラス</param>
        /// <returns>更新前処理の結果</returns>
        /// <br>Created on: 2013/03/27</br>
        protected override bool PreUpdate(BCTransferMethodContextBase methodContext)
        {
            // リセットを実行する
            try
            {
                // Both resets sit inside the try, so a data access failure comes back as false
                // instead of being thrown.
                DAIdGenerator idGenerator = new DAIdGenerator();
                // 会計伝票OPクリア
                idGenerator.Reset("Common_Unit_OpLog");
                // ユーザー管理OPクリア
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
        /// <br>Created on: 2013/03/27</br>
        protected override bool OnUpdated(BCTransferMethodContextBase methodContext)
        {
            // 削除済IDのリセットを行う
            try
            {
                DAIdGenerator idGenerator = new DAIdGenerator();
                // Resets run in list order. The list also holds Common_Unit_OpLog and
                // Common_App_AreaUser, so these two are reset again here before New is given their
                // values below.
                ResetTableList.ForEach(target => idGenerator.Reset(target));

                // 会計伝票OPのリセット
                BusinessIntResult operationLogResult = BCCommonFactory.Instance.CreateBCOperationLog().GetCount(null);
                // The error code is taken from index 8 to the end of ErrorCode, with no
                // three-character cut. Returning here skips New and the area user step, and the
                // base OnUpdated is not called.
                if (operationLogResult.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(operationLogResult.ErrorCode.Substring(8), operationLogResult.ErrorMessage);
                    return false;
                }
                // The operation log count is passed to New; for example, a count of 120 gives
                // New("Common_Unit_OpLog", 120).
                idGenerator.New("Common_Unit_OpLog", operationLogResult.BusinessValue);

                // ユーザー管理OPのリセット
                // The area users are copied to a new area only after this step, so an area
                // without area users yet counts from 0.
                int areaUserId = BCFactory.Instance.CreateBCAreaUser().Find(null).Target.Select(target => target.Id).DefaultIfEmpty().Max();
                // areaUserId is the largest Id among the area users Find returns. DefaultIfEmpty
                // makes an empty result give 0: no users gives 0, while users with Ids 3 and 7
                // give 7.
                idGenerator.New("Common_App_AreaUser", areaUserId);

            }
            catch (Exception exceptoinDataAccess)
            {
                // Any exception from the resets, the count, Find or New ends up here, and
                // base.OnUpdated is skipped.
                methodContext.SetDatabaseError("Common_Unit_MaxId", exceptoinDataAccess);
                return false;
            }

            // Runs only after every reset and both New calls have succeeded.
            return base.OnUpdated(methodContext);
        }
        #endregion メソッド
    }
}
