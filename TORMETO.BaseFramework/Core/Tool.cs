/*
 * Groups small helpers: enum display text from EnumFieldText attributes, decimal rounding,
 * Japanese-era date checks built on WarekiDateInfo and IntDate, folder helpers, and an application
 * data folder with a fallback location. The rounding modes share Pow10 for scaling. Round picks a
 * mode by the enum value's name, so any enum with members named RoundDown or RoundUp selects those
 * modes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace TORMETO.BaseFramework
{
	/// <summary>
	/// 共通ユーティリティ。
	/// </summary>
	public static partial class Tool
	{
		#region 文字列

		/// <summary>
		/// 文字列のバイト長（半角 1・全角 2）を返します。
		/// </summary>
		public static int GetStringLength(string text)
		{
			return StringTool.GetStringLength(text);
		}

		#endregion

		#region 列挙体

		/// <summary>
		/// 列挙値の EnumFieldText 属性の文字列を返します。属性がなければ値の名前を返します。
		/// </summary>
		public static string GetEnumFieldText(Type enumType, object value)
		{
			if (value == null)
			{
				return string.Empty;
			}
			string name = Enum.GetName(enumType, value);
			// A value with no single named member, such as a combined flags value, has no name.
			// The attribute lookup is then skipped and Enum.Format's text is returned.
			FieldInfo field = name == null ? null : enumType.GetField(name, BindingFlags.Public | BindingFlags.Static);
			if (field != null)
			{
				EnumFieldTextAttribute attribute = (EnumFieldTextAttribute)Attribute.GetCustomAttribute(field, typeof(EnumFieldTextAttribute));
				if (attribute != null)
				{
					return attribute.Text;
				}
			}
			return Enum.Format(enumType, value, "G");
		}

		/// <summary>
		/// 列挙値の EnumFieldText 属性の文字列を返します。
		/// </summary>
		public static string GetEnumFieldText<T>(T value)
		{
			return value == null ? string.Empty : GetEnumFieldText(value.GetType(), value);
		}

		#endregion

		#region 数値

		/// <summary>
		/// 指定の小数桁で四捨五入します。
		/// </summary>
		public static decimal RoundOff(decimal value, int decimals)
		{
			return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// 指定の小数桁で切り捨てます（0 方向）。
		/// </summary>
		public static decimal RoundDown(decimal value, int decimals)
		{
			decimal scale = Pow10(decimals);
			// Scales, truncates toward zero and scales back. For example, 1.239 at 2 decimals
			// gives 123.9, then 123, then 1.23, and -1.239 gives -1.23.
			return decimal.Truncate(value * scale) / scale;
		}

		/// <summary>
		/// 指定の小数桁で切り上げます（0 から遠ざかる方向）。
		/// </summary>
		public static decimal RoundUp(decimal value, int decimals)
		{
			decimal scale = Pow10(decimals);
			decimal scaled = value * scale;
			decimal truncated = decimal.Truncate(scaled);
			// Adds one unit away from zero only when digits were cut off. For example, 1.231 at 2
			// decimals gives 123.1, then 123, plus 1 is 124, so 1.24; 1.23 stays 1.23, and -1.231
			// gives -1.24.
			return (truncated == scaled ? truncated : truncated + Math.Sign(value)) / scale;
		}

		/// <summary>
		/// 端数処理の種類 (名前が RoundDown、RoundUp、それ以外は四捨五入) に従って丸めます。
		/// </summary>
		public static decimal Round(decimal value, int decimals, Enum roundType)
		{
			switch (roundType == null ? string.Empty : roundType.ToString())
			{
				case "RoundDown":
					return RoundDown(value, decimals);
				case "RoundUp":
					return RoundUp(value, decimals);
				default:
					return RoundOff(value, decimals);
			}
		}

		/// <summary>
		/// Returns 1 for zero or negative decimals, so RoundDown and RoundUp then cut to whole
		/// numbers.
		/// </summary>
		private static decimal Pow10(int decimals)
		{
			decimal scale = 1m;
			for (int i = 0; i < decimals; i++)
			{
				scale *= 10m;
			}
			return scale;
		}

		#endregion

		#region 日付

		/// <summary>
		/// yyyymmdd の日付に日数を足した日付を返します。
		/// </summary>
		public static int CalcDate(int date, int days)
		{
			return (int)new IntDate(date).AddDays(days);
		}

		/// <summary>
		/// 和暦の数値 (年 yy 月 mm 日 dd、例: 50401) が、指定した元号の日付として実在するかどうかを返します。
		/// </summary>
		public static bool CheckDateWareki(int warekiNumber, int gengouIndex)
		{
			int seireki = ConvertToSeireki(warekiNumber, gengouIndex);
			if (!IntDate.Validate(seireki))
			{
				return false;
			}
			DateTime date = (DateTime)new IntDate(seireki);
			// Rejects dates that belong to another era. For example, Heisei (index 3) 310601
			// converts to 20190601, a real date, but GetIndex places it in Reiwa, so the result is
			// false.
			return WarekiDateInfo.Instance.GetIndex(date) == gengouIndex;
		}

		/// <summary>
		/// 和暦の数値 (yymmdd) を、指定した元号の西暦の数値 (yyyymmdd) にします。
		/// </summary>
		public static int ConvertToSeireki(int warekiNumber, int gengouIndex)
		{
			IList<WarekiEntry> entries = WarekiDateInfo.Instance.Entries;
			if (gengouIndex < 0 || entries.Count <= gengouIndex)
			{
				return 0;
			}
			// Era year 1 is the era's start year. For example, Reiwa (index 4, starting 2019) with
			// 50401 gives 2019 + 5 - 1 = 2023, so 20230401. An index outside the list gives 0.
			int year = warekiNumber / 10000 + entries[gengouIndex].Year - 1;
			return year * 10000 + warekiNumber % 10000;
		}

		#endregion

		#region ファイル

		/// <summary>
		/// 一時フォルダーの下の作業フォルダー (TORMETO\&lt;name&gt;) のパスを返します。create なら作成します。
		/// </summary>
		public static string GetWorkDirectory(string name, bool create)
		{
			string path = System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "TORMETO"), name);
			if (create)
			{
				System.IO.Directory.CreateDirectory(path);
			}
			return path;
		}

		/// <summary>
		/// フォルダーを中身ごと削除します。throwOnError でなければ削除できなくても例外にしません。
		/// </summary>
		public static void DeleteDirectory(string path, bool throwOnError)
		{
			// The exception filter swallows any failure, such as a missing permission or a file in
			// use, only when throwOnError is false.
			try
			{
				if (System.IO.Directory.Exists(path))
				{
					System.IO.Directory.Delete(path, true);
				}
			}
			catch (Exception) when (!throwOnError)
			{
			}
		}

		/// <summary>
		/// ファイル操作を実行し、入出力の例外を TormetoFileIOException にまとめて投げます。
		/// </summary>
		public static void ActionWithAggregatedException(Action action)
		{
			try
			{
				action();
			}
			catch (System.IO.IOException ex)
			{
				// IO and access errors are rethrown as TormetoFileIOException with the same
				// message and the caught exception as inner exception. Other exception types pass
				// through unchanged.
				throw new TormetoFileIOException(ex.Message, ex);
			}
			catch (UnauthorizedAccessException ex)
			{
				throw new TormetoFileIOException(ex.Message, ex);
			}
		}

		#endregion

		#region 環境

		/// <summary>
		/// 画面の DPI 倍率（96 DPI = 1.0）を返します。
		/// </summary>
		public static float GetDpiScalingFactor()
		{
			try
			{
				// A Graphics from the zero window handle reads the desktop DPI, so 144 DPI gives
				// 1.5. Any failure yields 1.
				using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
				{
					return g.DpiX / 96f;
				}
			}
			catch (Exception)
			{
				return 1f;
			}
		}

		/// <summary>
		/// アプリケーション ID ごとのデータフォルダ（特殊フォルダ\TORMETO\アプリケーション ID）を返し、なければ作成します。
		/// 書き込めない特殊フォルダのときはユーザーのローカルデータフォルダの下を使います。
		/// </summary>
		public static string GetCustomAppDataPath(string appid, Environment.SpecialFolder specialFolder)
		{
			string relative = Path.Combine("TORMETO", string.IsNullOrEmpty(appid) ? "Common" : appid);
			string path = Path.Combine(Environment.GetFolderPath(specialFolder), relative);
			try
			{
				Directory.CreateDirectory(path);
			}
			catch (Exception ex) when (ex is UnauthorizedAccessException || ex is IOException)
			{
				// Only access and IO errors lead to the local application data folder, with the
				// same TORMETO\id (or TORMETO\Common for an empty id) subpath. A failure there is
				// not caught.
				path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), relative);
				Directory.CreateDirectory(path);
			}
			return path;
		}

		#endregion
	}
}
