/*
 * Computes one block of numbered cells for a consumption tax calculation. Each Calc_Case_N method
 * reads earlier cells through Table[key] or Table[key, State], and a few named inputs through
 * GetInputValue, and returns a nullable amount. Calc_Case_N and Table[N] pair up by number, so a
 * cell must be computed before any method that reads it. In the 19xx cells, differences are split
 * into a sign-flipped negative part and a non-negative part. The 20xx cells derive 地方消費税 bases
 * with the CalcHelper conversions, and the 21xx and 22xx cells apply interim payments and 修正申告
 * amounts. Calc_Case_1991 also writes CalcResult.ContainsOldTax, and its 1 or 0 result gates
 * rounding and branch choice in 2007, 2021, 2023 and 2025.
 */
namespace TaxCalcTool
{
    internal partial class GeneralCalculator_R1 : GeneralCalculatorBase
    {
        /// <summary>
        /// One of three plain three-cell totals (1804, 1806, 1807), each reading one 17xx, one 6xx
        /// and one 2xx cell with no sign or rounding logic.
        /// </summary>
        protected virtual decimal? Calc_Case_1806()
        {
            return Operator.SafeAdd(this.Table[1719], this.Table[606], this.Table[210]);
        }

        protected virtual decimal? Calc_Case_1804()
        {
            return Operator.SafeAdd(this.Table[1707], this.Table[604], this.Table[204]);
        }

        protected virtual decimal? Calc_Case_1807()
        {
            return Operator.SafeAdd(this.Table[1720], this.Table[607], this.Table[211]);
        }

        protected virtual decimal? Calc_Case_1901()
        {
            // Adds Table[504] and Table[1712], then subtracts Table[1801]. The result may be
            // negative, for example 1,000 + 200 − 1,500 = −300, which is why 1904 and 1908 split
            // it by sign afterwards.
            return Operator.SafeSub(
                Operator.SafeAdd(Table[504], Table[1712]),
                Table[1801]);
        }

        protected virtual decimal? Calc_Case_1902()
        {
            return Operator.SafeSub(
                Operator.SafeAdd(Table[508], Table[1713]),
                Table[1802]);
        }

        protected virtual decimal? Calc_Case_1903()
        {
            return Operator.SafeSub(
                Operator.SafeAdd(Table[516], Table[1714]),
                Table[1803]);
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_1913()
        {
            // Has the same add-then-subtract shape as 1901 to 1903, but over the 22_78 rows. Cases
            // 1915 and 1918 split this result by sign.
            return Operator.SafeSub(
                Operator.SafeAdd(Table[522], Table[1724]),
                Table[1805]);
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_1914()
        {
            return Operator.SafeSub(
                Operator.SafeAdd(Table[530], Table[1725]),
                Table[1806]);
        }

        /// <summary>
        /// Returns the value only when Table[1901] is flagged IsMinus, passing it through
        /// ChangeSign; otherwise it returns null. Case 1908 covers the opposite flag, so −300 lands
        /// here while 0 or 500 land in 1908 and this returns null. 1905, 1906, 1915 and 1916 repeat
        /// this pattern for their own differences.
        /// </summary>
        protected virtual decimal? Calc_Case_1904()
        {
            // The two-argument indexer tests a State of the cell rather than reading its amount.
            if (Table[1901, State.IsMinus])
            {
                return Operator.ChangeSign(Table[1901]);
            }

            return null;
        }

        protected virtual decimal? Calc_Case_1905()
        {
            if (Table[1902, State.IsMinus])
            {
                return Operator.ChangeSign(Table[1902]);
            }

            return null;
        }

        protected virtual decimal? Calc_Case_1906()
        {
            if (Table[1903, State.IsMinus])
            {
                return Operator.ChangeSign(Table[1903]);
            }

            return null;
        }

        protected virtual decimal? Calc_Case_1915()
        {
            if (Table[1913, State.IsMinus])
            {
                return Operator.ChangeSign(Table[1913]);
            }

            return null;
        }

        protected virtual decimal? Calc_Case_1916()
        {
            if (Table[1914, State.IsMinus])
            {
                return Operator.ChangeSign(Table[1914]);
            }

            return null;
        }

        /// <summary>
        /// Combines the five sign-flipped negative parts (1904 to 1906, 1915, 1916) through
        /// AnyHasValueIsSumElseNull. Case 1912 later subtracts this total from 1911.
        /// </summary>
        protected virtual decimal? Calc_Case_1907()
        {
            return Operator.AnyHasValueIsSumElseNull(
                Table[1904],
                Table[1905],
                Table[1906],
                Table[1915],
                Table[1916]);
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_1917()
        {
            // Covers only 1904 to 1906; it leaves out the two 22_78 rows, 1915 and 1916, that 1907
            // includes.
            return Operator.AnyHasValueIsSumElseNull(
                Table[1904],
                Table[1905],
                Table[1906])
;
        }

        /// <summary>
        /// This is the non-negative half of the 1901 split. A difference of exactly zero is kept
        /// here, not in 1904, because the test is IsGreaterOrEqualZero rather than greater than
        /// zero. 1909, 1910, 1918 and 1919 do the same for their differences.
        /// </summary>
        protected virtual decimal? Calc_Case_1908()
        {
            if (Table[1901, State.IsGreaterOrEqualZero])
            {
                return Table[1901];
            }

            return null;
        }

        protected virtual decimal? Calc_Case_1909()
        {
            if (Table[1902, State.IsGreaterOrEqualZero])
            {
                return Table[1902];
            }

            return null;
        }

        protected virtual decimal? Calc_Case_1910()
        {
            if (Table[1903, State.IsGreaterOrEqualZero])
            {
                return Table[1903];
            }

            return null;
        }

        protected virtual decimal? Calc_Case_1918()
        {
            if (Table[1913, State.IsGreaterOrEqualZero])
            {
                return Table[1913];
            }

            return null;
        }

        protected virtual decimal? Calc_Case_1919()
        {
            if (Table[1914, State.IsGreaterOrEqualZero])
            {
                return Table[1914];
            }

            return null;
        }

        protected virtual decimal? Calc_Case_1911()
        {
            // Combines the five non-negative halves. It mirrors 1907, which holds the negative
            // magnitudes.
            return Operator.AnyHasValueIsSumElseNull(
                Table[1908],
                Table[1909],
                Table[1910],
                Table[1918],
                Table[1919]);
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_1920()
        {
            // Like 1917, this leaves out the two 22_78 rows (1918, 1919).
            return Operator.AnyHasValueIsSumElseNull(
                Table[1908],
                Table[1909],
                Table[1910])
;
        }

        protected virtual decimal? Calc_Case_1912()
        {
            // Gives the net of the non-negative total (1911) minus the negative magnitudes (1907).
            // For example, 800 − 300 = 500. Its sign decides whether 2101 or 2102 carries a value.
            return Operator.SafeSub(Table[1911], Table[1907]);
        }

        /// <summary>
        /// Turns UseOldTax into 1 (旧税率データあり) or 0 (旧税率データなし). Cases 2007, 2021, 2023 and 2025 test
        /// Table[1991] for zero, so this case must be computed before them. Any other enum value
        /// raises TaxCalcException.
        /// </summary>
        protected virtual decimal? Calc_Case_1991()
        {
            int oneReturnAmount = 1;
            int noOneReturnAmount = 0;

            // The assignment happens before the switch, so CalcResult.ContainsOldTax is set even
            // on the path that throws.
            CalcResult.ContainsOldTax = this.UseOldTax();

            switch (CalcResult.ContainsOldTax)
            {
                case 旧税率の有無.旧税率データあり:
                    return oneReturnAmount;
                case 旧税率の有無.旧税率データなし:
                    return noOneReturnAmount;
                default:
                    throw new TaxCalcException("不正な旧税率の有無です。");
            }
        }

        /// <summary>
        /// Runs three checks in order, and the first hit returns 旧税率データあり. First, any OldTaxCode
        /// with money under 業種区分.指定なし. Second, any OldTaxClassMoneyKeys cell that HasValueNotZero.
        /// Third, any OldInputItemNames input that HasValueNotZero. The second and third checks
        /// switch on InputTaxCreditType and throw for an unrecognised method, but they are reached
        /// only when the earlier checks find nothing.
        /// </summary>
        private 旧税率の有無 UseOldTax()
        {
            if (this.OldTaxCode.Exists(taxCode => HasMoney(taxCode, 業種区分.指定なし)))
            {
                return 旧税率の有無.旧税率データあり;
            }

            // Reading OldTaxClassMoneyKeys here is the first point where an unknown
            // InputTaxCreditType can throw.
            if (this.OldTaxClassMoneyKeys.Exists(key => Operator.HasValueNotZero(this.Table[key])))
            {
                return 旧税率の有無.旧税率データあり;
            }
            if (this.OldInputItemNames.Exists(itemName => Operator.HasValueNotZero(this.GetInputValue(itemName))))
            {
                return 旧税率の有無.旧税率データあり;
            }

            return 旧税率の有無.旧税率データなし;
        }

        /// <summary>
        /// Builds a new list on every get. The base list has 36 codes: ten rows of three plus six
        /// single codes. It grows to 42 only when TaxationCargo is 課税貨物に係る消費税額.入力額; with any other
        /// setting, cargo codes never count toward 旧税率データあり.
        /// </summary>
        private System.Collections.Generic.List<string> OldTaxCode
        {
            get
            {
                var returnValue = new System.Collections.Generic.List<string>
                {
                    // 課税資産の譲渡等
                    "B1", "B3", "B4", // 標準税率 4%, "B1", "B3", "B4"
                    "C1", "C3", "C4", // 標準税率 4%, "C1", "C3", "C4"
                    "D1", "D3", "D4", // 標準税率 4%, "D1", "D3", "D4"
                    "E1", "E3", "E4", // 標準税率 4%, "E1", "E3", "E4"
                    "Q1", "Q3", "Q4", // 標準税率 4%, "Q1", "Q3", "Q4"
                    "R1", "R3", "R4", // 標準税率 4%, "R1", "R3", "R4"
                    "S1", "S3", "S4", // 標準税率 4%, "S1", "S3", "S4"
                    "T1", "T3", "T4", // 標準税率 4%, "T1", "T3", "T4"
                    "U1", "U3", "U4", // 標準税率 4%, "U1", "U3", "U4"
                    "V1", "V3", "V4", // 標準税率 4%, "V1", "V3", "V4"

                    "ｺ4", // 標準税率 4%, "ｺ4"
                    "ｻ4", // 標準税率 4%, "ｻ4"
                    "ｽ4", // 標準税率 4%, "ｽ4"
                    "ｾ4", // 標準税率 4%, "ｾ4"
                    "ﾀ4", // 標準税率 4%, "ﾀ4"
                    "ﾁ4" // 標準税率 4%, "ﾁ4"
                    };
                // The cargo codes are added only for the 入力額 setting, so the result depends on
                // TaxationCargo at the moment of the get.
                if (this.TaxationCargo == 課税貨物に係る消費税額.入力額)
                {
                    returnValue.AddRange(
                        new System.Collections.Generic.List<string>
                        {
                            // 課税貨物に係る消費税
                            "ｳ4", // 標準税率 4%, "ｳ4"
                            "ｴ4", // 標準税率 4%, "ｴ4"
                            "ｵ4", // 標準税率 4%, "ｵ4"
                            "ｶ4", // 標準税率 4%, "ｶ4"
                            "ｷ4", // 標準税率 4%, "ｷ4"
                            "ｸ4" // 標準税率 4%, "ｸ4"
                        });
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Picks the key list for InputTaxCreditType. Only 個別対応方式 and 一括比例配分方式 are recognised; any
        /// other value throws TaxCalcException.
        /// </summary>
        private System.Collections.Generic.List<short> OldTaxClassMoneyKeys
        {
            get
            {
                switch (this.InputTaxCreditType)
                {
                    case 仕入控除税額の計算方法.個別対応方式:
                        return this.OldTaxClassMoneyKeys_個別対応方式;
                    case 仕入控除税額の計算方法.一括比例配分方式:
                        return this.OldTaxClassMoneyKeys_一括比例配分方式;
                    default:
                        throw new TaxCalcException("不正な仕入控除税額の計算方法です。");
                }
            }
        }

        /// <summary>
        /// Holds 15 Table keys (nine 9xx keys, six 16xx keys). When TaxationCargo is 入力額, 813 to
        /// 815 are appended, giving 18. The property is virtual and builds a new list per get, so
        /// callers may not rely on a shared instance.
        /// </summary>
        protected virtual System.Collections.Generic.List<short> OldTaxClassMoneyKeys_個別対応方式
        {
            get
            {
                var returnValue = new System.Collections.Generic.List<short>
                {
                    // 標準税率 4%
                    901,
                    902,
                    903,
                    905,
                    906,
                    907,
                    909,
                    910,
                    911,
                    1601,
                    1602,
                    1603,
                    1605,
                    1606,
                    1607
                };

                if (this.TaxationCargo == 課税貨物に係る消費税額.入力額)
                {
                    returnValue.AddRange(
                        new System.Collections.Generic.List<short>
                    {
                    813,
                    814,
                    815
                });
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Keeps only 901, 905 and 909 of the 9xx keys, plus the same six 16xx keys, for 9 keys.
        /// With cargo input it adds only 813, giving 10, against the three cargo keys of 個別対応方式.
        /// </summary>
        protected virtual System.Collections.Generic.List<short> OldTaxClassMoneyKeys_一括比例配分方式
        {
            get
            {
                var returnValue = new System.Collections.Generic.List<short>
                {
                    // 標準税率 4%
                    901,
                    905,
                    909,
                    1601,
                    1602,
                    1603,
                    1605,
                    1606,
                    1607
                };
                if (TaxationCargo == 課税貨物に係る消費税額.入力額)
                {
                    returnValue.AddRange(
                        new System.Collections.Generic.List<short>
                        {
                            // 課税貨物に係る消費税の額
                            813
                        });
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Uses the same two-way switch on InputTaxCreditType as OldTaxClassMoneyKeys, with the
        /// same exception for an unknown method.
        /// </summary>
        private System.Collections.Generic.List<string> OldInputItemNames
        {
            get
            {
                switch (this.InputTaxCreditType)
                {
                    case 仕入控除税額の計算方法.個別対応方式:
                        return this.OldInputItemNames_個別対応方式;
                    case 仕入控除税額の計算方法.一括比例配分方式:
                        return this.OldInputItemNames一括比例配分方式;
                    default:
                        throw new TaxCalcException("不正な仕入控除税額の計算方法です。");
                }
            }
        }

        /// <summary>
        /// These strings go to GetInputValue as item names, so each must match its input item's
        /// name exactly.
        /// </summary>
        protected virtual System.Collections.Generic.List<string> OldInputItemNames_個別対応方式
        {
            get
            {
                return new System.Collections.Generic.List<string>
                {
                    "前課税期間以前の特定課税仕入の返還額共通のみ8%",
                    "前課税期間以前の特定課税仕入の返還額課税のみ8%",
                    "前課税期間以前の特定課税仕入の返還額非課税のみ8%"
                };
            }
        }

        /// <summary>
        /// Holds only the 共通のみ name, which is also the first entry of the 個別対応方式 list.
        /// </summary>
        protected virtual System.Collections.Generic.List<string> OldInputItemNames一括比例配分方式
        {
            get
            {
                return new System.Collections.Generic.List<string>
                {
                    "前課税期間以前の特定課税仕入の返還額共通のみ8%"
                };
            }
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2001()
        {
            // Copies the negative magnitude from 1905 unchanged. 2002 copies 1906, and 2004 and
            // 2005 copy the non-negative halves 1909 and 1910 in the same way.
            return this.Table[1905];
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2002()
        {
            return this.Table[1906];
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2015()
        {
            // Covers only the two 22_78 negative magnitudes. Case 2016 covers the other two of the
            // four cells that 2003 adds.
            return Operator.SafeAdd(this.Table[1915], this.Table[1916]);
        }

        protected virtual decimal? Calc_Case_2003()
        {
            // Adds four of the five negative magnitudes and leaves out 1904. 2015 and 2016 divide
            // these same four cells between them.
            return Operator.SafeAdd(Table[1905], Table[1906], Table[1915], Table[1916]);
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2016()
        {
            return Operator.SafeAdd(this.Table[1905], this.Table[1906]);
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2004()
        {
            return this.Table[1909];
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2005()
        {
            return this.Table[1910];
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2017()
        {
            // This is the non-negative counterpart of 2015. Case 2021 subtracts 2015 from it.
            return Operator.SafeAdd(this.Table[1918], this.Table[1919]);
        }

        protected virtual decimal? Calc_Case_2006()
        {
            // Adds the four non-negative halves, matching 2003 on the negative side. 1908 is left
            // out, just as 1904 is left out of 2003.
            return Operator.SafeAdd(this.Table[1909], this.Table[1910], this.Table[1918], this.Table[1919]);
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2018()
        {
            return Operator.SafeAdd(this.Table[1909], this.Table[1910]);
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2019()
        {
            // Gives the net of the copied cells 2004 − 2001. Case 2020 does the same with 2005 −
            // 2002; neither is rounded.
            return Operator.SafeSub(this.Table[2004], this.Table[2001]);
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2020()
        {
            return Operator.SafeSub(this.Table[2005], this.Table[2002]);
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2021()
        {
            // Takes the net of the 22_78 rows, 2017 − 2015. RoundDown100 applies only when
            // Table[1991] is zero and the net is zero or more. With old-rate data (1991 = 1), or
            // with a negative net, the raw difference is returned. The sign of this cell later
            // selects branches in 2023 and 2025, and 2214 copies it.
            var returnValue = Operator.SafeSub(this.Table[2017], this.Table[2015]);
            if (Operator.IsZero(this.Table[1991]) && Operator.IsGreaterOrEqualZero(returnValue))
            {
                return Operator.RoundDown100(returnValue); // 4 標準税率分 8 軽減税率分 地方消費税で百円未満切捨て
            }
            else
            {
                return returnValue;
            }
        }

        protected virtual decimal? Calc_Case_2007()
        {
            // Applies the same 1991 gate and rounding as 2021, but to the four-cell totals 2006 −
            // 2003. 2201 and 2202 split this result by sign.
            var returnValue = Operator.SafeSub(Table[2006], Table[2003]);
            if (Operator.IsZero(this.Table[1991]) && Operator.IsGreaterOrEqualZero(returnValue))
            {
                return Operator.RoundDown100(returnValue); // 4 標準税率分 8 軽減税率分 地方消費税で百円未満切捨て
            }
            else
            {
                return returnValue;
            }
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2022()
        {
            // This net of 2018 − 2016 is never rounded, unlike 2021 and 2007.
            return Operator.SafeSub(this.Table[2018], this.Table[2016]);
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2008()
        {
            // 2008 and 2011 convert the 2001 and 2004 cells with CalcHelper_25_100. 2009 and 2012
            // convert 2002 and 2005 with CalcHelper_17_63. The 22_78 conversions go through the
            // branch logic in 2023 and 2025 instead.
            return CalculatorBase.CalcHelper_25_100(this.Table[2001]); // 地方消費税課税標準税額
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2009()
        {
            return CalculatorBase.CalcHelper_17_63(this.Table[2002]); // 地方消費税課税標準税額
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2023()
        {
            // Has three outcomes. With no old-rate data and 2021 at zero or more, it returns null,
            // and 2025 converts the positive side. With no old-rate data and 2021 negative, it
            // converts 2015 − 2017, the size of the shortfall: for example, 2015 = 500 and 2017 =
            // 200 give 2021 = −300, and CalcHelper_22_78 receives 300. Any other combination
            // converts 2015 alone.
            if (this.Table[1991, State.IsZero] && this.Table[2021, State.IsGreaterOrEqualZero])
            {
                return null;
            }
            else if (this.Table[1991, State.IsZero] && this.Table[2021, State.IsMinus])
            {
                return CalculatorBase.CalcHelper_22_78(Operator.SafeSub(this.Table[2015], this.Table[2017]));// 地方消費税課税標準税額
            }
            else
            {
                return CalculatorBase.CalcHelper_22_78(this.Table[2015]);
            }
        }

        protected virtual decimal? Calc_Case_2010()
        {
            // Combines the three converted amounts on the 2001/2002 side. 2024 is the same total
            // without 2023.
            return Operator.SafeAdd(this.Table[2008], this.Table[2009], this.Table[2023]);
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2024()
        {
            return Operator.SafeAdd(this.Table[2008], this.Table[2009]);
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2011()
        {
            return CalculatorBase.CalcHelper_25_100(this.Table[2004]); // 地方消費税課税標準税額
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2012()
        {
            return CalculatorBase.CalcHelper_17_63(this.Table[2005]); // 地方消費税課税標準税額
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2025()
        {
            // Mirrors 2023. With no old-rate data, a 2021 of zero or more is converted as it
            // stands (already rounded by 2021), and a negative 2021 gives null. In every other
            // case, the raw 2017 is converted. So when 1991 is zero and 2021 has a sign, only one
            // of 2023 and 2025 is non-null.
            if (this.Table[1991, State.IsZero] && this.Table[2021, State.IsGreaterOrEqualZero])
            {
                return CalculatorBase.CalcHelper_22_78(this.Table[2021]);// 地方消費税課税標準税額
            }
            else if (this.Table[1991, State.IsZero] && this.Table[2021, State.IsMinus])
            {
                return null;
            }
            else
            {
                return CalculatorBase.CalcHelper_22_78(this.Table[2017]);// 地方消費税課税標準税額
            }
        }

        protected virtual decimal? Calc_Case_2013()
        {
            // Combines the converted amounts on the 2004/2005 side. 2026 is the same total without
            // 2025.
            return Operator.SafeAdd(Table[2011], Table[2012], Table[2025]);
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2026()
        {
            return Operator.SafeAdd(Table[2011], Table[2012]);
        }

        protected virtual decimal? Calc_Case_2014()
        {
            // Gives the net of the two converted sides, 2013 − 2010. 2203 and 2204 split its sign
            // the way 2101 and 2102 split 1912.
            return Operator.SafeSub(this.Table[2013], this.Table[2010]);
        }

        protected virtual decimal? Calc_Case_2101()
        {
            // A negative 1912 becomes a positive amount here only outside 中間申告; during 中間申告 this
            // stays null even for a negative net. 2102 has no such check.
            if (this.IsNot中間申告 && this.Table[1912, State.IsMinus])
            {
                return Operator.ChangeSign(this.Table[1912]);
            }

            return null;
        }

        protected virtual decimal? Calc_Case_2102()
        {
            // Rounds down only a zero-or-more 1912 (国税). A negative net leaves this null.
            if (this.Table[1912, State.IsGreaterOrEqualZero])
            {
                return Operator.RoundDown100(this.Table[1912]); // 国税
            }

            return null;
        }

        protected virtual decimal? Calc_Case_2103()
        {
            // Reads the interim payment straight from input and rounds it. It has no Table
            // dependency.
            return Operator.RoundDown100(this.GetInputValue("中間納付税額")); // 国税
        }

        protected virtual decimal? Calc_Case_2104()
        {
            // 2104 and 2105 split 2102 − 2103. This case keeps a result of zero or more, while
            // 2105 keeps only a strictly positive 2103 − 2102, so equal amounts give 2104 = 0 and
            // 2105 null. For example, 2102 = 50,000 and 2103 = 80,000 give 2104 null and 2105 =
            // 30,000.
            var returnValue = Operator.SafeSub(Table[2102], Table[2103]);
            if (Operator.IsGreaterOrEqualZero(returnValue))
            {
                return returnValue;
            }
            else
            {
                return null;
            }
        }

        protected virtual decimal? Calc_Case_2105()
        {
            var returnValue = Operator.SafeSub(Table[2103], Table[2102]);
            if (Operator.IsGreaterThanZero(returnValue))
            {
                return returnValue;
            }
            else
            {
                return null;
            }
        }

        protected virtual decimal? Calc_Case_2106()
        {
            // Both 2106 and 2107 carry values only for 修正申告. Otherwise they are null, whatever was
            // input.
            if (this.Is修正申告)
            {
                return this.GetInputValue("(修正申告時の)既確定税額");
            }
            else
            {
                return null;
            }
        }

        protected virtual decimal? Calc_Case_2107()
        {
            if (this.Is修正申告)
            {
                // Passes 2104 first and 2101, 2105 and 2106 after it into SafeSub, then rounds the
                // result down.
                return Operator.RoundDown100(Operator.SafeSub(Table[2104], Table[2101], Table[2105], Table[2106]));
            }
            else
            {
                return null;
            }
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2201()
        {
            // 2201 to 2209 repeat the 2101 to 2107 chain on the local side. 2007 is split by sign
            // here and in 2202, and 2014 in 2203 and 2204. The interim amount comes from 中間納付譲渡割額
            // in 2205.
            if (this.IsNot中間申告 && this.Table[2007, State.IsMinus])
            {
                return Operator.ChangeSign(this.Table[2007]);
            }

            return null;
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2202()
        {
            if (this.Table[2007, State.IsGreaterOrEqualZero])
            {
                return Operator.RoundDown100(this.Table[2007]); // 地方消費税 百円未満切捨て
            }

            return null;
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2203()
        {
            if (this.IsNot中間申告 && this.Table[2014, State.IsMinus])
            {
                return Operator.ChangeSign(this.Table[2014]);
            }

            return null;
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2204()
        {
            if (this.Table[2014, State.IsGreaterOrEqualZero])
            {
                return Operator.RoundDown100(this.Table[2014]); // 地方消費税 百円未満切捨て
            }

            return null;
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2205()
        {
            return Operator.RoundDown100(this.GetInputValue("中間納付譲渡割額")); // 地方消費税 百円未満切捨て
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2206()
        {
            // Uses 2204 (from 2014), not 2202, against the interim amount. A result of zero stays
            // here, while 2207 keeps only a strictly positive excess of 2205 over 2204.
            var returnValue = Operator.SafeSub(this.Table[2204], this.Table[2205]);
            if (Operator.IsGreaterOrEqualZero(returnValue))
            {
                return returnValue;
            }
            else
            {
                return null;
            }
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2207()
        {
            var returnValue = Operator.SafeSub(this.Table[2205], this.Table[2204]);
            if (Operator.IsGreaterThanZero(returnValue))
            {
                return returnValue;
            }
            else
            {
                return null;
            }
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2208()
        {
            if (this.Is修正申告)
            {
                return this.GetInputValue("(修正申告時の)既確定譲渡割額");
            }
            else
            {
                return null;
            }
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2209()
        {
            if (this.Is修正申告)
            {
                // Is computed only for 修正申告. It passes 2206 first and 2203, 2207 and 2208 after it
                // into SafeSub, then rounds the result down.
                return Operator.RoundDown100(Operator.SafeSub(this.Table[2206], this.Table[2203], this.Table[2207], this.Table[2208]));
            }
            else
            {
                return null;
            }
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2210()
        {
            // For 修正申告, adds the national and local amended results (2107 and 2209). Otherwise, it
            // takes 2104 + 2206 and subtracts the total of 2101, 2105, 2203 and 2207. For example,
            // 40,000 + 10,000 minus a param of 5,000 gives 45,000.
            if (this.Is修正申告)
            {
                return Operator.SafeAdd(Table[2107], Table[2209]);
            }
            else
            {
                var param = Operator.SafeAdd(Table[2101], Table[2105], Table[2203], Table[2207]);
                return Operator.SafeSub(Operator.SafeAdd(Table[2104], Table[2206]), param);
            }
        }

        protected virtual decimal? Calc_Case_2211()
        {
            // Reads input only and has no Table dependency.
            return Operator.RoundOff1k(this.GetInputValue("基準期間の課税売上高")); // 第１表とともに千円単位切捨て
        }

        protected virtual decimal? Calc_Case_2212()
        {
            // Prefers a positive 2004. When 2004 is not positive, a positive 2001 is returned
            // negated, so the sign shows which side the amount came from. When both are zero or
            // missing, it returns null. For example, 2004 = 0 and 2001 = 300 give ChangeSign(300).
            // Case 2213 does the same with 2005 and 2002.
            if (this.Table[2004, State.IsGreaterThanZero]) // 22_78: 地方消費税
            {
                return this.Table[2004];
            }
            else if (this.Table[2001, State.IsGreaterThanZero]) // 22_78: 地方消費税
            {
                return Operator.ChangeSign(this.Table[2001]);
            }
            return null;
        }

        protected virtual decimal? Calc_Case_2213()
        {
            if (this.Table[2005, State.IsGreaterThanZero]) // 22_78: 地方消費税
            {
                return this.Table[2005];
            }
            else if (this.Table[2002, State.IsGreaterThanZero]) // 22_78: 地方消費税
            {
                return Operator.ChangeSign(this.Table[2002]);
            }
            return null;
        }

        protected virtual decimal? Calc_Case_2214()
        {
            // Copies 2021, so it carries the RoundDown100 applied there when 1991 is zero.
            return this.Table[2021];
        }

        protected virtual decimal? Calc_Case_2301()
        {
            // Adds Table[3], [6], [9], [12] and [15]; 2401 to 2410 copy the same five cells one by
            // one.
            return Operator.SafeAdd(Table[3], Table[6], Table[9], Table[12], Table[15]);
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2302()
        {
            return Operator.SafeAdd(Table[401], Table[407]);
        }

        // 全体一括上限額明細 開始
        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2401()
        {
            return Table[3];
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2402()
        {
            return Table[6];
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2403()
        {
            return Table[9];
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2409()
        {
            return Table[12];
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2410()
        {
            return Table[15];
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2404()
        {
            // Totals all five copies. 2411 below totals only the first three (2401 to 2403).
            return Operator.SafeAdd(Table[2401], Table[2402], Table[2403], Table[2409], Table[2410]);
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2411()
        {
            return Operator.SafeAdd(Table[2401], Table[2402], Table[2403]);
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2405()
        {
            // 2405 to 2414 copy 1xx cells unchanged. The pairing does not follow key order: 2408
            // takes 107, while 2412 and 2413 take 109 and 111.
            return Table[102];
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2406()
        {
            return Table[104];
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2407()
        {
            return Table[106];
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2412()
        {
            return Table[109];
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2413()
        {
            return Table[111];
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2408()
        {
            return Table[107];
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2414()
        {
            return Table[112];
        }
        // 全体一括上限額明細 終了

        protected virtual decimal? Calc_Case_2501()
        {
            // Along with 2502 and 2503, this adds Table[304] to [308]: 2501 covers the first
            // three, 2502 the last two, and 2503 all five.
            return Operator.SafeAdd(Table[304], Table[305], Table[306]);
        }

        protected virtual decimal? Calc_Case_2502()
        {
            return Operator.SafeAdd(Table[307], Table[308]);
        }

        protected virtual decimal? Calc_Case_2503()
        {
            return Operator.SafeAdd(Table[304], Table[305], Table[306], Table[307], Table[308]);
        }

        protected virtual decimal? Calc_Case_2504()
        {
            // When Table[1302] equals 1 and the 課税割合に準ずる割合 input HasValueNotZero, that input is
            // multiplied by 100. Otherwise, Table[311] is multiplied by 100. For example, an input
            // of 0.8 gives 80, while an input of 0 falls back to Table[311].
            int toOneRatio = 1;
            int quoteHundred = 100;
            var taxRatioBasis = this.GetInputValue("課税割合に準ずる割合");
            if (this.Table[1302] == toOneRatio && Operator.HasValueNotZero(taxRatioBasis))
            {
                return Operator.SafeMul(taxRatioBasis, quoteHundred);
            }
            else
            {
                return Operator.SafeMul(Table[311], quoteHundred);
            }
        }

        protected virtual decimal? Calc_Case_2505()
        {
            // 2505 to 2508 and 2525 to 2527 pass through Table[1001] to [1007] only when
            // Table[1302] is exactly 0. The 2509 to 2515 and 2528 to 2530 groups pass their cells
            // only when it is 1. Any other value of Table[1302] leaves both groups null.
            if (Table[1302] == 0)
            {
                return Table[1001];
            }
            else
            {
                return null;
            }
        }

        protected virtual decimal? Calc_Case_2506()
        {
            if (Table[1302] == 0)
            {
                return Table[1002];
            }
            else
            {
                return null;
            }
        }

        protected virtual decimal? Calc_Case_2507()
        {
            if (Table[1302] == 0)
            {
                return Table[1003];
            }
            else
            {
                return null;
            }
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2525()
        {
            if (Table[1302] == 0)
            {
                return Table[1005];
            }
            else
            {
                return null;
            }
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2526()
        {
            if (Table[1302] == 0)
            {
                return Table[1006];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Sits after 2526 in the file but reads 1004, keeping 2505 to 2508 aligned with 1001 to
        /// 1004.
        /// </summary>
        protected virtual decimal? Calc_Case_2508()
        {
            if (Table[1302] == 0)
            {
                return Table[1004];
            }
            else
            {
                return null;
            }
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2527()
        {
            if (Table[1302] == 0)
            {
                return Table[1007];
            }
            else
            {
                return null;
            }
        }

        protected virtual decimal? Calc_Case_2509()
        {
            int toOneRatio = 1;
            // 2509 to 2512 and 2528 to 2530 pass 11xx cells (1108, 1116, 1127, 1136, 1147, 1128,
            // 1148). 2513 to 2515 pass 12xx cells (1208, 1216, 1227).
            if (Table[1302] == toOneRatio)
            {
                return Table[1108];
            }
            else
            {
                return null;
            }
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2510()
        {
            int toOneRatio = 1;
            if (Table[1302] == toOneRatio)
            {
                return Table[1116];
            }
            else
            {
                return null;
            }
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2511()
        {
            int toOneRatio = 1;
            if (Table[1302] == toOneRatio)
            {
                return Table[1127];
            }
            else
            {
                return null;
            }
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2528()
        {
            int toOneRatio = 1;
            if (Table[1302] == toOneRatio)
            {
                return Table[1136];
            }
            else
            {
                return null;
            }
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2529()
        {
            int toOneRatio = 1;
            if (Table[1302] == toOneRatio)
            {
                return Table[1147];
            }
            else
            {
                return null;
            }
        }

        protected virtual decimal? Calc_Case_2512()
        {
            int toOneRatio = 1;
            if (Table[1302] == toOneRatio)
            {
                return Table[1128];
            }
            else
            {
                return null;
            }
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2530()
        {
            int toOneRatio = 1;
            if (Table[1302] == toOneRatio)
            {
                return Table[1148];
            }
            else
            {
                return null;
            }
        }

        protected virtual decimal? Calc_Case_2513()
        {
            int toOneRatio = 1;
            if (Table[1302] == toOneRatio)
            {
                return Table[1208];
            }
            else
            {
                return null;
            }
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2514()
        {
            int toOneRatio = 1;
            if (Table[1302] == toOneRatio)
            {
                return Table[1216];
            }
            else
            {
                return null;
            }
        }

        // 22_78: 地方消費税
        protected virtual decimal? Calc_Case_2515()
        {
            // This is the last pass-through of the Table[1302] = 1 group. It returns Table[1227]
            // with no rounding or sign handling.
            int toOneRatio = 1;
            if (Table[1302] == toOneRatio)
            {
                return Table[1227];
            }
            else
            {
                return null;
            }
        }
    }
}
