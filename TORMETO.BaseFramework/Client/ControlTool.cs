/*
 * Control helpers for moving focus in tab order, darkening a color per RGB channel, and
 * distributed drawing that spreads text units evenly from the left edge to the right edge of a
 * rectangle. The three public drawing methods differ only in how SplitUnits or a space split cuts
 * the text. DrawDistributed then measures every unit and either draws the joined text normally or
 * places the units with equal gaps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace TORMETO.BaseFramework
{
	/// <summary>
	/// コントロールの操作と描画のユーティリティ。
	/// </summary>
	public static class ControlTool
	{
		#region フォーカス

		/// <summary>
		/// フォーム上のタブ順で次（forward が false なら前）のコントロールへフォーカスを移します。
		/// </summary>
		public static bool SelectNextControl(Control control, bool forward)
		{
			// The form is used first so focus can move across containers; a control that is not
			// yet on a form uses its parent.
			Control container = (Control)control.FindForm() ?? control.Parent;
			// The arguments select tab stops only, include nested children and wrap at the end;
			// with no container the method returns false.
			return container != null && container.SelectNextControl(control, forward, true, true, true);
		}

		#endregion

		#region 色

		/// <summary>
		/// RGB の各成分から指定の値を引いた色を返します（負なら明るくします）。
		/// </summary>
		public static Color ToDark(Color color, int amount)
		{
			// Each channel is clamped, so 250 with amount -20 stays 255, and 10 with amount 20
			// becomes 0.
			return Color.FromArgb(color.A,
				Math.Max(0, Math.Min(255, color.R - amount)),
				Math.Max(0, Math.Min(255, color.G - amount)),
				Math.Max(0, Math.Min(255, color.B - amount)));
		}

		#endregion

		#region 均等割付

		/// <summary>
		/// 文字列を矩形の幅に均等割付で描画します。括弧で囲んだ語（例: (株)）は一まとまりとして扱います。
		/// </summary>
		public static void DrawStringAlignedDistribute(Graphics g, string text, Font font, Brush brush, Rectangle rect, StringFormat format)
		{
			DrawDistributed(g, SplitUnits(text, true), font, brush, rect, format);
		}

		/// <summary>
		/// 文字列を一文字ずつ矩形の幅に均等割付で描画します。
		/// </summary>
		public static void DrawStringAlignedDistributeWithoutKeyword(Graphics g, string text, Font font, Brush brush, Rectangle rect, StringFormat format)
		{
			DrawDistributed(g, SplitUnits(text, false), font, brush, rect, format);
		}

		/// <summary>
		/// 空白で区切られた語を単位に、矩形の幅に均等割付で描画します（空白のない文字列は DrawStringAlignedDistribute と同じ）。
		/// </summary>
		public static void DrawStringAlignedDistributeCustom(Graphics g, string text, Font font, Brush brush, Rectangle rect, StringFormat format)
		{
			string[] words = (text ?? string.Empty).Split(new[] { ' ', '　' }, StringSplitOptions.RemoveEmptyEntries);
			// With one word or none, the bracket-aware split is used instead.
			DrawDistributed(g, words.Length > 1 ? new List<string>(words) : SplitUnits(text, true), font, brush, rect, format);
		}

		// 割付の単位に分ける
		private static List<string> SplitUnits(string text, bool keepKeyword)
		{
			List<string> units = new List<string>();
			TextElementEnumerator enumerator = StringInfo.GetTextElementEnumerator(text ?? string.Empty);
			string keyword = null;
			while (enumerator.MoveNext())
			{
				string element = enumerator.GetTextElement();
				// Inside an open bracket, every element joins the keyword, closing bracket
				// included; for example, "(株)本社" gives "(株)", "本" and "社".
				if (keyword != null)
				{
					keyword += element;
					if (element == ")" || element == "）")
					{
						units.Add(keyword);
						keyword = null;
					}
				}
				else if (keepKeyword && (element == "(" || element == "（"))
				{
					keyword = element;
				}
				else
				{
					units.Add(element);
				}
			}
			// An unclosed bracket keeps the rest of the text as one final unit.
			if (keyword != null)
			{
				units.Add(keyword);
			}
			return units;
		}

		// 単位を左端から右端まで等間隔に並べる（一単位・幅不足なら通常描画）
		private static void DrawDistributed(Graphics g, List<string> units, Font font, Brush brush, Rectangle rect, StringFormat format)
		{
			StringFormat unitFormat = new StringFormat(format ?? StringFormat.GenericDefault);
			unitFormat.FormatFlags |= StringFormatFlags.NoWrap;
			float[] widths = new float[units.Count];
			float total = 0;
			for (int i = 0; i < units.Count; i++)
			{
				widths[i] = g.MeasureString(units[i], font, PointF.Empty, StringFormat.GenericTypographic).Width;
				total += widths[i];
			}
			// With fewer than two units, or no spare width, the joined text is drawn normally with
			// the caller's format and without wrapping.
			if (units.Count < 2 || rect.Width <= total)
			{
				g.DrawString(string.Concat(units), font, brush, rect, unitFormat);
				return;
			}
			StringFormat typographic = (StringFormat)StringFormat.GenericTypographic.Clone();
			typographic.LineAlignment = unitFormat.LineAlignment;
			typographic.FormatFlags |= StringFormatFlags.NoWrap;
			// Example: a width of 100 and three units of width 10 give a gap of 35, so the units
			// are drawn at offsets 0, 45 and 90 from the left.
			float gap = (rect.Width - total) / (units.Count - 1);
			float x = rect.Left;
			for (int i = 0; i < units.Count; i++)
			{
				// Each unit box is one pixel wider than its measured width and keeps the caller's
				// vertical alignment.
				RectangleF unitRect = new RectangleF(x, rect.Top, widths[i] + 1, rect.Height);
				g.DrawString(units[i], font, brush, unitRect, typographic);
				x += widths[i] + gap;
			}
		}

		#endregion
	}
}
