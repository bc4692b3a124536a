namespace TaxCalcTool
{
    /// <summary>
    /// 課税区分コード（税区分別金額.csv の課税区分）の定数。値は名前と同じ文字列です。
    /// </summary>
    internal static class TaxClassCode
    {
        /// <summary>
        /// Each constant's value is the same text as its name, so a code read from the CSV can be
        /// compared directly with these constants.
        /// </summary>
        public const string A0 = "A0";
        public const string B1 = "B1", B3 = "B3", B4 = "B4";
        public const string C1 = "C1", C3 = "C3", C4 = "C4";
        public const string D1 = "D1", D3 = "D3", D4 = "D4";
        public const string E1 = "E1", E3 = "E3", E4 = "E4";
        public const string F0 = "F0";
        public const string G0 = "G0";
        public const string H0 = "H0";
        public const string P0 = "P0";
        public const string Q1 = "Q1", Q3 = "Q3", Q4 = "Q4";
        public const string R1 = "R1", R3 = "R3", R4 = "R4";
        public const string S1 = "S1", S3 = "S3", S4 = "S4";
        public const string T1 = "T1", T3 = "T3", T4 = "T4";
        public const string U1 = "U1", U3 = "U3", U4 = "U4";
        public const string V1 = "V1", V3 = "V3", V4 = "V4";
        public const string W0 = "W0";
        public const string X0 = "X0";
        /// <summary>
        /// These codes start with a half-width katakana character. Only the same half-width
        /// character matches them: a full-width katakana or hiragana form compares unequal.
        /// </summary>
        public const string ｱ0 = "ｱ0";
        public const string ｲ0 = "ｲ0";
        public const string ｳ1 = "ｳ1", ｳ3 = "ｳ3", ｳ4 = "ｳ4";
        public const string ｴ1 = "ｴ1", ｴ3 = "ｴ3", ｴ4 = "ｴ4";
        public const string ｵ1 = "ｵ1", ｵ3 = "ｵ3", ｵ4 = "ｵ4";
        public const string ｶ1 = "ｶ1", ｶ3 = "ｶ3", ｶ4 = "ｶ4";
        public const string ｷ1 = "ｷ1", ｷ3 = "ｷ3", ｷ4 = "ｷ4";
        public const string ｸ1 = "ｸ1", ｸ3 = "ｸ3", ｸ4 = "ｸ4";
        public const string ｺ4 = "ｺ4";
        public const string ｻ4 = "ｻ4";
        public const string ｽ4 = "ｽ4";
        public const string ｾ4 = "ｾ4";
        public const string ﾀ4 = "ﾀ4";
        public const string ﾁ4 = "ﾁ4";
    }
}
