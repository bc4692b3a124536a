/*
 * Reads corporate-tax link data: one method returns outer monthly rows, and three return output
 * amounts for the Uchiwake, Getsuji and Gaikyosyo views, each by calling a data-access object
 * created through DAFactory. Each calculation method gives a BCLinkHoujinMethodContext its
 * condition and method code. It then registers a not-null check and a Validate_LinkHoujin check,
 * and returns early when CheckConstraints reports an error. Getsuji and Gaikyosyo also need
 * company data from RetrieveComp, because their queries take its DefaultKmkAttributePattern. The
 * three calculations share MethodCode_CalculateOutput, so they report the same error code, "BCLHO"
 * + "080" + "900" = "BCLHO080900".
 */
#region REFERENCES
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
#endregion

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 法人税等法人データ連動クラス.
	/// </summary>
	[ExceptionContext(Name, Code, ServerLayerType.BusinessComponent),
	 LoggingContext,
	 SessionContext]
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	public class BCLinkHoujin : ContextBoundObject, IBCLinkHoujin
	{
		#region CONSTANTS
		/// <summary>
		/// 名称。
		/// <remarks>
		/// (注意) SPｻｰﾊﾞｵﾌﾞｼﾞｪｸﾄ名
		/// </remarks>
		/// </summary>
		internal const string Name = "法人税連動";
		/// <summary>
		/// 略号。
		/// <remarks>
		/// (注意) プログラムID 先頭5文字
		/// </remarks>
		/// </summary>
		internal const string Code = "BCLHO";
		/// <summary>
		/// 例外発生時エラーコード 
		/// </summary>
		internal const string ExpErrCode = "900";
		/// <summary>
		/// 法人税連動検索メソッド コード。
		/// </summary>
		internal const string MethodCode_Find = Code + "050";
		/// <summary>
		/// 出力金額計算メソッド コード。
		/// </summary>
		internal const string MethodCode_CalculateOutput = Code + "080";

		#endregion

		#region PUBLIC METHODS
		/// <summary>
		/// 法人税連動の検索を行う。
		/// </summary>
		/// <returns>法人税連動ビジネスエンティティ結果</returns>
		[MethodException(ExceptionVerb.Strict, ErrCode = MethodCode_Find + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		public BusinessEntityResult<List<BEOuterMonthly>> Find()
		{
			BusinessEntityResult<List<BEOuterMonthly>> result = new BusinessEntityResult<List<BEOuterMonthly>>();
			// The context is built around result only to set its method code to MethodCode_Find
			// ("BCLHO050") and is not kept. Find registers no constraints and takes no condition,
			// so nothing is checked before the query.
			new BCLinkHoujinMethodContext(result).MethodCode = MethodCode_Find;

			// The list from SelectOuterMonthly is stored in Target unchanged.
			result.Target = DAFactory.Instance.CreateDALinkHoujin().SelectOuterMonthly();

			return result;
		}

		/// <summary>
		/// 出力金額計算(内訳)。
		/// </summary>
		/// <param name="beCondition">ビジネスエンティティ(集計条件) 処理条件のみインスタンス化の状態で受取るものとする。</param>
		/// <returns>ビジネスエンティティ結果 決算書グループ名称を入れて戻すものとする。</returns>
		/// <remarks>
		/// 会計Tryで改修事項について是正が必要な場合には留意しておくとよい。
		/// <para>コンポーネント内部で生成したビジネスエンティティ(Tmpとしているビジネスエンティティ)、
		/// そのビジネスエンティティを使用し、ビジネスコンポーネント内でDBにTmpを作成し処理する場合があるが、
		/// その場合にはmethodContext.IsServerTransaction is falseの条件分岐を行うことが必要である。</para>
		/// </remarks>
		[MethodException(ExceptionVerb.Original, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		public BusinessEntityResult<List<BEUchiwake>> CalculateOutput_Uchiwake(BEAccCondition beCondition)
		{
			var result = new BusinessEntityResult<List<BEUchiwake>>();

			var methodContext = new BCLinkHoujinMethodContext(result);
			methodContext.Condition = beCondition;
			methodContext.MethodCode = MethodCode_CalculateOutput;
			// The not-null constraint is added before the lambda constraint, which calls
			// Validate_LinkHoujin on beCondition and so dereferences it when evaluated.
			methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
			// Uchiwake passes true as the second argument of Validate_LinkHoujin, while Getsuji
			// and Gaikyosyo pass false; the first argument is false in all three.
			methodContext.Constraints.Add(new ExceptionConstraintCondition(() => beCondition.Validate_LinkHoujin(false, true)));
			// result is replaced by the object CheckConstraints returns, cast back to the Uchiwake
			// list type, and its Status decides whether the query runs at all.
			result = methodContext.CheckConstraints() as BusinessEntityResult<List<BEUchiwake>>;
			if (result.Status == BusinessStatus.Error)
				return result;

			// Unlike the other two calculations, this query needs only the condition, so no
			// company data is loaded.
			result.Target = DAFactory.Instance.CreateDALinkHoujin().SelectUchiwake(beCondition);

			return result;
		}

		/// <summary>
		/// 出力金額計算(月時)。
		/// </summary>
		/// <param name="beCondition">ビジネスエンティティ(集計条件) 処理条件のみインスタンス化の状態で受取るものとする。</param>
		/// <returns>ビジネスエンティティ結果 決算書グループ名称を入れて戻すものとする。</returns>
		/// <remarks>
		/// 会計Tryで改修事項について是正が必要な場合には留意しておくとよい。
		/// <para>コンポーネント内部で生成したビジネスエンティティ(Tmpとしているビジネスエンティティ)、
		/// そのビジネスエンティティを使用し、ビジネスコンポーネント内でDBにTmpを作成し処理する場合があるが、
		/// その場合にはmethodContext.IsServerTransaction is falseの条件分岐を行うことが必要である。</para>
		/// </remarks>
		[MethodException(ExceptionVerb.Original, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		public BusinessEntityResult<List<BEGetsuji>> CalculateOutput_Getsuji(BEAccCondition beCondition)
		{
			var result = new BusinessEntityResult<List<BEGetsuji>>();

			var methodContext = new BCLinkHoujinMethodContext(result);
			methodContext.Condition = beCondition;
			methodContext.MethodCode = MethodCode_CalculateOutput;
			methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
			// Same constraint pair as the Uchiwake path, but with false as the second argument.
			methodContext.Constraints.Add(new ExceptionConstraintCondition(() => beCondition.Validate_LinkHoujin(false, false)));
			result = methodContext.CheckConstraints() as BusinessEntityResult<List<BEGetsuji>>;
			if (result.Status == BusinessStatus.Error)
				return result;

			// RetrieveComp loads the company into methodContext.Comp. On failure the context's
			// BusinessResult holds the cause, so its code and message are copied into result and
			// the whole context result is attached as InnerResult before returning.
			if (!methodContext.RetrieveComp())
			{
				result.SetErrorInfo(methodContext.BusinessResult.ErrorCode, methodContext.BusinessResult.ErrorMessage);
				result.InnerResult = methodContext.BusinessResult;
				return result;
			}

			// Comp is read here, which is why RetrieveComp has to succeed first; its
			// DefaultKmkAttributePattern is passed with the condition to SelectGetsuji.
			result.Target = DAFactory.Instance.CreateDALinkHoujin().SelectGetsuji(beCondition, 
                    methodContext.Comp.DefaultKmkAttributePattern);

			return result;
		}

        /// <summary>
        /// 出力金額計算(概況書)。
        /// </summary>
        /// <param name="beCondition">ビジネスエンティティ(集計条件) 処理条件のみインスタンス化の状態で受取るものとする。</param>
        /// <returns>ビジネスエンティティ結果 決算書グループ名称を入れて戻すものとする。</returns>
        /// <remarks>
        /// 会計Tryで改修事項について是正が必要な場合には留意しておくとよい。
        /// <para>コンポーネント内部で生成したビジネスエンティティ(Tmpとしているビジネスエンティティ)、
        /// そのビジネスエンティティを使用し、ビジネスコンポーネント内でDBにTmpを作成し処理する場合があるが、
        /// その場合にはmethodContext.IsServerTransaction is falseの条件分岐を行うことが必要である。</para>
        /// </remarks>
        [MethodException(ExceptionVerb.Original, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEGaikyosyo>> CalculateOutput_Gaikyosyo(BEAccCondition beCondition)
        {
            var result = new BusinessEntityResult<List<BEGaikyosyo>>();

            var methodContext = new BCLinkHoujinMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_CalculateOutput;
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintCondition(() => beCondition.Validate_LinkHoujin(false, false)));
            result = methodContext.CheckConstraints() as BusinessEntityResult<List<BEGaikyosyo>>;
            if (result.Status == BusinessStatus.Error)
                return result;

            // Same order as CalculateOutput_Getsuji: constraints first, then company data, then
            // the query, with a RetrieveComp failure reported the same way.
            if (!methodContext.RetrieveComp())
            {
                result.SetErrorInfo(methodContext.BusinessResult.ErrorCode, methodContext.BusinessResult.ErrorMessage);
                result.InnerResult = methodContext.BusinessResult;
                return result;
            }

            // Only the query differs from the Getsuji path: SelectGaikyosyo receives the condition
            // and the company's DefaultKmkAttributePattern.
            result.Target = DAFactory.Instance.CreateDALinkHoujin().SelectGaikyosyo(beCondition,
                    methodContext.Comp.DefaultKmkAttributePattern);

            return result;
        }

		#endregion
	}
}
