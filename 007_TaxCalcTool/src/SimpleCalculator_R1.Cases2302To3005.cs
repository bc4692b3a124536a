/*
 * Fills numbered calculation items. Each Calc_Case method's number matches the Table item that
 * other cases read back, so a case can only run after every item it reads has been filled. Values
 * first come from ValueAndTableKey lookups (2302–2307). They are then passed through candidate
 * selection (2401–2407) and sums with other items (2501–2507) into signed balances (2601–2616).
 * Each balance is split into a negative part and a non-negative part, and the parts are totalled
 * and compared (2701–2726) before becoming payable and refundable amounts (2801–2911).
 * Calc_Case_2691 also writes CalcResult.ContainsOldTax, and its 1-or-0 result switches rounding
 * and branching in several later cases.
 */
using System.Collections.Generic;

namespace TaxCalcTool
{
    partial class SimpleCalculator_R1 : CalculatorBase
    {
        /// <summary>
        /// Pairs the values 1, 11–16 and 21–35 with table keys and hands the list to Get2291Data,
        /// whose result becomes this item. Here the keys run 2026, then 2102 to 2122 in steps of 4,
        /// then 2202 to 2258 in steps of 4. 2303 and 2304 use the same layout shifted by one and
        /// two, so a new entry must keep the step or it will land on a sibling case's key.
        /// </summary>
        protected virtual decimal? Calc_Case_2302()
        {
            List<ValueAndTableKey> TaxCode = new List<ValueAndTableKey>()
            {
                new ValueAndTableKey(  1, 2026),
                new ValueAndTableKey( 11, 2102),
                new ValueAndTableKey( 12, 2106),
                new ValueAndTableKey( 13, 2110),
                new ValueAndTableKey( 14, 2114),
                new ValueAndTableKey( 15, 2118),
                new ValueAndTableKey( 16, 2122),
                new ValueAndTableKey( 21, 2202),
                new ValueAndTableKey( 22, 2206),
                new ValueAndTableKey( 23, 2210),
                new ValueAndTableKey( 24, 2214),
                new ValueAndTableKey( 25, 2218),
                new ValueAndTableKey( 26, 2222),
                new ValueAndTableKey( 27, 2226),
                new ValueAndTableKey( 28, 2230),
                new ValueAndTableKey( 29, 2234),
                new ValueAndTableKey( 30, 2238),
                new ValueAndTableKey( 31, 2242),
                new ValueAndTableKey( 32, 2246),
                new ValueAndTableKey( 33, 2250),
                new ValueAndTableKey( 34, 2254),
                new ValueAndTableKey( 35, 2258),
            };

            return Get2291Data(TaxCode);            
        }

        /// <summary>
        /// Same value layout as 2302 with every table key one higher: 2027, then 2103–2123, then
        /// 2203–2259.
        /// </summary>
        protected virtual decimal? Calc_Case_2303()
        {
            List<ValueAndTableKey> TaxCode = new List<ValueAndTableKey>()
            {
                new ValueAndTableKey(   1, 2027),
                new ValueAndTableKey(  11, 2103),
                new ValueAndTableKey(  12, 2107),
                new ValueAndTableKey(  13, 2111),
                new ValueAndTableKey(  14, 2115),
                new ValueAndTableKey(  15, 2119),
                new ValueAndTableKey(  16, 2123),
                new ValueAndTableKey(  21, 2203),
                new ValueAndTableKey(  22, 2207),
                new ValueAndTableKey(  23, 2211),
                new ValueAndTableKey(  24, 2215),
                new ValueAndTableKey(  25, 2219),
                new ValueAndTableKey(  26, 2223),
                new ValueAndTableKey(  27, 2227),
                new ValueAndTableKey(  28, 2231),
                new ValueAndTableKey(  29, 2235),
                new ValueAndTableKey(  30, 2239),
                new ValueAndTableKey(  31, 2243),
                new ValueAndTableKey(  32, 2247),
                new ValueAndTableKey(  33, 2251),
                new ValueAndTableKey(  34, 2255),
                new ValueAndTableKey(  35, 2259),
            };

            return Get2291Data(TaxCode);            
        }

        /// <summary>
        /// Uses a second key family: 2047, then 2125–2140 in steps of 3, then 10001–10043 in steps
        /// of 3 (15 keys for values 21–35). 2306 and 2307 interleave with offsets of one and two.
        /// </summary>
        protected virtual decimal? Calc_Case_2305()
        {
            List<ValueAndTableKey> TaxCode = new List<ValueAndTableKey>()
            {
                new ValueAndTableKey(   1, 2047),
                new ValueAndTableKey(  11, 2125),
                new ValueAndTableKey(  12, 2128),
                new ValueAndTableKey(  13, 2131),
                new ValueAndTableKey(  14, 2134),
                new ValueAndTableKey(  15, 2137),
                new ValueAndTableKey(  16, 2140),
                new ValueAndTableKey(  21, 10001),
                new ValueAndTableKey(  22, 10004),
                new ValueAndTableKey(  23, 10007),
                new ValueAndTableKey(  24, 10010),
                new ValueAndTableKey(  25, 10013),
                new ValueAndTableKey(  26, 10016),
                new ValueAndTableKey(  27, 10019),
                new ValueAndTableKey(  28, 10022),
                new ValueAndTableKey(  29, 10025),
                new ValueAndTableKey(  30, 10028),
                new ValueAndTableKey(  31, 10031),
                new ValueAndTableKey(  32, 10034),
                new ValueAndTableKey(  33, 10037),
                new ValueAndTableKey(  34, 10040),
                new ValueAndTableKey(  35, 10043),
            };

            return Get2291Data(TaxCode);            
        }

        /// <summary>
        /// Offset one from 2305: 2048, then 2126–2141, then 10002–10044.
        /// </summary>
        protected virtual decimal? Calc_Case_2306()
        {
            List<ValueAndTableKey> TaxCode = new List<ValueAndTableKey>()
            {
                new ValueAndTableKey(   1, 2048),
                new ValueAndTableKey(  11, 2126),
                new ValueAndTableKey(  12, 2129),
                new ValueAndTableKey(  13, 2132),
                new ValueAndTableKey(  14, 2135),
                new ValueAndTableKey(  15, 2138),
                new ValueAndTableKey(  16, 2141),
                new ValueAndTableKey(  21, 10002),
                new ValueAndTableKey(  22, 10005),
                new ValueAndTableKey(  23, 10008),
                new ValueAndTableKey(  24, 10011),
                new ValueAndTableKey(  25, 10014),
                new ValueAndTableKey(  26, 10017),
                new ValueAndTableKey(  27, 10020),
                new ValueAndTableKey(  28, 10023),
                new ValueAndTableKey(  29, 10026),
                new ValueAndTableKey(  30, 10029),
                new ValueAndTableKey(  31, 10032),
                new ValueAndTableKey(  32, 10035),
                new ValueAndTableKey(  33, 10038),
                new ValueAndTableKey(  34, 10041),
                new ValueAndTableKey(  35, 10044),
            };

            return Get2291Data(TaxCode);            
        }

        /// <summary>
        /// Offset two from 2302: 2028, then 2104–2124, then 2204–2260.
        /// </summary>
        protected virtual decimal? Calc_Case_2304()
        {
            List<ValueAndTableKey> TaxCode = new List<ValueAndTableKey>()
            {
                new ValueAndTableKey(   1, 2028),
                new ValueAndTableKey(  11, 2104),
                new ValueAndTableKey(  12, 2108),
                new ValueAndTableKey(  13, 2112),
                new ValueAndTableKey(  14, 2116),
                new ValueAndTableKey(  15, 2120),
                new ValueAndTableKey(  16, 2124),
                new ValueAndTableKey(  21, 2204),
                new ValueAndTableKey(  22, 2208),
                new ValueAndTableKey(  23, 2212),
                new ValueAndTableKey(  24, 2216),
                new ValueAndTableKey(  25, 2220),
                new ValueAndTableKey(  26, 2224),
                new ValueAndTableKey(  27, 2228),
                new ValueAndTableKey(  28, 2232),
                new ValueAndTableKey(  29, 2236),
                new ValueAndTableKey(  30, 2240),
                new ValueAndTableKey(  31, 2244),
                new ValueAndTableKey(  32, 2248),
                new ValueAndTableKey(  33, 2252),
                new ValueAndTableKey(  34, 2256),
                new ValueAndTableKey(  35, 2260),
            };

            return Get2291Data(TaxCode);            
        }

        /// <summary>
        /// Offset two from 2305: 2049, then 2127–2142, then 10003–10045.
        /// </summary>
        protected virtual decimal? Calc_Case_2307()
        {
            List<ValueAndTableKey> TaxCode = new List<ValueAndTableKey>()
            {
                new ValueAndTableKey(   1, 2049),
                new ValueAndTableKey(  11, 2127),
                new ValueAndTableKey(  12, 2130),
                new ValueAndTableKey(  13, 2133),
                new ValueAndTableKey(  14, 2136),
                new ValueAndTableKey(  15, 2139),
                new ValueAndTableKey(  16, 2142),
                new ValueAndTableKey(  21, 10003),
                new ValueAndTableKey(  22, 10006),
                new ValueAndTableKey(  23, 10009),
                new ValueAndTableKey(  24, 10012),
                new ValueAndTableKey(  25, 10015),
                new ValueAndTableKey(  26, 10018),
                new ValueAndTableKey(  27, 10021),
                new ValueAndTableKey(  28, 10024),
                new ValueAndTableKey(  29, 10027),
                new ValueAndTableKey(  30, 10030),
                new ValueAndTableKey(  31, 10033),
                new ValueAndTableKey(  32, 10036),
                new ValueAndTableKey(  33, 10039),
                new ValueAndTableKey(  34, 10042),
                new ValueAndTableKey(  35, 10045),
            };

            return Get2291Data(TaxCode);            
        }


        /// <summary>
        /// Hands the helper seven candidate items in this order: 1901 to 1921 in steps of 4, then
        /// item 2301. 2402–2404 shift every 19xx candidate by one, two and three and end with
        /// 2302–2304. 2405–2407 use 1925–1940 in steps of 3 (plus offset) and end with 2305–2307.
        /// </summary>
        protected virtual decimal? Calc_Case_2401()
        {
            return 金額が存在するものがあればその金額_全てに存在しない場合はnull(1901
                                                                , 1905, 1909, 1913, 1917, 1921, 2301);
        }

        protected virtual decimal? Calc_Case_2402()
        {
            return 金額が存在するものがあればその金額_全てに存在しない場合はnull(1902
                                                                , 1906, 1910, 1914, 1918, 1922, 2302);
        }

        protected virtual decimal? Calc_Case_2403()
        {
            return 金額が存在するものがあればその金額_全てに存在しない場合はnull(1903
                                                                , 1907, 1911, 1915, 1919, 1923, 2303);
        }

        /// <summary>
        /// Belongs to the second family: candidates 1925, 1928, … 1940, matching the 2305 lookup
        /// that follows them.
        /// </summary>
        protected virtual decimal? Calc_Case_2405()
        {
            return 金額が存在するものがあればその金額_全てに存在しない場合はnull(1925
                                                                , 1928, 1931, 1934, 1937, 1940, 2305);
        }

        protected virtual decimal? Calc_Case_2406()
        {
            return 金額が存在するものがあればその金額_全てに存在しない場合はnull(1926
                                                                , 1929, 1932, 1935, 1938, 1941, 2306);
        }

        protected virtual decimal? Calc_Case_2404()
        {
            return 金額が存在するものがあればその金額_全てに存在しない場合はnull(1904
                                                                , 1908, 1912, 1916, 1920, 1924, 2304);
        }

        protected virtual decimal? Calc_Case_2407()
        {
            return 金額が存在するものがあればその金額_全てに存在しない場合はnull(1927
                                                                , 1930, 1933, 1936, 1939, 1942, 2307);
        }

        /// <summary>
        /// Adds item 2401 to items 102 and 201. The partner items for the sibling cases follow no
        /// single step (2502: 104/202, 2503: 106/203, 2504: 107/204, 2505: 109/209, 2506: 111/210,
        /// 2507: 112/211), so check each pair on its own when editing one.
        /// </summary>
        protected virtual decimal? Calc_Case_2501()
        {
            return Operator.SafeAdd(Table[2401], Table[102], Table[201]);
        }

        protected virtual decimal? Calc_Case_2502()
        {
            return Operator.SafeAdd(Table[2402], Table[104], Table[202]);
        }

        protected virtual decimal? Calc_Case_2503()
        {
            return Operator.SafeAdd(Table[2403], Table[106], Table[203]);
        }

        protected virtual decimal? Calc_Case_2505()
        {
            return Operator.SafeAdd(Table[2405], Table[109], Table[209]);
        }

        protected virtual decimal? Calc_Case_2506()
        {
            return Operator.SafeAdd(Table[2406], Table[111], Table[210]);
        }

        protected virtual decimal? Calc_Case_2504()
        {
            return Operator.SafeAdd(Table[2404], Table[107], Table[204]);
        }

        protected virtual decimal? Calc_Case_2507()
        {
            return Operator.SafeAdd(Table[2407], Table[112], Table[211]);
        }

        /// <summary>
        /// Balance equals item 7 plus (item 205 minus 2501), so 2501 must be filled first. Example:
        /// item 7 = 1,000, item 205 = 500 and item 2501 = 2,000 give 1,000 + (500 − 2,000) = −500.
        /// 2605 then reports 500 and 2609 reports null.
        /// </summary>
        protected virtual decimal? Calc_Case_2601()
        {
            return Operator.SafeAdd(Table[7], Operator.SafeSub(Table[205], Table[2501]));
        }

        protected virtual decimal? Calc_Case_2602()
        {
            return Operator.SafeAdd(Table[14], Operator.SafeSub(Table[206], Table[2502]));
        }

        protected virtual decimal? Calc_Case_2603()
        {
            return Operator.SafeAdd(Table[21], Operator.SafeSub(Table[207], Table[2503]));
        }


        /// <summary>
        /// Same shape as 2601 for the 2505 chain, using items 30 and 212. 2614–2616 are the
        /// balances for 2505–2507 and feed 2617–2622.
        /// </summary>
        protected virtual decimal? Calc_Case_2614()
        {
            return Operator.SafeAdd(Table[30], Operator.SafeSub(Table[212], Table[2505]));
        }

        protected virtual decimal? Calc_Case_2615()
        {
            return Operator.SafeAdd(Table[37], Operator.SafeSub(Table[213], Table[2506]));
        }

        /// <summary>
        /// Built from items 23 and 208 with 2504. Besides the usual split into 2608 and 2612, this
        /// balance is copied whole into 2613 for the payment section.
        /// </summary>
        protected virtual decimal? Calc_Case_2604()
        {
            return Operator.SafeAdd(Table[23], Operator.SafeSub(Table[208], Table[2504]));
        }

        protected virtual decimal? Calc_Case_2616()
        {
            return Operator.SafeAdd(Table[39], Operator.SafeSub(Table[214], Table[2507]));
        }


        /// <summary>
        /// Returns the sign-changed 2601 when it is negative and null otherwise. 2609 holds the
        /// non-negative side, so a zero balance appears there and not here. The cases 2606, 2607,
        /// 2617, 2618, 2608 and 2619 apply the same rule to 2602, 2603, 2614, 2615, 2604 and 2616.
        /// </summary>
        protected virtual decimal? Calc_Case_2605()
        {
            if (Table[2601, State.IsMinus])
            {
                return Operator.ChangeSign(Table[2601]);
            }
            else
            {
                return null;
            }
        }

        protected virtual decimal? Calc_Case_2606()
        {
            if (Table[2602, State.IsMinus])
            {
                return Operator.ChangeSign(Table[2602]);
            }
            else
            {
                return null;
            }
        }

        protected virtual decimal? Calc_Case_2607()
        {
            if (Table[2603, State.IsMinus])
            {
                return Operator.ChangeSign(Table[2603]);
            }
            else
            {
                return null;
            }
        }

        protected virtual decimal? Calc_Case_2617()
        {
            if (Table[2614, State.IsMinus])
            {
                return Operator.ChangeSign(Table[2614]);
            }
            else
            {
                return null;
            }
        }

        protected virtual decimal? Calc_Case_2618()
        {
            if (Table[2615, State.IsMinus])
            {
                return Operator.ChangeSign(Table[2615]);
            }
            else
            {
                return null;
            }
        }

        protected virtual decimal? Calc_Case_2608()
        {
            if (Table[2604, State.IsMinus])
            {
                return Operator.ChangeSign(Table[2604]);
            }
            else
            {
                return null;
            }
        }

        protected virtual decimal? Calc_Case_2619()
        {
            if (Table[2616, State.IsMinus])
            {
                return Operator.ChangeSign(Table[2616]);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Keeps 2601 unchanged when it is zero or positive, otherwise null. 2610–2612 and
        /// 2620–2622 apply the same rule to the other balances.
        /// </summary>
        protected virtual decimal? Calc_Case_2609()
        {
            if (Table[2601, State.IsGreaterOrEqualZero])
            {
                return Table[2601];
            }
            else
            {
                return null;
            }
        }

        protected virtual decimal? Calc_Case_2610()
        {
            if (Table[2602, State.IsGreaterOrEqualZero])
            {
                return Table[2602];
            }
            else
            {
                return null;
            }
        }

        protected virtual decimal? Calc_Case_2611()
        {
            if (Table[2603, State.IsGreaterOrEqualZero])
            {
                return Table[2603];
            }
            else
            {
                return null;
            }
        }

        protected virtual decimal? Calc_Case_2620()
        {
            if (Table[2614, State.IsGreaterOrEqualZero])
            {
                return Table[2614];
            }
            else
            {
                return null;
            }
        }

        protected virtual decimal? Calc_Case_2621()
        {
            if (Table[2615, State.IsGreaterOrEqualZero])
            {
                return Table[2615];
            }
            else
            {
                return null;
            }
        }

        protected virtual decimal? Calc_Case_2612()
        {
            if (Table[2604, State.IsGreaterOrEqualZero])
            {
                return Table[2604];
            }
            else
            {
                return null;
            }
        }

        protected virtual decimal? Calc_Case_2622()
        {
            if (Table[2616, State.IsGreaterOrEqualZero])
            {
                return Table[2616];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Copies 2604 without splitting it by sign. 2801 and 2802 split it later, and only 2801
        /// depends on the IsNot中間申告 flag.
        /// </summary>
        protected virtual decimal? Calc_Case_2613()
        {
            return Table[2604];
        }



        /// <summary>
        /// Stores the result of UseOldTax in CalcResult.ContainsOldTax as a side effect and returns
        /// 1 for 旧税率データあり, otherwise 0. 2707, 2721, 2723 and 2725 test this item for zero, so it
        /// has to be filled before them.
        /// </summary>
        protected virtual decimal? Calc_Case_2691()
        {
            decimal r = 1;

            CalcResult.ContainsOldTax = UseOldTax();

            if (CalcResult.ContainsOldTax == 旧税率の有無.旧税率データあり)
            {
                return r;
            }

            return 0;
        }

        /// <summary>
        /// First scans 複数業種の税区分リスト, calling HasMoney with 業種区分.合計. Only if nothing there matches
        /// does it scan 業種指定なしの税区分リスト with 業種区分.指定なし. The first code HasMoney accepts returns
        /// 旧税率データあり; if neither scan matches, the result is 旧税率データなし.
        /// </summary>
        protected virtual 旧税率の有無 UseOldTax()
        {           
            if (複数業種の税区分リスト.Exists((string taxCode) =>
            {
                return HasMoney(taxCode, 業種区分.合計);
            }))
            {
                return 旧税率の有無.旧税率データあり;
            }

            if (業種指定なしの税区分リスト.Exists((string taxCode) =>
            {
                return HasMoney(taxCode, 業種区分.指定なし);
            }))
            {
                return 旧税率の有無.旧税率データあり;
            }

            return 旧税率の有無.旧税率データなし;
        }

        /// <summary>
        /// Builds a new six-code list on every get, so a caller that changes the returned list does
        /// not change later reads. The property is virtual, so a derived calculator can scan
        /// different codes.
        /// </summary>
        protected virtual List<string> 複数業種の税区分リスト
        {
            get
            {
                return new List<string>() { "B1", "B3", "B4", "C1", "C3", "C4" };
            }
        }

        /// <summary>
        /// Also rebuilt on each get. It is scanned only after the 複数業種 list finds no HasMoney
        /// match.
        /// </summary>
        protected virtual List<string> 業種指定なしの税区分リスト
        {
            get
            {
                return new List<string>() { "D1", "D3", "D4", "E1", "E3", "E4" };
            }
        }

        /// <summary>
        /// 2701 and 2702 copy the negative parts 2606 and 2607. 2715 adds the negative parts 2617
        /// and 2618, 2703 totals all four, and 2716 totals only the first two. So 2703 covers the
        /// same items as 2716 and 2715 together.
        /// </summary>
        protected virtual decimal? Calc_Case_2701()
        {
            return Table[2606];
        }

        protected virtual decimal? Calc_Case_2702()
        {
            return Table[2607];
        }

        protected virtual decimal? Calc_Case_2715()
        {
            return Operator.SafeAdd(Table[2617], Table[2618]);
        }

        protected virtual decimal? Calc_Case_2703()
        {
            return Operator.SafeAdd(Table[2606], Table[2607]
                                  , Table[2617], Table[2618]);
        }

        protected virtual decimal? Calc_Case_2716()
        {
            return Operator.SafeAdd(Table[2606], Table[2607]);
        }

        /// <summary>
        /// 2704 and 2705 copy the non-negative parts 2610 and 2611. 2717 adds 2620 and 2621, 2706
        /// totals all four, and 2718 totals the first two.
        /// </summary>
        protected virtual decimal? Calc_Case_2704()
        {
            return Table[2610];
        }

        protected virtual decimal? Calc_Case_2705()
        {
            return Table[2611];
        }

        protected virtual decimal? Calc_Case_2717()
        {
            return Operator.SafeAdd(Table[2620], Table[2621]);
        }

        protected virtual decimal? Calc_Case_2706()
        {
            return Operator.SafeAdd(Table[2610], Table[2611]
                                  , Table[2620], Table[2621]);
        }

        protected virtual decimal? Calc_Case_2718()
        {
            return Operator.SafeAdd(Table[2610], Table[2611]);
        }



        protected virtual decimal? Calc_Case_2719()
        {
            // NOTE: 2704 が 2701 が大きくなるようにしておき、計算結果は正方向だけ。
            return Operator.SafeSub(Table[2704], Table[2701]);
        }

        protected virtual decimal? Calc_Case_2720()
        {
            // NOTE: 2705 が 2702 が大きくなるようにしておき、計算結果は正方向だけ。
            return Operator.SafeSub(Table[2705], Table[2702]);
        }



        /// <summary>
        /// Takes the difference 2717 − 2715. The result goes through RoundDown100 only when 2691 is
        /// zero and the difference is non-negative. A negative difference, or any difference when
        /// 2691 is 1, is returned as computed. Example: with 2717 = 12,345 and 2715 = 1,000 the
        /// difference is 11,345, which is rounded only while 2691 is 0.
        /// </summary>
        protected virtual decimal? Calc_Case_2721()
        {
            var r = Operator.SafeSub(Table[2717], Table[2715]);

           

            if(Operator.IsZero(Table[2691]) && Operator.IsGreaterOrEqualZero(r))
            {
                return Operator.RoundDown100(r);
            }

            return r;
        }

       

        /// <summary>
        /// Applies the same rounding rule to the full totals, 2706 − 2703. 2901 and 2902 split this
        /// result by sign.
        /// </summary>
        protected virtual decimal? Calc_Case_2707()
        {
            var r = Operator.SafeSub(Table[2706], Table[2703]);

            if (Operator.IsZero(Table[2691]) && Operator.IsGreaterOrEqualZero(r))
            {
                return Operator.RoundDown100(r);
            }

            return r;
        }

        /// <summary>
        /// Unlike 2721 and 2707, this difference of the first-two totals is never rounded and does
        /// not depend on 2691.
        /// </summary>
        protected virtual decimal? Calc_Case_2722()
        {
            return Operator.SafeSub(Table[2718], Table[2716]);
        }

        /// <summary>
        /// Applies CalcHelper_25_100 to the negative part 2701. 2711 applies the same helper to the
        /// non-negative part 2704, so the two sides stay comparable when 2714 subtracts 2710 from
        /// 2713.
        /// </summary>
        protected virtual decimal? Calc_Case_2708()
        {
            return CalcHelper_25_100(Table[2701]);
        }

        /// <summary>
        /// CalcHelper_17_63 pairs 2702 here with 2705 in 2712.
        /// </summary>
        protected virtual decimal? Calc_Case_2709()
        {
            return CalcHelper_17_63(Table[2702]);
        }

        /// <summary>
        /// When 2691 is zero and 2721 is non-negative, this is null and 2725 carries
        /// CalcHelper_22_78 of 2721. When 2691 is zero and 2721 is negative, this takes the helper
        /// of 2715 − 2717 and 2725 is null. Example: 2715 = 500 and 2717 = 300 give 2721 = −200, so
        /// this case uses 200. In any other state, such as 2691 = 1, this uses 2715 and 2725 uses
        /// 2717, neither netted.
        /// </summary>
        protected virtual decimal? Calc_Case_2723()
        {
            if (Table[2691, State.IsZero] && Table[2721, State.IsGreaterOrEqualZero])
            {
                return null;
            }
            else if (Table[2691, State.IsZero] && Table[2721, State.IsMinus])
            {
                return CalcHelper_22_78(Operator.SafeSub(Table[2715], Table[2717]));
            }

            return CalcHelper_22_78(Table[2715]);
        }

        /// <summary>
        /// Sums 2708, 2709 and the possibly null 2723. 2724 is the same sum without 2723.
        /// </summary>
        protected virtual decimal? Calc_Case_2710()
        {
            return Operator.SafeAdd(Table[2708], Table[2709], Table[2723]);
        }

        protected virtual decimal? Calc_Case_2724()
        {
            return Operator.SafeAdd(Table[2708], Table[2709]);
        }

        protected virtual decimal? Calc_Case_2711()
        {
            return CalcHelper_25_100(Table[2704]);
        }

        protected virtual decimal? Calc_Case_2712()
        {
            return CalcHelper_17_63(Table[2705]);
        }

        /// <summary>
        /// Mirror of 2723 for the non-negative side: it carries the rounded 2721 when that is
        /// non-negative, is null when it is negative, and otherwise uses 2717.
        /// </summary>
        protected virtual decimal? Calc_Case_2725()
        {
            if (Table[2691, State.IsZero] && Table[2721, State.IsGreaterOrEqualZero])
            {
                return CalcHelper_22_78(Table[2721]);
            }
            else if (Table[2691, State.IsZero] && Table[2721, State.IsMinus])
            {
                return null;
            }

            return CalcHelper_22_78(Table[2717]);
        }

        /// <summary>
        /// Sums 2711, 2712 and the possibly null 2725. 2726 leaves out 2725.
        /// </summary>
        protected virtual decimal? Calc_Case_2713()
        {
            return Operator.SafeAdd(Table[2711], Table[2712], Table[2725]);
        }

        protected virtual decimal? Calc_Case_2726()
        {
            return Operator.SafeAdd(Table[2711], Table[2712]);
        }

        /// <summary>
        /// Takes the non-negative-side total 2713 minus the negative-side total 2710. 2903 and 2904
        /// split this result by sign.
        /// </summary>
        protected virtual decimal? Calc_Case_2714()
        {
            return Operator.SafeSub(Table[2713], Table[2710]);
        }

        #region 納付額

        /// <summary>
        /// Reports the sign-changed 2613 when it is negative and IsNot中間申告 holds. Otherwise it is
        /// null, even if 2613 is negative.
        /// </summary>
        protected virtual decimal? Calc_Case_2801()
        {
            if (IsNot中間申告 && Table[2613, State.IsMinus])
            {
                return Operator.ChangeSign(Table[2613]);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Passes a non-negative 2613 through RoundDown100. Unlike 2801, it is not gated by
        /// IsNot中間申告.
        /// </summary>
        protected virtual decimal? Calc_Case_2802()
        {
            if (Table[2613, State.IsGreaterOrEqualZero])
            {
                return Operator.RoundDown100(Table[2613]);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the input named "中間納付税額" and passes it through RoundDown100, so 2804 and 2805
        /// compare two values handled the same way.
        /// </summary>
        protected virtual decimal? Calc_Case_2803()
        {
            return Operator.RoundDown100(GetInputValue("中間納付税額"));
        }

        /// <summary>
        /// Keeps 2802 − 2803 when it is zero or more. 2805 keeps 2803 − 2802 only when it is
        /// strictly positive, so equal amounts give 0 here and null there. Example: 2802 = 10,000
        /// and 2803 = 12,000 give null here and 2,000 in 2805.
        /// </summary>
        protected virtual decimal? Calc_Case_2804()
        {
            var r = Operator.SafeSub(Table[2802], Table[2803]);

            if (Operator.IsGreaterOrEqualZero(r))
            {
                return r;
            }
            else
            {
                return null;
            }
        }

        protected virtual decimal? Calc_Case_2805()
        {
            var r = Operator.SafeSub(Table[2803], Table[2802]);

            if (Operator.IsGreaterThanZero(r))
            {
                return r;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Set only for 修正申告, from the input "(修正申告時の)既確定税額". In every other case it is null.
        /// </summary>
        protected virtual decimal? Calc_Case_2806()
        {
            if (Is修正申告)
            {
                return GetInputValue("(修正申告時の)既確定税額");
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Only under 修正申告, combines 2804 with 2801, 2805 and 2806 through SafeSub, then passes the
        /// result through RoundDown100.
        /// </summary>
        protected virtual decimal? Calc_Case_2807()
        {
            if (Is修正申告)
            {
                return Operator.RoundDown100(Operator.SafeSub(Table[2804], Table[2801], Table[2805], Table[2806]));
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Same gating as 2801, applied to 2707.
        /// </summary>
        protected virtual decimal? Calc_Case_2901()
        {
            if (IsNot中間申告 && Table[2707, State.IsMinus])
            {
                return Operator.ChangeSign(Table[2707]);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Same rounding as 2802, applied to a non-negative 2707.
        /// </summary>
        protected virtual decimal? Calc_Case_2902()
        {
            if (Table[2707, State.IsGreaterOrEqualZero])
            {
                return Operator.RoundDown100(Table[2707]);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Same gating as 2801, applied to 2714.
        /// </summary>
        protected virtual decimal? Calc_Case_2903()
        {
            if (IsNot中間申告 && Table[2714, State.IsMinus])
            {
                return Operator.ChangeSign(Table[2714]);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Same rounding as 2802, applied to a non-negative 2714.
        /// </summary>
        protected virtual decimal? Calc_Case_2904()
        {
            if (Table[2714, State.IsGreaterOrEqualZero])
            {
                return Operator.RoundDown100(Table[2714]);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the input "中間納付譲渡割額" and passes it through RoundDown100, the counterpart of 2803.
        /// </summary>
        protected virtual decimal? Calc_Case_2905()
        {
            return Operator.RoundDown100(GetInputValue("中間納付譲渡割額"));
        }

        /// <summary>
        /// Same split as 2804/2805, applied to 2904 and 2905. A zero difference lands here, and
        /// 2907 takes only a strictly positive excess.
        /// </summary>
        protected virtual decimal? Calc_Case_2906()
        {
            var r = Operator.SafeSub(Table[2904], Table[2905]);

            if (Operator.IsGreaterOrEqualZero(r))
            {
                return r;
            }
            else
            {
                return null;
            }
        }

        protected virtual decimal? Calc_Case_2907()
        {
            var r = Operator.SafeSub(Table[2905], Table[2904]);

            if (Operator.IsGreaterThanZero(r))
            {
                return r;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Set only for 修正申告, from the input "(修正申告時の)既確定譲渡割額".
        /// </summary>
        protected virtual decimal? Calc_Case_2908()
        {
            if (Is修正申告)
            {
                return GetInputValue("(修正申告時の)既確定譲渡割額");
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Counterpart of 2807: under 修正申告 it combines 2906 with 2903, 2907 and 2908 through
        /// SafeSub, then applies RoundDown100.
        /// </summary>
        protected virtual decimal? Calc_Case_2909()
        {
            if (Is修正申告)
            {
                return Operator.RoundDown100(Operator.SafeSub(Table[2906], Table[2903], Table[2907], Table[2908]));
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The 修正申告 branch adds the two amounts already netted in 2807 and 2909. Otherwise it
        /// subtracts the refund-side items from the payable items. Example: 2804 = 5,000, 2906 =
        /// 1,000, 2907 = 200 and the others 0 give 6,000 − 200 = 5,800.
        /// </summary>
        protected virtual decimal? Calc_Case_2910()
        {
            if (Is修正申告)
            {
                // NOTE: 差し引き合計は、(修正申告時の)既確定税額と譲渡割額で計算しています。 : 申告書[③の(18)-⑤の(42)+⑦-(43)]
                return Operator.SafeAdd(Table[2807], Table[2909]);
            }
            else
            {
                var 金額計 = Operator.SafeAdd(Table[2801], Table[2805], Table[2903], Table[2907]);
                return Operator.SafeSub(Operator.SafeAdd(Table[2804], Table[2906]), 金額計);
            }
        }

        /// <summary>
        /// Returns the input "基準期間の課税売上高" without rounding.
        /// </summary>
        protected virtual decimal? Calc_Case_2911()
        {
            return GetInputValue("基準期間の課税売上高");
        }

        #endregion


        /// <summary>
        /// Same candidates as 2401 but without item 2301. 3002, 3003 and 3005 likewise repeat 2402,
        /// 2403 and 2405 without their 230x item.
        /// </summary>
        protected virtual decimal? Calc_Case_3001()
        {
            return 金額が存在するものがあればその金額_全てに存在しない場合はnull(1901
                                                                , 1905, 1909, 1913, 1917, 1921);
        }

        protected virtual decimal? Calc_Case_3002()
        {
            return 金額が存在するものがあればその金額_全てに存在しない場合はnull(1902
                                                                , 1906, 1910, 1914, 1918, 1922);
        }

        protected virtual decimal? Calc_Case_3003()
        {
            return 金額が存在するものがあればその金額_全てに存在しない場合はnull(1903
                                                                , 1907, 1911, 1915, 1919, 1923);
        }

        protected virtual decimal? Calc_Case_3005()
        {
            return 金額が存在するものがあればその金額_全てに存在しない場合はnull(1925
                                                                , 1928, 1931, 1934, 1937, 1940);
        }




    }
}
