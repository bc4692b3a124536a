/*
 * Computes numbered case values for SimpleCalculator_R1 by reading cells of the shared Table at
 * fixed short indices and returning decimal? results. Cases 1902–1942 apply a percentage from 90
 * down to 40 to one column cell, but only when Table[1895] is exactly 1 and two other cells are
 * equal. Cases 2001–2046 apply the same percentages to other cells with no condition. Cases
 * 2025–2049 sum six cells when Table[1895] is at least 2 and pass the sum to Operator.CalcForDec.
 * Cases 2101–2142 take a percentage only past a 0.75 threshold, and cases 2201–2216 and
 * 10001–10011 hand two rate triples to Calc_複数事業の特例計算 after a Requires_ check. Every case is
 * protected virtual, so a subclass can replace one case without touching the rest.
 */
namespace TaxCalcTool
{
    internal partial class SimpleCalculator_R1 : CalculatorBase
	{
        /// <summary>
        /// Cases 1902 to 1942 all delegate to the helper further down. The key1 cell sets the
        /// percentage: 31x/32x give 90, 51x/52x give 80, 71x/72x give 70, 91x/92x give 60,
        /// 111x/112x give 50 and 131x/132x give 40. Within a block the third key is always the
        /// second plus 50, from 1551 with 1601 up to 1557 with 1607. The methods run in column
        /// order 1601, 1602, 1603, 1605, 1606, 1604, 1607 rather than by case number.
        /// </summary>
        protected virtual decimal? Calc_Case_1902()
        {
			return Calc_専業者の控除対象仕入税額(314,1552,1602,90);
        }

        protected virtual decimal? Calc_Case_1903()
        {
			return Calc_専業者の控除対象仕入税額(315,1553,1603,90);
        }

        protected virtual decimal? Calc_Case_1925()
        {
			return Calc_専業者の控除対象仕入税額(325,1555,1605,90);
        }

        protected virtual decimal? Calc_Case_1926()
        {
			return Calc_専業者の控除対象仕入税額(326,1556,1606,90);
        }

        protected virtual decimal? Calc_Case_1904()
        {
			return Calc_専業者の控除対象仕入税額(316,1554,1604,90);
        }

        protected virtual decimal? Calc_Case_1927()
        {
			return Calc_専業者の控除対象仕入税額(327,1557,1607,90);
        }

        /// <summary>
        /// The block drops to 80 percent here. The rate is a literal in each call rather than a
        /// shared value, so changing a block's percentage means editing every one of its calls.
        /// </summary>
        protected virtual decimal? Calc_Case_1905()
        {
			return Calc_専業者の控除対象仕入税額(513,1551,1601,80);
        }

        protected virtual decimal? Calc_Case_1906()
        {
			return Calc_専業者の控除対象仕入税額(514,1552,1602,80);
        }

        protected virtual decimal? Calc_Case_1907()
        {
			return Calc_専業者の控除対象仕入税額(515,1553,1603,80);
        }

        protected virtual decimal? Calc_Case_1928()
        {
			return Calc_専業者の控除対象仕入税額(525,1555,1605,80);
        }

        protected virtual decimal? Calc_Case_1929()
        {
			return Calc_専業者の控除対象仕入税額(526,1556,1606,80);
        }

        protected virtual decimal? Calc_Case_1908()
        {
			return Calc_専業者の控除対象仕入税額(516,1554,1604,80);
        }

        protected virtual decimal? Calc_Case_1930()
        {
			return Calc_専業者の控除対象仕入税額(527,1557,1607,80);
        }

        protected virtual decimal? Calc_Case_1909()
        {
			return Calc_専業者の控除対象仕入税額(713,1551,1601,70);
        }

        protected virtual decimal? Calc_Case_1910()
        {
			return Calc_専業者の控除対象仕入税額(714,1552,1602,70);
        }

        protected virtual decimal? Calc_Case_1911()
        {
			return Calc_専業者の控除対象仕入税額(715,1553,1603,70);
        }

        protected virtual decimal? Calc_Case_1931()
        {
			return Calc_専業者の控除対象仕入税額(725,1555,1605,70);
        }

        protected virtual decimal? Calc_Case_1932()
        {
			return Calc_専業者の控除対象仕入税額(726,1556,1606,70);
        }

        protected virtual decimal? Calc_Case_1912()
        {
			return Calc_専業者の控除対象仕入税額(716,1554,1604,70);
        }

        protected virtual decimal? Calc_Case_1933()
        {
			return Calc_専業者の控除対象仕入税額(727,1557,1607,70);
        }

        protected virtual decimal? Calc_Case_1913()
        {
			return Calc_専業者の控除対象仕入税額(913,1551,1601,60);
        }

        protected virtual decimal? Calc_Case_1914()
        {
			return Calc_専業者の控除対象仕入税額(914,1552,1602,60);
        }

        protected virtual decimal? Calc_Case_1915()
        {
			return Calc_専業者の控除対象仕入税額(915,1553,1603,60);
        }

        protected virtual decimal? Calc_Case_1934()
        {
			return Calc_専業者の控除対象仕入税額(925,1555,1605,60);
        }

        protected virtual decimal? Calc_Case_1935()
        {
			return Calc_専業者の控除対象仕入税額(926,1556,1606,60);
        }

        protected virtual decimal? Calc_Case_1916()
        {
			return Calc_専業者の控除対象仕入税額(916,1554,1604,60);
        }

        protected virtual decimal? Calc_Case_1936()
        {
			return Calc_専業者の控除対象仕入税額(927,1557,1607,60);
        }

        protected virtual decimal? Calc_Case_1917()
        {
			return Calc_専業者の控除対象仕入税額(1113,1551,1601,50);
        }

        protected virtual decimal? Calc_Case_1918()
        {
			return Calc_専業者の控除対象仕入税額(1114,1552,1602,50);
        }

        protected virtual decimal? Calc_Case_1919()
        {
			return Calc_専業者の控除対象仕入税額(1115,1553,1603,50);
        }

        protected virtual decimal? Calc_Case_1937()
        {
			return Calc_専業者の控除対象仕入税額(1125,1555,1605,50);
        }

        protected virtual decimal? Calc_Case_1938()
        {
			return Calc_専業者の控除対象仕入税額(1126,1556,1606,50);
        }

        protected virtual decimal? Calc_Case_1920()
        {
			return Calc_専業者の控除対象仕入税額(1116,1554,1604,50);
        }

        protected virtual decimal? Calc_Case_1939()
        {
			return Calc_専業者の控除対象仕入税額(1127,1557,1607,50);
        }

        protected virtual decimal? Calc_Case_1921()
        {
			return Calc_専業者の控除対象仕入税額(1313,1551,1601,40);
        }

        protected virtual decimal? Calc_Case_1922()
        {
			return Calc_専業者の控除対象仕入税額(1314,1552,1602,40);
        }

        protected virtual decimal? Calc_Case_1923()
        {
			return Calc_専業者の控除対象仕入税額(1315,1553,1603,40);
        }

        protected virtual decimal? Calc_Case_1940()
        {
			return Calc_専業者の控除対象仕入税額(1325,1555,1605,40);
        }

        protected virtual decimal? Calc_Case_1941()
        {
			return Calc_専業者の控除対象仕入税額(1326,1556,1606,40);
        }

        protected virtual decimal? Calc_Case_1924()
        {
			return Calc_専業者の控除対象仕入税額(1316,1554,1604,40);
        }

        protected virtual decimal? Calc_Case_1942()
        {
			return Calc_専業者の控除対象仕入税額(1327,1557,1607,40);
        }

        /// <summary>
        /// Returns the RoundDown percentage of Table[key3] at per1 percent only when Table[1895]
        /// equals 1 and Table[key1] equals Table[key2]. Every other combination returns null. Trace
        /// for Case 1902: if Table[1895] is 2, the outer test fails and null comes back even when
        /// Table[314] equals Table[1552].
        /// </summary>
        protected decimal? Calc_専業者の控除対象仕入税額(short key1,short key2,short key3,short per1)
        {
			// This local holds the int 1 that Table[1895] must equal. It is the only value of that
			// cell for which this helper can produce a number, whereas the summing cases and the
			// 0.75 helper below need 2 or more.
			var @でない齟齬が発生していないか = (1);
			if (Operator.SafeEquals(Table[1895], @でない齟齬が発生していないか))
			{
				// The second gate compares the key1 cell with the key2 cell through
				// Operator.SafeEquals. For Case 1905 that means Table[513] against Table[1551].
				if (Operator.SafeEquals(Table[key1], Table[key2]))
				{
					// This uses the RoundDown variant. The Case_20xx methods below instead call
					// Operator.CalcPercent on their cells.
					return Operator.CalcPercentRoundDown(Table[key3], per1);
				}
			}
			// Both failed gates land here, so a caller receiving null cannot tell which test
			// rejected the case.
			return null;
        }

        /// <summary>
        /// Cases 2001 to 2046 have no guard. Each passes one Table cell straight to
        /// Operator.CalcPercent at the block's percentage, so they yield a value whatever
        /// Table[1895] holds. The cells keep the same last-two-digit layout as above (13, 14, 15,
        /// 25, 26, 16, 27), in the 41x/42x range at 90, 61x/62x at 80, 81x/82x at 70, 101x/102x at
        /// 60, 121x/122x at 50 and 141x/142x at 40.
        /// </summary>
        protected virtual decimal? Calc_Case_2001()
        {
			return Operator.CalcPercent(Table[413], 90);
        }

        protected virtual decimal? Calc_Case_2002()
        {
			return Operator.CalcPercent(Table[414], 90);
        }

        protected virtual decimal? Calc_Case_2003()
        {
			return Operator.CalcPercent(Table[415], 90);
        }

        protected virtual decimal? Calc_Case_2029()
        {
			return Operator.CalcPercent(Table[425], 90);
        }

        protected virtual decimal? Calc_Case_2030()
        {
			return Operator.CalcPercent(Table[426], 90);
        }

        protected virtual decimal? Calc_Case_2004()
        {
			return Operator.CalcPercent(Table[416], 90);
        }

        protected virtual decimal? Calc_Case_2031()
        {
			return Operator.CalcPercent(Table[427], 90);
        }

        /// <summary>
        /// Each cell index here is exactly 100 above the key1 index of the matching gated case: 613
        /// here against 513 in Case 1905, and likewise 414 against 314 and 1413 against 1313.
        /// </summary>
        protected virtual decimal? Calc_Case_2005()
        {
			return Operator.CalcPercent(Table[613], 80);
        }

        protected virtual decimal? Calc_Case_2006()
        {
			return Operator.CalcPercent(Table[614], 80);
        }

        protected virtual decimal? Calc_Case_2007()
        {
			return Operator.CalcPercent(Table[615], 80);
        }

        protected virtual decimal? Calc_Case_2032()
        {
			return Operator.CalcPercent(Table[625], 80);
        }

        protected virtual decimal? Calc_Case_2033()
        {
			return Operator.CalcPercent(Table[626], 80);
        }

        protected virtual decimal? Calc_Case_2008()
        {
			return Operator.CalcPercent(Table[616], 80);
        }

        protected virtual decimal? Calc_Case_2034()
        {
			return Operator.CalcPercent(Table[627], 80);
        }

        protected virtual decimal? Calc_Case_2009()
        {
			return Operator.CalcPercent(Table[813], 70);
        }

        protected virtual decimal? Calc_Case_2010()
        {
			return Operator.CalcPercent(Table[814], 70);
        }

        protected virtual decimal? Calc_Case_2011()
        {
			return Operator.CalcPercent(Table[815], 70);
        }

        protected virtual decimal? Calc_Case_2035()
        {
			return Operator.CalcPercent(Table[825], 70);
        }

        protected virtual decimal? Calc_Case_2036()
        {
			return Operator.CalcPercent(Table[826], 70);
        }

        protected virtual decimal? Calc_Case_2012()
        {
			return Operator.CalcPercent(Table[816], 70);
        }

        protected virtual decimal? Calc_Case_2037()
        {
			return Operator.CalcPercent(Table[827], 70);
        }

        protected virtual decimal? Calc_Case_2013()
        {
			return Operator.CalcPercent(Table[1013], 60);
        }

        protected virtual decimal? Calc_Case_2014()
        {
			return Operator.CalcPercent(Table[1014], 60);
        }

        protected virtual decimal? Calc_Case_2015()
        {
			return Operator.CalcPercent(Table[1015], 60);
        }

        protected virtual decimal? Calc_Case_2038()
        {
			return Operator.CalcPercent(Table[1025], 60);
        }

        protected virtual decimal? Calc_Case_2039()
        {
			return Operator.CalcPercent(Table[1026], 60);
        }

        protected virtual decimal? Calc_Case_2016()
        {
			return Operator.CalcPercent(Table[1016], 60);
        }

        protected virtual decimal? Calc_Case_2040()
        {
			return Operator.CalcPercent(Table[1027], 60);
        }

        protected virtual decimal? Calc_Case_2017()
        {
			return Operator.CalcPercent(Table[1213], 50);
        }

        protected virtual decimal? Calc_Case_2018()
        {
			return Operator.CalcPercent(Table[1214], 50);
        }

        protected virtual decimal? Calc_Case_2019()
        {
			return Operator.CalcPercent(Table[1215], 50);
        }

        protected virtual decimal? Calc_Case_2041()
        {
			return Operator.CalcPercent(Table[1225], 50);
        }

        protected virtual decimal? Calc_Case_2042()
        {
			return Operator.CalcPercent(Table[1226], 50);
        }

        protected virtual decimal? Calc_Case_2020()
        {
			return Operator.CalcPercent(Table[1216], 50);
        }

        protected virtual decimal? Calc_Case_2043()
        {
			return Operator.CalcPercent(Table[1227], 50);
        }

        protected virtual decimal? Calc_Case_2021()
        {
			return Operator.CalcPercent(Table[1413], 40);
        }

        protected virtual decimal? Calc_Case_2022()
        {
			return Operator.CalcPercent(Table[1414], 40);
        }

        protected virtual decimal? Calc_Case_2023()
        {
			return Operator.CalcPercent(Table[1415], 40);
        }

        protected virtual decimal? Calc_Case_2044()
        {
			return Operator.CalcPercent(Table[1425], 40);
        }

        protected virtual decimal? Calc_Case_2045()
        {
			return Operator.CalcPercent(Table[1426], 40);
        }

        protected virtual decimal? Calc_Case_2024()
        {
			return Operator.CalcPercent(Table[1416], 40);
        }

        protected virtual decimal? Calc_Case_2046()
        {
			return Operator.CalcPercent(Table[1427], 40);
        }

        /// <summary>
        /// Cases 2025 to 2028 and 2047 to 2049 each cover one column with the same shape: a check
        /// that Table[1895] is at least 2, then the summing helper below.
        /// </summary>
        protected virtual decimal? Calc_Case_2025()
        {
			var @複数事業者数 = (2);
			// Operator.GreaterThanOrEqual makes these cases return null when Table[1895] is
			// exactly 1. That is the opposite of the equality gate in the single-value helper, so
			// for a given cell value at most one of the two paths yields a number.
			if (Operator.GreaterThanOrEqual(Table[1895], @複数事業者数))
			{
				// The six middle keys 2001, 2005, 2009, 2013, 2017 and 2021 are the same numbers
				// as the Calc_Case_ methods for this column at 90, 80, 70, 60, 50 and 40 percent.
				// The first key is the 160x column cell and the last is the matching 180x cell.
				// Case 2047 follows the same pattern with 2029 through 2044 for column 1605.
				return Calc_複数事業の原則計算による控除対象仕入税額(1601,2001,2005,2009,2013,2017,2021,1801);
			}
			return null;
        }

        protected virtual decimal? Calc_Case_2026()
        {
			var @複数事業者数 = (2);
			if (Operator.GreaterThanOrEqual(Table[1895], @複数事業者数))
			{
				return Calc_複数事業の原則計算による控除対象仕入税額(1602,2002,2006,2010,2014,2018,2022,1802);
			}
			return null;
        }

        protected virtual decimal? Calc_Case_2027()
        {
			var @複数事業者数 = (2);
			if (Operator.GreaterThanOrEqual(Table[1895], @複数事業者数))
			{
				return Calc_複数事業の原則計算による控除対象仕入税額(1603,2003,2007,2011,2015,2019,2023,1803);
			}
			return null;
        }

        protected virtual decimal? Calc_Case_2047()
        {
			var @複数事業者数 = (2);
			if (Operator.GreaterThanOrEqual(Table[1895], @複数事業者数))
			{
				return Calc_複数事業の原則計算による控除対象仕入税額(1605,2029,2032,2035,2038,2041,2044,1805);
			}
			return null;
        }

        protected virtual decimal? Calc_Case_2048()
        {
			var @複数事業者数 = (2);
			if (Operator.GreaterThanOrEqual(Table[1895], @複数事業者数))
			{
				return Calc_複数事業の原則計算による控除対象仕入税額(1606,2030,2033,2036,2039,2042,2045,1806);
			}
			return null;
        }

        protected virtual decimal? Calc_Case_2028()
        {
			var @複数事業者数 = (2);
			if (Operator.GreaterThanOrEqual(Table[1895], @複数事業者数))
			{
				return Calc_複数事業の原則計算による控除対象仕入税額(1604,2004,2008,2012,2016,2020,2024,1804);
			}
			return null;
        }

        protected virtual decimal? Calc_Case_2049()
        {
			var @複数事業者数 = (2);
			if (Operator.GreaterThanOrEqual(Table[1895], @複数事業者数))
			{
				return Calc_複数事業の原則計算による控除対象仕入税額(1607,2031,2034,2037,2040,2043,2046,1807);
			}
			return null;
        }

        /// <summary>
        /// Adds the six cells key2 to key7 with Operator.SafeAdd, then passes Table[key1], that sum
        /// and Table[key8] to Operator.CalcForDec in that order. Swapping key1 and key8 at a call
        /// site changes which cell CalcForDec receives first. The helper has no guard of its own;
        /// each caller does the Table[1895] check.
        /// </summary>
        protected decimal? Calc_複数事業の原則計算による控除対象仕入税額(short key1,short key2,short key3,short key4,short key5,short key6,short key7,short key8)
        {
			// The array follows the callers' key order, which runs from the 90 percent case down
			// to the 40 percent case.
			var @合計 = Operator.SafeAdd(new decimal?[] { Table[key2], Table[key3], Table[key4], Table[key5], Table[key6], Table[key7] });
			return Operator.CalcForDec(Table[key1], @合計, Table[key8]);
        }

        /// <summary>
        /// Cases 2101 to 2142 pair each of the cells 1701 to 1706 with one percentage: 1701 with
        /// 90, 1702 with 80, down to 1706 with 40. Each of these six pairings is combined with all
        /// seven columns 1601 to 1607, which gives the 42 methods of this block.
        /// </summary>
        protected virtual decimal? Calc_Case_2101()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1701,1601,90);
        }

        protected virtual decimal? Calc_Case_2102()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1701,1602,90);
        }

        protected virtual decimal? Calc_Case_2103()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1701,1603,90);
        }

        protected virtual decimal? Calc_Case_2125()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1701,1605,90);
        }

        protected virtual decimal? Calc_Case_2126()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1701,1606,90);
        }

        protected virtual decimal? Calc_Case_2104()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1701,1604,90);
        }

        protected virtual decimal? Calc_Case_2127()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1701,1607,90);
        }

        protected virtual decimal? Calc_Case_2105()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1702,1601,80);
        }

        protected virtual decimal? Calc_Case_2106()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1702,1602,80);
        }

        protected virtual decimal? Calc_Case_2107()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1702,1603,80);
        }

        protected virtual decimal? Calc_Case_2128()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1702,1605,80);
        }

        protected virtual decimal? Calc_Case_2129()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1702,1606,80);
        }

        protected virtual decimal? Calc_Case_2108()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1702,1604,80);
        }

        protected virtual decimal? Calc_Case_2130()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1702,1607,80);
        }

        protected virtual decimal? Calc_Case_2109()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1703,1601,70);
        }

        protected virtual decimal? Calc_Case_2110()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1703,1602,70);
        }

        protected virtual decimal? Calc_Case_2111()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1703,1603,70);
        }

        protected virtual decimal? Calc_Case_2131()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1703,1605,70);
        }

        protected virtual decimal? Calc_Case_2132()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1703,1606,70);
        }

        protected virtual decimal? Calc_Case_2112()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1703,1604,70);
        }

        protected virtual decimal? Calc_Case_2133()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1703,1607,70);
        }

        protected virtual decimal? Calc_Case_2113()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1704,1601,60);
        }

        protected virtual decimal? Calc_Case_2114()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1704,1602,60);
        }

        protected virtual decimal? Calc_Case_2115()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1704,1603,60);
        }

        protected virtual decimal? Calc_Case_2134()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1704,1605,60);
        }

        protected virtual decimal? Calc_Case_2135()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1704,1606,60);
        }

        protected virtual decimal? Calc_Case_2116()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1704,1604,60);
        }

        protected virtual decimal? Calc_Case_2136()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1704,1607,60);
        }

        protected virtual decimal? Calc_Case_2117()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1705,1601,50);
        }

        protected virtual decimal? Calc_Case_2118()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1705,1602,50);
        }

        protected virtual decimal? Calc_Case_2119()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1705,1603,50);
        }

        protected virtual decimal? Calc_Case_2137()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1705,1605,50);
        }

        protected virtual decimal? Calc_Case_2138()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1705,1606,50);
        }

        protected virtual decimal? Calc_Case_2120()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1705,1604,50);
        }

        protected virtual decimal? Calc_Case_2139()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1705,1607,50);
        }

        protected virtual decimal? Calc_Case_2121()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1706,1601,40);
        }

        protected virtual decimal? Calc_Case_2122()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1706,1602,40);
        }

        protected virtual decimal? Calc_Case_2123()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1706,1603,40);
        }

        protected virtual decimal? Calc_Case_2140()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1706,1605,40);
        }

        protected virtual decimal? Calc_Case_2141()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1706,1606,40);
        }

        protected virtual decimal? Calc_Case_2124()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1706,1604,40);
        }

        protected virtual decimal? Calc_Case_2142()
        {
			return Calc_複数事業の特例計算_単一業種のみ(1706,1607,40);
        }

        /// <summary>
        /// Returns the RoundDown percentage of Table[key2] at per1 only when Table[key1] is at
        /// least 0.75 and Table[1895] is at least 2; otherwise it returns null. For Case 2105, a
        /// Table[1702] of 0.74 gives null. A value of 0.75 with Table[1895] at 3 gives the 80
        /// percent value of Table[1601].
        /// </summary>
        protected decimal? Calc_複数事業の特例計算_単一業種のみ(short key1,short key2,short per1)
        {
			// The threshold is inclusive because the test below is GreaterThanOrEqual, so exactly
			// 0.75 passes.
			var @原則法計算利用_判定値 = (0.75m);
			var @複数事業者数 = (2);
			if (Operator.GreaterThanOrEqual(Table[key1], @原則法計算利用_判定値))
			{
				// Even when the key1 cell clears the threshold, a Table[1895] of 0 or 1 still ends
				// in null.
				if (Operator.GreaterThanOrEqual(Table[1895], @複数事業者数))
				{
					return Operator.CalcPercentRoundDown(Table[key2], per1);
				}
			}
			return null;
        }

        /// <summary>
        /// Cases 2201 to 2216 and 10001 to 10011 first call Requires_複数事業の特例計算による控除対象仕入税額 with 316,
        /// a block-specific cell and 1554, and return null when it is false. Otherwise they call
        /// Calc_複数事業の特例計算 with the 160x column cell followed by two (cell, percentage, 180x cell)
        /// triples. Both triples share the same 41x or 42x cell and 180x key.
        /// </summary>
        protected virtual decimal? Calc_Case_2201()
        {
			// 316 and 1554 are the same pair that Case 1904 compares at 90 percent. 516 with 1554
			// is the pair of Case 1908 at 80 percent.
			if (Requires_複数事業の特例計算による控除対象仕入税額(316,516,1554))
			{
				// The first triple always uses 90 percent and the second uses the block's lower
				// rate, which is 80 here to match the 516 passed to the check.
				return Calc_複数事業の特例計算(1601, 413,90, 1801, 413,80, 1801);
			}
			return null;
        }

        protected virtual decimal? Calc_Case_2202()
        {
			if (Requires_複数事業の特例計算による控除対象仕入税額(316,516,1554))
			{
				return Calc_複数事業の特例計算(1602, 414,90, 1802, 414,80, 1802);
			}
			return null;
        }

        protected virtual decimal? Calc_Case_2203()
        {
			if (Requires_複数事業の特例計算による控除対象仕入税額(316,516,1554))
			{
				return Calc_複数事業の特例計算(1603, 415,90, 1803, 415,80, 1803);
			}
			return null;
        }

        /// <summary>
        /// Cases 10001 to 10003 extend the 80 percent block to columns 1605, 1606 and 1607, using
        /// cells 425, 426 and 427 in place of the 41x cells. They sit between 2203 and 2204 to keep
        /// the column order 1601, 1602, 1603, 1605, 1606, 1604, 1607.
        /// </summary>
        protected virtual decimal? Calc_Case_10001()
        {
			if (Requires_複数事業の特例計算による控除対象仕入税額(316,516,1554))
			{
				return Calc_複数事業の特例計算(1605,425,90,1805,425,80,1805);
			}
			return null;
        }

        protected virtual decimal? Calc_Case_10002()
        {
			if (Requires_複数事業の特例計算による控除対象仕入税額(316,516,1554))
			{
				return Calc_複数事業の特例計算(1606,426,90,1806,426,80,1806);
			}
			return null;
        }

        protected virtual decimal? Calc_Case_2204()
        {
			if (Requires_複数事業の特例計算による控除対象仕入税額(316,516,1554))
			{
				return Calc_複数事業の特例計算(1604, 416,90, 1804, 416,80, 1804);
			}
			return null;
        }

        protected virtual decimal? Calc_Case_10003()
        {
			if (Requires_複数事業の特例計算による控除対象仕入税額(316,516,1554))
			{
				return Calc_複数事業の特例計算(1607,427,90,1807,427,80,1807);
			}
			return null;
        }

        /// <summary>
        /// The 70 percent block swaps 516 for 716 in the check and 80 for 70 in the second triple.
        /// 716 is the key1 cell of Case 1912, which pairs it with 1554.
        /// </summary>
        protected virtual decimal? Calc_Case_2205()
        {
			if (Requires_複数事業の特例計算による控除対象仕入税額(316,716,1554))
			{
				return Calc_複数事業の特例計算(1601, 413,90, 1801, 413,70, 1801);
			}
			return null;
        }

        protected virtual decimal? Calc_Case_2206()
        {
			if (Requires_複数事業の特例計算による控除対象仕入税額(316,716,1554))
			{
				return Calc_複数事業の特例計算(1602, 414,90, 1802, 414,70, 1802);
			}
			return null;
        }

        protected virtual decimal? Calc_Case_2207()
        {
			if (Requires_複数事業の特例計算による控除対象仕入税額(316,716,1554))
			{
				return Calc_複数事業の特例計算(1603, 415,90, 1803, 415,70, 1803);
			}
			return null;
        }

        protected virtual decimal? Calc_Case_10004()
        {
			if (Requires_複数事業の特例計算による控除対象仕入税額(316,716,1554))
			{
				return Calc_複数事業の特例計算(1605,425,90,1805,425,70,1805);
			}
			return null;
        }

        protected virtual decimal? Calc_Case_10005()
        {
			if (Requires_複数事業の特例計算による控除対象仕入税額(316,716,1554))
			{
				return Calc_複数事業の特例計算(1606,426,90,1806,426,70,1806);
			}
			return null;
        }

        protected virtual decimal? Calc_Case_2208()
        {
			if (Requires_複数事業の特例計算による控除対象仕入税額(316,716,1554))
			{
				return Calc_複数事業の特例計算(1604, 416,90, 1804, 416,70, 1804);
			}
			return null;
        }

        protected virtual decimal? Calc_Case_10006()
        {
			if (Requires_複数事業の特例計算による控除対象仕入税額(316,716,1554))
			{
				return Calc_複数事業の特例計算(1607,427,90,1807,427,70,1807);
			}
			return null;
        }

        /// <summary>
        /// In the 60 percent block the check uses 916, which is the key1 of Case 1916, and the
        /// second triple takes 60.
        /// </summary>
        protected virtual decimal? Calc_Case_2209()
        {
			if (Requires_複数事業の特例計算による控除対象仕入税額(316,916,1554))
			{
				return Calc_複数事業の特例計算(1601, 413,90, 1801, 413,60, 1801);
			}
			return null;
        }

        protected virtual decimal? Calc_Case_2210()
        {
			if (Requires_複数事業の特例計算による控除対象仕入税額(316,916,1554))
			{
				return Calc_複数事業の特例計算(1602, 414,90, 1802, 414,60, 1802);
			}
			return null;
        }

        protected virtual decimal? Calc_Case_2211()
        {
			if (Requires_複数事業の特例計算による控除対象仕入税額(316,916,1554))
			{
				return Calc_複数事業の特例計算(1603, 415,90, 1803, 415,60, 1803);
			}
			return null;
        }

        protected virtual decimal? Calc_Case_10007()
        {
			if (Requires_複数事業の特例計算による控除対象仕入税額(316,916,1554))
			{
				return Calc_複数事業の特例計算(1605,425,90,1805,425,60,1805);
			}
			return null;
        }

        protected virtual decimal? Calc_Case_10008()
        {
			if (Requires_複数事業の特例計算による控除対象仕入税額(316,916,1554))
			{
				return Calc_複数事業の特例計算(1606,426,90,1806,426,60,1806);
			}
			return null;
        }

        protected virtual decimal? Calc_Case_2212()
        {
			if (Requires_複数事業の特例計算による控除対象仕入税額(316,916,1554))
			{
				return Calc_複数事業の特例計算(1604, 416,90, 1804, 416,60, 1804);
			}
			return null;
        }

        protected virtual decimal? Calc_Case_10009()
        {
			if (Requires_複数事業の特例計算による控除対象仕入税額(316,916,1554))
			{
				return Calc_複数事業の特例計算(1607,427,90,1807,427,60,1807);
			}
			return null;
        }

        /// <summary>
        /// In the 50 percent block the check uses 1116, which is the key1 of Case 1920, and the
        /// second triple takes 50. Cases 10010 and 10011 again cover columns 1605 and 1606 with
        /// cells 425 and 426.
        /// </summary>
        protected virtual decimal? Calc_Case_2213()
        {
			if (Requires_複数事業の特例計算による控除対象仕入税額(316,1116,1554))
			{
				return Calc_複数事業の特例計算(1601, 413,90, 1801, 413,50, 1801);
			}
			return null;
        }

        protected virtual decimal? Calc_Case_2214()
        {
			if (Requires_複数事業の特例計算による控除対象仕入税額(316,1116,1554))
			{
				return Calc_複数事業の特例計算(1602, 414,90, 1802, 414,50, 1802);
			}
			return null;
        }

        protected virtual decimal? Calc_Case_2215()
        {
			if (Requires_複数事業の特例計算による控除対象仕入税額(316,1116,1554))
			{
				return Calc_複数事業の特例計算(1603, 415,90, 1803, 415,50, 1803);
			}
			return null;
        }

        protected virtual decimal? Calc_Case_10010()
        {
			if (Requires_複数事業の特例計算による控除対象仕入税額(316,1116,1554))
			{
				return Calc_複数事業の特例計算(1605,425,90,1805,425,50,1805);
			}
			return null;
        }

        protected virtual decimal? Calc_Case_10011()
        {
			if (Requires_複数事業の特例計算による控除対象仕入税額(316,1116,1554))
			{
				return Calc_複数事業の特例計算(1606,426,90,1806,426,50,1806);
			}
			return null;
        }

        /// <summary>
        /// Like every case in this group, the same 41x or 42x cell must appear in both triples, and
        /// the 180x key must match the 160x column. Otherwise the 90 percent rate and the lower
        /// rate would be applied to different cells.
        /// </summary>
        protected virtual decimal? Calc_Case_2216()
        {
			if (Requires_複数事業の特例計算による控除対象仕入税額(316,1116,1554))
			{
				return Calc_複数事業の特例計算(1604, 416,90, 1804, 416,50, 1804);
			}
			return null;
        }
	}
}
