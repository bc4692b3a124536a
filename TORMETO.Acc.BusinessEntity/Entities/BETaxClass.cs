/*
 * Tax class master record: code, name, caption, debit/credit mode, rate, start and end dates, and
 * ID fields such as RevisedId and StandardTaxRateId. Two static dates mark when the rates took
 * effect; because they are static, every instance shares them. Is10PercentTaxClass reads Rate as a
 * percent number.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETaxClass です。</summary>
    [Serializable]
    public class BETaxClass : BusinessEntityBase, IEntityId, IMasterIntId, IMasterCode, IMasterCodeAndName, IEntityUpdateTime
    {
        #region コンストラクタ

        public BETaxClass()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>更新日時（読んだときの値。修正は同じ値の行だけを更新する）</summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>消費税率 10% の適用開始日（2019年10月1日）</summary>
        public static readonly IntDate Applied10PercentDate = new IntDate(2019, 10, 1);
        /// <summary>消費税率 8% の適用開始日（2014年4月1日）</summary>
        public static readonly IntDate Applied8PercentDate = new IntDate(2014, 4, 1);
        public string Caption { get; set; }
        public string Code { get; set; }
        public DrCrMode DrCrMode { get; set; }
        public IntDate EndDate { get; set; }
        public int Id { get; set; }
        public int ItemizedDisplayMode { get; set; }
        public string Name { get; set; }
        public decimal Rate { get; set; }
        public int ReducedTaxRateMode { get; set; }
        public int RefGroupType { get; set; }
        public int RevisedId { get; set; }
        public int StandardTaxRateId { get; set; }
        public IntDate StartDate { get; set; }
        public int TargetKmkAttributeId { get; set; }
        public int TaxCalcOrderNumber { get; set; }

        #endregion

        #region メソッド

        /// <summary>税率 10% の税区分かどうかを返します。</summary>
        public bool Is10PercentTaxClass()
        {
            // Decimal equality ignores scale, so a Rate of 10.00 also matches, while a fraction
            // such as 0.10 does not. Only the rate is compared, not the dates.
            return Rate == 10m;
        }

        #endregion
    }
}
