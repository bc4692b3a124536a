using System;
using System.Drawing;
using System.Windows.Forms;

namespace TORMETO.BaseFramework
{
	/// <summary>
	/// コントロールのフォントから求める大きさの単位（半角 1 文字の幅・行の高さなど）。
	/// </summary>
	public class ControlSizeUnit
	{
		#region 定数

		/// <summary>
		/// ドロップダウンボタンの幅。
		/// </summary>
		public static readonly int DropDownButtonWidth = SystemInformation.VerticalScrollBarWidth + 1;

		/// <summary>
		/// コンテナの内側余白。
		/// </summary>
		public const int PaddingLength = 6;

		// テキストボックスの枠と内側余白（左右の合計）
		private const int TextBoxMargin = 8;

		// ラベルの左右の余白（合計）
		private const int LabelMargin = 4;

		// 行の高さのうち文字の高さ以外の分
		private const int ControlMargin = 8;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// コントロールのフォントから単位を求めます。
		/// </summary>
		public ControlSizeUnit(Control control)
			: this(control.Font)
		{
		}

		/// <summary>
		/// フォントから単位を求めます。
		/// </summary>
		public ControlSizeUnit(Font font)
		{
			// 半角数字 10 文字の幅から 1 文字の幅を求める
			Size size = TextRenderer.MeasureText("0000000000", font, Size.Empty, TextFormatFlags.NoPadding);
			this.BaseWidth = Math.Max(1, (int)Math.Round(size.Width / 10.0));
			this.BaseHeight = font.Height;
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// 半角 1 文字の幅。
		/// </summary>
		public int BaseWidth { get; private set; }

		/// <summary>
		/// 文字 1 行の高さ。
		/// </summary>
		public int BaseHeight { get; private set; }

		/// <summary>
		/// 入力コントロール 1 行の高さ。
		/// </summary>
		public int ControlHeight
		{
			get { return this.BaseHeight + ControlMargin; }
		}

		/// <summary>
		/// ボタンの高さ。
		/// </summary>
		public int ButtonHeight
		{
			get { return this.ControlHeight + 4; }
		}

		/// <summary>
		/// 参照ボタンの幅（正方形）。
		/// </summary>
		public int RefButtonWidth
		{
			get { return this.ControlHeight; }
		}

		/// <summary>
		/// ファンクションバーの高さ。
		/// </summary>
		public int FunctionBarHeight
		{
			get { return this.ButtonHeight + PaddingLength; }
		}

		#endregion

		#region メソッド

		/// <summary>
		/// 半角 length 文字を表示するコントロールの幅。
		/// </summary>
		public int GetControlWidth(int length)
		{
			return this.BaseWidth * length + PaddingLength * 2;
		}

		/// <summary>
		/// 半角 length 文字を入力するテキストボックスの幅。
		/// </summary>
		public int GetTextBoxWidth(int length)
		{
			return this.BaseWidth * length + TextBoxMargin;
		}

		/// <summary>
		/// 半角 length 文字を表示するラベルの幅。
		/// </summary>
		public int GetLabelWidth(int length)
		{
			return this.BaseWidth * length + LabelMargin;
		}

		#endregion
	}
}
