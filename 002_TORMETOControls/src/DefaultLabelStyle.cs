/*
 * Holds the colors, border style and gradient mode used when drawing title labels, tables and
 * reports, and builds brushes for label backgrounds. Every public field starts from the value
 * written here. The static constructor then runs once, before the type is first used. It replaces
 * any field whose exact name appears as an appSettings key with a value it can parse. Color fields
 * are found by reflection on their names, while BorderStyle and GradientMode are read by key
 * through ReadEnumValue. CreateGradientBrush turns one base color into a solid brush or a two-tone
 * linear brush, according to a LabelGradientMode.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;

using TORMETO.BaseFramework;

namespace TORMETO.Controls {
	/// <summary>
	/// タイトルラベルの外観を定義します。
	/// </summary>
	public static class DefaultLabelStyle {
		// タイトルラベル：一般
		public static readonly Color ForeColor = SystemColors.ControlText;
        public static readonly Color BackColor = SystemColors.ControlLightLight;
		// タイトルラベル：仮称
		public static readonly Color GuideForeColor = Color.Black;
        public static readonly Color GuideBackColor = Color.FromArgb(243, 247, 251);

		// テーブルタイトル
        public static readonly Color TableTitleForeColor = Color.White;
        public static readonly Color TableTitleBackColor = Color.SteelBlue;
		// テーブルタイトル：選択時
		public static readonly Color TableTitleSelectionForeColor = Color.White;
        public static readonly Color TableTitleSelectionBackColor = Color.DarkBlue;
		// テーブルタイトル：行
        public static readonly Color TableRowForeColor = Color.Black;
        public static readonly Color TableRowBackColor = Color.White;
		// テーブルタイトル：行背景
        public static readonly Color TableRowAltForeColor = Color.Black;
        public static readonly Color TableRowAltBackColor = Color.FromArgb(243, 247, 251);

		// レポートタイトル
		public static readonly Color ReportTitleForeColor = TableTitleForeColor;
		/// <summary>
		/// Report colors are copied from the table fields while the type initializes, so a
		/// configured override of a table color does not carry over to its report counterpart; each
		/// report key has to be set on its own.
		/// </summary>
		public static readonly Color ReportTitleBackColor = TableTitleBackColor;
		public static readonly Color ReportRowForeColor = TableRowForeColor;
		public static readonly Color ReportRowBackColor = TableRowBackColor;
		public static readonly Color ReportRowAltForeColor = TableRowAltForeColor;
		public static readonly Color ReportRowAltBackColor = TableRowAltBackColor;

		// テーブル：警告文字
        public static readonly Color TableRowForeColorWarning = Color.White;
        public static readonly Color TableRowBackColorWarning = Color.Red;
		// テーブル：警告文字2
        public static readonly Color TableRowForeColorWarning2 = Color.Black;
        public static readonly Color TableRowBackColorWarning2 = Color.Yellow;
		// テーブル：警告文字3
        public static readonly Color TableRowForeColorWarning3 = Color.Black;
        public static readonly Color TableRowBackColorWarning3 = Color.LightCyan;
		// テーブル行：使用不可
		public static readonly Color TableRowForeColorDisabled = Color.Gray;

        // タイトル行（マニアックなテーブル用）
        public static readonly Color TitleRowForeColor1 = Color.Black;
        public static readonly Color TitleRowForeColor2 = Color.Blue;
        public static readonly Color TitleRowBackColor1 = SystemColors.Info;
        public static readonly Color TitleRowBackColor2 = SystemColors.ControlDark;

		// サブタイトルの背景色
        public static readonly Color TitleAltBackColor1 = TableTitleBackColor;
		/// <summary>
		/// TitleAltBackColor1 above is likewise a copy of TableTitleBackColor taken at
		/// initialization, not a live link.
		/// </summary>
		public static readonly Color TitleAltBackColor2 = Color.FromArgb(117, 146, 60);
		public static readonly Color TitleAltBackColor3 = Color.FromArgb(192, 80, 77);
		public static readonly Color TitleAltBackColor4 = Color.FromArgb(75, 172, 198);
		public static readonly Color TitleAltBackColor5 = Color.FromArgb(148, 139, 84);
		public static readonly Color TitleAltBackColor6 = Color.FromArgb(228, 109, 10);
		public static readonly Color TitleAltBackColor7 = Color.FromArgb(97, 100, 165);
		public static readonly Color TitleAltBackColor8 = Color.FromArgb(60, 146, 117);

		// 小計・合計の前景色
        public static readonly Color TotalRowForeColor1 = Color.Blue;
		public static readonly Color TotalRowForeColor2 = Color.Green;
        public static readonly Color TotalRowForeColor3 = Color.Red;
		public static readonly Color TotalRowForeColor4 = Color.Brown;

		// 小計・合計の前景色（交互）
		public static readonly Color TotalRowAltForeColor1 = Color.FromArgb(41, 72, 109);
		public static readonly Color TotalRowAltForeColor2 = Color.FromArgb(72, 89, 37);
		public static readonly Color TotalRowAltForeColor3 = Color.FromArgb(117, 43, 41);
		public static readonly Color TotalRowAltForeColor4 = Color.FromArgb(35, 95, 111);
		public static readonly Color TotalRowAltForeColor5 = Color.FromArgb(75, 70, 43);
		public static readonly Color TotalRowAltForeColor6 = Color.FromArgb(124, 59, 6);
		public static readonly Color TotalRowAltForeColor7 = Color.FromArgb(53, 55, 93);
		public static readonly Color TotalRowAltForeColor8 = Color.FromArgb(17, 101, 43);

		// 小計・合計の背景色
        public static readonly Color TotalRowBackColor1Light = Color.FromArgb(224, 255, 224);
		public static readonly Color TotalRowBackColor1Thick = Color.FromArgb(154, 255, 154);
        public static readonly Color TotalRowBackColor2Light = Color.FromArgb(255, 224, 224);
		public static readonly Color TotalRowBackColor2Thick = Color.FromArgb(255, 154, 154);
        public static readonly Color TotalRowBackColor3Light = Color.FromArgb(224, 224, 255);
		public static readonly Color TotalRowBackColor3Thick = Color.FromArgb(224, 224, 255);

		// 小計・合計の背景色（交互）
        public static readonly Color TotalRowAltBackColor1 = TableRowAltBackColor;
		public static readonly Color TotalRowAltBackColor2 = Color.FromArgb(240, 244, 224);
		public static readonly Color TotalRowAltBackColor3 = Color.FromArgb(252, 242, 242);
		public static readonly Color TotalRowAltBackColor4 = Color.FromArgb(232, 245, 248);
		public static readonly Color TotalRowAltBackColor5 = Color.FromArgb(242, 241, 234);
		public static readonly Color TotalRowAltBackColor6 = Color.FromArgb(254, 244, 236);
		public static readonly Color TotalRowAltBackColor7 = Color.FromArgb(245, 245, 249);
		public static readonly Color TotalRowAltBackColor8 = Color.FromArgb(241, 253, 245);

		// 子行カラー
		// ※何らかのユーザー指定がなければ、子行カラーは有効化されない
        public static readonly Color TableRowChildForeColor = Color.Navy;
        public static readonly Color TableRowChildBackColor = Color.MintCream;
        public static readonly Color ReportRowChildForeColor = Color.Navy;
        public static readonly Color ReportRowChildBackColor = Color.MintCream;

        // ラベル共有カラー
        public static readonly Color LabelSharedTitleForeColor = Color.FromArgb(18, 84, 220);
        public static readonly Color LabelSharedTitleForeColor2 = Color.FromArgb(220, 84, 18);
        public static readonly Color TableSharedTitleForeColor = Color.FromArgb(164, 255, 255);
        public static readonly Color TableSharedTitleForeColor2 = Color.FromArgb(255, 199, 87);

        // オールドライクなテーブルで、控え目に利用する
        public static readonly Color TableRowAltBackColor1 = TotalRowBackColor1Thick;

        /// <summary>
        /// These two names do not contain "Color", so the reflection loop in the static constructor
        /// skips them; they are read by key further down.
        /// </summary>
        public static readonly BorderStyle BorderStyle = BorderStyle.None;
        public static readonly LabelGradientMode GradientMode = LabelGradientMode.VerticalLightToDark;

        /// <summary>
        /// Runs after all the field initializers above, so each field already holds its default and
        /// an override only replaces it. GetFields() with no flags returns the public fields, so
        /// any public field whose name contains "Color" can be overridden. The key must equal the
        /// field name exactly and with the same case, e.g. TableTitleBackColor = "Color.Navy".
        /// </summary>
        static DefaultLabelStyle()
        {
            var colorFields = Array.FindAll(typeof(DefaultLabelStyle).GetFields(), field => field.Name.Contains("Color"));
            var appSettings = ConfigurationManager.AppSettings;
            var appReader = new AppSettingsReader();
            foreach (FieldInfo field in colorFields)
            {
                Color parsedColor;
                // The key's presence is checked first because AppSettingsReader.GetValue throws
                // for a missing key. When ParseColor fails, the default stays in place.
                if (Array.Exists(appSettings.AllKeys, (key => key == field.Name)) && ParseColor((string)appReader.GetValue(field.Name, typeof(string)), out parsedColor))
                    field.SetValue(null, parsedColor);
            }
            object readValue;
            // A null result means the key is absent or its text is not valid for the enum, and the
            // default assigned above is kept.
            readValue = ReadEnumValue(appSettings, appReader, "BorderStyle", typeof(BorderStyle));
            if (readValue != null)
                BorderStyle = (BorderStyle)readValue;

            readValue = ReadEnumValue(appSettings, appReader, "GradientMode", typeof(LabelGradientMode));
            if (readValue != null)
                GradientMode = (LabelGradientMode)readValue;
        }

        /// <summary>
        /// 文字列表記を色に変換する
        /// </summary>
        private static bool ParseColor(string value, out Color result)
        {
            // Tries four formats in order and returns at the first that succeeds. Each attempt
            // sits in its own try block, so an exception, including one from a null value, just
            // moves on to the next format. When all fail it returns false and result stays
            // Color.Empty.
            result = Color.Empty;

            /* appsettinsの値を上から順に評価して、最初に合致する処理を有効にします。 */

            //KnownColorで定義されたValueであるか
            // Color.FromArgb(0xFF, 0x00, 0x00): "Red", "Blue", "Aqua"
            try
            {
                // The trimmed text is matched with case, so "Red" and "Control" resolve, but "red"
                // falls through and, having no prefix or numbers, ends in false.
                if (Enum.IsDefined(typeof(KnownColor), value.Trim()))
                {
                    KnownColor known = (KnownColor)Enum.Parse(typeof(KnownColor), value);
                    result = Color.FromKnownColor(known);
                    return true;
                }
            }
            catch
            {
            }

            //Colorクラスで定義されたPropertyを参照するようなValueであるか
            // Color.FromArgb(0xFF, 0x00, 0x00): "Color.Red"
            try
            {
                const string COLOR = "Color.";
                if (value.StartsWith(COLOR))
                {
                    string name = value.Substring(COLOR.Length);
                    // GetProperty returns null for an unknown or wrongly cased name, and a
                    // non-Color property such as R fails the cast; either exception is swallowed
                    // and the remaining formats are tried.
                    result = (Color)typeof(Color).GetProperty(name).GetValue(null, null);
                    return true;
                }
            }
            catch
            {
            }

            //SystemColorsクラスで定義されたPropertyを参照するようなValueであるか
            // SystemColors.Window: "SystemColors.Window"
            try
            {
                const string COLOR = "SystemColors.";
                if (value.StartsWith(COLOR))
                {
                    string name = value.Substring(COLOR.Length);
                    // Same lookup against SystemColors, e.g. "SystemColors.Window".
                    result = (Color)typeof(SystemColors).GetProperty(name).GetValue(null, null);
                    return true;
                }
            }
            catch
            {
            }

            //カンマ区切りの数値であるか
            // Color.FromArgb(0xFF, 0x00, 0x00): "255,0,0", "255,255,0,0", "-65536"
            try
            {
                // The numeric form is chosen by the number of comma-separated parts; int.Parse
                // allows spaces around each part, so "255, 0, 0" works.
                string[] ary = value.Split(',');
                if (ary != null)
                {
                    switch (ary.Length)
                    {
                        // Three parts give an opaque color: "255,0,0" becomes alpha 255, red 255.
                        // Any component outside 0 to 255 makes FromArgb throw, and the method
                        // returns false.
                        case 3:
                            {
                                int r = int.Parse(ary[0]);
                                int g = int.Parse(ary[1]);
                                int b = int.Parse(ary[2]);
                                result = Color.FromArgb(r, g, b);
                                return true;
                            }
                        // Four parts put alpha first: "128,255,0,0" is half-transparent red.
                        case 4:
                            {
                                int a = int.Parse(ary[0]);
                                int r = int.Parse(ary[1]);
                                int g = int.Parse(ary[2]);
                                int b = int.Parse(ary[3]);
                                result = Color.FromArgb(a, r, g, b);
                                return true;
                            }
                        // A single part is a packed 32-bit ARGB value: "-65536" is 0xFFFF0000,
                        // opaque red. Two parts, or more than four, match no case and end in
                        // false.
                        case 1:
                            {
                                int a = int.Parse(ary[0]);
                                result = Color.FromArgb(a);
                                return true;
                            }
                    }
                }
            }
            catch
            {
            }

            return false;
        }
        /// <summary>
        /// <see cref="System.Windows.Forms.BorderStyle"/> or <see cref="LabelGradientMode"/>を読み込む
        /// </summary>
        private static object ReadEnumValue(NameValueCollection appSettings, AppSettingsReader reader, string targetKey ,Type type)
        {
            // Returns the boxed enum value for targetKey, or null when the key is absent or
            // Enum.Parse rejects the text. Enum.Parse here matches case and also accepts numeric
            // strings, so "FixedSingle" and "1" both yield BorderStyle.FixedSingle.
            if (Array.Exists(appSettings.AllKeys, key => key == targetKey))
            {
                try
                {
                    string value = (string)reader.GetValue(targetKey, typeof(string));
                    return Enum.Parse(type, value);
                }
                catch
                {
                }
            }
            return null;
        }
        /// <summary>
        /// グラデーション色ブラシを作成します。
        /// </summary>
        public static Brush CreateGradientBrush(LabelGradientMode gradientMode, Rectangle rect, Color color)
        {
            // Returns a new brush that the caller must dispose. None gives a flat brush of the
            // given color; every other mode gives a two-color linear gradient across rect.
            if (gradientMode == LabelGradientMode.None)
                return new SolidBrush(color);

            var mode = LinearGradientMode.Vertical;
            // Both ends start at +10 as the third argument to ColorTool.CreateColorHLS, and the
            // DarkToLight or LightToDark mode flips the start or the end to -10. For
            // VerticalLightToDark, the default style, start stays 10 and end becomes -10, with the
            // gradient running top to bottom.
            int start = 10;
            int end = 10;
            // A value not listed here falls through with both offsets at +10 and a vertical
            // direction.
            switch (gradientMode)
            {
                case LabelGradientMode.HorizontalDarkToLight:
                    mode = LinearGradientMode.Horizontal;
                    start *= -1;
                    break;
                case LabelGradientMode.HorizontalLightToDark:
                    mode = LinearGradientMode.Horizontal;
                    end *= -1;
                    break;
                case LabelGradientMode.VerticalDarkToLight:
                    mode = LinearGradientMode.Vertical;
                    start *= -1;
                    break;
                case LabelGradientMode.VerticalLightToDark:
                    mode = LinearGradientMode.Vertical;
                    end *= -1;
                    break;
            }
            var startColor = ColorTool.CreateColorHLS(color, 0, start, 0);
            var endColor = ColorTool.CreateColorHLS(color, 0, end, 0);
            // LinearGradientBrush throws ArgumentException when rect has zero width or height, so
            // callers must pass a non-empty rectangle.
            return new LinearGradientBrush(rect, startColor, endColor, mode);
        }
	}
}
