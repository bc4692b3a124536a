/*
 * Holds the inputs for converting a legacy accounting data area into a new one, and runs each step
 * of that conversion through the shared data area, database and data access services. Callers set
 * CommonDataAreaSetup, DatabaseName, DataVersion and ConvertTaget, then run the matching Validate
 * method. LockTargetDataArea, Convert and UnlockTargetDataArea wrap the steps that rewrite data:
 * replacing id column values, erasing or bulk updating tables, padding bank account codes and
 * resetting approvers. The bank account and journal header steps add entries to a private log
 * list, which GetConvertLogList turns into text. The bool-returning steps copy any failure into
 * the inherited BusinessResult, and the nested constraint classes throw or record errors on this
 * context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.Menu;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// データコンバートメソッドコンテキストクラス
    /// </summary>
    internal class BCConvertMethodContext : BCMethodContext
    {
        /// <summary>
        /// 新規に作成するデータ領域の構築情報
        /// </summary>
        public BECommonDataAreaSetup CommonDataAreaSetup { get; set; }

        /// <summary>
        /// 対象とするデータベース名
        /// </summary>
        public string DatabaseName { get; set; }

        /// <summary>
        /// 対象とするデータバージョン
        /// </summary>
        public string DataVersion { get; set; }

        /// <summary>
        /// コンバート対象データ領域
        /// </summary>
        public BELegacyDatabaseInformation ConvertTaget { get; set; }

        /// <summary>
        /// コンバートログ情報
        /// </summary>
        private List<IConvertLogText> m_ConvertLogClassList = new List<IConvertLogText>();

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCConvertMethodContext()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">結果情報</param>
        public BCConvertMethodContext(BusinessResult result) : base(result)
        {
        }

        #endregion

        #region 新規に作成するデータ領域に関する処理

        /// <summary>
        /// コンバートログ情報を取得します
        /// </summary>
        /// <returns></returns>
        public List<string> GetConvertLogList()
        {
            // A new list is built on each call, so callers can change the result without touching
            // the stored log entries. When nothing has been logged, the list stays empty.
            List<string> convertLogList = new List<string>();
            if (m_ConvertLogClassList.Count > 0)
            {
                // ConvertAll keeps the order in which entries were added, so the text lines follow
                // the order in which the logging steps ran.
                convertLogList = m_ConvertLogClassList.ConvertAll<string>((IConvertLogText convertLogClass) => { return convertLogClass.GetLogText(); });
            }

            return convertLogList;
        }

        /// <summary>
        /// コンバートに伴う新規に作成するデータ領域の制約チェックを行います。
        /// </summary>
        /// <returns></returns>
        public BusinessResult ValidateForConvertDataArea()
        {
            // The not-null check is listed first because the spec check reads
            // CommonDataAreaSetup.DataArea without testing CommonDataAreaSetup itself for null.
            List<IBusinessConstraint> constraintList = new List<IBusinessConstraint>() 
                {
                    new ExceptionConstraintNotNullCommonDataAreaSetup(),
                    new ExceptionConstraintSpecCommonDataAreaSetup()
                };

            return CheckConstraints(constraintList);
        }

        /// <summary>
        /// コンバートに伴うデータ更新処理の制約チェックを行います。
        /// </summary>
        /// <returns></returns>
        public BusinessResult ValidateForUpdateData()
        {
            // Only presence is checked here: both strings must be non-null and non-empty, and
            // their contents are not validated.
            List<IBusinessConstraint> constraintList = new List<IBusinessConstraint>() 
                {
                    new ExceptionConstraintNotNullDatabaseName(),
                    new ExceptionConstraintNotNullDataVersion()
                };

            // Whatever CheckConstraints returns is passed straight back, so callers inspect its
            // Status.
            return CheckConstraints(constraintList);
        }

        /// <summary>
        /// コンバート対象とする領域の制約チェックを行います。
        /// </summary>
        /// <returns></returns>
        public BusinessResult ValidateConvertTarget()
        {
            // Order matters here. The not-null check guards ConvertTaget before the spec check and
            // the version check dereference it.
            List<IBusinessConstraint> constraintList = new List<IBusinessConstraint>()
            {
                new ExceptionConstraintNotNullLegacyDatabaseInformation(),
                new ExceptionConstraintSpecLegacyDatabaseInformation(),
                new ConstraintNotSupportedDataVersion()
            };

            BusinessResult businessResult = this.CheckConstraints(constraintList);
            // Returns early when a local constraint has already failed, because
            // ValidateRecoveryTarget below dereferences ConvertTaget and would repeat the work.
            if (businessResult.Status == BusinessStatus.Error)
            {
                return businessResult;
            }

            // The second stage is delegated to the common data area component, using the legacy
            // data version and company chain id. Its result replaces the local one.
            businessResult = BCCommonFactory.Instance.CreateBCCommonDataArea().ValidateRecoveryTarget(ConvertTaget.DataVersion, ConvertTaget.CompanyChainId);

            //標準メッセージに依存しないようにここでメッセージ成形
            if (businessResult.Status == BusinessStatus.Error)
            {
                // Only ErrorMessage is rewritten; ErrorCode and Status stay exactly as
                // ValidateRecoveryTarget returned them.
                businessResult.ErrorMessage = ModifyErrorMessage(businessResult.ErrorCode, businessResult.ErrorMessage);
            }

            // A success result from ValidateRecoveryTarget is returned unchanged.
            return businessResult;
        }

        /// <summary>
        /// Chooses a message from the end of errorCode. Codes ending in 600 or 601 get new text
        /// built from ConvertTaget.Code and Name, and any other code keeps errorMessage. For
        /// example, a code ending in 601 yields the target line, a line break, and then a sentence
        /// passed through Organization.ReplaceCompanyText. errorCode must be non-null, since
        /// EndsWith is called on it.
        /// </summary>
        private string ModifyErrorMessage(string errorCode, string errorMessage)
        {
            System.Text.StringBuilder message = new System.Text.StringBuilder();

            if (errorCode.EndsWith("600"))
            {
                message.AppendFormat(@"[{0} {1}]を現在のプログラムでコンバートすることはできません。", ConvertTaget.Code, ConvertTaget.Name);

                return message.ToString();
            }
            else if (errorCode.EndsWith("601"))
            {
                message.AppendFormat(@"[{0} {1}]をコンバートすることができません。", ConvertTaget.Code, ConvertTaget.Name);
                message.AppendLine();
                message.Append(Organization.ReplaceCompanyText(@"同じ会社を構成する既存のデータ領域を更新する必要があります。"));

                return message.ToString();
            }

            return errorMessage;
        }

        /// <summary>
        /// コンバート対象とする領域の排他ロックを行います。
        /// </summary>
        /// <returns></returns>
        public BusinessResult LockTargetDataArea()
        {
            // Locks the area named by CommonDataAreaSetup.DataArea, not ConvertTaget.
            // UnlockTargetDataArea releases the same name, so that setup must not change between
            // the two calls.
            return BCCommonFactory.Instance.CreateBCCommonDataArea().Lock(this.CommonDataAreaSetup.DataArea.Name);
        }

        /// <summary>
        /// 対象のデータベース名を元にデータコンバートを行います。
        /// </summary>
        /// <returns></returns>
        public BusinessResult Convert()
        {
            //登録共通情報クラス作成
            BECommonDataAreaSetup convetSetup = (BECommonDataAreaSetup)CommonDataAreaSetup.Clone();
            // KeepDataAreaStatus is set on the object returned by Clone, so the
            // CommonDataAreaSetup property held by this context is not the object passed to
            // Convert.
            convetSetup.KeepDataAreaStatus = true;
            return BCCommonFactory.Instance.CreateBCCommonDataArea().Convert(convetSetup);
        }

        /// <summary>
        /// コンバート対象とする領域の排他ロックを解除を行います。
        /// </summary>
        /// <returns></returns>
        public BusinessResult UnlockTargetDataArea()
        {
            return BCCommonFactory.Instance.CreateBCCommonDataArea().Unlock(this.CommonDataAreaSetup.DataArea.Name);
        }
        #endregion

        #region データコンバートに関する処理

        #region IDカラム値の置換

        /// <summary>
        /// 指定されたテーブル内のAppIdカラム内の値を置換
        /// </summary>
        public bool UpdateAppIdColumnValue()
        {
            // =========================================================================
            // ■ AppId置換（データコンバート仕様：3.4.1.2 IDカラムの値）
            // -------------------------------------------------------------------------
            // フィールド名=AppId
            // 以下の置換を行う。
            //
            // AppId = {コンバート対象基本製品コード（"Acc10")} => AppId = {コンバート先AppId}
            // =========================================================================

            List<string> tableNameList = new List<string> 
                {
                    "Common_App_AreaUser",
                    "Common_App_ProgramLevel",
                    "Common_App_ProgramLevelPerm",
                    "Common_Unit_OpLog"
                };

            //元領域のバージョンが1.2以降の場合に対象とするテーブルの設定
            if (VersionSettings.Compare(this.DataVersion, "1.2") >= 0)
            {
                // Tables are chosen by this context's DataVersion, not by
                // ConvertTaget.DataVersion. Version "1.1" uses the four base tables, "1.2" uses
                // five, and "1.3" or later uses all six.
                tableNameList.Add("Common_App_UserProfile");
            }

            //元領域のバージョンが1.3以降の場合に対象とするテーブルの設定
            if (VersionSettings.Compare(this.DataVersion, "1.3") >= 0)
            {
                tableNameList.Add("Common_App_DataFixHistory");
            }

            // Passes "Acc10" as the search pattern and ApplicationInfo.AppId as the replacement.
            // Tables that do not exist are skipped by ReplaceColumnValue.
            return ReplaceColumnValue(tableNameList, "AppId", "Acc10", ApplicationInfo.AppId);
        }

        /// <summary>
        /// 指定されたテーブル内のUnitIdカラム内の値を置換
        /// </summary>
        public bool UpdateUnitIdColumnValue()
        {
            // =========================================================================
            // ■ UnitId置換（データコンバート仕様：3.4.1.3 UnitIdの値）
            // -------------------------------------------------------------------------
            // フィールド名=UnitId
            // 以下の置換を行う
            //
            // UnitId = Acc10Unit => UnitId = {コンバート先AppId}Unit
            // =========================================================================

            List<string> tableNameList = new List<string> 
                {
                    "Common_Unit_MaxId",
                    "Common_Unit_OpLog",
                    "Common_Unit_OpLogDetail",
                    "Common_Unit_SyncLock"
                };

            // One pattern builds both sides, so the search value is "Acc10Unit" and the
            // replacement is the current AppId followed by "Unit".
            string replacePattern = "{0}Unit";

            return ReplaceColumnValue(tableNameList, "UnitId", string.Format(replacePattern, "Acc10"), string.Format(replacePattern, ApplicationInfo.AppId));
        }

        /// <summary>
        /// テーブル内のカラム内の値を置換
        /// </summary>
        /// <param name="tableNameList">置換対象テーブル名リスト</param>
        /// <param name="columnName">変更対象カラム名</param>
        /// <param name="searchPattern">検索パターン文字列</param>
        /// <param name="replaceValue">置換文字列</param>
        /// <returns></returns>
        private bool ReplaceColumnValue(List<string> tableNameList, string columnName, string searchPattern, string replaceValue)
        {
            // Starts from a fresh result, so an empty list, or one whose tables are all missing,
            // returns true without any update.
            BusinessResult businessResult = new BusinessResult();
            foreach (string tableName in tableNameList)
            {
                // 対象テーブルが存在する場合のみ更新処理を行う
                if (BCCommonFactory.Instance.CreateBCDatabaseManager().ExistTable_Internal(tableName) == true)
                {
                    // Tables are processed in list order, and a new database manager is requested
                    // from the factory for each call.
                    businessResult = BCCommonFactory.Instance.CreateBCDatabaseManager().ReplaceColumnValue_Internal(tableName, columnName, searchPattern, replaceValue);
                    if (businessResult.Status == BusinessStatus.Error)
                    {
                        // On the first failure, the error code and message are copied to this
                        // context's BusinessResult and the failed result is kept as InnerResult.
                        // The remaining tables are not processed and false is returned.
                        base.BusinessResult.SetErrorInfo(businessResult.ErrorCode, businessResult.ErrorMessage);
                        base.BusinessResult.InnerResult = businessResult;
                        return false;
                    }
                }
            }

            return true;
        }
        #endregion

        #region 財務諸表編集情報の初期化

        /// <summary>
        /// 財務諸表編集情報の初期化
        /// </summary>
        public void EraseFinancialStatementsEdit()
        {
            // No result is checked here, and there is no try block, so any exception from the data
            // access call reaches the caller.
            DAFactory.Instance.CreateDAConvert().DeleteFinancialStatementsEdit();
        }
        
        #endregion

        #region 銀行取引情報 - 口座コードの変更
        
        /// <summary>
        /// 銀行取引情報の口座コードを変更する
        /// </summary>
        /// <returns></returns>
        public bool ChangeBankAccountCode()
        {
            BusinessEntityResult<List<BEBankAccount>> businessResult = BCFactory.Instance.CreateBCBankInternal().FindAccountOriginal_Internal(null);

            // A failed lookup is copied into BusinessResult, with the lookup result kept as
            // InnerResult. The false return lets the caller stop the conversion.
            if (businessResult.Status == BusinessStatus.Error)
            {
                base.BusinessResult.SetErrorInfo(businessResult.ErrorCode, businessResult.ErrorMessage);
                base.BusinessResult.InnerResult = businessResult;
                return false;
            }

            // When there are no accounts, nothing is written and no log entries are added, yet
            // true is still returned.
            if (businessResult.Target.Count > 0)
            {
                this.ExecuteChangeBankAccountCode(businessResult.Target);
            }

            return true;
        }

        /// <summary>
        /// 銀行口座コードの先頭を'0'で詰める事での3桁化
        /// </summary>
        /// <param name="bankAccountList">銀行口座情報</param>
        private void ExecuteChangeBankAccountCode(List<BEBankAccount> bankAccountList)
        {
            // Every account in the list is cloned and sent to the batch update. Each one gets a
            // log entry holding the original code and the padded one, even when the two are equal.
            List<BEBankAccount> modifiedBankAccountList = new List<BEBankAccount>();

            // 全ての口座コードを3桁にする。
            bankAccountList.ForEach(delegate(BEBankAccount bankAccount)
            {
                //先頭を'0'で補完して3桁にする
                string registerCode = StringTool.PadLeftByElements(bankAccount.Code, 3, '0');

                // The new code goes on the clone, so the entities in bankAccountList keep their
                // original Code. The log entry relies on that original value.
                BEBankAccount modifiedBankAccount = bankAccount.Clone();
                modifiedBankAccount.Code = registerCode;
                modifiedBankAccountList.Add(modifiedBankAccount);

                // 口座コードの変更を通知する
                m_ConvertLogClassList.Add(new ConvertLogText_BankAccount(bankAccount.Name, bankAccount.Code, registerCode));
            });

            // All changed accounts are written in one batch call after the loop finishes.
            DAFactory.Instance.CreateDAConvert().BatchChangeCodeForBankAccount(modifiedBankAccountList);
        }

        #endregion

        #region 伝票明細行情報 - 明細行承認者の変更
        
        /// <summary>
        /// 伝票明細行情報の明細行承認者を変更する
        /// </summary>
        /// <returns></returns>
        public bool ModifyInvalidJournalHeader()
        {
            // Headers whose ApprovalAreaUserId4 is zero are not fetched. Zero is the value this
            // step writes when it clears an approver, so headers that are already cleared are left
            // alone.
            BEJournalHeaderCondition condJournalHeader = new BEJournalHeaderCondition();
            condJournalHeader.ApprovalAreaUserId4 = 0;
            condJournalHeader.ApprovalAreaUserId4Operator = WhereQueryOperator.GreaterThan;
            BusinessEntityResult<List<BEJournalHeader>> businessResult = BCFactory.Instance.CreateBCJournalInternal().FindHeaderOriginal_Internal(condJournalHeader);

            if (businessResult.Status == BusinessStatus.Error)
            {
                base.BusinessResult.SetErrorInfo(businessResult.ErrorCode, businessResult.ErrorMessage);
                base.BusinessResult.InnerResult = businessResult;
                return false;
            }

            // When no header matches, the area user id list is not read and nothing is written.
            if (businessResult.Target.Count > 0)
            {
                // 所属している参加会社ユーザでない場合は初期化する。
                List<int> areaUserIdList = DAFactory.Instance.CreateDAConvert().SelectAreaUserId();

                // The area user id list is read once and shared by the checks for all headers.
                this.ExecuteModifyInvalidJournalHeader(businessResult.Target, areaUserIdList);
            }

            return true;
        }

        /// <summary>
        /// 伝票明細行承認者補正処理
        /// </summary>
        /// <param name="journalHeaderList">対象伝票データリスト</param>
        /// <param name="areaUserIdList">参加会社ユーザIDリスト</param>
        private void ExecuteModifyInvalidJournalHeader(List<BEJournalHeader> journalHeaderList, List<int> areaUserIdList)
        {
            List<BEJournalHeader> modifiedHeaderList = new List<BEJournalHeader>();

            // Turning the list into a HashSet makes each header check a constant-time lookup, and
            // duplicate ids in the list have no effect.
            HashSet<int> areaUserIdHashSet = new HashSet<int>(areaUserIdList);
            journalHeaderList.ForEach(delegate(BEJournalHeader header)
            {
                // Example: with area users {3, 5}, a header approved by 5 is left as it is. A
                // header approved by 8 is cloned with approver 0 and an empty approval time, then
                // logged by its date and number.
                if (!areaUserIdHashSet.Contains(header.ApprovalAreaUserId4))
                {
                    BEJournalHeader modifiedHeader = header.Clone();
                    modifiedHeader.ApprovalAreaUserId4 = 0;
                    modifiedHeader.ApprovalDateTime4 = DateTimeExtension.Empty;
                    modifiedHeaderList.Add(modifiedHeader);

                    // 伝票に対する明細行承認者の初期化を通知する
                    m_ConvertLogClassList.Add(new ConvertLogText_JournalHeader(header.Date, header.Number));
                }
            });

            // The batch update is called even when no header needed a change; in that case it
            // receives an empty list.
            DAFactory.Instance.CreateDAConvert().BatchUpdateJournalHeader(modifiedHeaderList);
        }
        #endregion

        #region  伝票明細情報 - キャッシュフロー項目IDの更新


        /// <summary>
        /// キャッシュフロー項目IDを一括更新する
        /// </summary>
        public void UpdateCashFlowItemId()
        {
            // The whole update is delegated to the data access layer. No result is returned or
            // checked here, which is also true of UpdateKmkAttributeFinancingId.
            DAFactory.Instance.CreateDAConvert().BatchUpdateCashFlowItemId();
        }
        #endregion

        #region 科目属性 - 営業外損益に属する固定金利借入金のみ区分を有効にする
        /// <summary>
        /// 科目属性テーブルの「営業外損益に属する固定金利借入金のみ」区分を有効化する
        /// </summary>
        public void UpdateKmkAttributeFinancingId()
        {
            DAFactory.Instance.CreateDAConvert().UpdateKmkAttributeFinancingId();
        }
        #endregion

        #endregion

        #region 制約条件

        /// <summary>
        /// 対象データ領域の構築情報がnullでないことを確認します。
        /// </summary>
        internal class ExceptionConstraintNotNullCommonDataAreaSetup : IBusinessConstraint
        {
            /// <summary>
            /// 制約条件をチェックします。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(TORMETO.BaseFramework.BusinessComponent.BCMethodContext methodContext)
            {
                // Each constraint class in this context casts to BCConvertMethodContext and throws
                // an argument exception for any other context type before reading properties.
                BCConvertMethodContext baseMethodContext = methodContext as BCConvertMethodContext;

                if (methodContext as BCConvertMethodContext == null)
                {
                    throw AccExceptionFactory.CreateArgumentException("methodContext");
                }

                if (baseMethodContext.CommonDataAreaSetup == null)
                {
                    // A missing setup throws TormetoBCException, whereas the two spec checks below
                    // throw TormetoException instead.
                    throw new TormetoBCException(ErrorMessageException.GetNotNullMessage("新しいデータ領域を作成するための構築情報"));
                }
            }
        }

        /// <summary>
        /// 対象データ領域の構築情報の値の仕様をチェックします。
        /// </summary>
        internal class ExceptionConstraintSpecCommonDataAreaSetup : IBusinessConstraint
        {
            /// <summary>
            /// 制約条件をチェックします。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(TORMETO.BaseFramework.BusinessComponent.BCMethodContext methodContext)
            {
                BCConvertMethodContext baseMethodContext = methodContext as BCConvertMethodContext;

                if (baseMethodContext == null)
                {
                    throw AccExceptionFactory.CreateArgumentException("methodContext");
                }

                // Any of three conditions fails the check: no DataArea, an empty TableCatalogFile,
                // or a DataArea name that BECommonDataArea.ValidateName rejects when called with
                // false and null. CommonDataAreaSetup itself is expected to be non-null because of
                // the preceding constraint.
                if (baseMethodContext.CommonDataAreaSetup.DataArea == null
                    || string.IsNullOrEmpty(baseMethodContext.CommonDataAreaSetup.TableCatalogFile)
                    || !BECommonDataArea.ValidateName(baseMethodContext.CommonDataAreaSetup.DataArea.Name, false, null))
                {
                    throw new TormetoException(ErrorMessageException.GetSpecMessage("新しいデータ領域を作成するための構築情報"));
                }
            }
        }

        /// <summary>
        /// データベース名が指定されていることを確認します。
        /// </summary>
        internal class ExceptionConstraintNotNullDatabaseName : IBusinessConstraint
        {
            /// <summary>
            /// 制約条件をチェックします。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(TORMETO.BaseFramework.BusinessComponent.BCMethodContext methodContext)
            {
                BCConvertMethodContext baseMethodContext = methodContext as BCConvertMethodContext;

                if (methodContext as BCConvertMethodContext == null)
                {
                    throw AccExceptionFactory.CreateArgumentException("methodContext");
                }

                // A null name and an empty string are both rejected with the same message.
                if (string.IsNullOrEmpty(baseMethodContext.DatabaseName))
                {
                    throw new TormetoBCException(ErrorMessageException.GetNotNullMessage("データベース名"));
                }
            }
        }

        /// <summary>
        /// データバージョンが指定されていることを確認します。
        /// </summary>
        internal class ExceptionConstraintNotNullDataVersion : IBusinessConstraint
        {
            /// <summary>
            /// 制約条件をチェックします。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(TORMETO.BaseFramework.BusinessComponent.BCMethodContext methodContext)
            {
                BCConvertMethodContext baseMethodContext = methodContext as BCConvertMethodContext;

                if (methodContext as BCConvertMethodContext == null)
                {
                    throw AccExceptionFactory.CreateArgumentException("methodContext");
                }

                if (string.IsNullOrEmpty(baseMethodContext.DataVersion))
                {
                    throw new TormetoBCException(ErrorMessageException.GetNotNullMessage("データバージョン"));
                }
            }
        }

        /// <summary>
        /// 対象データ領域の情報がnullでないことを確認します。
        /// </summary>
        internal class ExceptionConstraintNotNullLegacyDatabaseInformation : IBusinessConstraint
        {
            /// <summary>
            /// 制約条件をチェックします。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(TORMETO.BaseFramework.BusinessComponent.BCMethodContext methodContext)
            {
                BCConvertMethodContext baseMethodContext = methodContext as BCConvertMethodContext;
                if (methodContext as BCConvertMethodContext == null)
                {
                    throw AccExceptionFactory.CreateArgumentException("methodContext");
                }

                // Later constraints and ValidateConvertTarget dereference ConvertTaget without
                // their own null test, so this check has to run before them.
                if (baseMethodContext.ConvertTaget == null)
                {
                    throw new TormetoBCException(ErrorMessageException.GetNotNullMessage("旧製品の領域情報"));
                }
            }
        }

        /// <summary>
        /// 対象データ領域の情報の値の仕様をチェックします。
        /// </summary>
        internal class ExceptionConstraintSpecLegacyDatabaseInformation : IBusinessConstraint
        {
            /// <summary>
            /// 制約条件をチェックします。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(TORMETO.BaseFramework.BusinessComponent.BCMethodContext methodContext)
            {
                BCConvertMethodContext baseMethodContext = methodContext as BCConvertMethodContext;
                if (baseMethodContext == null)
                {
                    throw AccExceptionFactory.CreateArgumentException("methodContext");
                }

                // Code, Name and DataVersion must be non-empty, and CompanyChainId must not be
                // Guid.Empty. DataVersion and CompanyChainId are later passed to
                // ValidateRecoveryTarget.
                if (string.IsNullOrEmpty(baseMethodContext.ConvertTaget.Code)
                    || string.IsNullOrEmpty(baseMethodContext.ConvertTaget.Name)
                    || string.IsNullOrEmpty(baseMethodContext.ConvertTaget.DataVersion)
                    || baseMethodContext.ConvertTaget.CompanyChainId == Guid.Empty)
                {
                    throw new TormetoException(ErrorMessageException.GetSpecMessage("旧製品の領域情報"));
                }
            }
        }

        /// <summary>
        /// 対象データの領域のバージョンが、プログラムでサポートしている以下のバージョンであることを確認する
        /// ・バージョン4.01
        /// </summary>
        internal class ConstraintNotSupportedDataVersion : IBusinessConstraint
        {
            /// <summary>
            /// サポートしているデータバージョン
            /// </summary>
            private const string SupportedDataVersion = "4.01";

            /// <summary>
            /// 制約条件をチェックします。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(TORMETO.BaseFramework.BusinessComponent.BCMethodContext methodContext)
            {
                BCConvertMethodContext baseMethodContext = methodContext as BCConvertMethodContext;
                if ((methodContext as BCConvertMethodContext) == null)
                {
                    throw AccExceptionFactory.CreateArgumentException("methodContext");
                }

                BELegacyDatabaseInformation convertTaget = baseMethodContext.ConvertTaget;

                // Only versions above 4.01 are rejected. For a target at 4.02 the comparison is
                // positive and error 544 is set, while 4.01 and older versions pass.
                if (VersionSettings.Compare(convertTaget.DataVersion, SupportedDataVersion) > 0)
                {
                    System.Text.StringBuilder message = new System.Text.StringBuilder();

                    message.AppendFormat(@"[{0} {1}]を現在のプログラムでコンバートすることはできません。", convertTaget.Code, convertTaget.Name);
                    message.AppendLine();
                    message.Append(@"最新のプログラムに更新してください。");
                    // Unlike the other constraints, this one records the error on the context
                    // through SetConstraintError instead of throwing. It uses code 544 and a
                    // two-line message naming the target.
                    methodContext.SetConstraintError("544", message.ToString());
                }
            }
        }
        #endregion
    }
}
