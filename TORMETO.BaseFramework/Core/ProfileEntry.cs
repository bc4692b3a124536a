/*
 * Holds one named string value and converts it to and from bool, int, enum and Size. Every setter
 * goes through SetString, which marks the owning ProfileSettings as modified so that its Dispose
 * writes the file. Getters do not throw on missing or unparsable text; they return the given
 * default, or Size.Empty.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace TORMETO.BaseFramework
{
	/// <summary>
	/// プロファイルのエントリ（名前と文字列の値）。
	/// </summary>
	public class ProfileEntry
	{
		#region フィールド

		private readonly ProfileSettings m_Owner;

		#endregion

		#region コンストラクタ

		internal ProfileEntry(ProfileSettings owner, string name)
		{
			this.m_Owner = owner;
			this.Name = name;
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// エントリ名。
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// 値（未設定なら null）。
		/// </summary>
		public string Value { get; internal set; }

		#endregion

		#region メソッド

		/// <summary>
		/// 文字列を返します（未設定なら null）。
		/// </summary>
		public string GetString()
		{
			return this.Value;
		}

		/// <summary>
		/// 文字列を返します（未設定なら既定値）。
		/// </summary>
		public string GetString(string defaultValue)
		{
			return this.Value ?? defaultValue;
		}

		/// <summary>
		/// 真偽値を返します（未設定・不正なら既定値）。
		/// </summary>
		public bool GetBool(bool defaultValue)
		{
			bool result;
			if (bool.TryParse(this.Value, out result))
			{
				return result;
			}
			// Text that is not true or false is also tried as an integer, so "1" gives true, "0"
			// gives false and "abc" gives defaultValue.
			int number;
			return int.TryParse(this.Value, out number) ? number != 0 : defaultValue;
		}

		/// <summary>
		/// 整数を返します（未設定・不正なら既定値）。
		/// </summary>
		public int GetInt(int defaultValue)
		{
			int result;
			return int.TryParse(this.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		/// <summary>
		/// 列挙値を返します（未設定・不正なら既定値）。
		/// </summary>
		public T GetEnum<T>(T defaultValue) where T : struct
		{
			T result;
			// Parsing ignores case, and a null Value makes TryParse fail, so the default is
			// returned.
			return Enum.TryParse(this.Value, true, out result) ? result : defaultValue;
		}

		/// <summary>
		/// サイズ（"幅,高さ"）を返します（未設定・不正なら Size.Empty）。
		/// </summary>
		public Size GetSize()
		{
			string[] parts = (this.Value ?? string.Empty).Split(',');
			int width, height;
			// Exactly two comma-separated integers are required: "800,600" gives 800 by 600, while
			// "800" or "1,2,3" gives Size.Empty.
			if (parts.Length == 2 && int.TryParse(parts[0], out width) && int.TryParse(parts[1], out height))
			{
				return new Size(width, height);
			}
			return Size.Empty;
		}

		/// <summary>
		/// 文字列を設定します。
		/// </summary>
		public void SetString(string value)
		{
			this.Value = value;
			this.m_Owner.IsModified = true;
		}

		/// <summary>
		/// 真偽値を設定します。
		/// </summary>
		public void SetBool(bool value)
		{
			// bool.ToString writes True or False, which GetBool reads back through bool.TryParse.
			this.SetString(value.ToString());
		}

		/// <summary>
		/// 整数を設定します。
		/// </summary>
		public void SetInt(int value)
		{
			this.SetString(value.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// サイズを設定します。
		/// </summary>
		public void SetSize(Size value)
		{
			this.SetString(string.Format(CultureInfo.InvariantCulture, "{0},{1}", value.Width, value.Height));
		}

		/// <summary>
		/// エントリを削除します（値を消し、保存時に書き出しません）。
		/// </summary>
		public void Remove()
		{
			// The entry stays in its section with a null value, and Save skips entries whose Value
			// is null.
			this.SetString(null);
		}

		#endregion
	}
}
