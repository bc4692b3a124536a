/*
 * Copies selected calculated table items into per-sheet result lists for the general-taxation
 * return under the R1 rules, and supplies Calc_Case methods that derive some of those items. Most
 * Calc_Case methods here pass one table item through only when item 1302 holds a particular code
 * and otherwise yield null; two return a 0/1 flag, and one of those also sets
 * CalcResult.RequiredCalcAttachedList. ConvertResultCore drives the output in a fixed sheet order,
 * and each AddResult_ method pairs a running output key with a table item number and a sheet type.
 * AddResultCore routes a finished value into the result collection of the matching sheet.
 */
using System;

// avoid resharper codeanalysis
// ReSharper disable All
#pragma warning disable

namespace TaxCalcTool
{
    /// <summary>
    /// 一般／令和改正計算の申告書計算クラス
    /// </summary>
    partial class GeneralCalculator_R1 : GeneralCalculatorBase
    {
        #region Calc_Case

        /// <summary>
        /// Returns item 1236 only when item 1302 equals 1; for any other value of item 1302 the
        /// case yields null, so the line stays empty. The next ten methods, through Calc_Case_2536,
        /// follow the same shape, each copying one different item under the same gate.
        /// </summary>
        protected virtual decimal? Calc_Case_2531()
        {
            if (Table[1302] == 1)
            {
                return Table[1236];
            }

            return null;
        }

        protected virtual decimal? Calc_Case_2532()
        {
            if (Table[1302] == 1)
            {
                return Table[1247];
            }

            return null;
        }

        protected virtual decimal? Calc_Case_2516()
        {
            if (Table[1302] == 1)
            {
                return Table[1228];
            }

            return null;
        }

        protected virtual decimal? Calc_Case_2533()
        {
            if (Table[1302] == 1)
            {
                return Table[1248];
            }

            return null;
        }

        /// <summary>
        /// Method numbers and source items do not run in step: 2517 to 2519 copy 1401 to 1403, 2534
        /// and 2535 copy 1405 and 1406, 2520 copies 1404 and 2536 copies 1407.
        /// </summary>
        protected virtual decimal? Calc_Case_2517()
        {
            if (Table[1302] == 1)
            {
                return Table[1401];
            }

            return null;
        }

        protected virtual decimal? Calc_Case_2518()
        {
            if (Table[1302] == 1)
            {
                return Table[1402];
            }

            return null;
        }

        protected virtual decimal? Calc_Case_2519()
        {
            if (Table[1302] == 1)
            {
                return Table[1403];
            }

            return null;
        }

        protected virtual decimal? Calc_Case_2534()
        {
            if (Table[1302] == 1)
            {
                return Table[1405];
            }

            return null;
        }

        protected virtual decimal? Calc_Case_2535()
        {
            if (Table[1302] == 1)
            {
                return Table[1406];
            }

            return null;
        }

        protected virtual decimal? Calc_Case_2520()
        {
            if (Table[1302] == 1)
            {
                return Table[1404];
            }

            return null;
        }

        protected virtual decimal? Calc_Case_2536()
        {
            if (Table[1302] == 1)
            {
                return Table[1407];
            }

            return null;
        }

        /// <summary>
        /// From here the gate is item 1302 equal to 2, and the seven methods through Calc_Case_2539
        /// copy items 1501 to 1507. For one table at most one of the two groups yields values. For
        /// example, with item 1302 = 2 and item 1501 = 800, this method returns 800 while
        /// Calc_Case_2517 returns null.
        /// </summary>
        protected virtual decimal? Calc_Case_2521()
        {
            if (Table[1302] == 2)
            {
                return Table[1501];
            }

            return null;
        }

        protected virtual decimal? Calc_Case_2522()
        {
            if (Table[1302] == 2)
            {
                return Table[1502];
            }

            return null;
        }

        protected virtual decimal? Calc_Case_2523()
        {
            if (Table[1302] == 2)
            {
                return Table[1503];
            }

            return null;
        }

        protected virtual decimal? Calc_Case_2537()
        {
            if (Table[1302] == 2)
            {
                return Table[1505];
            }

            return null;
        }

        protected virtual decimal? Calc_Case_2538()
        {
            if (Table[1302] == 2)
            {
                return Table[1506];
            }

            return null;
        }

        protected virtual decimal? Calc_Case_2524()
        {
            if (Table[1302] == 2)
            {
                return Table[1504];
            }

            return null;
        }

        protected virtual decimal? Calc_Case_2539()
        {
            if (Table[1302] == 2)
            {
                return Table[1507];
            }

            return null;
        }

        /// <summary>
        /// Produces a 0/1 flag instead of an amount, so unlike the cases above it never returns
        /// null.
        /// </summary>
        protected virtual decimal? Calc_Case_2601()
        {
            // Both checks must hold: item 2210 must pass the IsMinus state check and item 2101 the
            // IsGreaterThanZero check; if either fails the flag is 0.
            if (Table[2210, State.IsMinus] && Table[2101, State.IsGreaterThanZero])
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Besides returning the flag, this case records on CalcResult whether attached schedules
        /// must be submitted, so that setting depends on this case having been evaluated.
        /// </summary>
        protected virtual decimal? Calc_Case_2602()
        {
            // Item 391 values 1 and 2 both count as requiring the attachments; every other value,
            // null included, takes the "not submitted" path.
            if (Table[391] == 1 || Table[391] == 2)
            {
                CalcResult.RequiredCalcAttachedList = 別表の有無.別表の提出あり;
                return 1;
            }

            // The flag is written on both paths, so a value left over from an earlier evaluation
            // is always replaced.
            CalcResult.RequiredCalcAttachedList = 別表の有無.別表の提出なし;
            return 0;
        }
        #endregion

        #region AddResultCore

        /// <summary>
        /// Sends one result value to the collection of its sheet, keyed by resultKey, the running
        /// position that the AddResult_ methods assign.
        /// </summary>
        protected override void AddResultCore(short resultKey, decimal? value, 書類種別 sheetType)
        {
            switch (sheetType)
            {
                case 書類種別.申告書_一般課税:
                    InnerResult.Results_申告書.Add(resultKey, value);
                    break;
                case 書類種別.課税標準額等の内訳書:
                    InnerResult.Results_課税標準額等の内訳書.Add(resultKey, value);
                    break;
                case 書類種別.付表２ー１:
                    InnerResult.Results_付表２ー１.Add(resultKey, value);
                    break;
                case 書類種別.付表２ー２:
                    InnerResult.Results_付表２ー２.Add(resultKey, value);
                    break;
                case 書類種別.付表１ー１:
                    InnerResult.Results_付表１ー１.Add(resultKey, value);
                    break;
                case 書類種別.付表１ー２:
                    InnerResult.Results_付表１ー２.Add(resultKey, value);
                    break;
                default:
                    // Any sheet type without a case here, such as one added to the enum later,
                    // stops the conversion with an exception instead of being dropped silently.
                    throw new ArgumentException("不正な申告書の書類種別が指定されました", nameof(sheetType));
            }
        }
        #endregion

        #region ConvertResultCore

        /// <summary>
        /// Order matters: the return, the breakdown statement and schedules 2-1 and 1-1 are always
        /// produced, and the 2-2 and 1-2 schedules are produced only when CalcResult reports
        /// old-rate data.
        /// </summary>
        protected override void ConvertResultCore()
        {
            AddResult_申告書();
            AddResult_課税標準額等の内訳書();
            AddResult_付表２_１();
            AddResult_付表１_１();

            if (CalcResult.ContainsOldTax == 旧税率の有無.旧税率データあり)
            {
                // Without old-rate data these two sheets get no entries at all, rather than
                // entries holding null.
                AddResult_付表２_２();
                AddResult_付表１_２();
            }
        }

        /// <summary>
        /// Output keys are positional: i starts at 1 and rises by one per call, so inserting or
        /// removing a line shifts the key of every item after it.
        /// </summary>
        private void AddResult_申告書()
        {
            // 申告書のコードは１～

            short i = 1;
            var type = 書類種別.申告書_一般課税;

            AddResultItem(i++, 517, type);
            AddResultItem(i++, 518, type);
            AddResultItem(i++, 1715, type);
            AddResultItem(i++, 1707, type);
            AddResultItem(i++, 604, type);
            AddResultItem(i++, 204, type);
            AddResultItem(i++, 1804, type);
            AddResultItem(i++, 2101, type);
            AddResultItem(i++, 2102, type);
            AddResultItem(i++, 2103, type);
            AddResultItem(i++, 2104, type);
            AddResultItem(i++, 2105, type);
            AddResultItem(i++, 2106, type);
            AddResultItem(i++, 2107, type);
            AddResultItem(i++, 309, type);
            AddResultItem(i++, 310, type);
            AddResultItem(i++, 2201, type);
            AddResultItem(i++, 2202, type);
            AddResultItem(i++, 2203, type);
            AddResultItem(i++, 2204, type);
            AddResultItem(i++, 2205, type);
            AddResultItem(i++, 2206, type);
            AddResultItem(i++, 2207, type);
            AddResultItem(i++, 2208, type);
            AddResultItem(i++, 2209, type);
            AddResultItem(i++, 2210, type);
            AddResultItem(i++, 1302, type);
            AddResultItem(i++, 2211, type);
            AddResultItem(i++, 501, type);
            AddResultItem(i++, 505, type);
            AddResultItem(i++, 511, type);
            AddResultItem(i++, 504, type);
            AddResultItem(i++, 508, type);
            AddResultItem(i++, 516, type);
            AddResultItem(i++, 2212, type);
            AddResultItem(i++, 2213, type);
            AddResultItem(i++, 2601, type);
            AddResultItem(i++, 1991, type);
            // The last call omits the increment because no item follows; this sheet ends with 39
            // keys, item 2602 landing on key 39.
            AddResultItem(i, 2602, type);
        }

        /// <summary>
        /// Same positional scheme as the return: 23 items, keys 1 to 23, starting with item 517 and
        /// ending with item 2214 on key 23.
        /// </summary>
        private void AddResult_課税標準額等の内訳書()
        {
            short i = 1;
            var type = 書類種別.課税標準額等の内訳書;

            AddResultItem(i++, 517, type);
            AddResultItem(i++, 2401, type);
            AddResultItem(i++, 2402, type);
            AddResultItem(i++, 2403, type);
            AddResultItem(i++, 2409, type);
            AddResultItem(i++, 2410, type);
            AddResultItem(i++, 2404, type);
            AddResultItem(i++, 401, type);
            AddResultItem(i++, 407, type);
            AddResultItem(i++, 2302, type);
            AddResultItem(i++, 518, type);
            AddResultItem(i++, 504, type);
            AddResultItem(i++, 508, type);
            AddResultItem(i++, 516, type);
            AddResultItem(i++, 522, type);
            AddResultItem(i++, 530, type);
            AddResultItem(i++, 604, type);
            AddResultItem(i++, 2408, type);
            AddResultItem(i++, 415, type);
            AddResultItem(i++, 2007, type);
            AddResultItem(i++, 2212, type);
            AddResultItem(i++, 2213, type);
            AddResultItem(i, 2214, type);
        }

        /// <summary>
        /// Lays out 77 items with keys 1 to 77, mostly in groups of four related item numbers that
        /// keep their order on the sheet.
        /// </summary>
        private void AddResult_付表２_１()
        {
            short i = 1;
            var type = 書類種別.付表２ー１;

            AddResultItem(i++, 314, type);
            AddResultItem(i++, 312, type);
            AddResultItem(i++, 313, type);
            AddResultItem(i++, 304, type);
            AddResultItem(i++, 305, type);
            AddResultItem(i++, 306, type);
            AddResultItem(i++, 309, type);
            AddResultItem(i++, 2501, type);
            AddResultItem(i++, 2502, type);
            AddResultItem(i++, 310, type);
            AddResultItem(i++, 2504, type);
            AddResultItem(i++, 743, type);
            AddResultItem(i++, 733, type);
            AddResultItem(i++, 741, type);
            AddResultItem(i++, 725, type);
            AddResultItem(i++, 744, type);
            AddResultItem(i++, 734, type);
            AddResultItem(i++, 742, type);
            AddResultItem(i++, 726, type);
            AddResultItem(i++, 405, type);
            AddResultItem(i++, 411, type);
            AddResultItem(i++, 413, type);
            AddResultItem(i++, 961, type);
            AddResultItem(i++, 962, type);
            AddResultItem(i++, 963, type);
            AddResultItem(i++, 832, type);
            AddResultItem(i++, 825, type);
            AddResultItem(i++, 831, type);
            AddResultItem(i++, 819, type);
            AddResultItem(i++, 922, type);
            AddResultItem(i++, 917, type);
            AddResultItem(i++, 921, type);
            AddResultItem(i++, 913, type);
            AddResultItem(i++, 1007, type);
            AddResultItem(i++, 1005, type);
            AddResultItem(i++, 1006, type);
            AddResultItem(i++, 1004, type);
            AddResultItem(i++, 2527, type);
            AddResultItem(i++, 2525, type);
            AddResultItem(i++, 2526, type);
            AddResultItem(i++, 2508, type);
            AddResultItem(i++, 2530, type);
            AddResultItem(i++, 2528, type);
            AddResultItem(i++, 2529, type);
            AddResultItem(i++, 2512, type);
            // Keys 46 to 57 carry item numbers matching the Calc_Case methods above: 2533, 2531,
            // 2532 and 2516 on keys 46 to 49, then 2536, 2534, 2535 and 2520, then 2539, 2537,
            // 2538 and 2524 on keys 54 to 57. The items gated on item 1302 equal to 2 therefore
            // sit after those gated on 1.
            AddResultItem(i++, 2533, type);
            AddResultItem(i++, 2531, type);
            AddResultItem(i++, 2532, type);
            AddResultItem(i++, 2516, type);
            AddResultItem(i++, 2536, type);
            AddResultItem(i++, 2534, type);
            AddResultItem(i++, 2535, type);
            AddResultItem(i++, 2520, type);
            AddResultItem(i++, 2539, type);
            AddResultItem(i++, 2537, type);
            AddResultItem(i++, 2538, type);
            AddResultItem(i++, 2524, type);
            AddResultItem(i++, 1611, type);
            AddResultItem(i++, 1609, type);
            AddResultItem(i++, 1610, type);
            AddResultItem(i++, 1604, type);
            AddResultItem(i++, 1614, type);
            AddResultItem(i++, 1612, type);
            AddResultItem(i++, 1613, type);
            AddResultItem(i++, 1608, type);
            AddResultItem(i++, 1720, type);
            AddResultItem(i++, 1718, type);
            AddResultItem(i++, 1719, type);
            AddResultItem(i++, 1707, type);
            AddResultItem(i++, 1723, type);
            AddResultItem(i++, 1721, type);
            AddResultItem(i++, 1722, type);
            AddResultItem(i++, 1711, type);
            AddResultItem(i++, 214, type);
            AddResultItem(i++, 212, type);
            AddResultItem(i++, 213, type);
            // Item 208 takes the final key, 77.
            AddResultItem(i, 208, type);
        }

        /// <summary>
        /// Called only when old-rate data is present; it produces 75 keys using the same positional
        /// numbering as the other sheets.
        /// </summary>
        private void AddResult_付表２_２()
        {
            short i = 1;
            var type = 書類種別.付表２ー２;

            // 附表２－２の計算結果の数え上げ

            AddResultItem(i++, 301, type);
            // Keys here depend only on i, so this sheet's key numbers do not line up with schedule
            // 2-1 even where an item appears on both, such as item 314 on key 4 here but key 1
            // there.
            AddResultItem(i++, 302, type);
            AddResultItem(i++, 303, type);
            AddResultItem(i++, 314, type);
            AddResultItem(i++, 305, type);
            AddResultItem(i++, 306, type);
            AddResultItem(i++, 2501, type);
            AddResultItem(i++, 2502, type);
            AddResultItem(i++, 310, type);
            AddResultItem(i++, 2504, type);
            AddResultItem(i++, 707, type);
            AddResultItem(i++, 715, type);
            AddResultItem(i++, 723, type);
            AddResultItem(i++, 743, type);
            AddResultItem(i++, 708, type);
            AddResultItem(i++, 716, type);
            AddResultItem(i++, 724, type);
            AddResultItem(i++, 744, type);
            AddResultItem(i++, 806, type);
            AddResultItem(i++, 812, type);
            AddResultItem(i++, 818, type);
            AddResultItem(i++, 832, type);
            AddResultItem(i++, 904, type);
            AddResultItem(i++, 908, type);
            AddResultItem(i++, 912, type);
            AddResultItem(i++, 922, type);
            AddResultItem(i++, 1001, type);
            AddResultItem(i++, 1002, type);
            AddResultItem(i++, 1003, type);
            AddResultItem(i++, 1007, type);
            AddResultItem(i++, 2505, type);
            AddResultItem(i++, 2506, type);
            AddResultItem(i++, 2507, type);
            AddResultItem(i++, 2527, type);
            AddResultItem(i++, 2509, type);
            AddResultItem(i++, 2510, type);
            AddResultItem(i++, 2511, type);
            AddResultItem(i++, 2530, type);
            AddResultItem(i++, 2513, type);
            AddResultItem(i++, 2514, type);
            AddResultItem(i++, 2515, type);
            AddResultItem(i++, 2533, type);
            AddResultItem(i++, 2517, type);
            AddResultItem(i++, 2518, type);
            AddResultItem(i++, 2519, type);
            AddResultItem(i++, 2536, type);
            AddResultItem(i++, 2521, type);
            AddResultItem(i++, 2522, type);
            AddResultItem(i++, 2523, type);
            AddResultItem(i++, 2539, type);
            AddResultItem(i++, 1601, type);
            AddResultItem(i++, 1602, type);
            AddResultItem(i++, 1603, type);
            AddResultItem(i++, 1611, type);
            AddResultItem(i++, 1605, type);
            AddResultItem(i++, 1606, type);
            AddResultItem(i++, 1607, type);
            AddResultItem(i++, 1614, type);
            AddResultItem(i++, 1704, type);
            AddResultItem(i++, 1705, type);
            AddResultItem(i++, 1706, type);
            AddResultItem(i++, 1720, type);
            AddResultItem(i++, 1708, type);
            AddResultItem(i++, 1709, type);
            AddResultItem(i++, 1710, type);
            AddResultItem(i++, 1723, type);
            AddResultItem(i++, 205, type);
            AddResultItem(i++, 206, type);
            AddResultItem(i++, 207, type);
            AddResultItem(i++, 214, type);
            AddResultItem(i++, 309, type);
            // Key comes from i, not from the item, so the repeated items 405 and 961 each fill two
            // separate keys, 72 and 73 for 405 and 74 and 75 for 961.
            AddResultItem(i++, 405, type);
            AddResultItem(i++, 405, type);
            AddResultItem(i++, 961, type);
            AddResultItem(i, 961, type);
        }

        #endregion
    }
}
