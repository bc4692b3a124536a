/*
 * Named short constants that key the calculation table for each row (①–⑯) and column of the two
 * schedules. Each row group has one constant per column that the row uses. The numbers do not
 * follow column order; for example, X is often larger than D, E and F. Code must use the constants
 * by name and never work out a key from another key.
 */
namespace TaxCalcTool
{
    /// <summary>
    /// 付表１－（１）・付表１－（２）の行（欄）ごとの計算用テーブルのキー。
    /// </summary>
    /// <remarks>
    /// 列は A = 税率3%適用分、B = 税率4%適用分、C = 税率6.3%適用分、X = 旧税率分小計（A～C）、
    /// D = 税率6.24%適用分、E = 税率7.8%適用分、F = 合計（X～E）。
    /// 地方消費税の欄（⑪～⑮）の E は 6.24%・7.8% の合算です。
    /// </remarks>
    internal static class RowItem
    {
        // ① 課税標準額
        public const short 付表１_課税標準額_A = 501;
        /// <summary>
        /// Within ① the numbers rise by uneven steps (501, 505, 511), so a neighbouring column
        /// cannot be found by adding a fixed offset.
        /// </summary>
        public const short 付表１_課税標準額_B = 505;
        public const short 付表１_課税標準額_C = 511;
        public const short 付表１_課税標準額_X = 531;
        /// <summary>
        /// D and E are numbered below X even though X comes before them in the column order given
        /// in the remarks.
        /// </summary>
        public const short 付表１_課税標準額_D = 519;
        public const short 付表１_課税標準額_E = 525;
        /// <summary>
        /// F sits between C and D in value; sorting these keys numerically does not give column
        /// order.
        /// </summary>
        public const short 付表１_課税標準額_F = 517;
        // ①-1 課税資産の譲渡等の対価の額
        public const short 付表１_課税資産の譲渡等の対価の額_A = 2401;
        public const short 付表１_課税資産の譲渡等の対価の額_B = 2402;
        public const short 付表１_課税資産の譲渡等の対価の額_C = 2403;
        public const short 付表１_課税資産の譲渡等の対価の額_X = 2411;
        public const short 付表１_課税資産の譲渡等の対価の額_D = 2409;
        public const short 付表１_課税資産の譲渡等の対価の額_E = 2410;
        public const short 付表１_課税資産の譲渡等の対価の額_F = 2404;
        // ①-2 特定課税仕入れに係る支払対価の額
        public const short 付表１_特定課税仕入れに係る支払対価の額_C = 401;
        public const short 付表１_特定課税仕入れに係る支払対価の額_X = 414;
        public const short 付表１_特定課税仕入れに係る支払対価の額_E = 407;
        public const short 付表１_特定課税仕入れに係る支払対価の額_F = 2302;
        // ② 消費税額
        public const short 付表１_消費税額_A = 504;
        public const short 付表１_消費税額_B = 508;
        public const short 付表１_消費税額_C = 516;
        public const short 付表１_消費税額_X = 532;
        public const short 付表１_消費税額_D = 522;
        public const short 付表１_消費税額_E = 530;
        public const short 付表１_消費税額_F = 518;
        // ③ 控除過大調整税額
        public const short 付表１_控除過大調整税額_A = 1712;
        public const short 付表１_控除過大調整税額_B = 1713;
        public const short 付表１_控除過大調整税額_C = 1714;
        public const short 付表１_控除過大調整税額_X = 1726;
        public const short 付表１_控除過大調整税額_D = 1724;
        public const short 付表１_控除過大調整税額_E = 1725;
        public const short 付表１_控除過大調整税額_F = 1715;
        // ④ 控除対象仕入税額
        public const short 付表１_控除対象仕入税額_A = 1704;
        public const short 付表１_控除対象仕入税額_B = 1705;
        public const short 付表１_控除対象仕入税額_C = 1706;
        public const short 付表１_控除対象仕入税額_X = 1720;
        public const short 付表１_控除対象仕入税額_D = 1718;
        public const short 付表１_控除対象仕入税額_E = 1719;
        public const short 付表１_控除対象仕入税額_F = 1707;
        // ⑤ 返還等対価に係る税額
        public const short 付表１_返還等対価に係る税額_A = 601;
        public const short 付表１_返還等対価に係る税額_B = 602;
        public const short 付表１_返還等対価に係る税額_C = 603;
        public const short 付表１_返還等対価に係る税額_X = 607;
        public const short 付表１_返還等対価に係る税額_D = 605;
        public const short 付表１_返還等対価に係る税額_E = 606;
        public const short 付表１_返還等対価に係る税額_F = 604;
        // ⑤-1 売上げの返還等対価に係る税額
        public const short 付表１_売上げの返還等対価に係る税額_A = 2405;
        public const short 付表１_売上げの返還等対価に係る税額_B = 2406;
        public const short 付表１_売上げの返還等対価に係る税額_C = 2407;
        public const short 付表１_売上げの返還等対価に係る税額_X = 2414;
        public const short 付表１_売上げの返還等対価に係る税額_D = 2412;
        public const short 付表１_売上げの返還等対価に係る税額_E = 2413;
        public const short 付表１_売上げの返還等対価に係る税額_F = 2408;
        // ⑤-2 特定課税仕入れの返還等対価に係る税額
        public const short 付表１_特定課税仕入れの返還等対価に係る税額_X = 404;
        public const short 付表１_特定課税仕入れの返還等対価に係る税額_E = 410;
        public const short 付表１_特定課税仕入れの返還等対価に係る税額_F = 415;
        // ⑥ 貸倒れに係る税額
        public const short 付表１_貸倒れに係る税額_A = 201;
        public const short 付表１_貸倒れに係る税額_B = 202;
        public const short 付表１_貸倒れに係る税額_C = 203;
        public const short 付表１_貸倒れに係る税額_X = 211;
        public const short 付表１_貸倒れに係る税額_D = 209;
        public const short 付表１_貸倒れに係る税額_E = 210;
        public const short 付表１_貸倒れに係る税額_F = 204;
        // ⑦ 控除税額小計
        public const short 付表１_控除税額小計_A = 1801;
        public const short 付表１_控除税額小計_B = 1802;
        public const short 付表１_控除税額小計_C = 1803;
        public const short 付表１_控除税額小計_X = 1807;
        public const short 付表１_控除税額小計_D = 1805;
        public const short 付表１_控除税額小計_E = 1806;
        public const short 付表１_控除税額小計_F = 1804;
        // ⑧ 控除不足還付税額
        public const short 付表１_控除不足還付税額_A = 1904;
        public const short 付表１_控除不足還付税額_B = 1905;
        public const short 付表１_控除不足還付税額_C = 1906;
        public const short 付表１_控除不足還付税額_X = 1917;
        public const short 付表１_控除不足還付税額_D = 1915;
        public const short 付表１_控除不足還付税額_E = 1916;
        public const short 付表１_控除不足還付税額_F = 1907;
        // ⑨ 差引税額
        public const short 付表１_差引税額_A = 1908;
        public const short 付表１_差引税額_B = 1909;
        public const short 付表１_差引税額_C = 1910;
        public const short 付表１_差引税額_X = 1920;
        public const short 付表１_差引税額_D = 1918;
        public const short 付表１_差引税額_E = 1919;
        public const short 付表１_差引税額_F = 1911;
        // ⑩ 合計差引税額
        public const short 付表１_合計差引税額_F = 1912;
        // ⑪ 地方消費税_控除不足還付税額
        public const short 付表１_地方消費税_控除不足還付税額_B = 2001;
        public const short 付表１_地方消費税_控除不足還付税額_C = 2002;
        public const short 付表１_地方消費税_控除不足還付税額_X = 2016;
        public const short 付表１_地方消費税_控除不足還付税額_E = 2015;
        public const short 付表１_地方消費税_控除不足還付税額_F = 2003;
        // ⑫ 地方消費税_差引税額
        public const short 付表１_地方消費税_差引税額_B = 2004;
        public const short 付表１_地方消費税_差引税額_C = 2005;
        public const short 付表１_地方消費税_差引税額_X = 2018;
        public const short 付表１_地方消費税_差引税額_E = 2017;
        public const short 付表１_地方消費税_差引税額_F = 2006;
        // ⑬ 合計差引地方消費税の課税標準となる消費税額
        public const short 付表１_合計差引地方消費税の課税標準となる消費税額_B = 2019;
        public const short 付表１_合計差引地方消費税の課税標準となる消費税額_C = 2020;
        public const short 付表１_合計差引地方消費税の課税標準となる消費税額_X = 2022;
        public const short 付表１_合計差引地方消費税の課税標準となる消費税額_E = 2021;
        public const short 付表１_合計差引地方消費税の課税標準となる消費税額_F = 2007;
        // ⑭ 譲渡割額_還付額
        public const short 付表１_譲渡割額_還付額_B = 2008;
        public const short 付表１_譲渡割額_還付額_C = 2009;
        public const short 付表１_譲渡割額_還付額_X = 2024;
        public const short 付表１_譲渡割額_還付額_E = 2023;
        public const short 付表１_譲渡割額_還付額_F = 2010;
        // ⑮ 譲渡割額_納税額
        public const short 付表１_譲渡割額_納税額_B = 2011;
        public const short 付表１_譲渡割額_納税額_C = 2012;
        public const short 付表１_譲渡割額_納税額_X = 2026;
        public const short 付表１_譲渡割額_納税額_E = 2025;
        public const short 付表１_譲渡割額_納税額_F = 2013;
        // ⑯ 合計差引譲渡割額
        public const short 付表１_合計差引譲渡割額_F = 2014;
    }
}
