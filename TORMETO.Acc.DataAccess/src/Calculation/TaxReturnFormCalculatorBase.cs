using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess.Calculation
{
    /// <summary>
    /// 消費税申告書の計算の基底クラスです。
    /// </summary>
    public abstract class TaxReturnFormCalculatorBase
    {
        /// <summary>
        /// 平成26年以降の様式の計算で起きたエラーのメッセージ
        /// </summary>
        public string H26PatternCalcErrorMessage { get; protected set; }

        /// <summary>
        /// 条件と会社に合う計算クラスを作成する。
        /// </summary>
        public static TaxReturnFormCalculatorBase CreateCalculator(BEAccCondition condition, BEComp comp, BITaxReportResult taxReportResult,
            List<BETaxClass> taxClasses, List<BETaxInfo> taxInfos, DatabaseCollationType collation)
        {
            // 計算は消費税計算ツール（TaxCalcTool.exe）が行う
            return new TaxCalcToolCalculator(condition, comp, taxReportResult, taxClasses, taxInfos);
        }

        /// <summary>
        /// 未適用のデータがないか検証する。
        /// </summary>
        public abstract UnappliedDataValidatedResult ValidateUnappliedData();

        /// <summary>
        /// 業種が未適用の仕訳があるかを返す。
        /// </summary>
        public abstract bool ExistsUnappliedTaxCategoryData_Journal(out BusinessType businessTypeCode);

        /// <summary>
        /// 計算する（平成25年以前の様式）。
        /// </summary>
        public abstract BETaxReturnForm Execute();

        /// <summary>
        /// 計算する（平成26年以降の様式）。
        /// </summary>
        public abstract BETaxReturnForm Execute_H26Pattern();
    }
}
