/*
 * Serves as the method context for data-area business methods. It holds the target data area name
 * and looks the data area entity up into Source on demand. It caches the legacy "Acc10Unit" data
 * areas and converts them into legacy database information that carries add-in backup conditions.
 * It also creates initial template data and runs database modification scripts, which are chosen
 * by the stored area data version and the data pattern. The nested constraint classes check
 * TargetName and the data area's state, and RetrieveTargetDataArea is shared by them and by
 * callers. RetrieveAcc10CommonDataArea must succeed before GetAcc10LegacyInformationList has
 * anything to convert, because the second method only reads the list the first one fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.ClientLayer;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.DataAccess;

namespace TORMETO.Acc.BusinessComponent {
	internal class BCAccDataAreaMethodContext : BCMethodContext
	{
		/// <summary>
		/// Runs, in order, every script condition of every script-info object the factory yields
		/// for the data pattern. When the stored version yields no script info, nothing runs and a
		/// new BusinessResult is returned. A missing script file or an Error result stops the loop,
		/// so conditions that come after it are never executed.
		/// </summary>
		public BusinessResult ExecuteModScriptFile(int dataPattern)
		{
			foreach (ModScriptFileInfoBase modScriptFileInfo in ModScriptFileInfoFactory.CreateInstance(dataPattern))
			{
				foreach (BEDatabaseScriptCondition condition in modScriptFileInfo.ScriptConditions)
				{
					var filePath = PathCreator.CreateScriptFilePath(condition.FileName);
					// The existence check happens per file just before that file runs, so scripts
					// earlier in the loop have already been executed when a later missing file
					// throws.
					if (!File.Exists(filePath))
					{
						throw new TormetoBCException(ErrorMessageException.GetNotFindInitDataFileMessage, EventLogEntryType.FailureAudit);
					}

					// A fresh database manager is created for each script, and the condition is
					// passed along with the path so the manager knows the target table and
					// behavior.
					var result = BCCommonFactory.Instance.CreateBCDatabaseManager().ExecuteScriptFile_Internal(filePath, condition);
					if (result.Status == BusinessStatus.Error)
					{
						// The failing result is handed to SetAccConstraintError and the context's
						// own BusinessResult is returned, not the manager's result.
						this.SetAccConstraintError(result);
						return this.BusinessResult;
					}
				}
			}

			return new BusinessResult();
		}

		#region ■プロパティ


		/// <summary>対象データ領域名</summary>
		public string TargetName { get; set; }

		/// <summary>
		/// Filled only by RetrieveAcc10CommonDataArea and read by GetAcc10LegacyInformationList. It
		/// starts empty, so calling the reader first yields an empty list.
		/// </summary>
		private List<BECommonDataArea> m_Acc10CommonDataAreaList = new List<BECommonDataArea>();

		/// <summary>対象データ領域情報</summary>
		public new BECommonDataArea Source
		{
			get
			{
				// The explicit cast means a base Source of any other type throws
				// InvalidCastException here, while a null Source passes through as null.
				return (BECommonDataArea)base.Source;
			}
			set
			{
				base.Source = value;
			}
		}


		#endregion


		#region ■コンストラクタ


		/// <summary>
		/// コンストラクタです。
		/// データ領域Methodが使用するコンテキストを初期化したインスタンスを生成します。
		/// </summary>
		public BCAccDataAreaMethodContext() : base() { }


		public BCAccDataAreaMethodContext(BusinessResult result) : base(result) { }


		#endregion



		/// <summary>
		/// 対象のデータ領域情報を取得します。
		/// </summary>
		/// <returns>true:正常に取得できた。false:指定した名前のデータ領域は存在しない。</returns>
		public bool RetrieveTargetDataArea()
		{
			// A non-null Source counts as already found, so after one successful lookup later
			// calls skip the query even if TargetName has changed. A failed lookup leaves Source
			// null, so the next call queries again.
			if (this.Source != null)
			{
				return true;
			}
			// The lookup matches on Name only, taken from TargetName, and only the first entity of
			// the returned list is kept.
			var condition = new BECommonDataAreaCondition() { Name = this.TargetName };
			var source = BCCommonFactory.Instance.CreateBCCommonDataArea().Find(condition).Target;
			// An empty result leaves Source null, so false is returned when no data area with the
			// name exists or when the first element is itself null.
			this.Source = source.FirstOrDefault();
			return this.Source != null;
		}

	    /// <summary>
	    /// 会社一覧 取得
	    /// </summary>
	    /// <returns></returns>
	    public bool RetrieveAcc10CommonDataArea()
	    {
	        string dataAreaType = "Acc10Unit";
            // Only legacy data areas of the "Acc10Unit" type that are Normal are listed.
            BusinessEntityResult<List<BECommonDataArea>> beCommonDataAreaResult = BCCommonFactory.Instance.CreateBCCommonDataArea().FindLegacies_Internal(dataAreaType, DataAreaStatus.Normal);
	        // On Error the code and message go to the context through SetConstraintError. The
	        // cached list is left as it was, because it is only cleared after a successful query.
	        if (beCommonDataAreaResult.Status == BusinessStatus.Error)
	        {
                this.SetConstraintError(beCommonDataAreaResult.ErrorCode, beCommonDataAreaResult.ErrorMessage);
                return false;
	        }

	        // Clearing before AddRange replaces the cache instead of appending, so repeated calls
	        // never duplicate data areas.
	        this.m_Acc10CommonDataAreaList.Clear();
	        this.m_Acc10CommonDataAreaList.AddRange(beCommonDataAreaResult.Target);
	        return true;
	    }

        /// <summary>
        /// １０会計のデータベースからデータを抽出して
        /// １０会計のデータベース情報のリストを返します。
        /// </summary>
        /// <returns></returns>
        public List<BELegacyDatabaseInformation> GetAcc10LegacyInformationList()
        {
            List<BELegacyDatabaseInformation> informationList = new List<BELegacyDatabaseInformation>();

            //抽出した１０会計会社数分
            if (this.m_Acc10CommonDataAreaList.Count == 0)
            {
                return informationList;
            }

            // Each cached data area is copied field by field into one information entry, and then
            // its add-ins are looked up separately.
            this.m_Acc10CommonDataAreaList.ForEach(commonDataArea =>
            {
                // １０会計の情報リストに変換する。
                var information = new BELegacyDatabaseInformation()
                {
                    DatabaseName = commonDataArea.Name,
                    Code = commonDataArea.CompanyCode,
                    Name = commonDataArea.CompanyName,
                    Kana = commonDataArea.CompanyKana,
                    StartDate = commonDataArea.CompanyTermStart,
                    EndDate = commonDataArea.CompanyTermEnd,
                    Number = commonDataArea.CompanyTerm,
                    DataVersion = commonDataArea.DataVersion,
                    IntegrationId = commonDataArea.IntegrationId,
                    IdentityName = commonDataArea.IdentityName,
                    CompanyType = commonDataArea.CompanyType,
                    CompanyInt1 = commonDataArea.CompanyInt1,
                    CompanyInt2 = commonDataArea.CompanyInt2,
                    CompanyInt3 = commonDataArea.CompanyInt3,
                    CompanyInt4 = commonDataArea.CompanyInt4,
                    CompanyInt5 = commonDataArea.CompanyInt5,
                    CompanyString1 = commonDataArea.CompanyString1,
                    CompanyString2 = commonDataArea.CompanyString2,
                    CompanyString3 = commonDataArea.CompanyString3,
                    CompanyString4 = commonDataArea.CompanyString4,
                    CompanyString5 = commonDataArea.CompanyString5,
                    Description = commonDataArea.CompanyDescription,
                    CompanyChainId = commonDataArea.CompanyChainId,
                    Koyomi = commonDataArea.CompanyKoyomi
                };

                // The add-ins are requested under the fixed key "Acc10" together with the data
                // area's name, which is also used as DatabaseName.
                var dataAreaAddinResult =
                    BCCommonFactory.Instance.CreateBCCommonDataArea().FindLegacyAddins
                    ("Acc10", commonDataArea.Name);
                if (dataAreaAddinResult.Status == BusinessStatus.Error)
                {
                    this.SetConstraintError(dataAreaAddinResult.ErrorCode,
                                            dataAreaAddinResult.ErrorMessage);

                    // This return leaves only the current lambda call. The error is recorded and
                    // this data area is left out, but ForEach goes on with the next one, so the
                    // caller can receive a partial list and must check the context's result.
                    return;
                }

                // Each add-in becomes a backup condition carrying its AddinId and DataVersion, in
                // the same order as the lookup result.
                List<BEBackupAddinCondition> backupAddinConditionList =
                    dataAreaAddinResult.Target.ConvertAll(dataAreaAddin =>
                                                          new BEBackupAddinCondition
                                                          {
                                                              AddinId = dataAreaAddin.AddinId,
                                                              DataVersion = dataAreaAddin.DataVersion
                                                          });

                information.BackupAddinConditionList = backupAddinConditionList;

                informationList.Add(information);

            });

            return informationList;
        }

        /// <summary>
        /// 初期データを作成する処理を定義します。
        /// </summary>
        /// <returns>処理結果</returns>
        public BusinessResult CreateInitialData(int dataPattern)
        {
            //会計クライアントの場合は基本データは作らない
            if (ApplicationInfo.Type != ApplicationType.Mca20)
            {
                return new BusinessResult();
            }

            //各基本データ勘定科目テンプレート情報の作成
            var btgResult = BCFactory.Instance.CreateBCKmkInternal().InitializeData_Internal(dataPattern);
            if (btgResult.Status == BusinessStatus.Error)
            {
                return btgResult;
            }

            //各基本データ補助科目テンプレート情報を作成する。
            var bhtResult = BCFactory.Instance.CreateBCAutoInternal().InitializeData_Internal(dataPattern);
            if (bhtResult.Status == BusinessStatus.Error)
            {
                return bhtResult;
            }

            //各基本データ科目配列パターンテンプレート情報の作成
            var bztResult = BCFactory.Instance.CreateBCFinancialStatementsPatternInternal().InitializeData_Internal(dataPattern);
            if (bztResult.Status == BusinessStatus.Error)
            {
                return bztResult;
            }

            //各基本データ試算表集計パターンテンプレート情報の作成
            var bghtResult = BCFactory.Instance.CreateBCTrialBalancePatternInternal().InitializeData_Internal(dataPattern);
            if (bghtResult.Status == BusinessStatus.Error)
            {
                return bghtResult;
            }

            return new BusinessResult();
        }

        /// <summary>
        /// データベース修正スクリプトファイル情報を生成するクラスです。
        /// </summary>
        private static class ModScriptFileInfoFactory
        {
            /// <summary>
            /// This is a lazy iterator, so the version file is read only when enumeration starts
            /// inside ExecuteModScriptFile, and any failure surfaces there. The 5.50 script info is
            /// yielded only when Compare reports the current area data version at or above "5.50".
            /// </summary>
            public static IEnumerable<ModScriptFileInfoBase> CreateInstance(int dataPattern)
            {
                var currentVersion = VersionSettings.FromFile().AreaDataVersion;

                if (VersionSettings.Compare(currentVersion, ModScriptFileInfo_5_50.DataVersion) >= 0)
                {
                    yield return new ModScriptFileInfo_5_50(dataPattern);
                }
            }
        }

        /// <summary>
        /// データベース修正スクリプトファイル情報の基底クラスです。
        /// </summary>
        private abstract class ModScriptFileInfoBase
        {
            /// <summary>
            /// Set only by the constructor; AutoMod01FileName reads it to choose the script file.
            /// </summary>
            protected int DataPattern { get; }

            public IEnumerable<BEDatabaseScriptCondition> ScriptConditions
            {
                get
                {
                    // The script set depends on the running application type: Acc20 and Mca20 each
                    // get their own set, and any other type throws while ExecuteModScriptFile is
                    // enumerating.
                    switch(ApplicationInfo.Type)
                    {
                        case ApplicationType.Acc20:
                            return this.Acc20ScriptConditions;
                        case ApplicationType.Mca20:
                            return this.Mca20ScriptConditions;
                        default:
                            throw AccExceptionFactory.CreateInvalidEnumException(nameof(ApplicationType));
                    }
                }
            }

            /// <summary>
            /// Both sets default to empty, so a subclass that overrides only one of them runs no
            /// scripts for the other type. ModScriptFileInfo_5_50 overrides only Mca20, so under
            /// Acc20 it runs none.
            /// </summary>
            protected virtual IEnumerable<BEDatabaseScriptCondition> Acc20ScriptConditions => Enumerable.Empty<BEDatabaseScriptCondition>();

            protected virtual IEnumerable<BEDatabaseScriptCondition> Mca20ScriptConditions => Enumerable.Empty<BEDatabaseScriptCondition>();

            public ModScriptFileInfoBase(int dataPattern)
            {
                this.DataPattern = dataPattern;
            }
        }

        /// <summary>
        /// Version5.50向けのデータベース修正スクリプトファイル情報クラスです。
        /// </summary>
        private class ModScriptFileInfo_5_50 : ModScriptFileInfoBase
        {
            /// <summary>
            /// A const, so the factory can compare against it before any instance exists.
            /// </summary>
            public const string DataVersion = "5.50";

            /// <summary>
            /// Yields Kmk, then Auto. Because the iterator is lazy, AutoMod01FileName is read only
            /// when the second item is requested, so an invalid data pattern throws after the Kmk
            /// script has already run.
            /// </summary>
            protected override IEnumerable<BEDatabaseScriptCondition> Mca20ScriptConditions
            {
                get
                {
                    yield return new BEDatabaseScriptCondition
                    {
                        TargetTable = "Kmk",
                        Behavior = DatabaseScriptBehavior.Update,
                        AutoNewId = false,
                        FileName = "Kmk.Mod01.sql"
                    };
                    yield return new BEDatabaseScriptCondition
                    {
                        TargetTable = "Auto",
                        Behavior = DatabaseScriptBehavior.Update,
                        AutoNewId = true,
                        FileName = this.AutoMod01FileName
                    };
                }
            }

            private string AutoMod01FileName
            {
                get
                {
                    // Patterns 1 and 2 share the DataPattern1 file and pattern 3 has its own; any
                    // other value, including 0, throws an invalid enum exception.
                    switch(this.DataPattern)
                    {
                        case 1:
                        case 2:
                            return "Auto.DataPattern1.Mod01.sql";
                        case 3:
                            return "Auto.DataPattern3.Mod01.sql";
                        default:
                            throw AccExceptionFactory.CreateInvalidEnumException("データパターン");
                    }
                }
            }

            public ModScriptFileInfo_5_50(int dataPattern)
                : base(dataPattern)
            { }

        }

		/// <summary>
		/// Any failure here throws a TormetoBCException instead of recording a constraint error. An
		/// empty or null name is reported first, and otherwise the name must pass
		/// BECommonDataArea.ValidateName.
		/// </summary>
		internal class DataAreaExceptionConstraintTargetName : IBusinessConstraint
		{
			void IBusinessConstraint.Check(BCMethodContext methodContext)
			{
				string targetName = (methodContext as BCAccDataAreaMethodContext).TargetName;
				if (string.IsNullOrEmpty(targetName))
				{
					string message = string.Format("{0}が指定されていません。", "データ領域名");
					throw new TormetoBCException(message);
				}
				else if (!BECommonDataArea.ValidateName(targetName))
				{
					string message = string.Format("{0}の書式が正しくありません。", "データ領域名");
					throw new TormetoBCException(message);
				}
			}
		}

		/// <summary>
		/// Throws when the database manager reports that no database named TargetName exists,
		/// putting the name into the message.
		/// </summary>
		internal class DataAreaExceptionConstraintDatabaseExist : IBusinessConstraint
		{
			private const string ErrorMessage = "処理対象のデータベース '{0}' が存在していません。";

			void IBusinessConstraint.Check(BCMethodContext methodContext)
			{
				string targetName = (methodContext as BCAccDataAreaMethodContext).TargetName;
				if (
					!BCCommonFactory.Instance.CreateBCDatabaseManager().
						ExistDatabase_Internal(targetName))
				{
					throw new TormetoBCException(string.Format(ErrorMessage, targetName));
				}
			}
		}

		/// <summary>
		/// Unlike the checks above, a failed lookup is recorded as error code 300 through
		/// SetConstraintError instead of being thrown. A successful lookup also leaves Source
		/// filled for later steps.
		/// </summary>
		internal class DataAreaExceptionConstraintExist : IBusinessConstraint
		{
			private const string ErrorCode = "300";
			private const string ErrorMessage = "データ領域 '{0}' に対するデータ領域情報の取得に失敗しました。";

			void IBusinessConstraint.Check(BCMethodContext methodContext)
			{
				var context = methodContext as BCAccDataAreaMethodContext;
				var targetName = context.TargetName;

				if (!context.RetrieveTargetDataArea())
				{
					string message = string.Format(ErrorMessage, targetName);
					context.SetConstraintError(ErrorCode, message);
				}
			}
		}

		internal class DataAreaConstraintStatus : IBusinessConstraint
		{
			/// <summary>
			/// This is static readonly rather than const because joining with Environment.NewLine
			/// is not a compile-time constant.
			/// </summary>
			private static readonly string ErrorMessage =
				"データ領域 '{0}' は「作成中」または「ロック中」の状態ではありませんでした。" + Environment.NewLine +
				"他のユーザーによってこのデータ領域の状態を変更された可能性があります。";

			private const string ErrorCode = "301";

			void IBusinessConstraint.Check(BCMethodContext methodContext)
			{
				var context = methodContext as BCAccDataAreaMethodContext;
				string targetName = context.TargetName;
				bool status = false;

				// Passes only while the data area is in the Onlining or Invalid (locked)
				// state. Any other status, or a failed lookup, becomes constraint error 301.
				if (context.RetrieveTargetDataArea())
				{
					if (context.Source.Status == DataAreaStatus.Onlining ||
						context.Source.Status == DataAreaStatus.Invalid)
					{
						status = true;
					}
				}

				// Both a failed lookup and a status outside the allowed pair end here, so they
				// share error code 301 and the same message.
				if (!status)
				{
					var message = string.Format(ErrorMessage, targetName);
					context.SetConstraintError(ErrorCode, message);
				}
			}
		}

        /// <summary>
        /// データベース名必須の制約クラスです。
        /// </summary>
        internal class ExceptionConstraintNotNullTargetName : IBusinessConstraint
        {
            /// <summary>
            /// 引数の制約違反状態をチェックします。
            /// 検査にヌルがある場合はエラーを返します。
            /// </summary>
            /// <param name="methodContext">実行コンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                BCAccDataAreaMethodContext context = methodContext as BCAccDataAreaMethodContext;
                // The type check comes after the as-cast but before any use of the context, so a
                // context of the wrong type throws an invalid operation exception. A null or empty
                // TargetName then throws a not-null message for the database name.
                if (methodContext is BCAccDataAreaMethodContext == false)
                {
                    throw AccExceptionFactory.CreateInvalidOperationException("methodContext");
                }

                //データベース名
                if (string.IsNullOrEmpty(context.TargetName))
                {
                    throw new TormetoBCException(ErrorMessageException.GetNotNullMessage("データベース名"));
                }

            }

        }

    }

}
