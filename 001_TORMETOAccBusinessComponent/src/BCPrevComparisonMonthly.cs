/*
 * Runs the previous-year comparison monthly report: calculating its output and finding its output
 * candidates. Each public method builds a fresh method context that carries a new empty result
 * object, this class's method code and the caller's condition. It then passes that context to the
 * static Execute of a shared template and returns what Execute gives back. Calculations go through
 * MonthlyReportCalculateTemplate and candidate lookups through
 * MonthlyReportFindOutputCandidateTemplate. The class keeps no state between calls, since every
 * context is created inside the call that uses it.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BusinessComponent;
using TORMETO.BusinessEntity;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 前年比月次推移表を計算し表示データ取得するコンポーネント
    /// </summary>
    [ExceptionContext("前年比月次推移表", "BCPCM", ServerLayerType.BusinessComponent)]
    [LoggingContext()]
    [SessionContext(SessionMode.None)]
    public class BCPrevComparisonMonthly
        :
            ContextBoundObject,
            IBCPrevComparisonMonthly
    {
        #region //! Conmethine Constant Field
        /// <summary>
        /// クラス名
        /// </summary>
        internal const string Name = "前年比月次推移表";
        /// <summary>
        /// Prefix for the method codes below, which are formed by appending a three-digit suffix to
        /// it.
        /// </summary>
        internal const string Code = "BCPCM";
        /// <summary>
        /// Appended to a method code to form the ErrCode in each MethodException attribute; for
        /// example, the calculation methods get "BCPCM" + "080" + "900" = "BCPCM080900".
        /// </summary>
        internal const string ExpErrCode = "900";
        /// <summary>
        /// Shared by all three calculation entry points, so an error code alone does not tell which
        /// variant failed.
        /// </summary>
        internal const string MethodCode_CalculateOutput = Code + "080";
        internal const string MethodCode_FindOutputCandidate = Code + "450";
        #endregion

        #region --- コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCPrevComparisonMonthly()
        {

        }
        #endregion

        /// <summary>
        /// 前年比月次推移表の計算
        /// </summary>
        /// <param name="beCondition">
        /// 前年比月次推移表の計算条件
        /// </param>
        /// <param name="sheetTypeFlags">出力対象シートの型フラグ</param>
        /// <returns>
        /// 前年比月次推移表の計算結果オブジェクト
        /// </returns>
        /// <remarks>
        /// データベースのデータを読み込み、
        /// 前年比月次推移表の計算結果を返却する。
        /// </remarks>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BIPrevComparisonMonthlyResult CalculateOutput(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags)
        {
            // Differs from CalculateOutput_Bu only in the calculation kind passed on, here
            // Standard.
            return CalculateOutput(beCondition, sheetTypeFlags, MonthlyReportCalcKind.Standard);
        }

        /// <summary>
        /// Same attributes and error code as CalculateOutput; only the Bu calculation kind differs.
        /// </summary>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BIPrevComparisonMonthlyResult CalculateOutput_Bu(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags)
        {
            return CalculateOutput(beCondition, sheetTypeFlags, MonthlyReportCalcKind.Bu);
        }

        /// <summary>
        /// Common path for CalculateOutput and CalculateOutput_Bu.
        /// </summary>
        private BIPrevComparisonMonthlyResult CalculateOutput(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags, MonthlyReportCalcKind monthlyReportCalcKind)
        {
            // The cast through object converts whatever Execute returns to the concrete result
            // type; if it is another type, an InvalidCastException is thrown here.
            return (BIPrevComparisonMonthlyResult)(object)MonthlyReportCalculateTemplate.Execute(CreatePrevComparisonMonthlyMethodContext(sheetTypeFlags, monthlyReportCalcKind, beCondition));
        }

        /// <summary>
        /// Bundles the output flags, calculation kind and condition into the context object the
        /// template works on.
        /// </summary>
        private BCPrevComparisonMonthlyCalculateOutputMethodContext CreatePrevComparisonMonthlyMethodContext(OutputSheetTypeFlags sheetTypeFlags, MonthlyReportCalcKind monthlyReportCalcKind, BEAccCondition beCondition)
        {
            // The object initializer assigns MethodCode and Condition after the constructor has
            // run, so the constructor cannot use them.
            return new BCPrevComparisonMonthlyCalculateOutputMethodContext(new BIPrevComparisonMonthlyResult(), sheetTypeFlags, monthlyReportCalcKind)
                {
                    MethodCode = MethodCode_CalculateOutput,
                    Condition = beCondition
                };
        }

        /// <summary>
        /// Takes no sheet flags or calculation kind, and builds its own context and result types,
        /// while sharing the calculation error code.
        /// </summary>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BIPrevComparisonMonthlyHojoResult CalculateOutput_Hojo(BEAccCondition beCondition)
        {
            // The same object cast as in the private CalculateOutput applies, here to the Hojo
            // result type.
            return (BIPrevComparisonMonthlyHojoResult)(object)
                MonthlyReportCalculateTemplate.Execute(
                    new BCPrevComparisonMonthlyHojoCalculateOutputMethodContext(new BIPrevComparisonMonthlyHojoResult())
                        {
                            MethodCode = MethodCode_CalculateOutput,
                            Condition = beCondition
                        });
        }
        
        /// <summary>
        /// Other is used here rather than Find as in the calculation methods, so
        /// candidate lookup failures are reported differently.
        /// </summary>
        [MethodException(ExceptionVerbType.Other, ErrCode = MethodCode_FindOutputCandidate + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition)
        {
            // Execute's return is passed straight back without a cast; buOutputCondition goes in
            // through the context constructor, not the initializer.
            return MonthlyReportFindOutputCandidateTemplate.Execute(
                new BCPrevComparisonMonthlyFindOutputCandidateMethodContext(new BusinessEntityResult<List<BEOutputCandidate>>(), buOutputCondition)
                    {
                        MethodCode = MethodCode_FindOutputCandidate,
                        Condition = beCondition
                    });
        }

        /// <summary>
        /// Same error code as FindOutputCandidate; this variant also takes a KmkOutputCondition.
        /// </summary>
        [MethodException(ExceptionVerbType.Other, ErrCode = MethodCode_FindOutputCandidate + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate_Hojo(BEAccCondition beCondition, BuOutputCondition buOutputCondition, KmkOutputCondition kmkOutputCondition)
        {
            // Unlike FindOutputCandidate, passes both buOutputCondition and kmkOutputCondition
            // into its context constructor.
            return MonthlyReportFindOutputCandidateTemplate.Execute(
                new BCPrevComparisonMonthlyHojoFindOutputCandidateMethodContext(new BusinessEntityResult<List<BEOutputCandidate>>(), buOutputCondition, kmkOutputCondition)
                    {
                        MethodCode = MethodCode_FindOutputCandidate,
                        Condition = beCondition
                    });
        }
    }
}
