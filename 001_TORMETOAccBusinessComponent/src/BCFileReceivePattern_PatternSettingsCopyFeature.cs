/*
 * Copies file receive pattern settings from a source data area into the current one.
 * OnPatternSettingsCopying turns each requested type name into a copy manager. It switches the
 * context to the source data area to read every manager's source patterns, and closes that session
 * in a finally block. It then runs each manager's Copy, which lists the existing patterns and
 * matches source to target by type and collation-aware name. Depending on the copy option, it
 * creates missing patterns and replaces or skips matched ones, appending one log line per type.
 * The generic manager drives these steps, and the FileReceive subclass supplies lookup, create and
 * modify through BCFileReceivePattern's public methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
	partial class BCFileReceivePattern : IBCAppPatternSettingsCopyPlugin
	{
		#region コピー機能用定数
		/// <summary>
		/// <para>コピーログのフォーマット</para>
		/// </summary>
		private static class CopyLogFormat
		{
			/// <summary>
			/// {0} is filled with the EnumFieldText of the pattern type. ExceptCopy is chosen when
			/// at least one same-named pattern was skipped.
			/// </summary>
			public const string AllCopy = "すべての[{0}]をコピーしました。";
			public const string ExceptCopy = "[{0}]を同名パターンを除いてコピーしました。";
		}

		/// <summary>
		/// <para>パターンの種類</para>
		/// </summary>
		private enum PatternType
		{
			/// <summary>
			/// <para>汎用データの受入</para>
			/// </summary>
			[EnumFieldText("汎用データの受入")]
			FileReceive,
		}
		#endregion

		#region IPatternSettingsCopy メンバ
		/// <summary>
		/// <para>パターン設定コピーを実行します。</para>
		/// </summary>
		/// <param name="beCondition">
		/// <para>パターン設定コピー条件(コピー先情報を含む)</para>
		/// </param>
		/// <returns>
		/// <para>コピーログ文字列</para>
		/// </returns>
		[MethodException(ExceptionVerbType.Other)]
		[TransactionSupport(TransactionMode.NotSupported)]
		public BusinessStringResult OnPatternSettingsCopying(BEAppPatternSettingsCopyCondition beCondition)
		{
			// Managers are built before any database switch, so a bad type name fails before
			// anything is read.
			List<IPatternSettingsCopyingManagerBase> patternSettingsCopyingBaseCollection = CreateCopyManager(beCondition.TargetTypes);
			
			BPContext bpContext = CallContextAccessor.GetBPContext();
			try
			{
				// Source patterns are read with the context pointed at the source data area.
				bpContext.ChangeDatabase(beCondition.SourceDataArea);
				
				foreach (var patternSettingsCopyingManager in patternSettingsCopyingBaseCollection)
				{
					// Every manager fetches its source list before any copy starts, so a failed
					// fetch returns before anything is written.
					BusinessResult retrieveResult = patternSettingsCopyingManager.RetrieveSourcePattern();
					if(retrieveResult.Status == BusinessStatus.Error)
						return CreateErrorResult(retrieveResult);
				}
			}
			finally
			{
				// Runs on the early error return as well, so the session is always closed before
				// the copy loop.
				bpContext.CloseSession();
			}

			StringBuilder copyLog = new StringBuilder();
			
			// The method runs with NotSupported, so when a later type fails, the types copied
			// earlier stay copied.
			foreach (var patternSettingsCopyingManager in patternSettingsCopyingBaseCollection)
			{
				// Each manager copies in turn. An error stops the loop, and its code and message
				// are returned without the log of earlier types.
				BusinessResult copyResult = patternSettingsCopyingManager.Copy(beCondition.CopyOptions);
				if (copyResult.Status == BusinessStatus.Error)
					return CreateErrorResult(copyResult);

				// One line per pattern type, in the order the types were requested.
				copyLog.AppendLine(patternSettingsCopyingManager.CopyLog);
			}
			BusinessStringResult businessResult = new BusinessStringResult()
			{
				BusinessValue = copyLog.ToString()
			};
			
			return businessResult;
		}

		/// <summary>
		/// <para>コピー済パターン設定の種類リスト</para>
		/// </summary>
		public List<BEAppPatternSettingsCopy> PatternSettingsCopyTypes
		{
			get
			{
				// Lists one copy type per PatternType member. Its PatternType string is what
				// CreateCopyManager later parses back.
				return new List<BEAppPatternSettingsCopy>(){
					CreatePatternSettingsCopyType(PatternType.FileReceive),
				};
			}
		}
		#endregion

		#region パターン設定コピー機能
		/// <summary>
		/// <para>パターン設定コピー機能を作成する</para>
		/// </summary>
		/// <param name="targetTypes"></param>
		/// <returns></returns>
		private static List<IPatternSettingsCopyingManagerBase> CreateCopyManager(List<string> targetTypes)
		{
			// Enum.Parse throws ArgumentException for a name that is not a PatternType member. It
			// also accepts numeric strings, which the factory then checks.
			return (from targetType in targetTypes select PatternSettingsCopyingManagerFactory.Create((PatternType)Enum.Parse(typeof(PatternType), targetType))).ToList();
		}

		/// <summary>
		/// <para>処理結果からエラー結果を作成する</para>
		/// </summary>
		/// <param name="result">処理結果</param>
		/// <returns>エラー結果</returns>
		private BusinessStringResult CreateErrorResult(BusinessResult result)
		{
			// Only the error code and message are carried over into the string result.
			return new BusinessStringResult()
			{
				ErrorCode = result.ErrorCode,
				ErrorMessage = result.ErrorMessage
			};
		}

		/// <summary>
		/// <para>パターンの種類からパターン設定コピーの種類を作成する</para>
		/// </summary>
		/// <param name="patternType">パターンの種類</param>
		/// <returns>パターン設定コピーの種類</returns>
		private BEAppPatternSettingsCopy CreatePatternSettingsCopyType(PatternType patternType)
		{
			// The enum's name is stored as the machine value and its EnumFieldText as the display
			// name.
			return new BEAppPatternSettingsCopy()
			{
				PatternType = patternType.ToString(),
				PatternTypeName = Tool.GetEnumFieldText(typeof(PatternType), patternType)
			};
		}

		/// <summary>
		/// <para>パターンの種類から機能を返すファクトリ</para>
		/// </summary>
		private static class PatternSettingsCopyingManagerFactory
		{
			public static IPatternSettingsCopyingManagerBase Create(PatternType patternType)
			{
				switch (patternType)
				{
					case PatternType.FileReceive:
						return new PatternSettingsCopyingManagerFileReceive(); 
				}

				// Reached for any parsed value with no case above.
				throw new TormetoBCException("パターンの種類が不正です。");
			}
		}
		#endregion

		#region パターン設定コピーマネージャ
		/// <summary>
		/// <para>パターン設定コピーマネージャの基底クラスのインターフェース</para>
		/// </summary>
		private interface IPatternSettingsCopyingManagerBase
		{
			/// <summary>
			/// <para>コピーログ</para>
			/// </summary>
			string CopyLog { get; }

			/// <summary>
			/// <para>コピー元パターンを取得</para>
			/// </summary>
			/// <returns></returns>
			BusinessResult RetrieveSourcePattern();

			/// <summary>
			/// <para>パターンをコピー</para>
			/// </summary>
			/// <param name="copyOptions">パターン設定コピーオプション</param>
			/// <returns>処理結果</returns>
			BusinessResult Copy(PatternSettingsCopyOptions copyOptions);
		}
		#endregion

		#region パターン設定コピーマネージャ基底クラス
		/// <summary>
		/// <para>パターン設定コピーマネージャの基底クラス</para>
		/// </summary>
		private class PatternSettingsCopyingManager<T> : IPatternSettingsCopyingManagerBase
			where T : class, IBusinessEntityBase, IMasterIntId
		{
			/// <summary>
			/// <para>コピーログ</para>
			/// </summary>
			public string CopyLog { get; private set; }

			/// <summary>
			/// <para>種類</para>
			/// </summary>
			protected virtual PatternType PatternSettingsType { get; private set; }

			/// <summary>
			/// <para>コピー元パターンリスト</para>
			/// </summary>
			protected List<T> SourcePatternCollection { get; private set; }
			
			/// <summary>
			/// <para>コピー元パターンを取得</para>
			/// </summary>
			/// <returns></returns>
			public BusinessResult RetrieveSourcePattern()
			{
				// Must be called before Copy; otherwise SourcePatternCollection stays null when
				// Copy iterates it.
				BusinessEntityResult<List<T>> findResult = FindPattern();
				if(findResult.Status == BusinessStatus.Error)
					return findResult;

				SourcePatternCollection = findResult.Target;

				return new BusinessResult();
			}

			/// <summary>
			/// <para>パターンを検索</para>
			/// </summary>
			/// <returns></returns>
			protected virtual BusinessEntityResult<List<T>> FindPattern()
			{
				// Base implementation returns an empty result with no list. Subclasses override it
				// to query patterns.
				return new BusinessEntityResult<List<T>>();
			}

			/// <summary>
			/// <para>パターンをコピー</para>
			/// </summary>
			/// <param name="copyOptions">パターン設定コピーオプション</param>
			/// <returns>処理結果</returns>
			public BusinessResult Copy(PatternSettingsCopyOptions copyOptions)
			{
				// FindPattern runs again here, this time to list the target patterns that source
				// patterns are matched against.
				BusinessEntityResult<List<T>> findResult = this.FindPattern();
				if (findResult.Status == BusinessStatus.Error)
					return findResult;

				this.SetTargetPatternDictionary(findResult.Target);
				bool copiesAll = true;

				foreach (var sourcePattern in this.SourcePatternCollection)
				{
					T duplicationPattern = this.GetDuplicationPattern(sourcePattern);

					BusinessResult registerResult = RegisterPattern(sourcePattern, duplicationPattern, copyOptions);
					if (registerResult.Status == BusinessStatus.Error)
						return registerResult;

					// Only under this option is a matched pattern counted as skipped. With 3
					// source patterns and 1 match, 2 are created and the ExceptCopy line is
					// logged.
					if (copyOptions == PatternSettingsCopyOptions.なしパターンを登録 && duplicationPattern != null)
						copiesAll = false;
				}

				SetCopyLog(copiesAll);
				
				return new BusinessResult();
			}

			#region テンプレートメソッド
			/// <summary>
			/// <para>対象パターンディクショナリをセットする</para>
			/// </summary>
			/// <param name="targetPatternCollection">対象パターンリスト</param>
			protected virtual void SetTargetPatternDictionary(List<T> targetPatternCollection)
			{}

			/// <summary>
			/// <para>重複するパターンを返す</para>
			/// </summary>
			/// <param name="sourcePattern">コピー元パターン</param>
			/// <returns>重複するパターン</returns>
			protected virtual T GetDuplicationPattern(T sourcePattern)
			{
				return null;
			}
			#endregion

			/// <summary>
			/// <para>パターンを登録</para>
			/// </summary>
			/// <param name="sourcePattern">コピー元パターン</param>
			/// <param name="duplicationPattern">重複するパターン</param>
			/// <param name="copyOptions">パターン設定コピーオプション</param>
			/// <returns>処理結果</returns>
			private BusinessResult RegisterPattern(T sourcePattern, T duplicationPattern, PatternSettingsCopyOptions copyOptions)
			{
				// An unmatched source pattern is always created. A matched one is modified only
				// under the replace option; otherwise it is left as is.
				if(duplicationPattern == null)
					return CreatePattern(sourcePattern);

				if(copyOptions == PatternSettingsCopyOptions.ありパターンを置換)
					return ModifyPattern(duplicationPattern, sourcePattern);

				return new BusinessResult();
			}

			#region テンプレートメソッド
			/// <summary>
			/// <para>パターンを更新</para>
			/// </summary>
			/// <param name="targetPattern"></param>
			/// <param name="sourcePattern"></param>
			/// <returns></returns>
			protected virtual BusinessResult ModifyPattern(T targetPattern, T sourcePattern)
			{
				return new BusinessResult();
			}

			/// <summary>
			/// <para>パターンを創作</para>
			/// </summary>
			/// <param name="sourcePattern"></param>
			/// <returns></returns>
			protected virtual BusinessResult CreatePattern(T sourcePattern)
			{
				return new BusinessResult();
			}
			#endregion

			/// <summary>
			/// <para>コピーログを作成</para>
			/// </summary>
			/// <param name="copiesAll">すべてコピーしたか</param>
			private void SetCopyLog(bool copiesAll)
			{
				// PatternSettingsCopyType supplies the type, whose field text fills the format.
				string format = copiesAll ? CopyLogFormat.AllCopy : CopyLogFormat.ExceptCopy;
				CopyLog = String.Format(
					format, 
					Tool.GetEnumFieldText(typeof(PatternType), PatternSettingsType));
			}
		}
		#endregion

		#region 汎用データの受入パターンコピーマネージャ
		private class PatternSettingsCopyingManagerFileReceive : PatternSettingsCopyingManager<BEFileReceivePattern>
		{
			/// <summary>
			/// Maps each target pattern to itself under PatternComparer, so a lookup with a source
			/// pattern returns the matching target entity.
			/// </summary>
			private Dictionary<BEFileReceivePattern, BEFileReceivePattern> m_TargetPatternDictionary;

			protected override PatternType PatternSettingsType
			{
				get { return PatternType.FileReceive; }
			}

			protected override BusinessEntityResult<List<BEFileReceivePattern>> FindPattern()
			{
				BCFileReceivePattern bcFileReceivePattern = new BCFileReceivePattern();
				// Goes through the public Find with a null condition, so the condition check and
				// data access path of Find apply.
				return bcFileReceivePattern.Find(null);
			}

			protected override void SetTargetPatternDictionary(List<BEFileReceivePattern> targetPatternCollection)
			{
				// Name matching uses the database's collation, obtained from the database manager
				// with an empty argument.
				DatabaseCollationType collation = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(String.Empty).BusinessValue;
				
				// ToDictionary throws ArgumentException if two target patterns compare equal under
				// this comparer.
				m_TargetPatternDictionary = targetPatternCollection
					.ToDictionary(
					targetPattern => targetPattern,
					new PatternComparer(collation));
			}

			protected override BEFileReceivePattern GetDuplicationPattern(BEFileReceivePattern sourcePattern)
			{
				BEFileReceivePattern duplicationPattern = null;
				// TryGetValue leaves null when no target matches, which RegisterPattern treats as
				// "create".
				m_TargetPatternDictionary.TryGetValue(sourcePattern, out duplicationPattern);
				return duplicationPattern;
			}

			protected override BusinessResult ModifyPattern(BEFileReceivePattern targetPattern, BEFileReceivePattern sourcePattern)
			{
				// Only the entry list comes from the source. The target keeps its own Id and other
				// fields, and Modify updates it.
				targetPattern.FileReceivePatternEntryList = sourcePattern.FileReceivePatternEntryList;

				BCFileReceivePattern bcFileReceivePattern = new BCFileReceivePattern();
				return bcFileReceivePattern.Modify(targetPattern);
			}

			protected override BusinessResult CreatePattern(BEFileReceivePattern sourcePattern)
			{
				BCFileReceivePattern bcFileReceivePattern = new BCFileReceivePattern();
				// Create sets the source entity's Id to 0 in place before inserting it.
				return bcFileReceivePattern.Create(sourcePattern);
			}
		}
		#endregion

		/// <summary>
		///  <para>パターン比較</para>
		/// </summary>
		private class PatternComparer : IEqualityComparer<BEFileReceivePattern>
		{
			public PatternComparer(DatabaseCollationType databaseCollationType)
			{
				m_DatabaseCollationType = databaseCollationType;
			}

			private readonly DatabaseCollationType m_DatabaseCollationType;

			/// <summary>
			/// Shared string comparer used only for hashing under the JapaneseDictionary collation.
			/// It keeps hash codes in step with Equals for that collation.
			/// </summary>
			private static readonly IEqualityComparer<string> s_JapaneseDictionaryComparer =
				StringTool.CreateEqualityComparer(DatabaseCollationType.JapaneseDictionary);

			public bool Equals(BEFileReceivePattern x, BEFileReceivePattern y)
			{
				// Two patterns match when their types are equal and their names are equal under
				// the stored collation.
				return x.Type == y.Type
					&& StringTool.Equals(x.Name, y.Name, m_DatabaseCollationType);
			}

			public int GetHashCode(BEFileReceivePattern obj)
			{
				// The hash XORs the type's hash with the name's hash. Under JapaneseDictionary the
				// name is hashed by the collation comparer; otherwise string.GetHashCode is used.
				if (m_DatabaseCollationType == DatabaseCollationType.JapaneseDictionary)
					return obj.Type.GetHashCode() ^ s_JapaneseDictionaryComparer.GetHashCode(obj.Name);
				else
					return obj.Type.GetHashCode() ^ obj.Name.GetHashCode();
			}
		}
	}
}
