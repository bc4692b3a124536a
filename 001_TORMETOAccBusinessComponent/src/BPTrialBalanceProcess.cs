/*
 * Computes the output image of the trial balance report and defines the business constraints that
 * check a report condition. CalculateOutput wraps a fresh result in a method context and gives it
 * the method code and the condition. It then runs three steps in a fixed order: sync the cached
 * master data, validate constraints against the requested sheet flags, and calculate. It stops at
 * the first step whose result has error status. Each constraint class implements
 * IBusinessConstraint.Check. Two of them report problems through SetConstraintError with code
 * "007". The others throw TormetoBCException at Warning level when a held value is null or fails
 * its own Validate.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
	#region 合計残高試算表BusinessProcess

	/// <summary>
	/// 合計残高試算表BusinessProcessクラス
	/// </summary>
	[SessionContextAttribute(SessionMode.None)]
	[ExceptionContext(Name, Code, ServerLayerType.None)]
	[LoggingContextAttribute]
	public class BPTrialBalanceProcess : ContextBoundObject , IBPTrialBalanceProcess
	{
		#region 定数

		internal const string Name = "合計残高試算表";
		/// <summary>
		/// Code and Name feed the ExceptionContext attribute; MethodCode_CalculateOutput is
		/// "BPTBL080", and with ExpErrCode the method's attribute error code becomes "BPTBL080900".
		/// </summary>
		internal const string Code = "BPTBL";
		internal const string ExpErrCode = "900";
		
		// メソッドコード
		internal const string MethodCode_CalculateOutput = Code + "080";
		
		#endregion

		/// <summary>
		/// 出力イメージ算出メソッド
		/// </summary>
		/// <param name="beCondition">[引数]条件情報</param>
		/// <param name="sheetTypeFlags">[引数]帳票出力種別</param>
		/// <returns>合計残高試算表出力イメージ</returns>
		[MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
		[TransactionSupport(TransactionMode.Supported)]
		public BITrialBalanceResult CalculateOutput(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags)
		{
			// This instance is handed to the context's constructor, and the local variable is
			// later replaced by whatever each step returns.
			BITrialBalanceResult result = new BITrialBalanceResult();

			// メソッドコンテキストのインスタンスを生成
			BPTrialBalanceProcessMethodContext methodContext = new BPTrialBalanceProcessMethodContext(result);
			// Method code and condition are set before any step runs, so every step below works
			// against this same condition.
			methodContext.MethodCode = BPTrialBalanceProcess.MethodCode_CalculateOutput;
			methodContext.Condition = beCondition;

			// (5.1)キャッシュ情報の同期
			result = (BITrialBalanceResult)methodContext.SyncCacheMaster_CalculateOutput();

			// (5.1)の処理でエラーが発生した場合、ここで処理終了
			if (result.Status == BusinessStatus.Error)
			{
				// The step's own result is returned, so the caller gets the context's status and
				// error details, not a blank result.
				return result;
			}

			// (5.2)制約チェック
			result = (BITrialBalanceResult)methodContext.ValidateConstraints_CalculateOutput(sheetTypeFlags);

			// (5.2)の処理でエラーが発生した場合、ここで処理終了
			if (result.Status == BusinessStatus.Error)
			{
				// Constraint failures end here, so ExecuteCalclate only runs once cache sync and
				// every constraint have passed.
				return result;
			}

			// (5.3)出力イメージ算出
			return methodContext.ExecuteCalclate(sheetTypeFlags);
		}
	}

	#endregion
	
	#region インナークラス

	#region ConstraintInputUserExist

	/// <summary>
	/// 入力担当者が存在するの制約クラス
	/// </summary>
	internal sealed class ConstraintInputUserExist : IBusinessConstraint
	{
		#region 定数

		private const string ErrorMessage = "[条件指示] の [{0}] は存在しませんでした。";

		#endregion

		/// <summary>
		/// Implemented explicitly, so Check can only be called through IBusinessConstraint, as the
		/// constraint runner does.
		/// </summary>
		void IBusinessConstraint.Check(BCMethodContext methodContext)
		{
			BCReportMethodContext context = methodContext as BCReportMethodContext;
			// An InputUser of zero or below counts as not specified, and the check passes without
			// any lookup.
			if ((context.Condition as BEAccCondition).InputUser <= 0)
				return;

			// The company is retrieved before the input user, and the null test below then reads
			// the InputUser that RetrieveInputUser left on the context.
			context.RetrieveComp();
			context.RetrieveInputUser();

			// A missing user records error "007" on the context instead of throwing, and the
			// message reads with "入力担当者" in place of {0}.
			if (context.InputUser == null)
				methodContext.SetConstraintError("007", string.Format(ErrorMessage, "入力担当者"));
		}
	}

	#endregion

	#region ConstraintInputModuleExist

	/// <summary>
	/// 入力モジュールが存在するの制約クラス
	/// </summary>
	internal sealed class ConstraintInputModuleExist : IBusinessConstraint
	{
		#region 定数

		private const string ErrorMessage = "[条件指示] の [{0}] は存在しませんでした。";

		#endregion

		/// <summary>指定したチェック対象を検査する。</summary>
		/// <param name="methodContext">呼出し元のメソッドコンテキストクラス</param>
		public void Check(BCMethodContext methodContext)
		{
			BCReportMethodContext context = methodContext as BCReportMethodContext;

			// A null or empty InputModule counts as not specified, so no existence lookup is made.
			if (string.IsNullOrEmpty((context.Condition as BEAccCondition).InputModule))
				return;

			// Existence is checked through the context, and a missing module records the same
			// "007" error with "入力モジュール" filled in.
			if (!context.IsExistInputModule())
				methodContext.SetConstraintError("007", string.Format(ErrorMessage, "入力モジュール"));
		}
	}

	#endregion

	#region ExceptionConstraintConditionBuPageEntry

	/// <summary>
	/// 部門ページ内容に不整合があった場合に発生する制約クラス
	/// </summary>
	internal sealed class ExceptionConstraintConditionBuPageEntry : IBusinessConstraint
	{
		/// <summary>
		/// 指示値保持インスタンス
		/// </summary>
		private BuPageEntry m_BuPageEntry ;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="buPageEntry">指示値保持インスタンス</param>
		public ExceptionConstraintConditionBuPageEntry( BuPageEntry buPageEntry )
		{
			// The entry is kept as given and only checked later in Check, so a null entry is
			// stored here without complaint.
			this.m_BuPageEntry = buPageEntry ;
		}

		/// <summary>
		/// IBusinessConstraintメンバ 指定したチェック対象を検査する。
		/// </summary>
		/// <param name="methodContext">呼出し元のメソッドコンテキストクラス</param>
		/// <exception cref="TormetoBCException">制約エラーを検出したとき。</exception>
		void IBusinessConstraint.Check( BCMethodContext methodContext )
		{
			// 別途、データアクセスを行うため、先に妥当性チェックを行います
			if ( this.m_BuPageEntry != null && 
                 ! this.m_BuPageEntry.Validate() )
			{
				// Only reached when an entry is present and Validate returned false; a null entry
				// passes this constraint silently.
				StringBuilder expMessage = new StringBuilder();

				// 設定値名を出力エラーメッセージ情報として取得
				expMessage.Append( ErrorMessageException.GetSpecMessage( this.m_BuPageEntry.DisplayEntity ));

				expMessage.AppendLine();

				// 入力値エラーメッセージを出力エラーメッセージ情報として取得
				expMessage.Append( this.m_BuPageEntry.GetInvalidMessage());

				// The message is the entry's spec message, a line break, then its invalid-value
				// message, thrown at Warning level.
				throw new TormetoBCException( expMessage.ToString(), System.Diagnostics.EventLogEntryType.Warning );
			}
		}
	}

	#endregion

	#region ExceptionConstraintConditionRemPageEntry

    /// <summary>
    /// 摘要ページ内容に不整合があった場合に発生する制約クラス
    /// </summary>
    internal sealed class ExceptionConstraintConditionRemPageEntry : IBusinessConstraint
    {
        /// <summary>
        /// 指示値保持インスタンス
        /// </summary>
        private RemPageEntry m_RemPageEntry;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="remPageEntry">指示値保持インスタンス</param>
        public ExceptionConstraintConditionRemPageEntry(RemPageEntry remPageEntry)
        {
            // Stored as given and checked in Check, where a null entry is allowed through.
            this.m_RemPageEntry = remPageEntry;
        }


        /// <summary>
        /// IBusinessConstraintメンバ 指定したチェック対象を検査する。
        /// </summary>
        /// <param name="methodContext">呼出し元のメソッドコンテキストクラス</param>
        /// <exception cref="TormetoBCException">制約エラーを検出したとき。</exception>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            // 別途、データアクセスを行うため、先に妥当性チェックを行います
            if (this.m_RemPageEntry != null &&
                 !this.m_RemPageEntry.Validate())
            {
                // Reached only for a non-null entry that failed Validate, and the message is built
                // the same way as for the department page entry.
                StringBuilder expMessage = new StringBuilder();

                // 設定値名を出力エラーメッセージ情報として取得
                expMessage.Append(ErrorMessageException.GetSpecMessage(this.m_RemPageEntry.DisplayEntity));
                expMessage.AppendLine();

                // 入力値エラーメッセージを出力エラーメッセージ情報として取得
                expMessage.Append(this.m_RemPageEntry.GetInvalidMessage());

                // Thrown at Warning level, so the failure leaves Check as an exception rather than
                // a recorded constraint error.
                throw new TormetoBCException(expMessage.ToString(), System.Diagnostics.EventLogEntryType.Warning);
            }
        }
    }

	#endregion

	#region ExceptionConstraintConditionValuationOut

    /// <summary>
    /// 評価勘定出力種別の妥当性を検査し、エラーの場合は例外を返却する制約クラス
    /// </summary>
    internal sealed class ExceptionConstraintConditionValuationOut : IBusinessConstraint
    {
        /// <summary>
        /// 指示値保持インスタンス
        /// </summary>
        private BEValuationOut m_ValuationOut;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="beValuationOut">指示値保持インスタンス</param>
        public ExceptionConstraintConditionValuationOut(BEValuationOut beValuationOut)
        {
            // May be null; the null case is handled separately by
            // ExceptionConstraintBEValuationOutNotNull, since this class skips it.
            this.m_ValuationOut = beValuationOut;
        }


        /// <summary>
        /// IBusinessConstraintメンバ 指定したチェック対象を検査する。
        /// </summary>
        /// <param name="methodContext">呼出し元のメソッドコンテキストクラス</param>
        /// <exception cref="TormetoBCException">制約エラーを検出したとき。</exception>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            // 別途、データアクセスを行うため、先に妥当性チェックを行います
            if (this.m_ValuationOut != null &&
                 !this.m_ValuationOut.Validate())
            {
                // Built only when the valuation output setting is present but its Validate
                // returned false.
                StringBuilder expMessage = new StringBuilder();

                // 設定値名を出力エラーメッセージ情報として取得
                expMessage.Append(ErrorMessageException.GetSpecMessage(this.m_ValuationOut.DisplayEntity));

                expMessage.AppendLine();

                // 入力値エラーメッセージを出力エラーメッセージ情報として取得
                expMessage.Append(this.m_ValuationOut.GetInvalidMessage());

                // Thrown at Warning level with the spec message and the invalid-value message on
                // separate lines.
                throw new TormetoBCException(expMessage.ToString(), System.Diagnostics.EventLogEntryType.Warning);
            }
        }
    }

	#endregion

	#region ExceptionConstraintBuOutputConditionNotNull

	/// <summary>
	/// 指示値保持インスタンスがnullのとき発生する制約クラス。
	/// </summary>
	internal sealed class ExceptionConstraintBuOutputConditionNotNull : IBusinessConstraint
	{
		/// <summary>
		/// 指示値保持インスタンス
		/// </summary>
		private BuOutputCondition m_BuOutputCondition;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="buOutputCondition">指示値保持インスタンス</param>
		public ExceptionConstraintBuOutputConditionNotNull(BuOutputCondition buOutputCondition)
		{
			// Null is accepted here; the check happens in Check, which is the whole purpose of
			// this constraint.
			this.m_BuOutputCondition = buOutputCondition;
		}

		/// <summary>指定したチェック対象を検査する。</summary>
		/// <param name="methodContext">呼出し元のメソッドコンテキストクラス</param>
		/// <exception cref="TormetoBCException">制約エラーがあった時。</exception>
		public void Check(BCMethodContext methodContext)
		{
			// Any non-null department condition passes, and its contents are not inspected here.
			if (this.m_BuOutputCondition == null)
			{
				// The context's EntityName goes into the text, so the message names which entity
				// held the null department setting.
				string message = string.Format("指定した{0}の部門指示に null が設定されています。", methodContext.EntityName);
				StringBuilder buff = new StringBuilder();
				buff.AppendFormat(message, methodContext.ExceptionErrorCode);
				buff.AppendLine();
				// The context condition's own invalid-value message follows on a new line, giving
				// the reader the full condition state.
				buff.Append(methodContext.Condition.GetInvalidMessage());
				// Warning level, as in the other exception constraints in this file, so the error
				// propagates to the caller of Check.
				throw new TormetoBCException(buff.ToString(), System.Diagnostics.EventLogEntryType.Warning);
			}
		}
	}

	#endregion

	#region ExceptionConstraintKmkOutputConditionNotNull

	/// <summary>
	/// 科目指示値保持インスタンスがnullのとき発生する制約クラス。
	/// </summary>
	internal sealed class ExceptionConstraintKmkOutputConditionNotNull : IBusinessConstraint
    {
		/// <summary>
		/// 科目指示値保持インスタンス
		/// </summary>
		private KmkOutputCondition KmkOutputCondition {get;set;}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="kmkOutputCondition">科目指示値保持インスタンス</param>
		public ExceptionConstraintKmkOutputConditionNotNull(KmkOutputCondition kmkOutputCondition)
		{
			// Held in a private auto-property rather than a field, but it is used the same way:
			// only read in Check.
			this.KmkOutputCondition = kmkOutputCondition;
		}

		/// <summary>指定したチェック対象を検査する。</summary>
		/// <param name="methodContext">呼出し元のメソッドコンテキストクラス</param>
		/// <exception cref="TormetoBCException">制約エラーがあった時。</exception>
		public void Check(BCMethodContext methodContext)
		{
			// Only null fails; any non-null account condition passes unchecked.
			if (this.KmkOutputCondition == null)
			{
				// Built the same way as the department message, naming the entity from the
				// context.
				string message = string.Format("指定した{0}の科目指示に null が設定されています。", methodContext.EntityName);
				StringBuilder buff = new StringBuilder();
				buff.AppendFormat(message, methodContext.ExceptionErrorCode);
				buff.AppendLine();
				buff.Append(methodContext.Condition.GetInvalidMessage());
				throw new TormetoBCException(buff.ToString(), System.Diagnostics.EventLogEntryType.Warning);
			}
		}
	}

	#endregion

	#region ExceptionConstraintHojoOutputConditionNotNull

	/// <summary>
	/// 補助科目指示値保持インスタンスがnullのとき発生する制約クラス。
	/// </summary>
	internal sealed class ExceptionConstraintHojoOutputConditionNotNull : IBusinessConstraint
    {
		/// <summary>
		/// 補助科目指示値保持インスタンス
		/// </summary>
		private HojoOutputCondition HojoOutputCondition {get;set;}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="hojoOutputCondition">補助科目指示値保持インスタンス</param>
		public ExceptionConstraintHojoOutputConditionNotNull(HojoOutputCondition hojoOutputCondition)
		{
			// Stored without checks; null is what Check looks for.
			this.HojoOutputCondition = hojoOutputCondition;
		}

		/// <summary>指定したチェック対象を検査する。</summary>
		/// <param name="methodContext">呼出し元のメソッドコンテキストクラス</param>
		/// <exception cref="TormetoBCException">制約エラーがあった時。</exception>
		public void Check(BCMethodContext methodContext)
		{
			// Only a null sub-account condition fails, and the message layout matches the other
			// not-null constraints.
			if (this.HojoOutputCondition == null)
			{
				string message = string.Format("指定した{0}の補助科目指示に null が設定されています。", methodContext.EntityName);
				StringBuilder buff = new StringBuilder();
				buff.AppendFormat(message, methodContext.ExceptionErrorCode);
				buff.AppendLine();
				buff.Append(methodContext.Condition.GetInvalidMessage());
				throw new TormetoBCException(buff.ToString(), System.Diagnostics.EventLogEntryType.Warning);
			}
		}
	}

	#endregion

	#region ExceptionConstraintBuPageEntryListNotNull

	/// <summary>
	/// 部門ページ内容の値がnullのとき発生する制約クラス
	/// 指定したインスタンスに 'null' が設定されていた場合は制約をエラーとするもの。
	/// </summary>
	internal sealed class ExceptionConstraintBuPageEntryListNotNull : IBusinessConstraint
	{
		/// <summary>
		/// Only the list reference is checked; an empty list, or a list holding null entries,
		/// passes.
		/// </summary>
		private  List<BuPageEntry> BuPageEntryList { get; set; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="buPageEntryList">部門ページ内容</param>
		public ExceptionConstraintBuPageEntryListNotNull(List<BuPageEntry> buPageEntryList)
		{
			this.BuPageEntryList = buPageEntryList;
		}

		/// <summary>指定したチェック対象を検査する。</summary>
		/// <param name="methodContext">呼出し元のメソッドコンテキストクラス</param>
		/// <exception cref="TormetoBCException">制約エラーがあった時。</exception>
		public void Check(BCMethodContext methodContext)
		{
			// A null list throws; the message text is fixed and names no entity.
			if (this.BuPageEntryList == null)
			{
				string message = "指定した部門ページ内容に 'null' が設定されています。";
				StringBuilder buff = new StringBuilder();
				buff.AppendFormat(message, methodContext.ExceptionErrorCode);
				buff.AppendLine();
				buff.Append(methodContext.Condition.GetInvalidMessage());
				throw new TormetoBCException(buff.ToString(), System.Diagnostics.EventLogEntryType.Warning);
			}
		}
	}

	#endregion

	#region ExceptionConstraintRemPageEntryListNotNull

	/// <summary>
	/// 摘要ページ内容の値がnullのとき発生する制約クラス
	/// 指定したインスタンスに 'null' が設定されていた場合は制約をエラーとするもの。
	/// </summary>
	internal sealed class ExceptionConstraintRemPageEntryListNotNull : IBusinessConstraint
	{
		/// <summary>
		/// As with the department list, an empty list passes and only a null reference fails.
		/// </summary>
		private List<RemPageEntry> RemPageEntryList { get; set; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="remPageEntryList">摘要ページ内容</param>
		public ExceptionConstraintRemPageEntryListNotNull(List<RemPageEntry> remPageEntryList)
		{
			this.RemPageEntryList = remPageEntryList;
		}

		/// <summary>指定したチェック対象を検査する。</summary>
		/// <param name="methodContext">呼出し元のメソッドコンテキストクラス</param>
		/// <exception cref="TormetoBCException">制約エラーがあった時。</exception>
		public void Check(BCMethodContext methodContext)
		{
			// A null summary page list throws a Warning-level exception carrying the condition's
			// invalid-value message.
			if (this.RemPageEntryList == null)
			{
				string message = "指定した摘要ページ内容に 'null' が設定されています。";
				StringBuilder buff = new StringBuilder();
				buff.AppendFormat(message, methodContext.ExceptionErrorCode);
				buff.AppendLine();
				buff.Append(methodContext.Condition.GetInvalidMessage());
				throw new TormetoBCException(buff.ToString(), System.Diagnostics.EventLogEntryType.Warning);
			}
		}
	}

	#endregion

	#region BEValuationOutNotNull

	/// <summary>
	/// 評価勘定の出力方法のBEのnullを検査します
	/// 指定したインスタンスに 'null' が設定されていた場合は制約をエラーとするもの。
	/// </summary>
	internal sealed class ExceptionConstraintBEValuationOutNotNull : IBusinessConstraint
	{
		/// <summary>
		/// Complements ExceptionConstraintConditionValuationOut, which skips a null value; this
		/// class is the one that rejects null.
		/// </summary>
		private BEValuationOut BEValuationOut { get; set; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="beValuationOut">評価勘定の出力方法</param>
		public ExceptionConstraintBEValuationOutNotNull(BEValuationOut beValuationOut)
		{
			this.BEValuationOut = beValuationOut;
		}

		/// <summary>指定したチェック対象を検査する。</summary>
		/// <param name="methodContext">呼出し元のメソッドコンテキストクラス</param>
		/// <exception cref="TormetoBCException">制約エラーがあった時。</exception>
		public void Check(BCMethodContext methodContext)
		{
			// Any non-null value passes, and its validity is checked by the other valuation
			// constraint.
			if (this.BEValuationOut == null)
			{
				string message = "指定した評価勘定の出力方法に 'null' が設定されています。";
				StringBuilder buff = new StringBuilder();
				buff.AppendFormat(message, methodContext.ExceptionErrorCode);
				buff.AppendLine();
				buff.Append(methodContext.Condition.GetInvalidMessage());
				throw new TormetoBCException(buff.ToString(), System.Diagnostics.EventLogEntryType.Warning);
			}
		}
	}

	#endregion

	#region ExceptionConstraintBEAccOutputConditionNotNull

	/// <summary>
	/// 出力指示値保持インスタンスがnullのとき発生する制約クラス。
	/// </summary>
	internal sealed class ExceptionConstraintBEAccOutputConditionNotNull : IBusinessConstraint
	{
		/// <summary>
		/// 出力指示値保持インスタンス
		/// </summary>
		private BEAccOutputCondition OutputCondition { get; set; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="outputCondition">出力指示値保持インスタンス</param>
		public ExceptionConstraintBEAccOutputConditionNotNull(BEAccOutputCondition outputCondition)
		{
			// Stored as given; a null output condition is the error case checked in Check.
			this.OutputCondition = outputCondition;
		}

		/// <summary>指定したチェック対象を検査する。</summary>
		/// <param name="methodContext">呼出し元のメソッドコンテキストクラス</param>
		/// <exception cref="TormetoBCException">制約エラーがあった時。</exception>
		public void Check(BCMethodContext methodContext)
		{
			// Only null fails, and the message names the entity through the context's EntityName
			// like the department and account versions.
			if (this.OutputCondition == null)
			{
				string message = string.Format("指定した{0}の出力指示に null が設定されています。", methodContext.EntityName);
				StringBuilder buff = new StringBuilder();
				buff.AppendFormat(message, methodContext.ExceptionErrorCode);
				buff.AppendLine();
				buff.Append(methodContext.Condition.GetInvalidMessage());
				throw new TormetoBCException(buff.ToString(), System.Diagnostics.EventLogEntryType.Warning);
			}
		}
	}

	#endregion
	
	#region ExceptionConstraintInvalidSheetTypeFlags
	/// <summary>
	/// sheetTypeFlagsの正当性チェック
	/// </summary>
	internal class ExceptionConstraintInvalidSheetTypeFlags : IBusinessConstraint
	{
		#region フィールド

		/// <summary>
		/// 出力帳票指示
		/// </summary>
		private readonly OutputSheetTypeFlags m_SheetTypeFlags;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="sheetTypeFlags">出力帳票指示の値</param>
		public ExceptionConstraintInvalidSheetTypeFlags(OutputSheetTypeFlags sheetTypeFlags)
		{
			// Readonly, so the flags checked are always those given at construction.
			this.m_SheetTypeFlags = sheetTypeFlags;
		}
		#endregion

		#region publicメソッド

		/// <summary>
		/// 出力帳票指示の正当性チェックを行う。
		/// </summary>
		/// <param name="methodContext">呼出し元のメソッドコンテキストクラス</param>
		public void Check(BCMethodContext methodContext)
		{
			// CheckFlags receives the flags, true, the flag enum's type, an empty string, and the
			// flags again; only a TormetoBEException from it is handled below.
			try
			{
				// SheetTypeFlagsのチェック
				AccEntityValidator.CheckFlags(this.m_SheetTypeFlags, true, typeof(OutputSheetTypeFlags),
						string.Empty, this.m_SheetTypeFlags);
			}
			catch (TormetoBEException)
			{
				// The entity-layer exception is replaced by a business-component exception with a
				// fixed message, so its original details are not passed on; any other exception
				// type propagates unchanged.
				string expMessage = "帳票の選択は設定可能な組み合わせではありません。";
				throw new TormetoBCException(expMessage, System.Diagnostics.EventLogEntryType.Warning);
			}
		}
		#endregion

	}
	#endregion

	#endregion
}
