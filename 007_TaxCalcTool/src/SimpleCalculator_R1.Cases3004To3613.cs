/*
 * Maps each case number to a nullable decimal by passing fixed integer arguments to one of four
 * shared helpers. 金額が存在するものがあればその金額_全てに存在しない場合はnull takes six keys. Get2291Data takes either a
 * list of ValueAndTableKey pairs or a single pair. Calc_課税売上高or消費税額 and Calc_売上割合_調整あり each take
 * one key. No case method reads or writes a field or calls another case, so this code fixes no
 * order among them, and each call rebuilds its arguments from literals. Every case is protected
 * virtual, so a subclass can change one case's keys without touching the others. The keys follow
 * regular arithmetic runs, which are the quickest check when a case is added or edited.
 */
using System.Collections.Generic;

namespace TaxCalcTool
{
	internal partial class SimpleCalculator_R1 : CalculatorBase
	{
		/// <summary>
		/// The six keys run from 1926 to 1941 in steps of 3. Calc_Case_3007 uses the same run
		/// shifted up by one (1927 to 1942), so change the two cases together, position by
		/// position.
		/// </summary>
		protected virtual decimal? Calc_Case_3006()
		{
			return 金額が存在するものがあればその金額_全てに存在しない場合はnull( 1926, 1929, 1932, 1935, 1938, 1941 );
		}

		/// <summary>
		/// This case steps its six keys by 4 (1904, 1908, ... 1924), not by 3 as in Calc_Case_3006
		/// and Calc_Case_3007. Copying the stride from those cases for a similar case would give
		/// the wrong keys.
		/// </summary>
		protected virtual decimal? Calc_Case_3004()
		{
			return 金額が存在するものがあればその金額_全てに存在しない場合はnull( 1904, 1908, 1912, 1916, 1920, 1924 );
		}

		/// <summary>
		/// Each key is exactly one more than the key in the same position of Calc_Case_3006. For
		/// example, its third key 1933 pairs with 1932 there.
		/// </summary>
		protected virtual decimal? Calc_Case_3007()
		{
			return 金額が存在するものがあればその金額_全てに存在しない場合はnull( 1927, 1930, 1933, 1936, 1939, 1942 );
		}

		/// <summary>
		/// The list pairs first values 11 through 16, in order, with second values that rise by 4.
		/// Calc_Case_3101 to Calc_Case_3104 start at 2101, 2102, 2103 and 2104, so the four cases
		/// interleave and together cover 2101 to 2124 with no value repeated.
		/// </summary>
		protected virtual decimal? Calc_Case_3101()
		{
			return Get2291Data(
			new List<ValueAndTableKey>()
			{
				new ValueAndTableKey( 11, 2101 ),
				new ValueAndTableKey( 12, 2105 ),
				new ValueAndTableKey( 13, 2109 ),
				new ValueAndTableKey( 14, 2113 ),
				new ValueAndTableKey( 15, 2117 ),
				new ValueAndTableKey( 16, 2121 ),
			});
		}

		/// <summary>
		/// Offset by one from Calc_Case_3101 in every position. For instance, first value 13 pairs
		/// with 2110 here and with 2109 there.
		/// </summary>
		protected virtual decimal? Calc_Case_3102()
		{
			return Get2291Data(
			new List<ValueAndTableKey>()
			{
				new ValueAndTableKey( 11, 2102 ),
				new ValueAndTableKey( 12, 2106 ),
				new ValueAndTableKey( 13, 2110 ),
				new ValueAndTableKey( 14, 2114 ),
				new ValueAndTableKey( 15, 2118 ),
				new ValueAndTableKey( 16, 2122 ),
			});
		}

		protected virtual decimal? Calc_Case_3103()
		{
			return Get2291Data(
			new List<ValueAndTableKey>()
			{
				new ValueAndTableKey( 11, 2103 ),
				new ValueAndTableKey( 12, 2107 ),
				new ValueAndTableKey( 13, 2111 ),
				new ValueAndTableKey( 14, 2115 ),
				new ValueAndTableKey( 15, 2119 ),
				new ValueAndTableKey( 16, 2123 ),
			});
		}

		/// <summary>
		/// Calc_Case_3105 to Calc_Case_3107 form a second interleaved set whose second values step
		/// by 3 instead of 4. Starting at 2125, 2126 and 2127, they cover 2125 to 2142, carrying on
		/// directly after the 2124 where Calc_Case_3104 ends.
		/// </summary>
		protected virtual decimal? Calc_Case_3105()
		{
			return Get2291Data(
			new List<ValueAndTableKey>()
			{
				new ValueAndTableKey( 11, 2125 ),
				new ValueAndTableKey( 12, 2128 ),
				new ValueAndTableKey( 13, 2131 ),
				new ValueAndTableKey( 14, 2134 ),
				new ValueAndTableKey( 15, 2137 ),
				new ValueAndTableKey( 16, 2140 ),
			});
		}

		protected virtual decimal? Calc_Case_3106()
		{
			return Get2291Data(
			new List<ValueAndTableKey>()
			{
				new ValueAndTableKey( 11, 2126 ),
				new ValueAndTableKey( 12, 2129 ),
				new ValueAndTableKey( 13, 2132 ),
				new ValueAndTableKey( 14, 2135 ),
				new ValueAndTableKey( 15, 2138 ),
				new ValueAndTableKey( 16, 2141 ),
			});
		}

		/// <summary>
		/// Although declared after Calc_Case_3106, this case belongs to the step-4 set. Its values
		/// 2104 to 2124 complete that set, so keep its stride at 4 if it is moved.
		/// </summary>
		protected virtual decimal? Calc_Case_3104()
		{
			return Get2291Data(
			new List<ValueAndTableKey>()
			{
				new ValueAndTableKey( 11, 2104 ),
				new ValueAndTableKey( 12, 2108 ),
				new ValueAndTableKey( 13, 2112 ),
				new ValueAndTableKey( 14, 2116 ),
				new ValueAndTableKey( 15, 2120 ),
				new ValueAndTableKey( 16, 2124 ),
			});
		}

		protected virtual decimal? Calc_Case_3107()
		{
			return Get2291Data(
			new List<ValueAndTableKey>()
			{
				new ValueAndTableKey( 11, 2127 ),
				new ValueAndTableKey( 12, 2130 ),
				new ValueAndTableKey( 13, 2133 ),
				new ValueAndTableKey( 14, 2136 ),
				new ValueAndTableKey( 15, 2139 ),
				new ValueAndTableKey( 16, 2142 ),
			});
		}

		/// <summary>
		/// From here each case passes a single pair instead of a list. The cases come in runs of
		/// seven that share one first value, from 21 up to 35. Within a run, the second value
		/// follows the case number: Calc_Case_31xx uses the case number minus 910 and
		/// Calc_Case_101xx uses the case number minus 100. So 3111 gives 2201 and 10101 gives
		/// 10001.
		/// </summary>
		protected virtual decimal? Calc_Case_3111()
		{
			return Get2291Data( new ValueAndTableKey( 21, 2201 ) );
		}

		protected virtual decimal? Calc_Case_3112()
		{
			return Get2291Data( new ValueAndTableKey( 21, 2202 ) );
		}

		protected virtual decimal? Calc_Case_3113()
		{
			return Get2291Data( new ValueAndTableKey( 21, 2203 ) );
		}

		/// <summary>
		/// Calc_Case_10101 to Calc_Case_10103 sit among the 31xx cases of the same run, giving four
		/// 22xx keys and three 100xx keys under first value 21. Each later run repeats this
		/// four-plus-three shape.
		/// </summary>
		protected virtual decimal? Calc_Case_10101()
		{
			return Get2291Data( new ValueAndTableKey( 21, 10001 ) );
		}

		protected virtual decimal? Calc_Case_10102()
		{
			return Get2291Data( new ValueAndTableKey( 21, 10002 ) );
		}

		protected virtual decimal? Calc_Case_3114()
		{
			return Get2291Data( new ValueAndTableKey( 21, 2204 ) );
		}

		protected virtual decimal? Calc_Case_10103()
		{
			return Get2291Data( new ValueAndTableKey( 21, 10003 ) );
		}

		/// <summary>
		/// The first value rises by one per run while both second-value counts carry on. Run 22
		/// takes 2205 to 2208 and 10004 to 10006, that is, 2201 plus 4 times (first value minus 21)
		/// and 10001 plus 3 times the same difference.
		/// </summary>
		protected virtual decimal? Calc_Case_3115()
		{
			return Get2291Data( new ValueAndTableKey( 22, 2205 ) );
		}

		protected virtual decimal? Calc_Case_3116()
		{
			return Get2291Data( new ValueAndTableKey( 22, 2206 ) );
		}

		protected virtual decimal? Calc_Case_3117()
		{
			return Get2291Data( new ValueAndTableKey( 22, 2207 ) );
		}

		protected virtual decimal? Calc_Case_10104()
		{
			return Get2291Data( new ValueAndTableKey( 22, 10004 ) );
		}

		protected virtual decimal? Calc_Case_10105()
		{
			return Get2291Data( new ValueAndTableKey( 22, 10005 ) );
		}

		protected virtual decimal? Calc_Case_3118()
		{
			return Get2291Data( new ValueAndTableKey( 22, 2208 ) );
		}

		protected virtual decimal? Calc_Case_10106()
		{
			return Get2291Data( new ValueAndTableKey( 22, 10006 ) );
		}

		protected virtual decimal? Calc_Case_3119()
		{
			return Get2291Data( new ValueAndTableKey( 23, 2209 ) );
		}

		protected virtual decimal? Calc_Case_3120()
		{
			return Get2291Data( new ValueAndTableKey( 23, 2210 ) );
		}

		protected virtual decimal? Calc_Case_3121()
		{
			return Get2291Data( new ValueAndTableKey( 23, 2211 ) );
		}

		protected virtual decimal? Calc_Case_10107()
		{
			return Get2291Data( new ValueAndTableKey( 23, 10007 ) );
		}

		protected virtual decimal? Calc_Case_10108()
		{
			return Get2291Data( new ValueAndTableKey( 23, 10008 ) );
		}

		protected virtual decimal? Calc_Case_3122()
		{
			return Get2291Data( new ValueAndTableKey( 23, 2212 ) );
		}

		protected virtual decimal? Calc_Case_10109()
		{
			return Get2291Data( new ValueAndTableKey( 23, 10009 ) );
		}

		protected virtual decimal? Calc_Case_3123()
		{
			return Get2291Data( new ValueAndTableKey( 24, 2213 ) );
		}

		protected virtual decimal? Calc_Case_3124()
		{
			return Get2291Data( new ValueAndTableKey( 24, 2214 ) );
		}

		protected virtual decimal? Calc_Case_3125()
		{
			return Get2291Data( new ValueAndTableKey( 24, 2215 ) );
		}

		protected virtual decimal? Calc_Case_10110()
		{
			return Get2291Data( new ValueAndTableKey( 24, 10010 ) );
		}

		protected virtual decimal? Calc_Case_10111()
		{
			return Get2291Data( new ValueAndTableKey( 24, 10011 ) );
		}

		protected virtual decimal? Calc_Case_3126()
		{
			return Get2291Data( new ValueAndTableKey( 24, 2216 ) );
		}

		protected virtual decimal? Calc_Case_10112()
		{
			return Get2291Data( new ValueAndTableKey( 24, 10012 ) );
		}

		protected virtual decimal? Calc_Case_3127()
		{
			return Get2291Data( new ValueAndTableKey( 25, 2217 ) );
		}

		protected virtual decimal? Calc_Case_3128()
		{
			return Get2291Data( new ValueAndTableKey( 25, 2218 ) );
		}

		protected virtual decimal? Calc_Case_3129()
		{
			return Get2291Data( new ValueAndTableKey( 25, 2219 ) );
		}

		protected virtual decimal? Calc_Case_10113()
		{
			return Get2291Data( new ValueAndTableKey( 25, 10013 ) );
		}

		protected virtual decimal? Calc_Case_10114()
		{
			return Get2291Data( new ValueAndTableKey( 25, 10014 ) );
		}

		protected virtual decimal? Calc_Case_3130()
		{
			return Get2291Data( new ValueAndTableKey( 25, 2220 ) );
		}

		protected virtual decimal? Calc_Case_10115()
		{
			return Get2291Data( new ValueAndTableKey( 25, 10015 ) );
		}

		protected virtual decimal? Calc_Case_3131()
		{
			return Get2291Data( new ValueAndTableKey( 26, 2221 ) );
		}

		protected virtual decimal? Calc_Case_3132()
		{
			return Get2291Data( new ValueAndTableKey( 26, 2222 ) );
		}

		protected virtual decimal? Calc_Case_3133()
		{
			return Get2291Data( new ValueAndTableKey( 26, 2223 ) );
		}

		protected virtual decimal? Calc_Case_10116()
		{
			return Get2291Data( new ValueAndTableKey( 26, 10016 ) );
		}

		protected virtual decimal? Calc_Case_10117()
		{
			return Get2291Data( new ValueAndTableKey( 26, 10017 ) );
		}

		protected virtual decimal? Calc_Case_3134()
		{
			return Get2291Data( new ValueAndTableKey( 26, 2224 ) );
		}

		protected virtual decimal? Calc_Case_10118()
		{
			return Get2291Data( new ValueAndTableKey( 26, 10018 ) );
		}

		protected virtual decimal? Calc_Case_3135()
		{
			return Get2291Data( new ValueAndTableKey( 27, 2225 ) );
		}

		protected virtual decimal? Calc_Case_3136()
		{
			return Get2291Data( new ValueAndTableKey( 27, 2226 ) );
		}

		protected virtual decimal? Calc_Case_3137()
		{
			return Get2291Data( new ValueAndTableKey( 27, 2227 ) );
		}

		protected virtual decimal? Calc_Case_10119()
		{
			return Get2291Data( new ValueAndTableKey( 27, 10019 ) );
		}

		protected virtual decimal? Calc_Case_10120()
		{
			return Get2291Data( new ValueAndTableKey( 27, 10020 ) );
		}

		protected virtual decimal? Calc_Case_3138()
		{
			return Get2291Data( new ValueAndTableKey( 27, 2228 ) );
		}

		protected virtual decimal? Calc_Case_10121()
		{
			return Get2291Data( new ValueAndTableKey( 27, 10021 ) );
		}

		protected virtual decimal? Calc_Case_3139()
		{
			return Get2291Data( new ValueAndTableKey( 28, 2229 ) );
		}

		protected virtual decimal? Calc_Case_3140()
		{
			return Get2291Data( new ValueAndTableKey( 28, 2230 ) );
		}

		protected virtual decimal? Calc_Case_3141()
		{
			return Get2291Data( new ValueAndTableKey( 28, 2231 ) );
		}

		protected virtual decimal? Calc_Case_10122()
		{
			return Get2291Data( new ValueAndTableKey( 28, 10022 ) );
		}

		protected virtual decimal? Calc_Case_10123()
		{
			return Get2291Data( new ValueAndTableKey( 28, 10023 ) );
		}

		protected virtual decimal? Calc_Case_3142()
		{
			return Get2291Data( new ValueAndTableKey( 28, 2232 ) );
		}

		protected virtual decimal? Calc_Case_10124()
		{
			return Get2291Data( new ValueAndTableKey( 28, 10024 ) );
		}

		protected virtual decimal? Calc_Case_3143()
		{
			return Get2291Data( new ValueAndTableKey( 29, 2233 ) );
		}

		protected virtual decimal? Calc_Case_3144()
		{
			return Get2291Data( new ValueAndTableKey( 29, 2234 ) );
		}

		protected virtual decimal? Calc_Case_3145()
		{
			return Get2291Data( new ValueAndTableKey( 29, 2235 ) );
		}

		protected virtual decimal? Calc_Case_10125()
		{
			return Get2291Data( new ValueAndTableKey( 29, 10025 ) );
		}

		protected virtual decimal? Calc_Case_10126()
		{
			return Get2291Data( new ValueAndTableKey( 29, 10026 ) );
		}

		protected virtual decimal? Calc_Case_3146()
		{
			return Get2291Data( new ValueAndTableKey( 29, 2236 ) );
		}

		protected virtual decimal? Calc_Case_10127()
		{
			return Get2291Data( new ValueAndTableKey( 29, 10027 ) );
		}

		/// <summary>
		/// Worked example for run 30: the difference from 21 is 9. The 22xx keys therefore start at
		/// 2201 + 4 × 9 = 2237 and the 100xx keys at 10001 + 3 × 9 = 10028. This matches
		/// Calc_Case_3147 to Calc_Case_3150 (2237 to 2240) and Calc_Case_10128 to Calc_Case_10130
		/// (10028 to 10030).
		/// </summary>
		protected virtual decimal? Calc_Case_3147()
		{
			return Get2291Data( new ValueAndTableKey( 30, 2237 ) );
		}

		protected virtual decimal? Calc_Case_3148()
		{
			return Get2291Data( new ValueAndTableKey( 30, 2238 ) );
		}

		protected virtual decimal? Calc_Case_3149()
		{
			return Get2291Data( new ValueAndTableKey( 30, 2239 ) );
		}

		protected virtual decimal? Calc_Case_10128()
		{
			return Get2291Data( new ValueAndTableKey( 30, 10028 ) );
		}

		protected virtual decimal? Calc_Case_10129()
		{
			return Get2291Data( new ValueAndTableKey( 30, 10029 ) );
		}

		protected virtual decimal? Calc_Case_3150()
		{
			return Get2291Data( new ValueAndTableKey( 30, 2240 ) );
		}

		protected virtual decimal? Calc_Case_10130()
		{
			return Get2291Data( new ValueAndTableKey( 30, 10030 ) );
		}

		protected virtual decimal? Calc_Case_3151()
		{
			return Get2291Data( new ValueAndTableKey( 31, 2241 ) );
		}

		protected virtual decimal? Calc_Case_3152()
		{
			return Get2291Data( new ValueAndTableKey( 31, 2242 ) );
		}

		protected virtual decimal? Calc_Case_3153()
		{
			return Get2291Data( new ValueAndTableKey( 31, 2243 ) );
		}

		protected virtual decimal? Calc_Case_10131()
		{
			return Get2291Data( new ValueAndTableKey( 31, 10031 ) );
		}

		protected virtual decimal? Calc_Case_10132()
		{
			return Get2291Data( new ValueAndTableKey( 31, 10032 ) );
		}

		protected virtual decimal? Calc_Case_3154()
		{
			return Get2291Data( new ValueAndTableKey( 31, 2244 ) );
		}

		protected virtual decimal? Calc_Case_10133()
		{
			return Get2291Data( new ValueAndTableKey( 31, 10033 ) );
		}

		protected virtual decimal? Calc_Case_3155()
		{
			return Get2291Data( new ValueAndTableKey( 32, 2245 ) );
		}

		protected virtual decimal? Calc_Case_3156()
		{
			return Get2291Data( new ValueAndTableKey( 32, 2246 ) );
		}

		protected virtual decimal? Calc_Case_3157()
		{
			return Get2291Data( new ValueAndTableKey( 32, 2247 ) );
		}

		protected virtual decimal? Calc_Case_10134()
		{
			return Get2291Data( new ValueAndTableKey( 32, 10034 ) );
		}

		protected virtual decimal? Calc_Case_10135()
		{
			return Get2291Data( new ValueAndTableKey( 32, 10035 ) );
		}

		protected virtual decimal? Calc_Case_3158()
		{
			return Get2291Data( new ValueAndTableKey( 32, 2248 ) );
		}

		protected virtual decimal? Calc_Case_10136()
		{
			return Get2291Data( new ValueAndTableKey( 32, 10036 ) );
		}

		protected virtual decimal? Calc_Case_3159()
		{
			return Get2291Data( new ValueAndTableKey( 33, 2249 ) );
		}

		protected virtual decimal? Calc_Case_3160()
		{
			return Get2291Data( new ValueAndTableKey( 33, 2250 ) );
		}

		protected virtual decimal? Calc_Case_3161()
		{
			return Get2291Data( new ValueAndTableKey( 33, 2251 ) );
		}

		protected virtual decimal? Calc_Case_10137()
		{
			return Get2291Data( new ValueAndTableKey( 33, 10037 ) );
		}

		protected virtual decimal? Calc_Case_10138()
		{
			return Get2291Data( new ValueAndTableKey( 33, 10038 ) );
		}

		protected virtual decimal? Calc_Case_3162()
		{
			return Get2291Data( new ValueAndTableKey( 33, 2252 ) );
		}

		protected virtual decimal? Calc_Case_10139()
		{
			return Get2291Data( new ValueAndTableKey( 33, 10039 ) );
		}

		protected virtual decimal? Calc_Case_3163()
		{
			return Get2291Data( new ValueAndTableKey( 34, 2253 ) );
		}

		protected virtual decimal? Calc_Case_3164()
		{
			return Get2291Data( new ValueAndTableKey( 34, 2254 ) );
		}

		protected virtual decimal? Calc_Case_3165()
		{
			return Get2291Data( new ValueAndTableKey( 34, 2255 ) );
		}

		protected virtual decimal? Calc_Case_10140()
		{
			return Get2291Data( new ValueAndTableKey( 34, 10040 ) );
		}

		protected virtual decimal? Calc_Case_10141()
		{
			return Get2291Data( new ValueAndTableKey( 34, 10041 ) );
		}

		protected virtual decimal? Calc_Case_3166()
		{
			return Get2291Data( new ValueAndTableKey( 34, 2256 ) );
		}

		protected virtual decimal? Calc_Case_10142()
		{
			return Get2291Data( new ValueAndTableKey( 34, 10042 ) );
		}

		protected virtual decimal? Calc_Case_3167()
		{
			return Get2291Data( new ValueAndTableKey( 35, 2257 ) );
		}

		protected virtual decimal? Calc_Case_3168()
		{
			return Get2291Data( new ValueAndTableKey( 35, 2258 ) );
		}

		protected virtual decimal? Calc_Case_3169()
		{
			return Get2291Data( new ValueAndTableKey( 35, 2259 ) );
		}

		protected virtual decimal? Calc_Case_10143()
		{
			return Get2291Data( new ValueAndTableKey( 35, 10043 ) );
		}

		protected virtual decimal? Calc_Case_10144()
		{
			return Get2291Data( new ValueAndTableKey( 35, 10044 ) );
		}

		protected virtual decimal? Calc_Case_3170()
		{
			return Get2291Data( new ValueAndTableKey( 35, 2260 ) );
		}

		/// <summary>
		/// Last of the single-pair runs: first value 35 gives 2257 to 2260 and 10043 to 10045, the
		/// highest second values these cases pass to Get2291Data.
		/// </summary>
		protected virtual decimal? Calc_Case_10145()
		{
			return Get2291Data( new ValueAndTableKey( 35, 10045 ) );
		}

	
		/// <summary>
		/// From here most cases pass one key to Calc_課税売上高or消費税額, and the key is not a fixed offset
		/// from the case number. In this first group of seven, the declaration order follows the
		/// keys (1501, 1502, 1503, 1506, 1507, 1511, 1512) while the case numbers jump. For
		/// example, Calc_Case_3209 takes 1506 and Calc_Case_3204 takes 1511.
		/// </summary>
		protected virtual decimal? Calc_Case_3201()
		{
			return Calc_課税売上高or消費税額( 1501 );
		}

		protected virtual decimal? Calc_Case_3202()
		{
			return Calc_課税売上高or消費税額( 1502 );
		}

		protected virtual decimal? Calc_Case_3203()
		{
			return Calc_課税売上高or消費税額( 1503 );
		}

		protected virtual decimal? Calc_Case_3209()
		{
			return Calc_課税売上高or消費税額( 1506 );
		}

		protected virtual decimal? Calc_Case_3210()
		{
			return Calc_課税売上高or消費税額( 1507 );
		}

		protected virtual decimal? Calc_Case_3204()
		{
			return Calc_課税売上高or消費税額( 1511 );
		}

		protected virtual decimal? Calc_Case_3211()
		{
			return Calc_課税売上高or消費税額( 1512 );
		}

		/// <summary>
		/// Keys 1801 to 1807 go to Calc_Case_3205 to Calc_Case_3208 and Calc_Case_3212 to
		/// Calc_Case_3214. Here the declaration order does not follow the keys: 1805 and 1806 are
		/// declared before 1804, so check each mapping on its own.
		/// </summary>
		protected virtual decimal? Calc_Case_3205()
		{
			return Calc_課税売上高or消費税額( 1801 );
		}

		protected virtual decimal? Calc_Case_3206()
		{
			return Calc_課税売上高or消費税額( 1802 );
		}

		protected virtual decimal? Calc_Case_3207()
		{
			return Calc_課税売上高or消費税額( 1803 );
		}

		protected virtual decimal? Calc_Case_3212()
		{
			return Calc_課税売上高or消費税額( 1805 );
		}

		protected virtual decimal? Calc_Case_3213()
		{
			return Calc_課税売上高or消費税額( 1806 );
		}

		protected virtual decimal? Calc_Case_3208()
		{
			return Calc_課税売上高or消費税額( 1804 );
		}

		protected virtual decimal? Calc_Case_3214()
		{
			return Calc_課税売上高or消費税額( 1807 );
		}

		/// <summary>
		/// Calc_Case_3301 to Calc_Case_3315 fall into two blocks whose keys have hundreds digits 3
		/// and 4. Each block uses the endings 13, 14, 15, 25, 26, 16 and 27 in declaration order,
		/// so 3301 gets 313 and 3310 gets 325.
		/// </summary>
		protected virtual decimal? Calc_Case_3301()
		{
			return Calc_課税売上高or消費税額( 313 );
		}

		protected virtual decimal? Calc_Case_3302()
		{
			return Calc_課税売上高or消費税額( 314 );
		}

		protected virtual decimal? Calc_Case_3303()
		{
			return Calc_課税売上高or消費税額( 315 );
		}

		protected virtual decimal? Calc_Case_3310()
		{
			return Calc_課税売上高or消費税額( 325 );
		}

		protected virtual decimal? Calc_Case_3311()
		{
			return Calc_課税売上高or消費税額( 326 );
		}

		protected virtual decimal? Calc_Case_3304()
		{
			return Calc_課税売上高or消費税額( 316 );
		}

		protected virtual decimal? Calc_Case_3312()
		{
			return Calc_課税売上高or消費税額( 327 );
		}

		/// <summary>
		/// The case ending in 05 in each of the 33xx to 36xx series calls Calc_売上割合_調整あり instead of
		/// Calc_課税売上高or消費税額. Its key rises 1701, 1702, 1703, 1704 as the series goes from 33xx to
		/// 36xx.
		/// </summary>
		protected virtual decimal? Calc_Case_3305()
		{
			return Calc_売上割合_調整あり( 1701 );
		}

		/// <summary>
		/// Second block of the 33xx series, with hundreds digit 4 and the same endings. That gives
		/// 413, 414 and 415, then 425 and 426 for Calc_Case_3313 and Calc_Case_3314, then 416 and
		/// 427.
		/// </summary>
		protected virtual decimal? Calc_Case_3306()
		{
			return Calc_課税売上高or消費税額( 413 );
		}

		protected virtual decimal? Calc_Case_3307()
		{
			return Calc_課税売上高or消費税額( 414 );
		}

		protected virtual decimal? Calc_Case_3308()
		{
			return Calc_課税売上高or消費税額( 415 );
		}

		protected virtual decimal? Calc_Case_3313()
		{
			return Calc_課税売上高or消費税額( 425 );
		}

		protected virtual decimal? Calc_Case_3314()
		{
			return Calc_課税売上高or消費税額( 426 );
		}

		protected virtual decimal? Calc_Case_3309()
		{
			return Calc_課税売上高or消費税額( 416 );
		}

		protected virtual decimal? Calc_Case_3315()
		{
			return Calc_課税売上高or消費税額( 427 );
		}

		/// <summary>
		/// The 34xx series repeats the 33xx layout with hundreds digits 5 and 6, so each key is 200
		/// higher than the key in the same position in 33xx. For example, Calc_Case_3401 takes 513
		/// where Calc_Case_3301 takes 313.
		/// </summary>
		protected virtual decimal? Calc_Case_3401()
		{
			return Calc_課税売上高or消費税額( 513 );
		}

		protected virtual decimal? Calc_Case_3402()
		{
			return Calc_課税売上高or消費税額( 514 );
		}

		protected virtual decimal? Calc_Case_3403()
		{
			return Calc_課税売上高or消費税額( 515 );
		}

		protected virtual decimal? Calc_Case_3410()
		{
			return Calc_課税売上高or消費税額( 525 );
		}

		protected virtual decimal? Calc_Case_3411()
		{
			return Calc_課税売上高or消費税額( 526 );
		}

		protected virtual decimal? Calc_Case_3404()
		{
			return Calc_課税売上高or消費税額( 516 );
		}

		protected virtual decimal? Calc_Case_3412()
		{
			return Calc_課税売上高or消費税額( 527 );
		}

		/// <summary>
		/// Same position as Calc_Case_3305 in the previous series, with the key advanced by one to
		/// 1702.
		/// </summary>
		protected virtual decimal? Calc_Case_3405()
		{
			return Calc_売上割合_調整あり( 1702 );
		}

		protected virtual decimal? Calc_Case_3406()
		{
			return Calc_課税売上高or消費税額( 613 );
		}

		protected virtual decimal? Calc_Case_3407()
		{
			return Calc_課税売上高or消費税額( 614 );
		}

		protected virtual decimal? Calc_Case_3408()
		{
			return Calc_課税売上高or消費税額( 615 );
		}

		protected virtual decimal? Calc_Case_3413()
		{
			return Calc_課税売上高or消費税額( 625 );
		}

		protected virtual decimal? Calc_Case_3414()
		{
			return Calc_課税売上高or消費税額( 626 );
		}

		protected virtual decimal? Calc_Case_3409()
		{
			return Calc_課税売上高or消費税額( 616 );
		}

		protected virtual decimal? Calc_Case_3415()
		{
			return Calc_課税売上高or消費税額( 627 );
		}

		/// <summary>
		/// The 35xx series shifts the keys by another 200 (hundreds digits 7 and 8), so
		/// Calc_Case_3510 takes 725 where Calc_Case_3410 takes 525.
		/// </summary>
		protected virtual decimal? Calc_Case_3501()
		{
			return Calc_課税売上高or消費税額( 713 );
		}

		protected virtual decimal? Calc_Case_3502()
		{
			return Calc_課税売上高or消費税額( 714 );
		}

		protected virtual decimal? Calc_Case_3503()
		{
			return Calc_課税売上高or消費税額( 715 );
		}

		protected virtual decimal? Calc_Case_3510()
		{
			return Calc_課税売上高or消費税額( 725 );
		}

		protected virtual decimal? Calc_Case_3511()
		{
			return Calc_課税売上高or消費税額( 726 );
		}

		protected virtual decimal? Calc_Case_3504()
		{
			return Calc_課税売上高or消費税額( 716 );
		}

		protected virtual decimal? Calc_Case_3512()
		{
			return Calc_課税売上高or消費税額( 727 );
		}

		protected virtual decimal? Calc_Case_3505()
		{
			return Calc_売上割合_調整あり( 1703 );
		}

		protected virtual decimal? Calc_Case_3506()
		{
			return Calc_課税売上高or消費税額( 813 );
		}

		protected virtual decimal? Calc_Case_3507()
		{
			return Calc_課税売上高or消費税額( 814 );
		}

		protected virtual decimal? Calc_Case_3508()
		{
			return Calc_課税売上高or消費税額( 815 );
		}

		protected virtual decimal? Calc_Case_3513()
		{
			return Calc_課税売上高or消費税額( 825 );
		}

		protected virtual decimal? Calc_Case_3514()
		{
			return Calc_課税売上高or消費税額( 826 );
		}

		protected virtual decimal? Calc_Case_3509()
		{
			return Calc_課税売上高or消費税額( 816 );
		}

		protected virtual decimal? Calc_Case_3515()
		{
			return Calc_課税売上高or消費税額( 827 );
		}

		/// <summary>
		/// The 36xx series uses hundreds digits 9 and 10. Keys in its second block therefore have
		/// four digits, from 1013 onward, while the endings 13, 14, 15, 25 and so on stay the same.
		/// </summary>
		protected virtual decimal? Calc_Case_3601()
		{
			return Calc_課税売上高or消費税額( 913 );
		}

		protected virtual decimal? Calc_Case_3602()
		{
			return Calc_課税売上高or消費税額( 914 );
		}

		protected virtual decimal? Calc_Case_3603()
		{
			return Calc_課税売上高or消費税額( 915 );
		}

		protected virtual decimal? Calc_Case_3610()
		{
			return Calc_課税売上高or消費税額( 925 );
		}

		protected virtual decimal? Calc_Case_3611()
		{
			return Calc_課税売上高or消費税額( 926 );
		}

		protected virtual decimal? Calc_Case_3604()
		{
			return Calc_課税売上高or消費税額( 916 );
		}

		protected virtual decimal? Calc_Case_3612()
		{
			return Calc_課税売上高or消費税額( 927 );
		}

		protected virtual decimal? Calc_Case_3605()
		{
			return Calc_売上割合_調整あり( 1704 );
		}

		protected virtual decimal? Calc_Case_3606()
		{
			return Calc_課税売上高or消費税額( 1013 );
		}

		protected virtual decimal? Calc_Case_3607()
		{
			return Calc_課税売上高or消費税額( 1014 );
		}

		protected virtual decimal? Calc_Case_3608()
		{
			return Calc_課税売上高or消費税額( 1015 );
		}

		/// <summary>
		/// Gives 1025, ending 25 of the second 36xx block, in the same position as 425 for
		/// Calc_Case_3313 and 825 for Calc_Case_3513.
		/// </summary>
		protected virtual decimal? Calc_Case_3613()
		{
			return Calc_課税売上高or消費税額( 1025 );
		}
	}
}
