/*
 * Defines one calculator's numbered steps, each returning a nullable decimal computed from the
 * shared Table. Every Calc_Case_N is a one-line virtual formula that a derived calculator can
 * override. Some steps call helpers with a section code such as "B1" or "C5" and a 業種区分 value.
 * Others combine Table entries whose numbers match other cases, through PileCalc.GetValue,
 * SafeAdd, SafeSub or SafeSub_MinusIsZero, and these only see what the Table holds when they run,
 * so the entries they read must be filled first. CreateCalcItemList and the two Get2291Data
 * overloads work on the Table separately from the cases.
 */
using System;
using System.Collections.Generic;
using static TaxCalcTool.Operator;

namespace TaxCalcTool
{
    /// <summary>
    /// 簡易計算ロジック。
    /// </summary>
    internal partial class SimpleCalculator_R1 : CalculatorBase
    {
        /// <summary>
        /// 積上げ方式情報
        /// </summary>
        private 積み上げ方式? m_PileCalc = null;

        /// <summary>
        /// 計算処理事項リストを作成する。
        /// </summary>
        /// <returns></returns>
        protected virtual List<CalcItem> CreateCalcItemList()
        {
            // A new list is built on every call, so a caller may change the returned list without
            // affecting later calls. Because the method is virtual, a derived calculator can
            // supply a different set of items.
            var as_CalcItemList = new List<CalcItem>();

            // Each entry pairs a target Table entry with a SafeAdd of four other entries and an
            // integer. Here target 2028 gets 2026 and 2027 plus 2047 and 2048, with integer 1. In
            // every entry of this method, the first two summands are the target's key minus two
            // and minus one: for 2104 they are 2102 and 2103.
            as_CalcItemList.Add(new CalcItem(Table[(short)AuxiliaryCalcItem.事項_2028], SafeAdd(
                 Table[(short)AuxiliaryCalcItem.事項_2026]
                , Table[(short)AuxiliaryCalcItem.事項_2027]
                , Table[(short)AuxiliaryCalcItem.事項_2047]
                , Table[(short)AuxiliaryCalcItem.事項_2048])
                , 1));

            // Entries with integers 11 to 16 take their third and fourth summands from the
            // 2125–2141 range. These come in pairs, each pair three keys past the previous one:
            // 2125/2126, 2128/2129, up to 2140/2141. Targets step by four, from 2104 to 2124.
            as_CalcItemList.Add(new CalcItem(Table[(short)AuxiliaryCalcItem.事項_2104], SafeAdd(
                 Table[(short)AuxiliaryCalcItem.事項_2102]
                , Table[(short)AuxiliaryCalcItem.事項_2103]
                , Table[(short)AuxiliaryCalcItem.事項_2125]
                , Table[(short)AuxiliaryCalcItem.事項_2126])
                , 11));

            as_CalcItemList.Add(new CalcItem(Table[(short)AuxiliaryCalcItem.事項_2108], SafeAdd(
                 Table[(short)AuxiliaryCalcItem.事項_2106]
                , Table[(short)AuxiliaryCalcItem.事項_2107]
                , Table[(short)AuxiliaryCalcItem.事項_2128]
                , Table[(short)AuxiliaryCalcItem.事項_2129])
                , 12));

            as_CalcItemList.Add(new CalcItem(Table[(short)AuxiliaryCalcItem.事項_2112], SafeAdd(
                 Table[(short)AuxiliaryCalcItem.事項_2110]
                , Table[(short)AuxiliaryCalcItem.事項_2111]
                , Table[(short)AuxiliaryCalcItem.事項_2131]
                , Table[(short)AuxiliaryCalcItem.事項_2132])
                , 13));

            as_CalcItemList.Add(new CalcItem(Table[(short)AuxiliaryCalcItem.事項_2116], SafeAdd(
                 Table[(short)AuxiliaryCalcItem.事項_2114]
                , Table[(short)AuxiliaryCalcItem.事項_2115]
                , Table[(short)AuxiliaryCalcItem.事項_2134]
                , Table[(short)AuxiliaryCalcItem.事項_2135])
                , 14));

            as_CalcItemList.Add(new CalcItem(Table[(short)AuxiliaryCalcItem.事項_2120], SafeAdd(
                 Table[(short)AuxiliaryCalcItem.事項_2118]
                , Table[(short)AuxiliaryCalcItem.事項_2119]
                , Table[(short)AuxiliaryCalcItem.事項_2137]
                , Table[(short)AuxiliaryCalcItem.事項_2138])
                , 15));

            as_CalcItemList.Add(new CalcItem(Table[(short)AuxiliaryCalcItem.事項_2124], SafeAdd(
                 Table[(short)AuxiliaryCalcItem.事項_2122]
                , Table[(short)AuxiliaryCalcItem.事項_2123]
                , Table[(short)AuxiliaryCalcItem.事項_2140]
                , Table[(short)AuxiliaryCalcItem.事項_2141])
                , 16));

            // From here the integers run from 21 to 35, and the extra summands come from the
            // 10001–10044 range. They again come in pairs stepping by three: 10001/10002,
            // 10004/10005 and so on. Targets step by four from 2204 to 2260, which gives fifteen
            // entries.
            as_CalcItemList.Add(new CalcItem(Table[(short)AuxiliaryCalcItem.事項_2204], SafeAdd(
                 Table[(short)AuxiliaryCalcItem.事項_2202]
                , Table[(short)AuxiliaryCalcItem.事項_2203]
                , Table[(short)AuxiliaryCalcItem.事項_10001]
                , Table[(short)AuxiliaryCalcItem.事項_10002])
                , 21));

            as_CalcItemList.Add(new CalcItem(Table[(short)AuxiliaryCalcItem.事項_2208], SafeAdd(
                 Table[(short)AuxiliaryCalcItem.事項_2206]
                , Table[(short)AuxiliaryCalcItem.事項_2207]
                , Table[(short)AuxiliaryCalcItem.事項_10004]
                , Table[(short)AuxiliaryCalcItem.事項_10005])
                , 22));

            as_CalcItemList.Add(new CalcItem(Table[(short)AuxiliaryCalcItem.事項_2212], SafeAdd(
                 Table[(short)AuxiliaryCalcItem.事項_2210]
                , Table[(short)AuxiliaryCalcItem.事項_2211]
                , Table[(short)AuxiliaryCalcItem.事項_10007]
                , Table[(short)AuxiliaryCalcItem.事項_10008])
                , 23));

            as_CalcItemList.Add(new CalcItem(Table[(short)AuxiliaryCalcItem.事項_2216], SafeAdd(
                 Table[(short)AuxiliaryCalcItem.事項_2214]
                , Table[(short)AuxiliaryCalcItem.事項_2215]
                , Table[(short)AuxiliaryCalcItem.事項_10010]
                , Table[(short)AuxiliaryCalcItem.事項_10011])
                , 24));

            as_CalcItemList.Add(new CalcItem(Table[(short)AuxiliaryCalcItem.事項_2220], SafeAdd(
                 Table[(short)AuxiliaryCalcItem.事項_2218]
                , Table[(short)AuxiliaryCalcItem.事項_2219]
                , Table[(short)AuxiliaryCalcItem.事項_10013]
                , Table[(short)AuxiliaryCalcItem.事項_10014])
                , 25));

            as_CalcItemList.Add(new CalcItem(Table[(short)AuxiliaryCalcItem.事項_2224], SafeAdd(
                 Table[(short)AuxiliaryCalcItem.事項_2222]
                , Table[(short)AuxiliaryCalcItem.事項_2223]
                , Table[(short)AuxiliaryCalcItem.事項_10016]
                , Table[(short)AuxiliaryCalcItem.事項_10017])
                , 26));

            as_CalcItemList.Add(new CalcItem(Table[(short)AuxiliaryCalcItem.事項_2228], SafeAdd(
                 Table[(short)AuxiliaryCalcItem.事項_2226]
                , Table[(short)AuxiliaryCalcItem.事項_2227]
                , Table[(short)AuxiliaryCalcItem.事項_10019]
                , Table[(short)AuxiliaryCalcItem.事項_10020])
                , 27));

            as_CalcItemList.Add(new CalcItem(Table[(short)AuxiliaryCalcItem.事項_2232], SafeAdd(
                 Table[(short)AuxiliaryCalcItem.事項_2230]
                , Table[(short)AuxiliaryCalcItem.事項_2231]
                , Table[(short)AuxiliaryCalcItem.事項_10022]
                , Table[(short)AuxiliaryCalcItem.事項_10023])
                , 28));

            as_CalcItemList.Add(new CalcItem(Table[(short)AuxiliaryCalcItem.事項_2236], SafeAdd(
                 Table[(short)AuxiliaryCalcItem.事項_2234]
                , Table[(short)AuxiliaryCalcItem.事項_2235]
                , Table[(short)AuxiliaryCalcItem.事項_10025]
                , Table[(short)AuxiliaryCalcItem.事項_10026])
                , 29));

            as_CalcItemList.Add(new CalcItem(Table[(short)AuxiliaryCalcItem.事項_2240], SafeAdd(
                 Table[(short)AuxiliaryCalcItem.事項_2238]
                , Table[(short)AuxiliaryCalcItem.事項_2239]
                , Table[(short)AuxiliaryCalcItem.事項_10028]
                , Table[(short)AuxiliaryCalcItem.事項_10029])
                , 30));

            as_CalcItemList.Add(new CalcItem(Table[(short)AuxiliaryCalcItem.事項_2244], SafeAdd(
                 Table[(short)AuxiliaryCalcItem.事項_2242]
                , Table[(short)AuxiliaryCalcItem.事項_2243]
                , Table[(short)AuxiliaryCalcItem.事項_10031]
                , Table[(short)AuxiliaryCalcItem.事項_10032])
                , 31));

            as_CalcItemList.Add(new CalcItem(Table[(short)AuxiliaryCalcItem.事項_2248], SafeAdd(
                 Table[(short)AuxiliaryCalcItem.事項_2246]
                , Table[(short)AuxiliaryCalcItem.事項_2247]
                , Table[(short)AuxiliaryCalcItem.事項_10034]
                , Table[(short)AuxiliaryCalcItem.事項_10035])
                , 32));

            as_CalcItemList.Add(new CalcItem(Table[(short)AuxiliaryCalcItem.事項_2252], SafeAdd(
                 Table[(short)AuxiliaryCalcItem.事項_2250]
                , Table[(short)AuxiliaryCalcItem.事項_2251]
                , Table[(short)AuxiliaryCalcItem.事項_10037]
                , Table[(short)AuxiliaryCalcItem.事項_10038])
                , 33));

            as_CalcItemList.Add(new CalcItem(Table[(short)AuxiliaryCalcItem.事項_2256], SafeAdd(
                 Table[(short)AuxiliaryCalcItem.事項_2254]
                , Table[(short)AuxiliaryCalcItem.事項_2255]
                , Table[(short)AuxiliaryCalcItem.事項_10040]
                , Table[(short)AuxiliaryCalcItem.事項_10041])
                , 34));

            // This is the last of the 22 entries. List order follows the order of these Add calls,
            // which is also ascending by the integer argument: 1, then 11–16, then 21–35.
            as_CalcItemList.Add(new CalcItem(Table[(short)AuxiliaryCalcItem.事項_2260], SafeAdd(
                 Table[(short)AuxiliaryCalcItem.事項_2258]
                , Table[(short)AuxiliaryCalcItem.事項_2259]
                , Table[(short)AuxiliaryCalcItem.事項_10043]
                , Table[(short)AuxiliaryCalcItem.事項_10044])
                , 35));

            return as_CalcItemList;
        }

        /// <summary>
        /// [補助項目]2291の情報を取得する。
        /// </summary>
        /// <param name="targetList">補助項目リスト</param>
        /// <returns>[補助項目]2291の値</returns>
        protected decimal? Get2291Data(List<ValueAndTableKey> targetList)
        {
            // A null list is rejected up front with ArgumentNullException, before the Table is
            // read or Find is called.
            if (targetList == null)
            {
                throw new ArgumentNullException(nameof(targetList));
            }

            decimal? ad_2291 = Table[(short)AuxiliaryCalcItem.事項_2291];
            // With a nullable decimal, a null 2291 does not compare equal to 0m. So only an actual
            // zero returns null at this point; a null 2291 goes on to the search below.
            if (ad_2291 == 0m)
            {
                return null;
            }

            // List<T>.Find returns the first element whose Value matches. If several entries share
            // a Value, the earliest one in the list wins. For example, if 2291 holds 3 and the
            // list is {Value 1, key A}, {Value 3, key B}, {Value 3, key C}, the result is
            // Table[B].
            ValueAndTableKey as_ValueAndTableKey = targetList
                .Find(target => ad_2291.SafeEquals(target.Value));
            if (as_ValueAndTableKey != null)
            {
                // The match's TableKey indexes Table again, so the result is the value of that
                // other entry, not 2291 itself.
                return Table[as_ValueAndTableKey.TableKey];
            }

            // No match also yields null, so from the result alone a caller cannot tell a zero 2291
            // from an unmatched one.
            return null;
        }

        /// <summary>
        /// [補助項目]2291の情報を取得する。
        /// </summary>
        /// <param name="target">補助項目</param>
        /// <returns>[補助項目]2291の値</returns>
        private decimal? Get2291Data(ValueAndTableKey target)
        {
            // Same rule as the list overload, applied to a single candidate: a zero in 2291 gives
            // null before the candidate is looked at. target is dereferenced without a check, so
            // callers must pass a non-null instance.
            decimal? ad_2291 = Table[(short)AuxiliaryCalcItem.事項_2291];
            if (ad_2291 == 0m)
            {
                return null;
            }

            // The candidate matches when SafeEquals reports 2291 equal to its Value. The entry
            // stored under its TableKey is then returned; otherwise the method falls through to
            // null.
            if (Table[(short)AuxiliaryCalcItem.事項_2291].SafeEquals(target.Value))
            {
                return Table[target.TableKey];
            }

            return null;
        }

        /// <summary>
        /// Cases 1 to 37 use 業種区分.合計 and go through the codes B1, B3, B4, B6 and B5 in blocks of
        /// seven. Each block runs: a 税込金額 helper, Get_税抜金額, PileCalc.GetValue on those two,
        /// RoundDown1k, a CalcHelper, a 積上消費税額 helper, and a second PileCalc.GetValue. Numbers 22
        /// and 23 are used by the totals defined after case 37, so the B6 block starts at 24.
        /// </summary>
        protected virtual decimal? Calc_Case_1() => Calc_税込金額_100_103("B1", 業種区分.合計);
        protected virtual decimal? Calc_Case_2() => Get_税抜金額("B1", 業種区分.合計);
        /// <summary>
        /// Reads entries 1 and 2, the numbers of the two cases above. Every block follows this
        /// pattern: each step reads the entries numbered just below its own case, so case 10 reads
        /// 8 and 9, and case 11 reads 10.
        /// </summary>
        protected virtual decimal? Calc_Case_3() => PileCalc.GetValue(Table[(short)AuxiliaryCalcItem.事項_1], Table[(short)AuxiliaryCalcItem.事項_2]);
        protected virtual decimal? Calc_Case_4() => Table[(short)AuxiliaryCalcItem.事項_3].RoundDown1k();
        protected virtual decimal? Calc_Case_5() => CalcHelper_3_100(Table[(short)AuxiliaryCalcItem.事項_4]);
        /// <summary>
        /// B1 uses Get_積上消費税額. The B3, B4, B6 and B5 blocks instead call helpers whose names carry
        /// a number pair, such as Calc_積上消費税額_4_5.
        /// </summary>
        protected virtual decimal? Calc_Case_6() => Get_積上消費税額("B1", 業種区分.合計);
        protected virtual decimal? Calc_Case_7() => PileCalc.GetValue(Table[(short)AuxiliaryCalcItem.事項_5], Table[(short)AuxiliaryCalcItem.事項_6]);
        protected virtual decimal? Calc_Case_8() => Calc_税込金額_100_105("B3", 業種区分.合計);
        protected virtual decimal? Calc_Case_9() => Get_税抜金額("B3", 業種区分.合計);
        protected virtual decimal? Calc_Case_10() => PileCalc.GetValue(Table[(short)AuxiliaryCalcItem.事項_8], Table[(short)AuxiliaryCalcItem.事項_9]);
        protected virtual decimal? Calc_Case_11() => Table[(short)AuxiliaryCalcItem.事項_10].RoundDown1k();
        protected virtual decimal? Calc_Case_12() => CalcHelper_4_100(Table[(short)AuxiliaryCalcItem.事項_11]);
        protected virtual decimal? Calc_Case_13() => Calc_積上消費税額_4_5("B3", 業種区分.合計);
        protected virtual decimal? Calc_Case_14() => PileCalc.GetValue(Table[(short)AuxiliaryCalcItem.事項_12], Table[(short)AuxiliaryCalcItem.事項_13]);
        /// <summary>
        /// B4 and B6 both start with Calc_税込金額_100_108. They differ in section code and in their
        /// later helpers: CalcHelper_63_1000 and Calc_積上消費税額_63_80 for B4, against
        /// CalcHelper_624_10000 and Calc_積上消費税額_624_800 for B6.
        /// </summary>
        protected virtual decimal? Calc_Case_15() => Calc_税込金額_100_108("B4", 業種区分.合計);
        protected virtual decimal? Calc_Case_16() => Get_税抜金額("B4", 業種区分.合計);
        protected virtual decimal? Calc_Case_17() => PileCalc.GetValue(Table[(short)AuxiliaryCalcItem.事項_15], Table[(short)AuxiliaryCalcItem.事項_16]);
        protected virtual decimal? Calc_Case_18() => Table[(short)AuxiliaryCalcItem.事項_17].RoundDown1k();
        protected virtual decimal? Calc_Case_19() => CalcHelper_63_1000(Table[(short)AuxiliaryCalcItem.事項_18]);
        protected virtual decimal? Calc_Case_20() => Calc_積上消費税額_63_80("B4", 業種区分.合計);
        protected virtual decimal? Calc_Case_21() => PileCalc.GetValue(Table[(short)AuxiliaryCalcItem.事項_19], Table[(short)AuxiliaryCalcItem.事項_20]);
        protected virtual decimal? Calc_Case_24() => Calc_税込金額_100_108("B6", 業種区分.合計);
        protected virtual decimal? Calc_Case_25() => Get_税抜金額("B6", 業種区分.合計);
        protected virtual decimal? Calc_Case_26() => PileCalc.GetValue(Table[(short)AuxiliaryCalcItem.事項_24], Table[(short)AuxiliaryCalcItem.事項_25]);
        protected virtual decimal? Calc_Case_27() => Table[(short)AuxiliaryCalcItem.事項_26].RoundDown1k();
        protected virtual decimal? Calc_Case_28() => CalcHelper_624_10000(Table[(short)AuxiliaryCalcItem.事項_27]);
        protected virtual decimal? Calc_Case_29() => Calc_積上消費税額_624_800("B6", 業種区分.合計);
        protected virtual decimal? Calc_Case_30() => PileCalc.GetValue(Table[(short)AuxiliaryCalcItem.事項_28], Table[(short)AuxiliaryCalcItem.事項_29]);
        protected virtual decimal? Calc_Case_31() => Calc_税込金額_100_110("B5", 業種区分.合計);
        protected virtual decimal? Calc_Case_32() => Get_税抜金額("B5", 業種区分.合計);
        protected virtual decimal? Calc_Case_33() => PileCalc.GetValue(Table[(short)AuxiliaryCalcItem.事項_31], Table[(short)AuxiliaryCalcItem.事項_32]);
        protected virtual decimal? Calc_Case_34() => Table[(short)AuxiliaryCalcItem.事項_33].RoundDown1k();
        protected virtual decimal? Calc_Case_35() => CalcHelper_78_1000(Table[(short)AuxiliaryCalcItem.事項_34]);
        protected virtual decimal? Calc_Case_36() => Calc_積上消費税額_78_100("B5", 業種区分.合計);
        protected virtual decimal? Calc_Case_37() => PileCalc.GetValue(Table[(short)AuxiliaryCalcItem.事項_35], Table[(short)AuxiliaryCalcItem.事項_36]);
        /// <summary>
        /// Sums the entry that each block's CalcHelper step reads (4, 11, 18, 27, 34) across all
        /// five codes. Case_38 below takes only the first three of these, leaving out the B6 and B5
        /// blocks.
        /// </summary>
        protected virtual decimal? Calc_Case_22() => SafeAdd(
             Table[(short)AuxiliaryCalcItem.事項_4]
            , Table[(short)AuxiliaryCalcItem.事項_11]
            , Table[(short)AuxiliaryCalcItem.事項_18]
            , Table[(short)AuxiliaryCalcItem.事項_27]
            , Table[(short)AuxiliaryCalcItem.事項_34]);
        /// <summary>
        /// Five-block total over the entries numbered like each block's final PileCalc step (7, 14,
        /// 21, 30, 37). No case in this class reads these entries except this one and Case_39.
        /// </summary>
        protected virtual decimal? Calc_Case_23() => SafeAdd(
             Table[(short)AuxiliaryCalcItem.事項_7]
            , Table[(short)AuxiliaryCalcItem.事項_14]
            , Table[(short)AuxiliaryCalcItem.事項_21]
            , Table[(short)AuxiliaryCalcItem.事項_30]
            , Table[(short)AuxiliaryCalcItem.事項_37]);
        /// <summary>
        /// Three-argument SafeAdd over B1, B3 and B4 only, so values from the B6 and B5 blocks
        /// never reach this result.
        /// </summary>
        protected virtual decimal? Calc_Case_38() => SafeAdd(
             Table[(short)AuxiliaryCalcItem.事項_4]
            , Table[(short)AuxiliaryCalcItem.事項_11]
            , Table[(short)AuxiliaryCalcItem.事項_18]);
        protected virtual decimal? Calc_Case_39() => SafeAdd(
             Table[(short)AuxiliaryCalcItem.事項_7]
            , Table[(short)AuxiliaryCalcItem.事項_14]
            , Table[(short)AuxiliaryCalcItem.事項_21]);
        /// <summary>
        /// Totals the entries that each block's RoundDown1k step reads (3, 10, 17, 26, 33). Case_41
        /// is the three-block counterpart and drops 26 and 33.
        /// </summary>
        protected virtual decimal? Calc_Case_40() => SafeAdd(
             Table[(short)AuxiliaryCalcItem.事項_3]
            , Table[(short)AuxiliaryCalcItem.事項_10]
            , Table[(short)AuxiliaryCalcItem.事項_17]
            , Table[(short)AuxiliaryCalcItem.事項_26]
            , Table[(short)AuxiliaryCalcItem.事項_33]);
        protected virtual decimal? Calc_Case_41() => SafeAdd(
             Table[(short)AuxiliaryCalcItem.事項_3]
            , Table[(short)AuxiliaryCalcItem.事項_10]
            , Table[(short)AuxiliaryCalcItem.事項_17]);
        /// <summary>
        /// Cases 101 to 112 cover the C codes under 業種区分.合計. Each code gets a pair of 税込金額 helpers:
        /// one named 100_xxx and one named with the other number pair. C4 and C6 both use the
        /// 100_108 helper and differ only in the code passed.
        /// </summary>
        protected virtual decimal? Calc_Case_101() => Calc_税込金額_100_103("C1", 業種区分.合計);
        protected virtual decimal? Calc_Case_102() => Calc_税込金額_3_103("C1", 業種区分.合計);
        protected virtual decimal? Calc_Case_103() => Calc_税込金額_100_105("C3", 業種区分.合計);
        protected virtual decimal? Calc_Case_104() => Calc_税込金額_4_105("C3", 業種区分.合計);
        protected virtual decimal? Calc_Case_105() => Calc_税込金額_100_108("C4", 業種区分.合計);
        protected virtual decimal? Calc_Case_106() => Calc_税込金額_63_1080("C4", 業種区分.合計);
        protected virtual decimal? Calc_Case_108() => Calc_税込金額_100_108("C6", 業種区分.合計);
        protected virtual decimal? Calc_Case_109() => Calc_税込金額_624_10800("C6", 業種区分.合計);
        protected virtual decimal? Calc_Case_110() => Calc_税込金額_100_110("C5", 業種区分.合計);
        protected virtual decimal? Calc_Case_111() => Calc_税込金額_78_1100("C5", 業種区分.合計);
        /// <summary>
        /// Totals the second helper of every C pair (102, 104, 106, 109, 111). Case_112 keeps only
        /// the C1, C3 and C4 parts.
        /// </summary>
        protected virtual decimal? Calc_Case_107() => SafeAdd(
             Table[(short)AuxiliaryCalcItem.事項_102]
            , Table[(short)AuxiliaryCalcItem.事項_104]
            , Table[(short)AuxiliaryCalcItem.事項_106]
            , Table[(short)AuxiliaryCalcItem.事項_109]
            , Table[(short)AuxiliaryCalcItem.事項_111]);
        protected virtual decimal? Calc_Case_112() => SafeAdd(
             Table[(short)AuxiliaryCalcItem.事項_102]
            , Table[(short)AuxiliaryCalcItem.事項_104]
            , Table[(short)AuxiliaryCalcItem.事項_106]);
        /// <summary>
        /// Cases 201 to 214 use 業種区分.指定なし, with one helper per code: the D codes here and the E
        /// codes below. Numbering is not contiguous. 204 and 208 are totals, while 209, 210, 212
        /// and 213 are the D6, D5, E6 and E5 steps.
        /// </summary>
        protected virtual decimal? Calc_Case_201() => Calc_税込金額_3_103("D1", 業種区分.指定なし);
        protected virtual decimal? Calc_Case_202() => Calc_税込金額_4_105("D3", 業種区分.指定なし);
        protected virtual decimal? Calc_Case_203() => Calc_税込金額_63_1080("D4", 業種区分.指定なし);
        protected virtual decimal? Calc_Case_209() => Calc_税込金額_624_10800("D6", 業種区分.指定なし);
        protected virtual decimal? Calc_Case_210() => Calc_税込金額_78_1100("D5", 業種区分.指定なし);
        /// <summary>
        /// Five-code D total from entries 201, 202, 203, 209 and 210. Case_211 drops 209 and 210.
        /// </summary>
        protected virtual decimal? Calc_Case_204() => SafeAdd(
             Table[(short)AuxiliaryCalcItem.事項_201]
            , Table[(short)AuxiliaryCalcItem.事項_202]
            , Table[(short)AuxiliaryCalcItem.事項_203]
            , Table[(short)AuxiliaryCalcItem.事項_209]
            , Table[(short)AuxiliaryCalcItem.事項_210]);
        protected virtual decimal? Calc_Case_211() => SafeAdd(
             Table[(short)AuxiliaryCalcItem.事項_201]
            , Table[(short)AuxiliaryCalcItem.事項_202]
            , Table[(short)AuxiliaryCalcItem.事項_203]);
        protected virtual decimal? Calc_Case_205() => Calc_税込金額_3_103("E1", 業種区分.指定なし);
        protected virtual decimal? Calc_Case_206() => Calc_税込金額_4_105("E3", 業種区分.指定なし);
        protected virtual decimal? Calc_Case_207() => Calc_税込金額_63_1080("E4", 業種区分.指定なし);
        protected virtual decimal? Calc_Case_212() => Calc_税込金額_624_10800("E6", 業種区分.指定なし);
        protected virtual decimal? Calc_Case_213() => Calc_税込金額_78_1100("E5", 業種区分.指定なし);
        /// <summary>
        /// The E total mirrors the D one, and Case_214 again keeps only E1, E3 and E4.
        /// </summary>
        protected virtual decimal? Calc_Case_208() => SafeAdd(
             Table[(short)AuxiliaryCalcItem.事項_205]
            , Table[(short)AuxiliaryCalcItem.事項_206]
            , Table[(short)AuxiliaryCalcItem.事項_207]
            , Table[(short)AuxiliaryCalcItem.事項_212]
            , Table[(short)AuxiliaryCalcItem.事項_213]);
        protected virtual decimal? Calc_Case_214() => SafeAdd(
             Table[(short)AuxiliaryCalcItem.事項_205]
            , Table[(short)AuxiliaryCalcItem.事項_206]
            , Table[(short)AuxiliaryCalcItem.事項_207]);
        /// <summary>
        /// Cases 301 to 327 apply the B and C steps to 業種区分.第１業種. Each B code gets a 税込金額 helper,
        /// Get_税抜金額, and a PileCalc.GetValue on those two. There are no RoundDown1k or CalcHelper
        /// steps in this series.
        /// </summary>
        protected virtual decimal? Calc_Case_301() => Calc_税込金額_100_103("B1", 業種区分.第１業種);
        protected virtual decimal? Calc_Case_302() => Get_税抜金額("B1", 業種区分.第１業種);
        protected virtual decimal? Calc_Case_303() => PileCalc.GetValue(Table[(short)AuxiliaryCalcItem.事項_301], Table[(short)AuxiliaryCalcItem.事項_302]);
        protected virtual decimal? Calc_Case_304() => Calc_税込金額_100_105("B3", 業種区分.第１業種);
        protected virtual decimal? Calc_Case_305() => Get_税抜金額("B3", 業種区分.第１業種);
        protected virtual decimal? Calc_Case_306() => PileCalc.GetValue(Table[(short)AuxiliaryCalcItem.事項_304], Table[(short)AuxiliaryCalcItem.事項_305]);
        protected virtual decimal? Calc_Case_307() => Calc_税込金額_100_108("B4", 業種区分.第１業種);
        protected virtual decimal? Calc_Case_308() => Get_税抜金額("B4", 業種区分.第１業種);
        protected virtual decimal? Calc_Case_309() => PileCalc.GetValue(Table[(short)AuxiliaryCalcItem.事項_307], Table[(short)AuxiliaryCalcItem.事項_308]);
        protected virtual decimal? Calc_Case_317() => Calc_税込金額_100_108("B6", 業種区分.第１業種);
        protected virtual decimal? Calc_Case_318() => Get_税抜金額("B6", 業種区分.第１業種);
        protected virtual decimal? Calc_Case_319() => PileCalc.GetValue(Table[(short)AuxiliaryCalcItem.事項_317], Table[(short)AuxiliaryCalcItem.事項_318]);
        protected virtual decimal? Calc_Case_320() => Calc_税込金額_100_110("B5", 業種区分.第１業種);
        protected virtual decimal? Calc_Case_321() => Get_税抜金額("B5", 業種区分.第１業種);
        protected virtual decimal? Calc_Case_322() => PileCalc.GetValue(Table[(short)AuxiliaryCalcItem.事項_320], Table[(short)AuxiliaryCalcItem.事項_321]);
        /// <summary>
        /// C-code steps for the same 業種区分. They are numbered 310–312 and 323–324 so that each lines
        /// up with one B block's PileCalc entry in the subtractions below.
        /// </summary>
        protected virtual decimal? Calc_Case_310() => Calc_税込金額_100_103("C1", 業種区分.第１業種);
        protected virtual decimal? Calc_Case_311() => Calc_税込金額_100_105("C3", 業種区分.第１業種);
        protected virtual decimal? Calc_Case_312() => Calc_税込金額_100_108("C4", 業種区分.第１業種);
        protected virtual decimal? Calc_Case_323() => Calc_税込金額_100_108("C6", 業種区分.第１業種);
        protected virtual decimal? Calc_Case_324() => Calc_税込金額_100_110("C5", 業種区分.第１業種);
        /// <summary>
        /// Subtracts the C entry from the matching B PileCalc entry with SafeSub. The pairs run
        /// 303/310, 306/311, 309/312, 319/323 and 322/324, in the order B1, B3, B4, B6, B5.
        /// </summary>
        protected virtual decimal? Calc_Case_313() => SafeSub(
             Table[(short)AuxiliaryCalcItem.事項_303]
            , Table[(short)AuxiliaryCalcItem.事項_310]);
        protected virtual decimal? Calc_Case_314() => SafeSub(
             Table[(short)AuxiliaryCalcItem.事項_306]
            , Table[(short)AuxiliaryCalcItem.事項_311]);
        protected virtual decimal? Calc_Case_315() => SafeSub(
             Table[(short)AuxiliaryCalcItem.事項_309]
            , Table[(short)AuxiliaryCalcItem.事項_312]);
        protected virtual decimal? Calc_Case_325() => SafeSub(
             Table[(short)AuxiliaryCalcItem.事項_319]
            , Table[(short)AuxiliaryCalcItem.事項_323]);
        protected virtual decimal? Calc_Case_326() => SafeSub(
             Table[(short)AuxiliaryCalcItem.事項_322]
            , Table[(short)AuxiliaryCalcItem.事項_324]);
        /// <summary>
        /// Passes Calc_変換控除後の課税売上高の合計 two SafeAdd totals: the five B PileCalc entries and the five
        /// matching C entries, with the flag true. Case_327 builds the same pair of totals from B1,
        /// B3 and B4 only and passes false.
        /// </summary>
        protected virtual decimal? Calc_Case_316() => Calc_変換控除後の課税売上高の合計(SafeAdd(
             Table[(short)AuxiliaryCalcItem.事項_303]
            , Table[(short)AuxiliaryCalcItem.事項_306]
            , Table[(short)AuxiliaryCalcItem.事項_309]
            , Table[(short)AuxiliaryCalcItem.事項_319]
            , Table[(short)AuxiliaryCalcItem.事項_322])
            , SafeAdd(
             Table[(short)AuxiliaryCalcItem.事項_310]
            , Table[(short)AuxiliaryCalcItem.事項_311]
            , Table[(short)AuxiliaryCalcItem.事項_312]
            , Table[(short)AuxiliaryCalcItem.事項_323]
            , Table[(short)AuxiliaryCalcItem.事項_324])
            , true);
        protected virtual decimal? Calc_Case_327() => Calc_変換控除後の課税売上高の合計(SafeAdd(
             Table[(short)AuxiliaryCalcItem.事項_303]
            , Table[(short)AuxiliaryCalcItem.事項_306]
            , Table[(short)AuxiliaryCalcItem.事項_309])
            , SafeAdd(
             Table[(short)AuxiliaryCalcItem.事項_310]
            , Table[(short)AuxiliaryCalcItem.事項_311]
            , Table[(short)AuxiliaryCalcItem.事項_312])
            , false);
        /// <summary>
        /// Cases 401 to 427 run 第１業種 again with the other helper of each pair: 3_103, 4_105,
        /// 63_1080, 624_10800 and 78_1100 for 税込金額. The 積上消費税額 helpers stand in place of Get_税抜金額.
        /// </summary>
        protected virtual decimal? Calc_Case_401() => Calc_税込金額_3_103("B1", 業種区分.第１業種);
        protected virtual decimal? Calc_Case_402() => Get_積上消費税額("B1", 業種区分.第１業種);
        protected virtual decimal? Calc_Case_403() => PileCalc.GetValue(Table[(short)AuxiliaryCalcItem.事項_401], Table[(short)AuxiliaryCalcItem.事項_402]);
        protected virtual decimal? Calc_Case_404() => Calc_税込金額_4_105("B3", 業種区分.第１業種);
        protected virtual decimal? Calc_Case_405() => Calc_積上消費税額_4_5("B3", 業種区分.第１業種);
        protected virtual decimal? Calc_Case_406() => PileCalc.GetValue(Table[(short)AuxiliaryCalcItem.事項_404], Table[(short)AuxiliaryCalcItem.事項_405]);
        protected virtual decimal? Calc_Case_407() => Calc_税込金額_63_1080("B4", 業種区分.第１業種);
        protected virtual decimal? Calc_Case_408() => Calc_積上消費税額_63_80("B4", 業種区分.第１業種);
        protected virtual decimal? Calc_Case_409() => PileCalc.GetValue(Table[(short)AuxiliaryCalcItem.事項_407], Table[(short)AuxiliaryCalcItem.事項_408]);
        protected virtual decimal? Calc_Case_417() => Calc_税込金額_624_10800("B6", 業種区分.第１業種);
        protected virtual decimal? Calc_Case_418() => Calc_積上消費税額_624_800("B6", 業種区分.第１業種);
        protected virtual decimal? Calc_Case_419() => PileCalc.GetValue(Table[(short)AuxiliaryCalcItem.事項_417], Table[(short)AuxiliaryCalcItem.事項_418]);
        protected virtual decimal? Calc_Case_420() => Calc_税込金額_78_1100("B5", 業種区分.第１業種);
        protected virtual decimal? Calc_Case_421() => Calc_積上消費税額_78_100("B5", 業種区分.第１業種);
        protected virtual decimal? Calc_Case_422() => PileCalc.GetValue(Table[(short)AuxiliaryCalcItem.事項_420], Table[(short)AuxiliaryCalcItem.事項_421]);
        /// <summary>
        /// The C steps here also use the non-100 helpers. So entries 410–424 come from different
        /// helpers than 310–324, even though the codes and 業種区分 match.
        /// </summary>
        protected virtual decimal? Calc_Case_410() => Calc_税込金額_3_103("C1", 業種区分.第１業種);
        protected virtual decimal? Calc_Case_411() => Calc_税込金額_4_105("C3", 業種区分.第１業種);
        protected virtual decimal? Calc_Case_412() => Calc_税込金額_63_1080("C4", 業種区分.第１業種);
        protected virtual decimal? Calc_Case_423() => Calc_税込金額_624_10800("C6", 業種区分.第１業種);
        protected virtual decimal? Calc_Case_424() => Calc_税込金額_78_1100("C5", 業種区分.第１業種);
        /// <summary>
        /// SafeSub_MinusIsZero takes Table keys rather than values, so it reads entries 403 and 410
        /// itself. The B/C pairing is the same as in the 300 series.
        /// </summary>
        protected virtual decimal? Calc_Case_413() => SafeSub_MinusIsZero(
             (short)AuxiliaryCalcItem.事項_403
            , (short)AuxiliaryCalcItem.事項_410);
        protected virtual decimal? Calc_Case_414() => SafeSub_MinusIsZero(
             (short)AuxiliaryCalcItem.事項_406
            , (short)AuxiliaryCalcItem.事項_411);
        protected virtual decimal? Calc_Case_415() => SafeSub_MinusIsZero(
             (short)AuxiliaryCalcItem.事項_409
            , (short)AuxiliaryCalcItem.事項_412);
        protected virtual decimal? Calc_Case_425() => SafeSub_MinusIsZero(
             (short)AuxiliaryCalcItem.事項_419
            , (short)AuxiliaryCalcItem.事項_423);
        protected virtual decimal? Calc_Case_426() => SafeSub_MinusIsZero(
             (short)AuxiliaryCalcItem.事項_422
            , (short)AuxiliaryCalcItem.事項_424);
        /// <summary>
        /// The same totalling call as Case_316, over the 400-series B and C entries, with the flag
        /// true.
        /// </summary>
        protected virtual decimal? Calc_Case_416() => Calc_変換控除後の課税売上高の合計(SafeAdd(
             Table[(short)AuxiliaryCalcItem.事項_403]
            , Table[(short)AuxiliaryCalcItem.事項_406]
            , Table[(short)AuxiliaryCalcItem.事項_409]
            , Table[(short)AuxiliaryCalcItem.事項_419]
            , Table[(short)AuxiliaryCalcItem.事項_422])
            , SafeAdd(
             Table[(short)AuxiliaryCalcItem.事項_410]
            , Table[(short)AuxiliaryCalcItem.事項_411]
            , Table[(short)AuxiliaryCalcItem.事項_412]
            , Table[(short)AuxiliaryCalcItem.事項_423]
            , Table[(short)AuxiliaryCalcItem.事項_424])
            , true);
        /// <summary>
        /// Three-code version over the B1, B3 and B4 entries and their C counterparts, also passing
        /// true as the flag.
        /// </summary>
        protected virtual decimal? Calc_Case_427() => Calc_変換控除後の課税売上高の合計(SafeAdd(
             Table[(short)AuxiliaryCalcItem.事項_403]
            , Table[(short)AuxiliaryCalcItem.事項_406]
            , Table[(short)AuxiliaryCalcItem.事項_409])
            , SafeAdd(
             Table[(short)AuxiliaryCalcItem.事項_410]
            , Table[(short)AuxiliaryCalcItem.事項_411]
            , Table[(short)AuxiliaryCalcItem.事項_412])
            , true);
        /// <summary>
        /// Cases 501 to 526 repeat steps 301 to 326 for 業種区分.第２業種, with every entry number shifted
        /// by 200. For example, 503 combines 501 and 502.
        /// </summary>
        protected virtual decimal? Calc_Case_501() => Calc_税込金額_100_103("B1", 業種区分.第２業種);
        protected virtual decimal? Calc_Case_502() => Get_税抜金額("B1", 業種区分.第２業種);
        protected virtual decimal? Calc_Case_503() => PileCalc.GetValue(Table[(short)AuxiliaryCalcItem.事項_501], Table[(short)AuxiliaryCalcItem.事項_502]);
        protected virtual decimal? Calc_Case_504() => Calc_税込金額_100_105("B3", 業種区分.第２業種);
        protected virtual decimal? Calc_Case_505() => Get_税抜金額("B3", 業種区分.第２業種);
        protected virtual decimal? Calc_Case_506() => PileCalc.GetValue(Table[(short)AuxiliaryCalcItem.事項_504], Table[(short)AuxiliaryCalcItem.事項_505]);
        protected virtual decimal? Calc_Case_507() => Calc_税込金額_100_108("B4", 業種区分.第２業種);
        protected virtual decimal? Calc_Case_508() => Get_税抜金額("B4", 業種区分.第２業種);
        protected virtual decimal? Calc_Case_509() => PileCalc.GetValue(Table[(short)AuxiliaryCalcItem.事項_507], Table[(short)AuxiliaryCalcItem.事項_508]);
        protected virtual decimal? Calc_Case_517() => Calc_税込金額_100_108("B6", 業種区分.第２業種);
        protected virtual decimal? Calc_Case_518() => Get_税抜金額("B6", 業種区分.第２業種);
        protected virtual decimal? Calc_Case_519() => PileCalc.GetValue(Table[(short)AuxiliaryCalcItem.事項_517], Table[(short)AuxiliaryCalcItem.事項_518]);
        protected virtual decimal? Calc_Case_520() => Calc_税込金額_100_110("B5", 業種区分.第２業種);
        protected virtual decimal? Calc_Case_521() => Get_税抜金額("B5", 業種区分.第２業種);
        protected virtual decimal? Calc_Case_522() => PileCalc.GetValue(Table[(short)AuxiliaryCalcItem.事項_520], Table[(short)AuxiliaryCalcItem.事項_521]);
        /// <summary>
        /// C steps for 第２業種. Each is subtracted below from the B entry of the same code.
        /// </summary>
        protected virtual decimal? Calc_Case_510() => Calc_税込金額_100_103("C1", 業種区分.第２業種);
        protected virtual decimal? Calc_Case_511() => Calc_税込金額_100_105("C3", 業種区分.第２業種);
        protected virtual decimal? Calc_Case_512() => Calc_税込金額_100_108("C4", 業種区分.第２業種);
        protected virtual decimal? Calc_Case_523() => Calc_税込金額_100_108("C6", 業種区分.第２業種);
        protected virtual decimal? Calc_Case_524() => Calc_税込金額_100_110("C5", 業種区分.第２業種);
        protected virtual decimal? Calc_Case_513() => SafeSub(
             Table[(short)AuxiliaryCalcItem.事項_503]
            , Table[(short)AuxiliaryCalcItem.事項_510]);
        protected virtual decimal? Calc_Case_514() => SafeSub(
             Table[(short)AuxiliaryCalcItem.事項_506]
            , Table[(short)AuxiliaryCalcItem.事項_511]);
        protected virtual decimal? Calc_Case_515() => SafeSub(
             Table[(short)AuxiliaryCalcItem.事項_509]
            , Table[(short)AuxiliaryCalcItem.事項_512]);
        protected virtual decimal? Calc_Case_525() => SafeSub(
             Table[(short)AuxiliaryCalcItem.事項_519]
            , Table[(short)AuxiliaryCalcItem.事項_523]);
        /// <summary>
        /// The last B-minus-C difference: B5 entry 522 minus C5 entry 524, using plain SafeSub as
        /// in the 300 series.
        /// </summary>
        protected virtual decimal? Calc_Case_526() => SafeSub(
             Table[(short)AuxiliaryCalcItem.事項_522]
            , Table[(short)AuxiliaryCalcItem.事項_524]);
    }
}
