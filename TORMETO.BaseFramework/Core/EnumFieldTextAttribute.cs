using System;

namespace TORMETO.BaseFramework
{
	/// <summary>
	/// 列挙値の表示文字列を指定します（Tool.GetEnumFieldText が読みます）。
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public sealed class EnumFieldTextAttribute : Attribute
	{
		/// <summary>
		/// 表示文字列を指定して作成します。
		/// </summary>
		public EnumFieldTextAttribute(string text)
		{
			this.Text = text;
		}

		/// <summary>
		/// 表示文字列。
		/// </summary>
		public string Text { get; private set; }
	}
}
