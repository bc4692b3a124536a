/*
 * Arithmetic, comparison, sign and rounding helpers for nullable decimal amounts, in which null
 * means "no amount" rather than zero. Addition and subtraction fold an array from left to right
 * through a pairwise core that skips nulls, so the result is null only when every input is null.
 * Multiplication and division return null as soon as either operand is null. The rounding helpers
 * pass non-null values to the nested MoneyTool and Tool classes. MoneyTool scales an amount down
 * to a unit of 100, 1000 or 1000000, rounds it to an integer with Tool, and scales it back. Tool
 * picks its rounding direction from a private static MinusRoundBehavior field, and the only value
 * this class assigns to that field is ByAbs.
 */
using System;
using System.Linq;

namespace TaxCalcTool
{
    /// <summary>
    /// 金額計算オブジェクト。null値に対して対処した計算を行う。
    /// </summary>
    internal static class Operator
    {
        #region 計算メソッド 足し算

        /// <summary>
        /// 金額同士の足し算を行う。（拡張メソッド形式 a.SafeAdd(b, c…)）
        /// </summary>
        public static decimal? SafeAdd(this decimal? target, params decimal?[] targets)
        {
            // The receiver is placed in front of the rest so the array overload folds everything
            // in order; for example ((decimal?)5).SafeAdd(null, 3) becomes [5, null, 3] and yields
            // 8. Passing a null array as targets makes Enumerable.Concat throw
            // ArgumentNullException.
            return SafeAdd(new decimal?[] { target }.Concat(targets).ToArray());
        }

        /// <summary>
        /// 金額同士の足し算を行う。
        /// </summary>
        /// <param name="targets">金額（配列）</param>
        /// <returns>計算結果</returns>
        /// <remarks>null値に対応している。</remarks>
        public static decimal? SafeAdd(params decimal?[] targets)
        {
            if ((targets == null))
            {
                throw new ArgumentNullException("targets");
            }
            else if (targets.Length == 0)
            {
                // An empty array yields null ("no amount"), not zero.
                return null;
            }

            // The fold is seeded with the first element, even if it is null, and each later
            // element is merged in by SafeAddCore. Nulls are skipped, so [null, 2, -5] gives -3
            // and [null, null] stays null.
            decimal? result = targets[0];
            for (int i = 1; i < targets.Length; i++)
            {
                result = SafeAddCore(result, targets[i]);
            }
            return result;
        }

        /// <summary>
        /// 足し算処理本体。
        /// </summary>
        /// <param name="augend">被加数</param>
        /// <param name="addend">加数</param>
        /// <returns>総和</returns>
        /// <remarks>null値に対応している。</remarks>
        private static decimal? SafeAddCore(decimal? augend, decimal? addend)
        {
            // The sum starts as null so that adding two nulls keeps the result null instead of
            // turning it into 0.
            decimal? sum = null;

            //被加数に値があれば。
            if (augend.HasValue)
            {
                //今のところ被加数は少なくとも被加数。
                sum = augend.Value;
            }
            //加数に値があれば。
            if (addend.HasValue)
            {
                //被加数があるなら。
                if (sum.HasValue)
                {
                    //総和を求める。
                    sum = System.Decimal.Add(sum.Value, addend.Value);
                }
                //被加数がないなら。
                else
                {
                    //加数をそのまま総和とする。
                    sum = addend.Value;
                }
            }
            // There are three outcomes: both null gives null, exactly one present gives that value
            // unchanged, and both present gives their sum. For example, 100 + null is 100.
            return sum;
        }
        #endregion

        #region 計算メソッド 引き算

        /// <summary>
        /// 金額同士の引き算を行う。（拡張メソッド形式 a.SafeSub(b, c…)）
        /// </summary>
        public static decimal? SafeSub(this decimal? target, params decimal?[] targets)
        {
            // Same ordering as the SafeAdd extension: the receiver becomes the minuend and each
            // following value is subtracted in turn.
            return SafeSub(new decimal?[] { target }.Concat(targets).ToArray());
        }

        /// <summary>
        /// 金額同士の引き算を行う。
        /// </summary>
        /// <param name="targets">金額（配列）</param>
        /// <returns>計算結果</returns>
        /// <remarks>null値に対応している。</remarks>
        public static decimal? SafeSub(params decimal?[] targets)
        {
            if ((targets == null))
            {
                throw new ArgumentNullException("targets");
            }
            else if (targets.Length == 0)
            {
                return null;
            }

            // The first element is the starting minuend and every later element is subtracted from
            // the running difference. For example [10, null, 3] gives 7, and [null, 4] gives -4.
            decimal? result = targets[0];
            for (int i = 1; i < targets.Length; i++)
            {
                result = SafeSubCore(result, targets[i]);
            }
            return result;
        }

        /// <summary>
        /// 引き算処理本体。
        /// </summary>
        /// <param name="minuend">被減数</param>
        /// <param name="subtrahend">減数</param>
        /// <returns>差</returns>
        /// <remarks>
        /// null値に対応している。
        /// 被減数がnullの場合は、マイナス側に減らす。
        /// </remarks>
        private static decimal? SafeSubCore(decimal? minuend, decimal? subtrahend)
        {
            // default(decimal?) is null, so two null operands produce null.
            decimal? difference = default(decimal?);

            //被減数に値があれば。
            if (minuend.HasValue)
            {
                //今のところ被減数は少なくとも被減数。
                difference = minuend.Value;
            }
            //減数に値があれば。
            if (subtrahend.HasValue)
            {
                //被減数があるなら。
                if (difference.HasValue)
                {
                    //差を求める。
                    difference = System.Decimal.Subtract(difference.Value, subtrahend.Value);
                }
                //被減数がないなら。
                else
                {
                    //被減数が空なので、減数をマイナス側に移動する。
                    difference = System.Decimal.Subtract(decimal.Zero, subtrahend.Value);
                }
            }

            // The outcomes differ from addition when the minuend is missing: null - 4 gives -4
            // because the subtrahend is negated. A value minus null keeps the value, and null
            // minus null stays null.
            return difference;
        }
        #endregion

        #region 計算メソッド 掛け算

        /// <summary>
        /// 金額同士の掛け算を行う。
        /// </summary>
        /// <param name="multiplicand">被乗数</param>
        /// <param name="multiplier">乗数</param>
        /// <returns>積</returns>
        /// <remarks>null値に対応している。</remarks>
        public static decimal? SafeMul(this decimal? multiplicand, decimal? multiplier)
        {
            // Unlike addition, a missing operand makes the whole product missing: 5 × null is
            // null, not 5 or 0. If the product is too large for a decimal, decimal.Multiply throws
            // OverflowException.
            if (multiplicand.HasValue
                && multiplier.HasValue)
            {
                return decimal.Multiply(multiplicand.Value, multiplier.Value);
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region 計算メソッド 割り算

        /// <summary>
        /// 金額同士の割り算を行う（割り算時0をシカトしない）
        /// </summary>
        /// <param name="dividend">被除数</param>
        /// <param name="divisor">除数</param>
        /// <returns>商</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">divisor が0です。</exception>
        /// <remarks>null値に対応している。</remarks>
        public static decimal? SafeDiv(this decimal? dividend, decimal? divisor)
        {
            // The zero check only runs when both operands are present, so a null dividend with a
            // zero divisor returns null rather than throwing.
            if (dividend.HasValue && divisor.HasValue)
            {
                if (divisor == 0)
                {
                    throw new ArgumentOutOfRangeException("divisor", "0除算になります。");
                }
                // The quotient is not rounded here; 10 / 3 returns 3.3333333333333333333333333333,
                // and callers truncate it afterwards when they need to.
                return decimal.Divide(dividend.Value, divisor.Value);
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 金額同士の割り算を行う。割り算時に分母が0の場合は計算せずnullを返す
        /// </summary>
        /// <param name="dividend">被除数</param>
        /// <param name="divisor">除数</param>
        /// <returns>商</returns>
        /// <remarks>null値に対応している。</remarks>
        public static decimal? SafeDiv_分母が0の場合計算しない(decimal? dividend, decimal? divisor)
        {
            // This is the same null handling as SafeDiv, but a zero divisor yields null instead of
            // an exception. It is a plain static method, not an extension.
            if (dividend.HasValue && divisor.HasValue)
            {
                if (divisor != 0)
                {
                    return decimal.Divide(dividend.Value, divisor.Value);
                }
            }
            // This line is reached when either operand is null or the divisor is zero.
            return null;
        }

        #endregion

        #region 計算メソッド 引数の大小比較

        /// <summary>
        /// 金額同士の等価比較を行う。
        /// </summary>
        /// <param name="target1">比較対象１</param>
        /// <param name="target2">比較対象２</param>
        /// <returns>比較結果</returns>
        /// <remarks>いずれかがnull値の場合は、false。</remarks>
        public static bool SafeEquals(this decimal? target1, decimal? target2)
        {
            bool isEqual = false;

            // Two nulls are not considered equal, so null.SafeEquals(null) is false.
            if (target1.HasValue && target2.HasValue)
            {
                // Equality compares the numbers, so 1.0 and 1.00 count as equal.
                isEqual = System.Decimal.Equals(target1, target2);
            }
            return isEqual;
        }

        /// <summary>
        /// 引数から見て大きいかを判定する
        /// </summary>
        /// <param name="target1"></param>
        /// <param name="target2"></param>
        /// <returns></returns>
        public static bool GreaterThanOrEqual(this decimal? target1, decimal? target2)
        {
            // A null target2 counts as lower than any value, so 5 >= null is true while null >=
            // null is false. When target2 has a value, a null target1 falls through to false.
            if (target2.HasValue)
            {
                if (target1.HasValue)
                {
                    if (target1.Value >= target2.Value)
                    {
                        return true;
                    }
                }
            }
            else
            {
                return target1.HasValue;
            }
            // This is reached when target2 has a value and target1 is null or smaller.
            return false;
        }

        /// <summary>
        /// Uses the same null ordering as GreaterThanOrEqual, but with a strict comparison: 5 &gt;
        /// null is true, null &gt; 3 is false, and 3 &gt; 3 is false.
        /// </summary>
        public static bool GreaterThan(this decimal? target1, decimal? target2)
        {
            if (target2.HasValue)
            {
                if (target1.HasValue)
                {
                    if (target1.Value > target2.Value)
                    {
                        return true;
                    }
                }
            }
            else
            {
                return target1.HasValue;
            }
            return false;
        }
        #endregion

        #region 計算メソッド 判定系

        /// <summary>
        /// マイナス値かを判定する
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static bool IsMinus(this decimal? target)
        {
            // A missing amount is never treated as negative.
            if (target.HasValue == false)
            {
                return false;
            }
            if (target.Value < decimal.Zero)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This is not an extension method, so it must be called as Operator.IsZero(x). Null does
        /// not count as zero.
        /// </summary>
        public static bool IsZero(decimal? target)
        {
            if (target.HasValue == false)
            {
                return false;
            }
            if (target.Value == decimal.Zero)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true only for a present, nonzero amount, so it filters out both "blank" and zero
        /// in one call. HasValuesNotZero and CalcForDec rely on it.
        /// </summary>
        public static bool HasValueNotZero(this decimal? target)
        {
            if (target.HasValue == false)
            {
                return false;
            }
            if (target.Value != decimal.Zero)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Null gives false here, so null is neither &gt;= 0 nor &lt; 0 for these checks.
        /// </summary>
        public static bool IsGreaterOrEqualZero(this decimal? target)
        {
            if (target.HasValue == false)
            {
                return false;
            }
            if (target.Value >= decimal.Zero)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true only for strictly positive values; null and 0 both give false.
        /// </summary>
        public static bool IsGreaterThanZero(this decimal? target)
        {
            if (target.HasValue == false)
            {
                return false;
            }
            if (target.Value > decimal.Zero)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// いずれかが0以外の値を持つかどうか（拡張メソッド形式 a.HasValuesNotZero(b, c…)）
        /// </summary>
        public static bool HasValuesNotZero(this decimal? target, params decimal?[] targets)
        {
            // The receiver is combined with the remaining arguments so it is checked along with
            // them.
            return HasValuesNotZero(new decimal?[] { target }.Concat(targets).ToArray());
        }

        /// <summary>
        /// With no arguments the answer is false. A null array throws instead of returning false.
        /// </summary>
        public static bool HasValuesNotZero(params decimal?[] targets)
        {
            if ((targets == null))
            {
                throw new ArgumentNullException("targets");
            }
            else if (targets.Length == 0)
            {
                return false;
            }

            // Returns at the first value that is present and nonzero. An array made only of nulls
            // and zeros gives false.
            foreach (decimal? value in targets)
            {
                if (HasValueNotZero(value))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region 計算メソッド 符号関連

        /// <summary>
        /// 引数の符号を反転して返す。
        /// </summary>
        /// <param name="target">金額</param>
        /// <returns>符号反転後の金額</returns>
        /// <remarks>null値に対応している。</remarks>
        public static decimal? ChangeSign(this decimal? target)
        {
            // The -1 is an int constant, and it is converted to decimal for the multiplication.
            const int MINUS_ONE = -1;

            if (target.HasValue == false)
            {
                return null;
            }

            // For example, 1500 becomes -1500 and -20 becomes 20. Zero stays zero in value.
            return target.Value * MINUS_ONE;
        }

        /// <summary>
        /// Clamps negative amounts to zero and passes null through: -300 gives 0, 300 gives 300,
        /// and null gives null.
        /// </summary>
        public static decimal? MinusIsZero(this decimal? target)
        {

            if (target.HasValue == false)
            {
                return null;
            }
            else
            {
                if (IsMinus(target))
                {
                    return decimal.Zero;
                }
                else
                {
                    return target.Value;
                }
            }
        }

        /// <summary>
        /// Caps a percentage at 100 and keeps null as null. For example, 120 gives 100 and 80 gives
        /// 80. Values below zero are not raised.
        /// </summary>
        public static decimal? AdjustPercent(decimal? target)
        {
            const int MAX_バーセント = 100;

            if (target.HasValue == false)
            {
                return null;
            }

            decimal? _MaxPercent = new decimal?(MAX_バーセント);
            // GreaterThan is safe to call here because target has already been checked for null.
            if (GreaterThan(target, _MaxPercent))
            {
                return _MaxPercent;
            }
            else
            {
                return target;
            }
        }

        /// <summary>
        /// 乗算を行い、割算を行う。
        /// （単価 × 数量 ÷ 消費税率等）
        /// </summary>
        /// <param name="varValue1">引数１</param>
        /// <param name="varValue2">引数２</param>
        /// <param name="varValue3">引数３</param>
        /// <returns></returns>
        public static decimal? CalcForDec(this decimal? varValue1, decimal? varValue2, decimal? varValue3)
        {
            // If the first operand is null or zero, it is returned as it is, so null stays null
            // and 0 stays 0 rather than becoming null.
            if (HasValueNotZero(varValue1) == false)
            {
                return varValue1; // 0か空白を返す
            }

            // A missing or zero second or third operand yields null. Because of this check, the
            // zero-divisor exception in SafeDiv cannot be raised from this method.
            if (HasValueNotZero(varValue2) == false)
            {
                return null; // 空白を返す
            }

            if (HasValueNotZero(varValue3) == false)
            {
                return null; // 空白を返す
            }
            
            // A worked example: 1000, 8 and 108 give 8000 / 108 = 74.074..., which is truncated to
            // 74.
            decimal? _SpecificationValue = SafeDiv(SafeMul(varValue1, varValue2), varValue3);
            // The result is truncated toward zero under the ByAbs rule, so -74.07 becomes -74, not
            // -75.
            return RoundDownHelper(_SpecificationValue);
        }

        public static decimal? AnyHasValueIsSumElseNull(this decimal? target1, decimal? target2, decimal? target3)
        {
            // Returns null when all three are null. Otherwise nulls are skipped and the rest are
            // summed, so (null, 2, 3) gives 5.
            if (target1.HasValue || target2.HasValue || target3.HasValue)
            {
                return SafeAdd(target1, target2, target3);
            }
            return null;
        }

        /// <summary>
        /// This is the array form of the same rule. An empty array gives null, and a null array
        /// throws.
        /// </summary>
        public static decimal? AnyHasValueIsSumElseNull(params decimal?[] targets)
        {
            if ((targets == null))
            {
                throw new ArgumentNullException("targets");
            }
            else if (targets.Length == 0)
            {
                return null;
            }

            // When every element is null the result is null; otherwise the call goes on to
            // SafeAdd.
            if (targets.All(target => target.HasValue == false))
            {
                return null;
            }

            return SafeAdd(targets);
        }

        /// <summary>
        /// 小数点以下を切り捨てる
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static decimal? RoundDownHelper(this decimal? target)
        {
            if (target.HasValue == false)
            {
                return null;
            }
            // Cuts the fraction off toward zero under ByAbs: 12.9 gives 12, and -12.9 gives -12.
            return Tool.RoundDown(target.Value, 0); // 四捨五入しない。
        }

        /// <summary>
        /// 切り捨て
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static decimal? RoundDown100(this decimal? target)
        {
            if (target.HasValue == false)
            {
                return null;
            }
            // A worked example: 12345 becomes 123.45, which is truncated to 123 and scaled back to
            // 12300. For -12345 the result is -12300.
            return MoneyTool.RoundOffUnitEx(target.Value, MonetaryUnitType.RoundDown100); // 百円単位で切り捨て

        }

        public static decimal? RoundDown1k(this decimal? target)
        {
            if (target.HasValue == false)
            {
                return null;
            }
            // A worked example: 12345 becomes 12.345, which is truncated to 12 and gives 12000.
            // For -12999 the result is -12000.
            return MoneyTool.RoundOffUnitEx(target.Value, MonetaryUnitType.RoundDown1K); //千円単位で切り捨て

        }

        public static decimal? RoundOff1k(this decimal? target)
        {
            if (target.HasValue == false)
            {
                return null;
            }
            // Rounds half away from zero at the thousands: 12500 gives 13000, 12499 gives 12000,
            // and -12500 gives -13000.
            return MoneyTool.RoundOffUnitEx(target.Value, MonetaryUnitType.RoundOff1K); //千円単位で四捨五入

        }
        /// <summary>
        /// 小数点以下４桁になるように切り捨て
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static decimal? RoundDown4Digits(this decimal? target)
        {
            if (target.HasValue == false)
            {
                return null;
            }
            // Keeps four decimal places by truncation: 1.23456 becomes 12345.6 after scaling,
            // 12345 after truncation, and 1.2345 in the end.
            return Tool.RoundDown(target.Value, 4);

        }

        public static decimal? HundredfoldRoundDownDigith1(decimal? target)
        {
            const int HUNDRED = 100;
            if (target.HasValue == false)
            {
                return null;
            }
            // Multiplies by 100 and then truncates to one decimal: 0.12345 becomes 12.345, which
            // gives 12.3.
            decimal? _MultiDim = SafeMul(target, new decimal?(HUNDRED));
            // Reading .Value is safe here because a non-null input to SafeMul with a non-null
            // factor always yields a value.
            _MultiDim = Tool.RoundDown(_MultiDim.Value, 1); //小数点以下１桁で切り捨てる
            return _MultiDim;

        }
        public static decimal? CalcPercentRoundDown(decimal? target, short percent)
        {
            const int HUNDRED = 100;
            if (target.HasValue == false)
            {
                return null;
            }

            // Works out target × percent / 100 and truncates it: 1234 at 8 gives 9872 / 100 =
            // 98.72, which becomes 98. percent is a short, so it is widened to decimal.
            decimal? result = SafeMul(new decimal?(target.Value), new decimal?(percent));
            result = SafeDiv(result, new decimal?(HUNDRED));
            // result cannot be null at this point, because both SafeMul operands are present and
            // the divisor is the nonzero constant 100.
            result = Tool.RoundDown(result.Value, 0);
            return result;

        }
        public static decimal? CalcPercent(decimal? target, short percent)
        {
            const int HUNDRED = 100;

            if (target.HasValue == false)
            {
                return null;
            }
            // The same calculation as CalcPercentRoundDown but without truncation, so 1234 at 8
            // gives 98.72.
            return SafeDiv(SafeMul(new decimal?(target.Value), new decimal?(percent)), new decimal?(HUNDRED));
        }

        #endregion

        /// <summary>
        /// Selects how Tool treats negative values. ByAbs rounds by magnitude, symmetrically around
        /// zero. ByNumber rounds along the number line the way it does for positive values.
        /// </summary>
        private enum MinusRoundBehavior
        {
            ByAbs,
            ByNumber
        }

        /// <summary>
        /// 切捨て方法を表現する定数
        /// </summary>
        private enum MonetaryUnitType : int
        {
            /// <summary>
            /// Default, and any value that is not listed, makes RoundOffUnitEx return the amount
            /// unchanged. The explicit 7, 8 and 9 continue the implicit numbering that runs from 0
            /// up to RoundOff1M = 6.
            /// </summary>
            Default,
            RoundDown1K,
            RoundUp1K,
            RoundOff1K,
            RoundDown1M,
            RoundUp1M,
            RoundOff1M,
            RoundDown100 = 7,
            RoundUp100 = 8,
            RoundOff100 = 9
        }

        /// <summary>
        /// Converts an amount to a coarser unit by dividing it, rounding the quotient to an
        /// integer, and multiplying it back. The two switch statements must agree on the same unit
        /// for each type.
        /// </summary>
        private static class MoneyTool
        {
            /// <summary>
            /// A worked example for RoundOff100 with 1250: 1250 / 100 = 12.5, rounding gives 13,
            /// and 13 × 100 gives 1300.
            /// </summary>
            public static decimal RoundOffUnitEx(decimal money, MonetaryUnitType type)
            {
                decimal value;
                value = default(decimal);

                switch (type)
                {
                    case MonetaryUnitType.RoundDown100:
                    case MonetaryUnitType.RoundUp100:
                    case MonetaryUnitType.RoundOff100:
                        // 100で割る
                        value = money / 100;
                        break;

                    case MonetaryUnitType.RoundDown1K:
                    case MonetaryUnitType.RoundUp1K:
                    case MonetaryUnitType.RoundOff1K:
                        // 1000で割る
                        value = money / 1000;
                        break;

                    case MonetaryUnitType.RoundDown1M:
                    case MonetaryUnitType.RoundUp1M:
                    case MonetaryUnitType.RoundOff1M:
                        // 1000000で割る
                        value = money / 1000000;
                        break;

                    default:
                        // Types outside the three unit groups return early, so the amount is
                        // neither rounded nor rescaled.
                        return money;
                }

                // The rounding mode is chosen separately from the unit. Every type that gets past
                // the first switch has a case here.
                switch (type)
                {
                    // 切捨て
                    case MonetaryUnitType.RoundDown1K:
                    case MonetaryUnitType.RoundDown1M:
                    case MonetaryUnitType.RoundDown100:
                        value = Tool.RoundDown(value, 0);
                        break;

                    // 四捨五入
                    case MonetaryUnitType.RoundOff1K:
                    case MonetaryUnitType.RoundOff1M:
                    case MonetaryUnitType.RoundOff100:
                        value = Tool.RoundOff(value, 0);
                        break;

                    // 切上げ
                    case MonetaryUnitType.RoundUp1K:
                    case MonetaryUnitType.RoundUp1M:
                    case MonetaryUnitType.RoundUp100:
                        value = Tool.RoundUp(value, 0);
                        break;
                }

                // Multiplies by the same unit that the first switch divided by, which restores the
                // original scale.
                switch (type)
                {
                    case MonetaryUnitType.RoundDown100:
                    case MonetaryUnitType.RoundUp100:
                    case MonetaryUnitType.RoundOff100:
                        // 100を掛ける
                        value *= 100;
                        break;

                    case MonetaryUnitType.RoundDown1K:
                    case MonetaryUnitType.RoundUp1K:
                    case MonetaryUnitType.RoundOff1K:
                        // 1000を掛ける
                        value *= 1000;
                        break;

                    case MonetaryUnitType.RoundDown1M:
                    case MonetaryUnitType.RoundUp1M:
                    case MonetaryUnitType.RoundOff1M:
                        // 1000000を掛ける
                        value *= 1000000;
                        break;

                    default:
                        return money;
                }


                return value;
                
            }
        }

        /// <summary>
        /// Provides decimal rounding to a given number of decimal places. The direction for
        /// negative values is taken from the MinusRoundBehavior field.
        /// </summary>
        private static class Tool
        {
            /// <summary>
            /// 標準の丸め規則
            /// </summary>
            private static MinusRoundBehavior MinusRoundBehavior = MinusRoundBehavior.ByAbs;

            #region 数値プロパティ

            /// <summary>
            /// 金額の丸め計算に使用する既定の桁数
            /// </summary>
            public const int DefaultMoneyDigits = 4;
            #endregion


            #region 丸めメソッド

            /// <summary>
            /// Applies the class-wide MinusRoundBehavior setting, which is ByAbs as assigned in
            /// this class.
            /// </summary>
            public static decimal RoundOff(decimal roundValue, int digits)
            {
                return RoundOff(roundValue, digits, MinusRoundBehavior);
            }

            /// <summary>
            /// 普通の四捨五入
            /// </summary>
            /// <param name="roundValue">四捨五入する値</param>
            /// <returns>四捨五入後の値</returns>
            private static decimal RoundOff(decimal roundValue, int digits, MinusRoundBehavior behavior)
            {
                // Math.Pow works in double and its result is cast to decimal. digits 0 gives 1 and
                // digits 4 gives 10000.
                decimal num = (decimal)Math.Pow(10, digits);
                // Under ByNumber, -2.5 becomes floor(-2.0) = -2, so a half always rounds upward.
                if (behavior == MinusRoundBehavior.ByNumber)
                {
                    // 符号を考慮しない四捨五入
                    return Math.Floor((roundValue * num) + new decimal(0.5)) / num;
                }
                else if (roundValue > decimal.Zero)
                {
                    // For a positive value, adding 0.5 and flooring rounds half up: 2.5 gives 3
                    // and 2.4 gives 2.
                    return Math.Floor((roundValue * num) + new decimal(0.5)) / num;
                }
                else
                {
                    // Zero and negative values subtract 0.5 and take the ceiling, which rounds
                    // half away from zero: -2.5 gives -3 and -2.4 gives -2.
                    return Math.Ceiling((roundValue * num) - new decimal(0.5)) / num;
                }

            }

            /// <summary>
            /// 切り上げ
            /// </summary>
            /// <param name="roundValue">切り上げする値</param>
            /// <returns>切り上げ後の値</returns>
            public static Decimal RoundUp(decimal roundValue, int digits)
            {
                // Under ByAbs, rounding up moves away from zero: 1.2 gives 2 and -1.2 gives -2
                // when digits is 0.
                decimal num = (decimal)Math.Pow(10, digits);
                if (MinusRoundBehavior == MinusRoundBehavior.ByNumber)
                {
                    //マイナスのときは０に近づく方向へ
                    roundValue = RoundOff(roundValue, 4);
                    return Math.Ceiling(roundValue * num) / num;
                }
                else if (roundValue > decimal.Zero)
                {
                    return Math.Ceiling(roundValue * num) / num;
                }
                else
                {
                    //マイナスのときはゼロから遠ざかる方へ
                    return Math.Floor(roundValue * num) / num;
                }
            }

            /// <summary>
            /// 切り捨て
            /// </summary>
            /// <param name="roundValue">切り捨てする値</param>
            /// <returns>切り捨て後の値</returns>
            public static decimal RoundDown(decimal roundValue, int digits)
            {
                // Under ByAbs, rounding down moves toward zero: 1.8 gives 1 and -1.8 gives -1 when
                // digits is 0.
                decimal num = (decimal)Math.Pow(10, digits);
                if (MinusRoundBehavior == MinusRoundBehavior.ByNumber)
                {
                    // As in RoundUp, the ByNumber path first rounds to four decimals and only then
                    // floors the value.
                    roundValue = RoundOff(roundValue, 4);
                    return Math.Floor(roundValue * num) / num;
                }
                else if (roundValue > decimal.Zero)
                {
                    return Math.Floor(roundValue * num) / num;
                }
                else
                {
                    return Math.Ceiling(roundValue * num) / num;
                }
            }

            #endregion
        }



    }
}
