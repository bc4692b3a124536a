/*
 * Produces the values for calculation rule 1 cases 3609 to 3915, each as a decimal? read from the
 * shared Table. The values are either passed through, rounded, or turned into percentages. Most
 * cases go through the private helpers at the end of the class, which return null unless
 * Table[1895] is at least 2. Cases 3901 to 3912 apply their rounding or percentage steps without
 * that check. The three Get_ overrides turn the 合計 category into a sum over the six industry
 * categories. The static and protected operator helpers chain SafeSub, SafeAdd and MinusIsZero in
 * a fixed order.
 */
#pragma warning disable 1591

namespace TaxCalcTool
{
    /// <summary>
    /// 計算ルール1
    /// </summary>
    /// <seealso cref="CalculatorBase" />
    internal partial class SimpleCalculator_R1 : CalculatorBase
    {
        /// <summary>
        /// Cases 3609 to 3815, except 3705 and 3805, pass one Table key to Calc_課税売上高or消費税額. Each
        /// one gives Table[key] as it is, or null when Table[1895] is below 2. The order in which
        /// they are declared has no effect.
        /// </summary>
        protected virtual decimal? Calc_Case_3614()
        {
            return Calc_課税売上高or消費税額(1026);
        }

        protected virtual decimal? Calc_Case_3609()
        {
            return Calc_課税売上高or消費税額(1016);
        }

        protected virtual decimal? Calc_Case_3615()
        {
            return Calc_課税売上高or消費税額(1027);
        }

        protected virtual decimal? Calc_Case_3701()
        {
            return Calc_課税売上高or消費税額(1113);
        }

        protected virtual decimal? Calc_Case_3702()
        {
            return Calc_課税売上高or消費税額(1114);
        }

        protected virtual decimal? Calc_Case_3703()
        {
            return Calc_課税売上高or消費税額(1115);
        }

        protected virtual decimal? Calc_Case_3710()
        {
            return Calc_課税売上高or消費税額(1125);
        }

        protected virtual decimal? Calc_Case_3711()
        {
            return Calc_課税売上高or消費税額(1126);
        }

        protected virtual decimal? Calc_Case_3704()
        {
            return Calc_課税売上高or消費税額(1116);
        }

        protected virtual decimal? Calc_Case_3712()
        {
            return Calc_課税売上高or消費税額(1127);
        }

        /// <summary>
        /// This case uses the percentage helper instead of the pass-through one. It reads the same
        /// key 1705 as case 3911, but returns null when Table[1895] is below 2, whereas 3911 always
        /// runs the percentage steps.
        /// </summary>
        protected virtual decimal? Calc_Case_3705()
        {
            return Calc_売上割合_調整あり(1705);
        }

        protected virtual decimal? Calc_Case_3706()
        {
            return Calc_課税売上高or消費税額(1213);
        }

        protected virtual decimal? Calc_Case_3707()
        {
            return Calc_課税売上高or消費税額(1214);
        }

        protected virtual decimal? Calc_Case_3708()
        {
            return Calc_課税売上高or消費税額(1215);
        }

        protected virtual decimal? Calc_Case_3713()
        {
            return Calc_課税売上高or消費税額(1225);
        }

        protected virtual decimal? Calc_Case_3714()
        {
            return Calc_課税売上高or消費税額(1226);
        }

        protected virtual decimal? Calc_Case_3709()
        {
            return Calc_課税売上高or消費税額(1216);
        }

        protected virtual decimal? Calc_Case_3715()
        {
            return Calc_課税売上高or消費税額(1227);
        }

        protected virtual decimal? Calc_Case_3801()
        {
            return Calc_課税売上高or消費税額(1313);
        }

        protected virtual decimal? Calc_Case_3802()
        {
            return Calc_課税売上高or消費税額(1314);
        }

        protected virtual decimal? Calc_Case_3803()
        {
            return Calc_課税売上高or消費税額(1315);
        }

        protected virtual decimal? Calc_Case_3810()
        {
            return Calc_課税売上高or消費税額(1325);
        }

        protected virtual decimal? Calc_Case_3811()
        {
            return Calc_課税売上高or消費税額(1326);
        }

        protected virtual decimal? Calc_Case_3804()
        {
            return Calc_課税売上高or消費税額(1316);
        }

        protected virtual decimal? Calc_Case_3812()
        {
            return Calc_課税売上高or消費税額(1327);
        }

        /// <summary>
        /// This is the gated percentage counterpart of case 3912 for key 1706, and it follows the
        /// same rule as case 3705.
        /// </summary>
        protected virtual decimal? Calc_Case_3805()
        {
            return Calc_売上割合_調整あり(1706);
        }

        protected virtual decimal? Calc_Case_3806()
        {
            return Calc_課税売上高or消費税額(1413);
        }

        protected virtual decimal? Calc_Case_3807()
        {
            return Calc_課税売上高or消費税額(1414);
        }

        protected virtual decimal? Calc_Case_3808()
        {
            return Calc_課税売上高or消費税額(1415);
        }

        protected virtual decimal? Calc_Case_3813()
        {
            return Calc_課税売上高or消費税額(1425);
        }

        protected virtual decimal? Calc_Case_3814()
        {
            return Calc_課税売上高or消費税額(1426);
        }

        protected virtual decimal? Calc_Case_3809()
        {
            return Calc_課税売上高or消費税額(1416);
        }

        protected virtual decimal? Calc_Case_3815()
        {
            return Calc_課税売上高or消費税額(1427);
        }

        /// <summary>
        /// Cases 3901 to 3906 round Table entries 316, 516, 716, 916, 1116 and 1316 with
        /// RoundOff1k. None of them checks Table[1895].
        /// </summary>
        protected virtual decimal? Calc_Case_3901()
        {
            return Operator.RoundOff1k(Table[316]);
        }

        protected virtual decimal? Calc_Case_3902()
        {
            return Operator.RoundOff1k(Table[516]);
        }

        protected virtual decimal? Calc_Case_3903()
        {
            return Operator.RoundOff1k(Table[716]);
        }

        protected virtual decimal? Calc_Case_3904()
        {
            return Operator.RoundOff1k(Table[916]);
        }

        protected virtual decimal? Calc_Case_3905()
        {
            return Operator.RoundOff1k(Table[1116]);
        }

        protected virtual decimal? Calc_Case_3906()
        {
            return Operator.RoundOff1k(Table[1316]);
        }

        /// <summary>
        /// Cases 3907 to 3912 run Table entries 1701 to 1706 through HundredfoldRoundDownDigith1
        /// and then AdjustPercent. This is the same chain that Calc_売上割合_調整あり uses, but without its
        /// check on Table[1895].
        /// </summary>
        protected virtual decimal? Calc_Case_3907()
        {
            return Operator.AdjustPercent(Operator.HundredfoldRoundDownDigith1(Table[1701]));
        }

        protected virtual decimal? Calc_Case_3908()
        {
            return Operator.AdjustPercent(Operator.HundredfoldRoundDownDigith1(Table[1702]));
        }

        protected virtual decimal? Calc_Case_3909()
        {
            return Operator.AdjustPercent(Operator.HundredfoldRoundDownDigith1(Table[1703]));
        }

        protected virtual decimal? Calc_Case_3910()
        {
            return Operator.AdjustPercent(Operator.HundredfoldRoundDownDigith1(Table[1704]));
        }

        protected virtual decimal? Calc_Case_3911()
        {
            return Operator.AdjustPercent(Operator.HundredfoldRoundDownDigith1(Table[1705]));
        }

        protected virtual decimal? Calc_Case_3912()
        {
            return Operator.AdjustPercent(Operator.HundredfoldRoundDownDigith1(Table[1706]));
        }

        /// <summary>
        /// Entry 2704 takes precedence: when it passes the IsGreaterThanZero check it is returned
        /// and 2701 is ignored. Otherwise, if 2701 = 500 passes the check, the result is
        /// ChangeSign(500). When neither entry passes, the result is null.
        /// </summary>
        protected virtual decimal? Calc_Case_3913()
        {
            if (Table[2704, State.IsGreaterThanZero])
            {
                return Table[2704];
            }
            else if (Table[2701, State.IsGreaterThanZero])
            {
                return Operator.ChangeSign(Table[2701]);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// This case applies the same precedence as case 3913, with 2705 checked first and 2702
        /// sign-changed as the fallback.
        /// </summary>
        protected virtual decimal? Calc_Case_3914()
        {
            if (Table[2705, State.IsGreaterThanZero])
            {
                return Table[2705];
            }
            else if (Table[2702, State.IsGreaterThanZero])
            {
                return Operator.ChangeSign(Table[2702]);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The result is a flag and is never null. For example, Table[1895] = 2 with Table[2304] =
        /// 300 and Table[2028] = 200 gives 1. If Table[1895] is 1, the result is 0 whatever the
        /// other two entries hold.
        /// </summary>
        protected virtual decimal? Calc_Case_3915()
        {
            if ((Operator.GreaterThanOrEqual(Table[1895], 2) && Operator.GreaterThan(Table[2304], Table[2028])))
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 合計 is never forwarded to the base class. Instead, the base is called once for each of
        /// 第１業種 to 第６業種 and the six results are combined with SafeAdd. Every other category,
        /// including the default 指定なし, goes straight to the base.
        /// </summary>
        protected override decimal? Get_税抜金額(string code, 業種区分 category = 業種区分.指定なし)
        {
            if (category == 業種区分.合計)
            {
                return Operator.SafeAdd(new decimal?[]
                {
                    base.Get_税抜金額(code, 業種区分.第１業種),
                    base.Get_税抜金額(code, 業種区分.第２業種),
                    base.Get_税抜金額(code, 業種区分.第３業種),
                    base.Get_税抜金額(code, 業種区分.第４業種),
                    base.Get_税抜金額(code, 業種区分.第５業種),
                    base.Get_税抜金額(code, 業種区分.第６業種)
                });
            }
            else
            {
                return base.Get_税抜金額(code, category);
            }
        }

        /// <summary>
        /// This uses the same 合計 expansion over the six industry categories as Get_税抜金額, here
        /// applied to the base Get_積上消費税額.
        /// </summary>
        protected override decimal? Get_積上消費税額(string code, 業種区分 category = 業種区分.指定なし)
        {
            if (category == 業種区分.合計)
            {
                return Operator.SafeAdd(new decimal?[]
                {
                    base.Get_積上消費税額(code, 業種区分.第１業種),
                    base.Get_積上消費税額(code, 業種区分.第２業種),
                    base.Get_積上消費税額(code, 業種区分.第３業種),
                    base.Get_積上消費税額(code, 業種区分.第４業種),
                    base.Get_積上消費税額(code, 業種区分.第５業種),
                    base.Get_積上消費税額(code, 業種区分.第６業種)
                });
            }
            else
            {
                return base.Get_積上消費税額(code, category);
            }
        }

        /// <summary>
        /// This uses the same 合計 expansion over the six industry categories, here applied to the
        /// base Get_税込金額.
        /// </summary>
        protected override decimal? Get_税込金額(string code, 業種区分 category = 業種区分.指定なし)
        {
            if (category == 業種区分.合計)
            {
                return Operator.SafeAdd(new decimal?[]
                {
                    base.Get_税込金額(code, 業種区分.第１業種),
                    base.Get_税込金額(code, 業種区分.第２業種),
                    base.Get_税込金額(code, 業種区分.第３業種),
                    base.Get_税込金額(code, 業種区分.第４業種),
                    base.Get_税込金額(code, 業種区分.第５業種),
                    base.Get_税込金額(code, 業種区分.第６業種)
                });
            }
            else
            {
                return base.Get_税込金額(code, category);
            }
        }

        /// <summary>
        /// 変換控除後の課税売上高の合計
        /// </summary>
        /// <param name="売上高合計">変数</param>
        /// <param name="仕入高合計">変数</param>
        /// <param name="isSimpleTransAvailable">残額処理の有無</param>
        /// <returns>算出結果</returns>
        /// <remarks>
        /// 残額処理ありであれば、結果が負なら0。残額処理なしであれば、値を変換しない
        /// </remarks>
        public static decimal? Calc_変換控除後の課税売上高の合計(decimal? 売上高合計, decimal? 仕入高合計, bool isSimpleTransAvailable = true)
        {
            // For example, 売上高合計 1000 and 仕入高合計 1200 give -200. With isSimpleTransAvailable true
            // (the default), MinusIsZero is applied and the remarks say the result becomes 0. With
            // false, -200 is returned unchanged.
            decimal? retValue0 = Operator.SafeSub(new decimal?[] { 売上高合計, 仕入高合計 });
            if (isSimpleTransAvailable)
            {
                return Operator.MinusIsZero(retValue0);
            }
            return retValue0;
        }

        // 以下、演算子用のメソッド

        protected decimal? SafeSub_MinusIsZero(short key1, short key2)
        {
            return Operator.MinusIsZero(Operator.SafeSub(new decimal?[] { Table[key1], Table[key2] }));
        }

        /// <summary>
        /// MinusIsZero is applied once, to the combined total, and not to each target separately.
        /// </summary>
        public static decimal? SafeAdd_MinusIsZero(params decimal?[] targets)
        {
            return Operator.MinusIsZero(Operator.SafeAdd(targets));
        }

        /// <summary>
        /// The subtraction runs before the addition, so the result is (value1 - value2) + value3.
        /// For example, 100, 30 and 5 give 75.
        /// </summary>
        public static decimal? SafeSub_Add(decimal? value1, decimal? value2, decimal? value3)
        {
            decimal? retValue0 = Operator.SafeSub(new decimal?[] { value1, value2 });
            return Operator.SafeAdd(new decimal?[] { retValue0, value3 });
        }

        /// <summary>
        /// The clamp is applied only after value3 has been added. For example, 10, 30 and 15 give
        /// MinusIsZero(-5). Clamping the -20 before adding would have given a different result.
        /// </summary>
        public static decimal? SafeSub_Add_MinusIsZero(decimal? value1, decimal? value2, decimal? value3)
        {
            return Operator.MinusIsZero(SafeSub_Add(value1, value2, value3));
        }

        /// <summary>
        /// The helper returns the value of the one key whose Table entry has a value. It returns
        /// null when none of them do, or when no keys are passed. For example, with the first key
        /// empty and the second holding 50, it returns 50. If two or more keys hold values, it
        /// throws TaxCalcException.
        /// </summary>
        protected decimal? 金額が存在するものがあればその金額_全てに存在しない場合はnull(params short[] keys)
        {
            decimal? retVal;
            retVal = default(decimal?);
            foreach (short key in keys)
            {
                if (Table[key].HasValue)
                {
                    if (retVal.HasValue)
                    {
                        throw new TaxCalcException("複数値が設定されています。");
                    }
                    // The duplicate check happens before this assignment. So the first value found
                    // is kept until a second value triggers the exception, and the method never
                    // silently picks one of the two.
                    retVal = new decimal?(Table[key].Value);
                }
            }

            return retVal;
        }

        /// <summary>
        /// The check on Table[1895] comes first. When that entry is below 2, the method returns
        /// null even if Table[key1] holds a value.
        /// </summary>
        protected decimal? Calc_課税売上高or消費税額(short key1)
        {
            if ((Operator.GreaterThanOrEqual(Table[1895], 2)))
            {

                return Table[key1];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The value from Calc_売上割合 goes to AdjustPercent unchanged, including null when the
        /// Table[1895] check fails.
        /// </summary>
        protected decimal? Calc_売上割合_調整あり(short key1)
        {
            return Operator.AdjustPercent(Calc_売上割合(key1));
        }

        /// <summary>
        /// This applies the same Table[1895] &gt;= 2 check as Calc_課税売上高or消費税額, but scales the
        /// entry with HundredfoldRoundDownDigith1 instead of returning it as it is.
        /// </summary>
        protected decimal? Calc_売上割合(short key1)
        {
            if ((Operator.GreaterThanOrEqual(Table[1895], 2)))
            {
                return Operator.HundredfoldRoundDownDigith1(Table[key1]);
            }
            else
            {
                return null;
            }
        }
    }
}
#pragma warning restore 1591
