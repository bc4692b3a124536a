/*
 * Wraps the common exclusive-process component's lock and unlock calls for the accounting layer,
 * each running under a required transaction. StartWithoutOpLog builds an entity holding the
 * program ID and asks for a lock. EndWithoutOpLog releases a lock by its numeric ID. If the inner
 * result has error status, both return a new result under their own method code, keeping the inner
 * message and the inner result. Otherwise the inner result is returned unchanged.
 */
using System;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
	#region 会計排他制御処理 BusinessProcess
	/// <summary>
	/// 会計排他制御処理 BusinessProcess
	/// </summary>
	[SessionContextAttribute(SessionMode.None)]
	[ExceptionContextAttribute(BCAccExclusiveProcess.Name, BCAccExclusiveProcess.Code, ServerLayerType.BusinessComponent)]
	[LoggingContextAttribute]
	public class BCAccExclusiveProcess :
		  ContextBoundObject, IBCAccExclusiveProcess
	{
		#region 定数

		/// <summary>
		/// Code and Name feed the class-level ExceptionContext attribute, and ExpErrCode is added
		/// to each method code to form the ErrCode of that method's exception attribute.
		/// </summary>
		internal const string Code = "BCAEP";
		internal const string Name = "会計排他制御処理";
		internal const string ExpErrCode = "900";

		/// <summary>
		/// Each method code is eight characters, for example "BCAEP" + "095" = "BCAEP095", or
		/// "BCAEP095900" once ExpErrCode is appended.
		/// </summary>
		private const string MethodCode_StartWithoutOpLog = Code + "095";
		private const string MethodCode_EndWithoutOpLog = Code + "105";

		#endregion

		#region publicメソッド

		/// <summary>
		/// 排他制御(ログ出力なし)メソッド
		/// </summary>
		/// <param name="programId">[引数]プログラムID</param>
		/// <returns>[戻り値]結果</returns>
		[MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = MethodCode_StartWithoutOpLog + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		public BIExclusiveProcessResult StartWithoutOpLog(string programId)
		{
			BIExclusiveProcessResult result = new BIExclusiveProcessResult();

			BEExclusiveProcess entity = new BEExclusiveProcess
			{
				ProgramId = programId,
			};

			// 排他制御
			result = BCCommonFactory.Instance.CreateBCExclusiveProcess().Lock_Internal(entity, false);
			// Substring(8) drops the first eight characters of the inner error code and keeps the
			// rest behind this method's own eight-character code.
			if (result.Status == BusinessStatus.Error)
			{
				return new BIExclusiveProcessResult
				{
					ErrorCode = MethodCode_StartWithoutOpLog + result.ErrorCode.Substring(8),
					ErrorMessage = result.ErrorMessage,
					InnerResult = result,
				};
			}
			return result;
		}

		/// <summary>
		/// 解除処理(ログ出力なし)メソッド
		/// </summary>
		/// <param name="exclusiveProcessId">[引数]排他制御ID</param>
		/// <returns>[戻り値]結果</returns>
		[MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = MethodCode_EndWithoutOpLog + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		public BusinessResult EndWithoutOpLog(int exclusiveProcessId)
		{
			// 排他制御解除
			BusinessResult result = BCCommonFactory.Instance.CreateBCExclusiveProcess().Unlock_Internal(exclusiveProcessId, false);
			// The rewrite of an error result here matches StartWithoutOpLog; a successful unlock
			// result is returned as is.
			if (result.Status == BusinessStatus.Error)
			{
				return new BIExclusiveProcessResult
				{
					ErrorCode = MethodCode_EndWithoutOpLog + result.ErrorCode.Substring(8),
					ErrorMessage = result.ErrorMessage,
					InnerResult = result,
				};
			}

			return result;
		}

		#endregion
	}
	#endregion
}
