/*
 * Turns the results of the simplified-taxation calculation into one result set per form.
 * ConvertResultCore calls one builder method per form. Each builder passes a fixed list of item
 * codes to AddResultItem, numbering the positions 1, 2, 3 in call order. AddResultCore files a key
 * and a nullable value into the InnerResult collection that matches the form kind. Four forms are
 * always built, while 付表４ー２ and 付表５ー２ are built only when CalcResult reports old-rate data.
 */
using System;

namespace TaxCalcTool
{
    /// <summary>
    /// 簡易課税計算クラス
    /// </summary>
    internal partial class SimpleCalculator_R1 : CalculatorBase
    {
        #region 申告書変換処理
        /// <summary>
        /// Stores one entry in the InnerResult collection kept for sheetType, passing resultKey and
        /// value (which may be null) to that collection's Add as they are. Each of the six accepted
        /// form kinds has its own collection, so the same key can exist independently on different
        /// forms.
        /// </summary>
        protected override void AddResultCore(
            short resultKey,
            decimal? value,
            書類種別 sheetType
            )
        {
            // The switch chooses the target collection, and exactly one Add runs per call; a form
            // kind that is not listed never reaches any collection.
            switch (sheetType)
            {
                case 書類種別.申告書_簡易課税:
                    InnerResult.Results_申告書.Add(resultKey, value);
                    break;
                case 書類種別.課税標準額等の内訳書:
                    InnerResult.Results_課税標準額等の内訳書.Add(resultKey, value);
                    break;
                case 書類種別.付表４ー１:
                    InnerResult.Results_付表４ー１.Add(resultKey, value);
                    break;
                case 書類種別.付表４ー２:
                    InnerResult.Results_付表４ー２.Add(resultKey, value);
                    break;
                case 書類種別.付表５ー１:
                    InnerResult.Results_付表５ー１.Add(resultKey, value);
                    break;
                case 書類種別.付表５ー２:
                    InnerResult.Results_付表５ー２.Add(resultKey, value);
                    break;

                // Any other 書類種別 value is rejected with an ArgumentException naming sheetType, so
                // nothing is stored for it and the caller's conversion stops there.
                default:
                    throw new ArgumentException("不正な申告書の書類種別が指定されました", nameof(sheetType));
            }
        }
        /// <summary>
        /// Builds every form's result set in a fixed order: the main return, then the breakdown
        /// sheet, then 付表４ー１ and 付表５ー１. The old-rate schedules are built afterwards, only when
        /// needed.
        /// </summary>
        protected override void ConvertResultCore()
        {
            AddResult_申告書();
            AddResult_課税標準額等の内訳書();
            AddResult_付表４_１();
            AddResult_付表５_１();
            // The "-2" schedules are produced only when CalcResult says old-rate data exists. In
            // every other case the result has no 付表４ー２ or 付表５ー２ entries, and those collections are
            // left as they were.
            if (CalcResult.ContainsOldTax == 旧税率の有無.旧税率データあり)
            {
                AddResult_付表４_２();
                AddResult_付表５_２();
            }
        }


        /// <summary>
        /// 申告書情報を結果として追加する
        /// </summary>
        void AddResult_申告書()
        {
            // index is the output position. The post-increment gives 1 to the first call and 2 to
            // the second, and so on, so the 48 calls below fill positions 1 through 48. A short is
            // ample for these counts.
            short index = 1;
            var type = 書類種別.申告書_簡易課税;

            // The second argument is an item code and the third is the target form. Because
            // positions follow call order, moving, inserting or deleting a call shifts the
            // position of every later item on this form.
            AddResultItem(index++, 22, type);
            AddResultItem(index++, 23, type);
            AddResultItem(index++, 208, type);
            AddResultItem(index++, 2404, type);
            AddResultItem(index++, 107, type);
            AddResultItem(index++, 204, type);
            AddResultItem(index++, 2504, type);
            AddResultItem(index++, 2801, type);
            AddResultItem(index++, 2802, type);
            AddResultItem(index++, 2803, type);
            AddResultItem(index++, 2804, type);
            AddResultItem(index++, 2805, type);
            AddResultItem(index++, 2806, type);
            AddResultItem(index++, 2807, type);
            AddResultItem(index++, 1505, type);
            // The codes are not in numeric order: 2911 comes before 2901 here, so it takes
            // position 16 and 2901 takes position 17. The list order, not the code value, sets the
            // layout.
            AddResultItem(index++, 2911, type);
            AddResultItem(index++, 2901, type);
            AddResultItem(index++, 2902, type);
            AddResultItem(index++, 2903, type);
            AddResultItem(index++, 2904, type);
            AddResultItem(index++, 2905, type);
            AddResultItem(index++, 2906, type);
            AddResultItem(index++, 2907, type);
            AddResultItem(index++, 2908, type);
            AddResultItem(index++, 2909, type);
            AddResultItem(index++, 2910, type);
            AddResultItem(index++, 3901, type);
            AddResultItem(index++, 3902, type);
            AddResultItem(index++, 3903, type);
            AddResultItem(index++, 3904, type);
            AddResultItem(index++, 3905, type);
            AddResultItem(index++, 3906, type);
            AddResultItem(index++, 3907, type);
            AddResultItem(index++, 3908, type);
            AddResultItem(index++, 3909, type);
            AddResultItem(index++, 3910, type);
            AddResultItem(index++, 3911, type);
            AddResultItem(index++, 3915, type);
            AddResultItem(index++, 4, type);
            AddResultItem(index++, 11, type);
            AddResultItem(index++, 18, type);
            AddResultItem(index++, 7, type);
            AddResultItem(index++, 14, type);
            AddResultItem(index++, 21, type);
            AddResultItem(index++, 3913, type);
            AddResultItem(index++, 3914, type);
            AddResultItem(index++, 2691, type);
            AddResultItem(index++, 3912, type);
        }

        /// <summary>
        /// 課税標準額等の内訳書情報を結果として追加する
        /// </summary>
        void AddResult_課税標準額等の内訳書()
        {
            // Numbering starts again at 1 for this form, independent of the main return. The 19
            // calls below fill positions 1 through 19.
            short index = 1;
            var type = 書類種別.課税標準額等の内訳書;

            // A code can be requested for several forms at different positions. For example, 22 is
            // position 1 here and on the main return, but position 4 on 付表４ー１.
            AddResultItem(index++, 22, type);
            AddResultItem(index++, 3, type);
            AddResultItem(index++, 10, type);
            AddResultItem(index++, 17, type);
            AddResultItem(index++, 26, type);
            AddResultItem(index++, 33, type);
            AddResultItem(index++, 40, type);
            AddResultItem(index++, 23, type);
            AddResultItem(index++, 7, type);
            AddResultItem(index++, 14, type);
            AddResultItem(index++, 21, type);
            AddResultItem(index++, 30, type);
            AddResultItem(index++, 37, type);
            AddResultItem(index++, 107, type);
            AddResultItem(index++, 107, type);
            AddResultItem(index++, 2707, type);
            AddResultItem(index++, 2719, type);
            AddResultItem(index++, 2720, type);
            AddResultItem(index++, 2721, type);
        }

        /// <summary>
        /// 付表４ー１の情報を結果として追加する
        /// </summary>
        void AddResult_付表４_１()
        {
            // Builds the always-present 付表４ー１ with 57 calls, so positions run from 1 to 57.
            short index = 1;
            var type = 書類種別.付表４ー１;

            // Each call's position is its place in this list. For example, 208 on the line for
            // position 16 here sits at position 3 on the main return, and 2404 is position 20 here
            // but position 4 there.
            AddResultItem(index++, 38, type);
            AddResultItem(index++, 27, type);
            AddResultItem(index++, 34, type);
            AddResultItem(index++, 22, type);
            AddResultItem(index++, 41, type);
            AddResultItem(index++, 26, type);
            AddResultItem(index++, 33, type);
            AddResultItem(index++, 40, type);
            AddResultItem(index++, 39, type);
            AddResultItem(index++, 30, type);
            AddResultItem(index++, 37, type);
            AddResultItem(index++, 23, type);
            AddResultItem(index++, 214, type);
            AddResultItem(index++, 212, type);
            AddResultItem(index++, 213, type);
            AddResultItem(index++, 208, type);
            AddResultItem(index++, 2407, type);
            AddResultItem(index++, 2405, type);
            AddResultItem(index++, 2406, type);
            AddResultItem(index++, 2404, type);
            AddResultItem(index++, 112, type);
            AddResultItem(index++, 109, type);
            AddResultItem(index++, 111, type);
            AddResultItem(index++, 107, type);
            AddResultItem(index++, 211, type);
            AddResultItem(index++, 209, type);
            AddResultItem(index++, 210, type);
            AddResultItem(index++, 204, type);
            AddResultItem(index++, 2507, type);
            AddResultItem(index++, 2505, type);
            AddResultItem(index++, 2506, type);
            AddResultItem(index++, 2504, type);
            AddResultItem(index++, 2619, type);
            AddResultItem(index++, 2617, type);
            AddResultItem(index++, 2618, type);
            AddResultItem(index++, 2608, type);
            AddResultItem(index++, 2622, type);
            AddResultItem(index++, 2620, type);
            AddResultItem(index++, 2621, type);
            AddResultItem(index++, 2612, type);
            // From here the calls no longer follow the earlier layout, so count carefully when
            // editing. 2613 is position 41 and 2714 is the last, at position 57.
            AddResultItem(index++, 2613, type);
            AddResultItem(index++, 2716, type);
            AddResultItem(index++, 2715, type);
            AddResultItem(index++, 2703, type);
            AddResultItem(index++, 2718, type);
            AddResultItem(index++, 2717, type);
            AddResultItem(index++, 2706, type);
            AddResultItem(index++, 2722, type);
            AddResultItem(index++, 2721, type);
            AddResultItem(index++, 2707, type);
            AddResultItem(index++, 2724, type);
            AddResultItem(index++, 2723, type);
            AddResultItem(index++, 2710, type);
            AddResultItem(index++, 2726, type);
            AddResultItem(index++, 2725, type);
            AddResultItem(index++, 2713, type);
            AddResultItem(index++, 2714, type);
        }

        /// <summary>
        /// Builds 付表４ー２, but ConvertResultCore calls it only when old-rate data is present. It
        /// makes 55 calls, so positions run from 1 to 55.
        /// </summary>
        void AddResult_付表４_２()
        {
            // Numbering restarts at 1 for this form. Positions on 付表４ー２ do not depend on how many
            // items 付表４ー１ produced.
            short index = 1;
            var type = 書類種別.付表４ー２;

            // Several codes also appear on 付表４ー１ at other positions. For example, 214 lands at
            // position 16 here and at position 13 there, and 2407 at position 20 here and 17
            // there.
            AddResultItem(index++, 4, type);
            AddResultItem(index++, 11, type);
            AddResultItem(index++, 18, type);
            AddResultItem(index++, 38, type);
            AddResultItem(index++, 3, type);
            AddResultItem(index++, 10, type);
            AddResultItem(index++, 17, type);
            AddResultItem(index++, 41, type);
            AddResultItem(index++, 7, type);
            AddResultItem(index++, 14, type);
            AddResultItem(index++, 21, type);
            AddResultItem(index++, 39, type);
            AddResultItem(index++, 205, type);
            AddResultItem(index++, 206, type);
            AddResultItem(index++, 207, type);
            AddResultItem(index++, 214, type);
            AddResultItem(index++, 2401, type);
            AddResultItem(index++, 2402, type);
            AddResultItem(index++, 2403, type);
            AddResultItem(index++, 2407, type);
            AddResultItem(index++, 102, type);
            AddResultItem(index++, 104, type);
            AddResultItem(index++, 106, type);
            AddResultItem(index++, 112, type);
            AddResultItem(index++, 201, type);
            AddResultItem(index++, 202, type);
            AddResultItem(index++, 203, type);
            AddResultItem(index++, 211, type);
            AddResultItem(index++, 2501, type);
            AddResultItem(index++, 2502, type);
            AddResultItem(index++, 2503, type);
            AddResultItem(index++, 2507, type);
            AddResultItem(index++, 2605, type);
            AddResultItem(index++, 2606, type);
            AddResultItem(index++, 2607, type);
            AddResultItem(index++, 2619, type);
            AddResultItem(index++, 2609, type);
            AddResultItem(index++, 2610, type);
            AddResultItem(index++, 2611, type);
            AddResultItem(index++, 2622, type);
            // 2701 and 2702 take positions 41 and 42. Changing the number of calls above them
            // would renumber them and every later entry.
            AddResultItem(index++, 2701, type);
            AddResultItem(index++, 2702, type);
            AddResultItem(index++, 2716, type);
            AddResultItem(index++, 2704, type);
            AddResultItem(index++, 2705, type);
            AddResultItem(index++, 2718, type);
            AddResultItem(index++, 2719, type);
            AddResultItem(index++, 2720, type);
            AddResultItem(index++, 2722, type);
            AddResultItem(index++, 2708, type);
            AddResultItem(index++, 2709, type);
            AddResultItem(index++, 2724, type);
            AddResultItem(index++, 2711, type);
            AddResultItem(index++, 2712, type);
            AddResultItem(index++, 2726, type);
        }
        #endregion
    }
}
