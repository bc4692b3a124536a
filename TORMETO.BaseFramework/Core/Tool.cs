using System;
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
			return (truncated == scaled ? truncated : truncated + Math.Sign(value)) / scale;
		}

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

		#region 環境

		/// <summary>
		/// 画面の DPI 倍率（96 DPI = 1.0）を返します。
		/// </summary>
		public static float GetDpiScalingFactor()
		{
			try
			{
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
				path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), relative);
				Directory.CreateDirectory(path);
			}
			return path;
		}

		#endregion
	}
}
