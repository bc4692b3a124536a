/*
 * Registers the result items for the two 付表５ forms as fixed, ordered lists of numeric item codes.
 * Each method walks its list once and passes each code to AddResultItem together with a row
 * number, counting from 1, and one 書類種別 value that is the same for the whole method. The place of
 * a call in the list alone decides its row number, so calls can't be reordered without moving
 * every later row. The two lists are built alike: both have 154 calls in groups of the same sizes
 * at the same rows. The code that closes each group in 付表５ー２ opens the matching group in 付表５ー１.
 */
namespace TaxCalcTool
{
    internal partial class SimpleCalculator_R1 : CalculatorBase
    {
        /// <summary>
        /// Makes 154 AddResultItem calls for 書類種別.付表５ー１, rows 1 to 154. Its groups are four codes
        /// long, except rows 25 to 54, which hold six five-code blocks for the 33xx to 38xx codes.
        /// The first code of each group is the code that ends the same rows' group in
        /// AddResult_付表５_２; for example, rows 1 to 4 start with 39, which is row 4 there.
        /// </summary>
        private void AddResult_付表５_１()
        {
            // The postfix increment hands the current value to the call and then raises it, so the
            // first call gets row 1 and the last gets 154. A short holds that count easily.
            short rowno = 1;
            // Held in a local so that every call in the method is tagged with this one form.
            書類種別 form = 書類種別.付表５ー１;

            // Rows 1 to 24 are six groups of four codes; for example, 214, 212, 213 and 208 take
            // rows 5 to 8.
            AddResultItem(rowno++, 39, form);
            AddResultItem(rowno++, 30, form);
            AddResultItem(rowno++, 37, form);
            AddResultItem(rowno++, 23, form);
            // Rows follow call order alone: this call is the fifth, so it gets row 5. Adding,
            // removing or swapping a line here changes the row number of every call after it.
            AddResultItem(rowno++, 214, form);
            AddResultItem(rowno++, 212, form);
            AddResultItem(rowno++, 213, form);
            AddResultItem(rowno++, 208, form);
            AddResultItem(rowno++, 112, form);
            AddResultItem(rowno++, 109, form);
            AddResultItem(rowno++, 111, form);
            AddResultItem(rowno++, 107, form);
            AddResultItem(rowno++, 1607, form);
            AddResultItem(rowno++, 1605, form);
            AddResultItem(rowno++, 1606, form);
            AddResultItem(rowno++, 1604, form);
            AddResultItem(rowno++, 3007, form);
            AddResultItem(rowno++, 3005, form);
            AddResultItem(rowno++, 3006, form);
            AddResultItem(rowno++, 3004, form);
            AddResultItem(rowno++, 3211, form);
            AddResultItem(rowno++, 3209, form);
            AddResultItem(rowno++, 3210, form);
            AddResultItem(rowno++, 3204, form);
            // Rows 25 to 54 are six blocks of five, one for each of the 33xx to 38xx codes. In
            // each block the fifth code, here 3305, is the same code at the same row in
            // AddResult_付表５_２.
            AddResultItem(rowno++, 3312, form);
            AddResultItem(rowno++, 3310, form);
            AddResultItem(rowno++, 3311, form);
            AddResultItem(rowno++, 3304, form);
            AddResultItem(rowno++, 3305, form);
            AddResultItem(rowno++, 3412, form);
            AddResultItem(rowno++, 3410, form);
            AddResultItem(rowno++, 3411, form);
            AddResultItem(rowno++, 3404, form);
            AddResultItem(rowno++, 3405, form);
            AddResultItem(rowno++, 3512, form);
            AddResultItem(rowno++, 3510, form);
            AddResultItem(rowno++, 3511, form);
            AddResultItem(rowno++, 3504, form);
            AddResultItem(rowno++, 3505, form);
            AddResultItem(rowno++, 3612, form);
            AddResultItem(rowno++, 3610, form);
            AddResultItem(rowno++, 3611, form);
            AddResultItem(rowno++, 3604, form);
            AddResultItem(rowno++, 3605, form);
            AddResultItem(rowno++, 3712, form);
            AddResultItem(rowno++, 3710, form);
            AddResultItem(rowno++, 3711, form);
            AddResultItem(rowno++, 3704, form);
            AddResultItem(rowno++, 3705, form);
            AddResultItem(rowno++, 3812, form);
            AddResultItem(rowno++, 3810, form);
            AddResultItem(rowno++, 3811, form);
            AddResultItem(rowno++, 3804, form);
            AddResultItem(rowno++, 3805, form);
            // Rows 55 to 82 go back to groups of four, for the 32xx to 38xx codes in a second
            // series; this first one opens with 3214 at row 55.
            AddResultItem(rowno++, 3214, form);
            AddResultItem(rowno++, 3212, form);
            AddResultItem(rowno++, 3213, form);
            AddResultItem(rowno++, 3208, form);
            AddResultItem(rowno++, 3315, form);
            AddResultItem(rowno++, 3313, form);
            AddResultItem(rowno++, 3314, form);
            AddResultItem(rowno++, 3309, form);
            AddResultItem(rowno++, 3415, form);
            AddResultItem(rowno++, 3413, form);
            AddResultItem(rowno++, 3414, form);
            AddResultItem(rowno++, 3409, form);
            AddResultItem(rowno++, 3515, form);
            AddResultItem(rowno++, 3513, form);
            AddResultItem(rowno++, 3514, form);
            AddResultItem(rowno++, 3509, form);
            AddResultItem(rowno++, 3615, form);
            AddResultItem(rowno++, 3613, form);
            AddResultItem(rowno++, 3614, form);
            AddResultItem(rowno++, 3609, form);
            AddResultItem(rowno++, 3715, form);
            AddResultItem(rowno++, 3713, form);
            AddResultItem(rowno++, 3714, form);
            AddResultItem(rowno++, 3709, form);
            AddResultItem(rowno++, 3815, form);
            AddResultItem(rowno++, 3813, form);
            AddResultItem(rowno++, 3814, form);
            AddResultItem(rowno++, 3809, form);
            // Rows 83 to 86 carry the 20xx group and rows 87 to 90 the 31xx group that opens with
            // 3107.
            AddResultItem(rowno++, 2049, form);
            AddResultItem(rowno++, 2047, form);
            AddResultItem(rowno++, 2048, form);
            AddResultItem(rowno++, 2028, form);
            AddResultItem(rowno++, 3107, form);
            AddResultItem(rowno++, 3105, form);
            AddResultItem(rowno++, 3106, form);
            AddResultItem(rowno++, 3104, form);
            // Rows 91 to 150 are fifteen groups of four. In each, three 10101 to 10145 codes come
            // before one 31xx code that steps by 4, from 3114 to 3170. The 10xxx code that opens
            // each group ends the matching group at the same rows in AddResult_付表５_２.
            AddResultItem(rowno++, 10103, form);
            AddResultItem(rowno++, 10101, form);
            AddResultItem(rowno++, 10102, form);
            AddResultItem(rowno++, 3114, form);
            AddResultItem(rowno++, 10106, form);
            AddResultItem(rowno++, 10104, form);
            AddResultItem(rowno++, 10105, form);
            AddResultItem(rowno++, 3118, form);
            AddResultItem(rowno++, 10109, form);
            AddResultItem(rowno++, 10107, form);
            AddResultItem(rowno++, 10108, form);
            AddResultItem(rowno++, 3122, form);
            AddResultItem(rowno++, 10112, form);
            AddResultItem(rowno++, 10110, form);
            AddResultItem(rowno++, 10111, form);
            AddResultItem(rowno++, 3126, form);
            AddResultItem(rowno++, 10115, form);
            AddResultItem(rowno++, 10113, form);
            AddResultItem(rowno++, 10114, form);
            AddResultItem(rowno++, 3130, form);
            AddResultItem(rowno++, 10118, form);
            AddResultItem(rowno++, 10116, form);
            AddResultItem(rowno++, 10117, form);
            AddResultItem(rowno++, 3134, form);
            AddResultItem(rowno++, 10121, form);
            AddResultItem(rowno++, 10119, form);
            AddResultItem(rowno++, 10120, form);
            AddResultItem(rowno++, 3138, form);
            AddResultItem(rowno++, 10124, form);
            AddResultItem(rowno++, 10122, form);
            AddResultItem(rowno++, 10123, form);
            AddResultItem(rowno++, 3142, form);
            AddResultItem(rowno++, 10127, form);
            AddResultItem(rowno++, 10125, form);
            AddResultItem(rowno++, 10126, form);
            AddResultItem(rowno++, 3146, form);
            AddResultItem(rowno++, 10130, form);
            AddResultItem(rowno++, 10128, form);
            AddResultItem(rowno++, 10129, form);
            AddResultItem(rowno++, 3150, form);
            AddResultItem(rowno++, 10133, form);
            AddResultItem(rowno++, 10131, form);
            AddResultItem(rowno++, 10132, form);
            AddResultItem(rowno++, 3154, form);
            AddResultItem(rowno++, 10136, form);
            AddResultItem(rowno++, 10134, form);
            AddResultItem(rowno++, 10135, form);
            AddResultItem(rowno++, 3158, form);
            AddResultItem(rowno++, 10139, form);
            AddResultItem(rowno++, 10137, form);
            AddResultItem(rowno++, 10138, form);
            AddResultItem(rowno++, 3162, form);
            AddResultItem(rowno++, 10142, form);
            AddResultItem(rowno++, 10140, form);
            AddResultItem(rowno++, 10141, form);
            AddResultItem(rowno++, 3166, form);
            AddResultItem(rowno++, 10145, form);
            AddResultItem(rowno++, 10143, form);
            AddResultItem(rowno++, 10144, form);
            AddResultItem(rowno++, 3170, form);
            // The last group, rows 151 to 154, uses the 23xx codes.
            AddResultItem(rowno++, 2307, form);
            AddResultItem(rowno++, 2305, form);
            AddResultItem(rowno++, 2306, form);
            // Last call of the method, which receives row 154.
            AddResultItem(rowno++, 2304, form);
        }
        /// <summary>
        /// Fills 書類種別.付表５ー２ with 154 calls in the same group sizes and rows as AddResult_付表５_１. In
        /// most groups three codes come first, here 7, 14 and 21, and then the code that opens the
        /// matching group in the other method, here 39. The five-code blocks are the exception, as
        /// noted below.
        /// </summary>
        private void AddResult_付表５_２()
        {
            // Starts at 1 on its own, not going on from the other method's count, so each form's
            // rows run from 1 to 154.
            short rowno = 1;
            // Every call below shares this form value, so these rows differ from 付表５ー１ rows by
            // form even where the codes repeat.
            書類種別 form = 書類種別.付表５ー２;

            // The group that ends with 39 at row 4 lines up with rows 1 to 4 of AddResult_付表５_１,
            // where 39 comes first.
            AddResultItem(rowno++, 7, form);
            AddResultItem(rowno++, 14, form);
            AddResultItem(rowno++, 21, form);
            AddResultItem(rowno++, 39, form);
            AddResultItem(rowno++, 205, form);
            AddResultItem(rowno++, 206, form);
            AddResultItem(rowno++, 207, form);
            AddResultItem(rowno++, 214, form);
            AddResultItem(rowno++, 102, form);
            AddResultItem(rowno++, 104, form);
            AddResultItem(rowno++, 106, form);
            AddResultItem(rowno++, 112, form);
            AddResultItem(rowno++, 1601, form);
            AddResultItem(rowno++, 1602, form);
            AddResultItem(rowno++, 1603, form);
            AddResultItem(rowno++, 1607, form);
            AddResultItem(rowno++, 3001, form);
            AddResultItem(rowno++, 3002, form);
            AddResultItem(rowno++, 3003, form);
            AddResultItem(rowno++, 3007, form);
            AddResultItem(rowno++, 3201, form);
            AddResultItem(rowno++, 3202, form);
            AddResultItem(rowno++, 3203, form);
            AddResultItem(rowno++, 3211, form);
            // In these five-code blocks, rows 25 to 54, the shared code, here 3312, is fourth
            // rather than last. The fifth code, 3305, matches the fifth code of the other method's
            // block.
            AddResultItem(rowno++, 3301, form);
            AddResultItem(rowno++, 3302, form);
            AddResultItem(rowno++, 3303, form);
            AddResultItem(rowno++, 3312, form);
            AddResultItem(rowno++, 3305, form);
            AddResultItem(rowno++, 3401, form);
            AddResultItem(rowno++, 3402, form);
            AddResultItem(rowno++, 3403, form);
            AddResultItem(rowno++, 3412, form);
            AddResultItem(rowno++, 3405, form);
            AddResultItem(rowno++, 3501, form);
            AddResultItem(rowno++, 3502, form);
            AddResultItem(rowno++, 3503, form);
            AddResultItem(rowno++, 3512, form);
            AddResultItem(rowno++, 3505, form);
            AddResultItem(rowno++, 3601, form);
            AddResultItem(rowno++, 3602, form);
            AddResultItem(rowno++, 3603, form);
            AddResultItem(rowno++, 3612, form);
            AddResultItem(rowno++, 3605, form);
            AddResultItem(rowno++, 3701, form);
            AddResultItem(rowno++, 3702, form);
            AddResultItem(rowno++, 3703, form);
            AddResultItem(rowno++, 3712, form);
            AddResultItem(rowno++, 3705, form);
            AddResultItem(rowno++, 3801, form);
            AddResultItem(rowno++, 3802, form);
            AddResultItem(rowno++, 3803, form);
            AddResultItem(rowno++, 3812, form);
            AddResultItem(rowno++, 3805, form);
            // Rows 55 to 82: each group ends with the code that opens the same rows in
            // AddResult_付表５_１; for example, 3214 at row 58 opens row 55 there.
            AddResultItem(rowno++, 3205, form);
            AddResultItem(rowno++, 3206, form);
            AddResultItem(rowno++, 3207, form);
            AddResultItem(rowno++, 3214, form);
            AddResultItem(rowno++, 3306, form);
            AddResultItem(rowno++, 3307, form);
            AddResultItem(rowno++, 3308, form);
            AddResultItem(rowno++, 3315, form);
            AddResultItem(rowno++, 3406, form);
            AddResultItem(rowno++, 3407, form);
            AddResultItem(rowno++, 3408, form);
            AddResultItem(rowno++, 3415, form);
            AddResultItem(rowno++, 3506, form);
            AddResultItem(rowno++, 3507, form);
            AddResultItem(rowno++, 3508, form);
            AddResultItem(rowno++, 3515, form);
            AddResultItem(rowno++, 3606, form);
            AddResultItem(rowno++, 3607, form);
            AddResultItem(rowno++, 3608, form);
            AddResultItem(rowno++, 3615, form);
            AddResultItem(rowno++, 3706, form);
            AddResultItem(rowno++, 3707, form);
            AddResultItem(rowno++, 3708, form);
            AddResultItem(rowno++, 3715, form);
            AddResultItem(rowno++, 3806, form);
            AddResultItem(rowno++, 3807, form);
            AddResultItem(rowno++, 3808, form);
            AddResultItem(rowno++, 3815, form);
            // Rows 83 to 86: 2049 at row 86 is the code AddResult_付表５_１ puts at row 83.
            AddResultItem(rowno++, 2025, form);
            AddResultItem(rowno++, 2026, form);
            AddResultItem(rowno++, 2027, form);
            AddResultItem(rowno++, 2049, form);
            AddResultItem(rowno++, 3101, form);
            AddResultItem(rowno++, 3102, form);
            AddResultItem(rowno++, 3103, form);
            AddResultItem(rowno++, 3107, form);
            // From row 91 each group is three consecutive 31xx codes followed by a 10xxx code that
            // steps by 3, from 10103 to 10145. Each of those codes opens the matching group in
            // AddResult_付表５_１.
            AddResultItem(rowno++, 3111, form);
            AddResultItem(rowno++, 3112, form);
            AddResultItem(rowno++, 3113, form);
            AddResultItem(rowno++, 10103, form);
            AddResultItem(rowno++, 3115, form);
            AddResultItem(rowno++, 3116, form);
            AddResultItem(rowno++, 3117, form);
            AddResultItem(rowno++, 10106, form);
            AddResultItem(rowno++, 3119, form);
            AddResultItem(rowno++, 3120, form);
            AddResultItem(rowno++, 3121, form);
            AddResultItem(rowno++, 10109, form);
            AddResultItem(rowno++, 3123, form);
            AddResultItem(rowno++, 3124, form);
            AddResultItem(rowno++, 3125, form);
            AddResultItem(rowno++, 10112, form);
            AddResultItem(rowno++, 3127, form);
            AddResultItem(rowno++, 3128, form);
            AddResultItem(rowno++, 3129, form);
            AddResultItem(rowno++, 10115, form);
            AddResultItem(rowno++, 3131, form);
            AddResultItem(rowno++, 3132, form);
            AddResultItem(rowno++, 3133, form);
            AddResultItem(rowno++, 10118, form);
            AddResultItem(rowno++, 3135, form);
            AddResultItem(rowno++, 3136, form);
            AddResultItem(rowno++, 3137, form);
            AddResultItem(rowno++, 10121, form);
            AddResultItem(rowno++, 3139, form);
            AddResultItem(rowno++, 3140, form);
            AddResultItem(rowno++, 3141, form);
            AddResultItem(rowno++, 10124, form);
            AddResultItem(rowno++, 3143, form);
            AddResultItem(rowno++, 3144, form);
            AddResultItem(rowno++, 3145, form);
            AddResultItem(rowno++, 10127, form);
            AddResultItem(rowno++, 3147, form);
            AddResultItem(rowno++, 3148, form);
            AddResultItem(rowno++, 3149, form);
            AddResultItem(rowno++, 10130, form);
            AddResultItem(rowno++, 3151, form);
            AddResultItem(rowno++, 3152, form);
            AddResultItem(rowno++, 3153, form);
            AddResultItem(rowno++, 10133, form);
            AddResultItem(rowno++, 3155, form);
            AddResultItem(rowno++, 3156, form);
            AddResultItem(rowno++, 3157, form);
            AddResultItem(rowno++, 10136, form);
            AddResultItem(rowno++, 3159, form);
            AddResultItem(rowno++, 3160, form);
            AddResultItem(rowno++, 3161, form);
            AddResultItem(rowno++, 10139, form);
            AddResultItem(rowno++, 3163, form);
            AddResultItem(rowno++, 3164, form);
            AddResultItem(rowno++, 3165, form);
            AddResultItem(rowno++, 10142, form);
            AddResultItem(rowno++, 3167, form);
            AddResultItem(rowno++, 3168, form);
            AddResultItem(rowno++, 3169, form);
            AddResultItem(rowno++, 10145, form);
            // The last group, rows 151 to 154, ends with 2307, which opens row 151 of
            // AddResult_付表５_１.
            AddResultItem(rowno++, 2301, form);
            AddResultItem(rowno++, 2302, form);
            AddResultItem(rowno++, 2303, form);
            // Last call, at row 154, which matches the length of the other form.
            AddResultItem(rowno++, 2307, form);
        }

    }
}
