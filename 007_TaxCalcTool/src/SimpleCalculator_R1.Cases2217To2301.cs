/*
 * Gates and computes a block of numbered cases, each reading entries from the shared Table and
 * returning a nullable decimal. Seventy-eight of the case methods share one shape. Each first
 * calls Requires_複数事業の特例計算による控除対象仕入税額, which needs two entries to reach at least 0.75 of a third
 * and entry 1895 to be at least 3. Only then does it call Calc_複数事業の特例計算, which takes one
 * percentage of one entry and a second percentage of the remainder of another; otherwise it
 * returns null. Calc_Case_2291 picks one item's ValueZ from CreateCalcItemList by largest ValueX,
 * then largest ValueY. Calc_Case_2301 passes a fixed list of number–key pairs to Get2291Data.
 */
namespace TaxCalcTool
{
    using System.Collections.Generic;
    using System.Linq;

    internal partial class SimpleCalculator_R1 : CalculatorBase
    {
        /// <summary>
        /// The only case here that tests the pair 316 and 1116. Like every case, the first
        /// percentage belongs to the first gate key and the second to the second: 316 goes with 90
        /// and 1116 with 50.
        /// </summary>
        protected virtual decimal? Calc_Case_10012()
        {
            // The gate always uses entry 1554 as the denominator. Only the two numerator keys
            // change from group to group, so a null return means the ratio or the entry-1895
            // condition failed, not that the computed figure was null.
            if (Requires_複数事業の特例計算による控除対象仕入税額(316, 1116, 1554))
            {
                // The arguments mirror each other: key3 and key5 are both 1807, and key2 and key4
                // are both 427. The 90 percent therefore applies to entry 427, and the 50 percent
                // applies to entry 1807 minus entry 427.
                return Calc_複数事業の特例計算(1607, 427, 90, 1807, 427, 50, 1807);
            }
            return null;
        }
        /// <summary>
        /// Seven cases (2217, 2218, 2219, 10013, 10014, 2220, 10015) share the gate pair 316/1316
        /// and the percentages 90/40. They differ only in the entry trio they pass: 1601/413/1801,
        /// 1602/414/1802, 1603/415/1803, 1605/425/1805, 1606/426/1806, 1604/416/1804 and
        /// 1607/427/1807.
        /// </summary>
        protected virtual decimal? Calc_Case_2217()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(316, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1601, 413, 90, 1801, 413, 40, 1801);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2218()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(316, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1602, 414, 90, 1802, 414, 40, 1802);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2219()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(316, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1603, 415, 90, 1803, 415, 40, 1803);
            }
            return null;
        }
        /// <summary>
        /// The 16x5 case pairs with the xx25 entry, not the xx15 one. The same suffix mapping (13,
        /// 14, 15, 16, 25, 26, 27 to 1601 through 1607) holds in every group below.
        /// </summary>
        protected virtual decimal? Calc_Case_10013()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(316, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1605, 425, 90, 1805, 425, 40, 1805);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10014()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(316, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1606, 426, 90, 1806, 426, 40, 1806);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2220()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(316, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1604, 416, 90, 1804, 416, 40, 1804);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10015()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(316, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1607, 427, 90, 1807, 427, 40, 1807);
            }
            return null;
        }
        /// <summary>
        /// Group for the gate pair 516/716, with percentages 80 and 70. The first-percentage
        /// entries move to the 6xx range (613 to 627), one hundred above the first gate key, as the
        /// 4xx entries did for gate key 316.
        /// </summary>
        protected virtual decimal? Calc_Case_2221()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(516, 716, 1554))
            {
                return Calc_複数事業の特例計算(1601, 613, 80, 1801, 613, 70, 1801);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2222()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(516, 716, 1554))
            {
                return Calc_複数事業の特例計算(1602, 614, 80, 1802, 614, 70, 1802);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2223()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(516, 716, 1554))
            {
                return Calc_複数事業の特例計算(1603, 615, 80, 1803, 615, 70, 1803);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10016()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(516, 716, 1554))
            {
                return Calc_複数事業の特例計算(1605, 625, 80, 1805, 625, 70, 1805);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10017()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(516, 716, 1554))
            {
                return Calc_複数事業の特例計算(1606, 626, 80, 1806, 626, 70, 1806);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2224()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(516, 716, 1554))
            {
                return Calc_複数事業の特例計算(1604, 616, 80, 1804, 616, 70, 1804);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10018()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(516, 716, 1554))
            {
                return Calc_複数事業の特例計算(1607, 627, 80, 1807, 627, 70, 1807);
            }
            return null;
        }
        /// <summary>
        /// Group for the gate pair 516/916. It keeps 80 percent on the 6xx entry, and the second
        /// percentage drops to 60 to match gate key 916.
        /// </summary>
        protected virtual decimal? Calc_Case_2225()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(516, 916, 1554))
            {
                return Calc_複数事業の特例計算(1601, 613, 80, 1801, 613, 60, 1801);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2226()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(516, 916, 1554))
            {
                return Calc_複数事業の特例計算(1602, 614, 80, 1802, 614, 60, 1802);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2227()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(516, 916, 1554))
            {
                return Calc_複数事業の特例計算(1603, 615, 80, 1803, 615, 60, 1803);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10019()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(516, 916, 1554))
            {
                return Calc_複数事業の特例計算(1605, 625, 80, 1805, 625, 60, 1805);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10020()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(516, 916, 1554))
            {
                return Calc_複数事業の特例計算(1606, 626, 80, 1806, 626, 60, 1806);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2228()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(516, 916, 1554))
            {
                return Calc_複数事業の特例計算(1604, 616, 80, 1804, 616, 60, 1804);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10021()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(516, 916, 1554))
            {
                return Calc_複数事業の特例計算(1607, 627, 80, 1807, 627, 60, 1807);
            }
            return null;
        }
        /// <summary>
        /// Group for the gate pair 516/1116, at 80 and 50 percent. Changing a percentage in one
        /// method of a group without changing the others breaks the pattern that each gate key
        /// fixes its own percentage.
        /// </summary>
        protected virtual decimal? Calc_Case_2229()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(516, 1116, 1554))
            {
                return Calc_複数事業の特例計算(1601, 613, 80, 1801, 613, 50, 1801);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2230()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(516, 1116, 1554))
            {
                return Calc_複数事業の特例計算(1602, 614, 80, 1802, 614, 50, 1802);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2231()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(516, 1116, 1554))
            {
                return Calc_複数事業の特例計算(1603, 615, 80, 1803, 615, 50, 1803);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10022()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(516, 1116, 1554))
            {
                return Calc_複数事業の特例計算(1605, 625, 80, 1805, 625, 50, 1805);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10023()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(516, 1116, 1554))
            {
                return Calc_複数事業の特例計算(1606, 626, 80, 1806, 626, 50, 1806);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2232()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(516, 1116, 1554))
            {
                return Calc_複数事業の特例計算(1604, 616, 80, 1804, 616, 50, 1804);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10024()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(516, 1116, 1554))
            {
                return Calc_複数事業の特例計算(1607, 627, 80, 1807, 627, 50, 1807);
            }
            return null;
        }
        /// <summary>
        /// Group for the gate pair 516/1316, at 80 and 40 percent. For example, with entry 613 at
        /// 600 and entry 1801 at 1000, the amounts before CalcForDec would be 80% of 600 and 40% of
        /// 400, if CalcPercent takes a plain percentage.
        /// </summary>
        protected virtual decimal? Calc_Case_2233()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(516, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1601, 613, 80, 1801, 613, 40, 1801);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2234()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(516, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1602, 614, 80, 1802, 614, 40, 1802);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2235()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(516, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1603, 615, 80, 1803, 615, 40, 1803);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10025()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(516, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1605, 625, 80, 1805, 625, 40, 1805);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10026()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(516, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1606, 626, 80, 1806, 626, 40, 1806);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2236()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(516, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1604, 616, 80, 1804, 616, 40, 1804);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10027()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(516, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1607, 627, 80, 1807, 627, 40, 1807);
            }
            return null;
        }
        /// <summary>
        /// Group for the gate pair 716/916. The first percentage becomes 70 and the
        /// first-percentage entries move to the 8xx range (813 to 827).
        /// </summary>
        protected virtual decimal? Calc_Case_2237()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(716, 916, 1554))
            {
                return Calc_複数事業の特例計算(1601, 813, 70, 1801, 813, 60, 1801);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2238()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(716, 916, 1554))
            {
                return Calc_複数事業の特例計算(1602, 814, 70, 1802, 814, 60, 1802);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2239()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(716, 916, 1554))
            {
                return Calc_複数事業の特例計算(1603, 815, 70, 1803, 815, 60, 1803);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10028()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(716, 916, 1554))
            {
                return Calc_複数事業の特例計算(1605, 825, 70, 1805, 825, 60, 1805);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10029()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(716, 916, 1554))
            {
                return Calc_複数事業の特例計算(1606, 826, 70, 1806, 826, 60, 1806);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2240()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(716, 916, 1554))
            {
                return Calc_複数事業の特例計算(1604, 816, 70, 1804, 816, 60, 1804);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10030()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(716, 916, 1554))
            {
                return Calc_複数事業の特例計算(1607, 827, 70, 1807, 827, 60, 1807);
            }
            return null;
        }
        /// <summary>
        /// Group for the gate pair 716/1116, at 70 and 50 percent, using the same 8xx entries as
        /// the group above.
        /// </summary>
        protected virtual decimal? Calc_Case_2241()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(716, 1116, 1554))
            {
                return Calc_複数事業の特例計算(1601, 813, 70, 1801, 813, 50, 1801);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2242()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(716, 1116, 1554))
            {
                return Calc_複数事業の特例計算(1602, 814, 70, 1802, 814, 50, 1802);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2243()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(716, 1116, 1554))
            {
                return Calc_複数事業の特例計算(1603, 815, 70, 1803, 815, 50, 1803);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10031()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(716, 1116, 1554))
            {
                return Calc_複数事業の特例計算(1605, 825, 70, 1805, 825, 50, 1805);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10032()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(716, 1116, 1554))
            {
                return Calc_複数事業の特例計算(1606, 826, 70, 1806, 826, 50, 1806);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2244()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(716, 1116, 1554))
            {
                return Calc_複数事業の特例計算(1604, 816, 70, 1804, 816, 50, 1804);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10033()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(716, 1116, 1554))
            {
                return Calc_複数事業の特例計算(1607, 827, 70, 1807, 827, 50, 1807);
            }
            return null;
        }
        /// <summary>
        /// Group for the gate pair 716/1316, at 70 and 40 percent.
        /// </summary>
        protected virtual decimal? Calc_Case_2245()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(716, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1601, 813, 70, 1801, 813, 40, 1801);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2246()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(716, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1602, 814, 70, 1802, 814, 40, 1802);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2247()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(716, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1603, 815, 70, 1803, 815, 40, 1803);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10034()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(716, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1605, 825, 70, 1805, 825, 40, 1805);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10035()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(716, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1606, 826, 70, 1806, 826, 40, 1806);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2248()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(716, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1604, 816, 70, 1804, 816, 40, 1804);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10036()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(716, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1607, 827, 70, 1807, 827, 40, 1807);
            }
            return null;
        }
        /// <summary>
        /// Group for the gate pair 916/1116. The first percentage is 60 and the first-percentage
        /// entries are in the 10xx range (1013 to 1027).
        /// </summary>
        protected virtual decimal? Calc_Case_2249()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(916, 1116, 1554))
            {
                return Calc_複数事業の特例計算(1601, 1013, 60, 1801, 1013, 50, 1801);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2250()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(916, 1116, 1554))
            {
                return Calc_複数事業の特例計算(1602, 1014, 60, 1802, 1014, 50, 1802);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2251()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(916, 1116, 1554))
            {
                return Calc_複数事業の特例計算(1603, 1015, 60, 1803, 1015, 50, 1803);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10037()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(916, 1116, 1554))
            {
                return Calc_複数事業の特例計算(1605, 1025, 60, 1805, 1025, 50, 1805);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10038()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(916, 1116, 1554))
            {
                return Calc_複数事業の特例計算(1606, 1026, 60, 1806, 1026, 50, 1806);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2252()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(916, 1116, 1554))
            {
                return Calc_複数事業の特例計算(1604, 1016, 60, 1804, 1016, 50, 1804);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10039()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(916, 1116, 1554))
            {
                return Calc_複数事業の特例計算(1607, 1027, 60, 1807, 1027, 50, 1807);
            }
            return null;
        }
        /// <summary>
        /// Group for the gate pair 916/1316, at 60 and 40 percent, using the same 10xx entries.
        /// </summary>
        protected virtual decimal? Calc_Case_2253()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(916, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1601, 1013, 60, 1801, 1013, 40, 1801);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2254()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(916, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1602, 1014, 60, 1802, 1014, 40, 1802);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2255()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(916, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1603, 1015, 60, 1803, 1015, 40, 1803);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10040()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(916, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1605, 1025, 60, 1805, 1025, 40, 1805);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10041()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(916, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1606, 1026, 60, 1806, 1026, 40, 1806);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2256()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(916, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1604, 1016, 60, 1804, 1016, 40, 1804);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10042()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(916, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1607, 1027, 60, 1807, 1027, 40, 1807);
            }
            return null;
        }
        /// <summary>
        /// Last gated group, for the pair 1116/1316, at 50 and 40 percent, using the 12xx entries
        /// (1213 to 1227). Across all groups the first gate key is always the smaller one and
        /// carries the larger percentage.
        /// </summary>
        protected virtual decimal? Calc_Case_2257()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(1116, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1601, 1213, 50, 1801, 1213, 40, 1801);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2258()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(1116, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1602, 1214, 50, 1802, 1214, 40, 1802);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2259()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(1116, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1603, 1215, 50, 1803, 1215, 40, 1803);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10043()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(1116, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1605, 1225, 50, 1805, 1225, 40, 1805);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10044()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(1116, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1606, 1226, 50, 1806, 1226, 40, 1806);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_2260()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(1116, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1604, 1216, 50, 1804, 1216, 40, 1804);
            }
            return null;
        }
        protected virtual decimal? Calc_Case_10045()
        {
            if (Requires_複数事業の特例計算による控除対象仕入税額(1116, 1316, 1554))
            {
                return Calc_複数事業の特例計算(1607, 1227, 50, 1807, 1227, 40, 1807);
            }
            return null;
        }
        /// <summary>
        /// Combines the ratio test with a fixed threshold. Both must hold, and Match_複数事業の特例計算 runs
        /// first, so entry 1895 is read only when the ratio passes, because &amp;&amp;
        /// short-circuits.
        /// </summary>
        protected bool Requires_複数事業の特例計算による控除対象仕入税額(short key1, short key2, short key3)
        {
            // The threshold that entry 1895 must reach or exceed, compared through
            // Operator.GreaterThanOrEqual.
            var num = 3;
            // An entry 1895 of 2 blocks every case even when the ratio passes, and a value of 3 or
            // more lets it through.
            if (Match_複数事業の特例計算(key1, key2, key3) && Operator.GreaterThanOrEqual(Table[1895], num))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Tests whether the key1 and key2 entries together reach three quarters of the key3 entry.
        /// If SafeAdd and SafeDiv give the plain sum and quotient, entries of 30 and 50 against 100
        /// give 0.8 and pass, while 30 and 40 give 0.7 and fail.
        /// </summary>
        protected bool Match_複数事業の特例計算(short key1, short key2, short key3)
        {
            // Reads the denominator once and reuses it in the division below.
            decimal? num = Table[key3];
            // A missing denominator means the test fails outright instead of reaching the
            // division.
            if (num == null)
            {
                return false;
            }
            // A key3 entry flagged as zero also fails the test before any division, so this check
            // must stay ahead of the SafeDiv call.
            if (Table[key3, State.IsZero])
            {
                return false;
            }
            // The bar is inclusive: a ratio of exactly 0.75 returns true.
            if (Operator.GreaterThanOrEqual(Operator.SafeDiv(Operator.SafeAdd(Table[key1], Table[key2]), num), 0.75m))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Builds the case value from two percentage parts. The parts are combined with SafeAdd and
        /// passed, with the key1 and key5 entries, to Operator.CalcForDec, whose result is returned
        /// unchanged. Every caller here passes key4 equal to key2 and key5 equal to key3.
        /// </summary>
        private decimal? Calc_複数事業の特例計算(short key1, short key2, short per1, short key3, short key4, short per2, short key5)
        {
            // First part: per1 percent of the key2 entry.
            var num = Operator.CalcPercent(Table[key2], per1);
            // Second part: per2 percent of what remains of the key3 entry after the key2 entry is
            // taken off, so the key2 amount is not counted under both percentages.
            var num2 = Operator.CalcPercent(Operator.SafeSub(Table[key3], Table[key4]), per2);
            // The key1 entry and the key5 entry frame the summed parts; which result CalcForDec
            // chooses from them is decided inside Operator.
            return Operator.CalcForDec(Table[key1], Operator.SafeAdd(num, num2), Table[key5]);
        }
        /// <summary>
        /// Selects a single ValueZ: the item with the largest ValueX, with ties broken by the
        /// largest ValueY and then by list order. For example, with items (X 5, Y 1), (X 5, Y 3)
        /// and (X 2, Y 9), the first two tie on X, and the one with Y 3 supplies the result.
        /// </summary>
        protected virtual decimal? Calc_Case_2291()
        {
            // Every later step works on this one list, so the order of its items decides which
            // tied item wins.
            var list = CreateCalcItemList();
            // LINQ's Max skips null values, so a null result here means no item has a ValueX, an
            // empty list included.
            var maxValueX = list.Max((SimpleCalculator_R1.CalcItem item) => item.ValueX);
            // With no ValueX to compare, the case returns 0 rather than null.
            if (maxValueX == null)
            {
                return 0;
            }
            // Deferred query over the list; Count, Max and First below each run it again against
            // the same list.
            var enumerable = from item in list
                             where item.ValueX == maxValueX
                             select item;
            // A unique maximum needs no tie-break, so its ValueZ is returned directly, even if
            // that ValueZ is null.
            if (enumerable.Count() == 1)
            {
                return enumerable.First().ValueZ;
            }
            // Among the tied items only, find the largest ValueY; items outside the tie cannot win
            // even with a higher ValueY.
            var maxValueY = enumerable.Max((SimpleCalculator_R1.CalcItem item) => item.ValueY);
            // When two tied items share the top ValueY, First returns the earlier one in list
            // order.
            if (maxValueY != null)
            {
                return enumerable.First((SimpleCalculator_R1.CalcItem item) => item.ValueY == maxValueY).ValueZ;
            }
            // If every tied item lacks a ValueY, the earliest tied item in the list supplies the
            // result.
            return enumerable.First().ValueZ;
        }
        /// <summary>
        /// Delegates to Get2291Data with a fixed table of twenty-two pairs. Adding, removing or
        /// reordering entries changes what that method receives, so the numbers and keys must stay
        /// paired as written.
        /// </summary>
        protected virtual decimal? Calc_Case_2301()
        {
            // The first numbers run 1, then 11 to 16, then 21 to 35. The keys run 2025, then 2101
            // to 2121, then 2201 to 2257, each step within a run being 4.
            return Get2291Data(new List<SimpleCalculator_R1.ValueAndTableKey>
            {
                new SimpleCalculator_R1.ValueAndTableKey(1, 2025),
                new SimpleCalculator_R1.ValueAndTableKey(11, 2101),
                new SimpleCalculator_R1.ValueAndTableKey(12, 2105),
                new SimpleCalculator_R1.ValueAndTableKey(13, 2109),
                new SimpleCalculator_R1.ValueAndTableKey(14, 2113),
                new SimpleCalculator_R1.ValueAndTableKey(15, 2117),
                new SimpleCalculator_R1.ValueAndTableKey(16, 2121),
                new SimpleCalculator_R1.ValueAndTableKey(21, 2201),
                new SimpleCalculator_R1.ValueAndTableKey(22, 2205),
                new SimpleCalculator_R1.ValueAndTableKey(23, 2209),
                new SimpleCalculator_R1.ValueAndTableKey(24, 2213),
                new SimpleCalculator_R1.ValueAndTableKey(25, 2217),
                new SimpleCalculator_R1.ValueAndTableKey(26, 2221),
                new SimpleCalculator_R1.ValueAndTableKey(27, 2225),
                new SimpleCalculator_R1.ValueAndTableKey(28, 2229),
                new SimpleCalculator_R1.ValueAndTableKey(29, 2233),
                new SimpleCalculator_R1.ValueAndTableKey(30, 2237),
                new SimpleCalculator_R1.ValueAndTableKey(31, 2241),
                new SimpleCalculator_R1.ValueAndTableKey(32, 2245),
                new SimpleCalculator_R1.ValueAndTableKey(33, 2249),
                new SimpleCalculator_R1.ValueAndTableKey(34, 2253),
                new SimpleCalculator_R1.ValueAndTableKey(35, 2257)
            });
        }
    }
}
