/*
 * Static numeric and measuring helpers for the chart classes: power-of-ten rounding in several
 * directions for axis scales, integer-digit counting, maximum label sizes for layout, counting
 * distinct horizontal categories and locating the zero entry on an axis. None of them keeps state,
 * but FindOriginIndex sorts the axis values it is given in place.
 */
using System;
using System.Collections.Generic;

namespace TORMETO.Controls
{
    /// <summary>
    /// 図形描画処理をする上で便利な関数をまとめている。
    /// </summary>
    public static class GraphAreasTools
    {

        #region 計算

        /// <summary>
        /// 与えられた指定した値を四捨五入する
        /// </summary>
        /// <param name="value">対象値</param>
        /// <param name="digits">四捨五入を行う桁数</param>
        /// <returns>四捨五入処理を行った結果</returns>
        public static float ToHalfAdjust(float value, int digits)
        {
            double digit = Math.Pow(10.0, digits);
            // digits is the power of ten to round at: 2 rounds to hundreds and -1 to tenths.
            // Halves go away from zero, so 1250 at digits 2 gives 12.5+0.5 floored → 1300, and
            // -1250 gives -12.5-0.5 ceilinged → -1300.
            return (float)(value > 0 ? Math.Floor(value / digit + 0.5) * digit : Math.Ceiling(value / digit - 0.5) * digit);
        }

        /// <summary>
        /// 与えられた指定した値を繰り上げる
        /// </summary>
        /// <param name="value">対象値</param>
        /// <param name="digits">四捨五入を行う桁数</param>
        /// <returns>繰上り処理を行った結果</returns>
        public static float ToRoundUp(float value, int digits)
        {
            double digit = Math.Pow(10.0, digits);
            // Rounds away from zero: 1201 at digits 2 gives 1300, and -1201 gives -1300.
            return (float)(value > 0 ? Math.Ceiling(value / digit) * digit : Math.Floor(value / digit) * digit);
        }

        /// <summary>
        /// 与えられた指定した値を切り下げる
        /// </summary>
        /// <param name="value">対象値</param>
        /// <param name="digits">四捨五入を行う桁数</param>
        /// <returns>切下し処理を行った結果</returns>
        public static float ToRoundDown(float value, int digits)
        {
            double digit = Math.Pow(10.0, digits);
            // Rounds toward zero: 1299 at digits 2 gives 1200, and -1299 gives -1200.
            return (float)(value > 0 ? Math.Floor(value / digit) * digit : Math.Ceiling(value / digit) * digit);
        }

        /// <summary>
        /// 指定した値を切り上げ、目盛り間隔にする
        /// </summary>
        /// <param name="value">対象値</param>
        /// <param name="digits">四捨五入を行う桁数</param>
        /// <returns>切上げ処理を行った結果</returns>
        public static float ToGraphRoundUp(float value, int digits)
        {
            double digit = Math.Pow(10.0, digits);
            // Unlike ToRoundUp, this ignores the sign and always moves toward positive infinity,
            // so -1201 at digits 2 gives -1200 rather than -1300.
            return (float)(Math.Ceiling(value / digit) * digit);
        }

        /// <summary>
        /// 指定した値を切り下げ、目盛り間隔にする
        /// </summary>
        /// <param name="value">対象値</param>
        /// <param name="digits">四捨五入を行う桁数</param>
        /// <returns>切下し処理を行った結果</returns>
        public static float ToGraphRoundDown(float value, int digits)
        {
            double digit = Math.Pow(10.0, digits);
            // Always moves toward negative infinity: -1201 at digits 2 gives -1300, and 1299 gives
            // 1200.
            return (float)(Math.Floor(value / digit) * digit);
        }

        /// <summary>
        /// 指定した値の文字列として扱ったときに含まれる有効桁数を数える
        /// </summary>
        /// <param name="value">対象値</param>
        /// <returns>値が持つ桁数</returns>
        public static int CountValueLength(float value)
        {
            //1.文字列に変換
            var target = Math.Abs(value).ToString();

            //2.小数点切り
            var seekpoint = target.IndexOf(".");
            // Abs has already removed any minus sign, so only integer-part digits are left:
            // -123.45 becomes "123" → 3, and 0.5 becomes "0" → 1.
            target = seekpoint > 0 ? target.Remove(seekpoint) : target;

            //3.桁数取得
            return target.Length;
        }

        #endregion

        public static float MaximumLavelWidth(List<GraphLabel> lavelCollection)
        {
            // Starts at 0, so an empty list gives 0. Each TextRectangle read re-measures the
            // label's text.
            float maximum = 0;
            lavelCollection.ForEach(lavel =>
            {
                maximum = lavel.TextRectangle.Width > maximum ? lavel.TextRectangle.Width : maximum;
            }
            );
            return maximum;
        }

        public static float MaximumLavelHeight(List<GraphLabel> lavelCollection)
        {
            float maximum = 0;
            lavelCollection.ForEach(lavel =>
            {
                // Uses the same scan as the width version, but compares heights.
                maximum = lavel.TextRectangle.Height > maximum ? lavel.TextRectangle.Height : maximum;
            }
            );
            return maximum;
        }

        internal static int CountHorizontalScale(GraphDataSeriesCollection seriesCollection)
        {
            // Used as a set: each HorizontalLabelId found in any series becomes a key once. Series
            // with ids 0,1,2 and 1,2,3 therefore count 4.
            var checker = new Dictionary<int, bool>();
            
            seriesCollection.ForEach(
                series =>
                {
                    series.DataCollection.ForEach(
                        data =>
                        {
                            checker[data.HorizontalLabelId] = true;
                        }
                        );
                }
            );

            return checker.Count;
        }


        /// <summary>
        /// 値が0の位置を探す
        /// </summary>
        /// <param name="axis">軸</param>
        /// <returns>0が存在するインデックス</returns>
        public static int FindOriginIndex(AxisInfo axis)
        {
            // Sorting changes the axis's own list, and the index returned refers to the sorted
            // order. For example, [10,-5,0] becomes [-5,0,10] and 1 is returned; with no exact 0
            // the result is -1.
            axis.ValueCollection.Sort();
            for (int i = 0; i < axis.ValueCollection.Count; i++)
            {
                if (axis.ValueCollection[i] == 0f) return i;
            }
            return -1;

        }
    }
}
