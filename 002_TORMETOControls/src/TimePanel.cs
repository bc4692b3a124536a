/*
 * Draws the separator text between time input controls on a double-buffered panel: either one
 * colon, or the Japanese hour and minute characters at two separate points. Each RedrawColon
 * overload stores the positions and the style, then invalidates the panel so that OnPaint reads
 * that state. Nothing is drawn while the panel has no child controls or before a position is set.
 * The text turns gray when the first child control is disabled.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace TORMETO.Controls
{
	internal class TimePanel : Panel
	{
		public TimePanel()
		{
			// Painting goes to an off-screen buffer, so the repaint triggered by each RedrawColon
			// call does not flicker.
			DoubleBuffered = true;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			if (Controls.Count <= 0)
			{
				return;
			}
			// Point.Empty (0,0) doubles as "not yet positioned", so text placed exactly at the
			// panel origin is never drawn.
			if (m_LocationHour.Equals(Point.Empty))
			{
				return;
			}
				
			// Only the first child's Enabled state decides the text color.
			Color foreColor = Controls[0].Enabled ? ForeColor : SystemColors.GrayText;
			// 日本語スタイルの場合
			if (m_IsJapanStyle)
			{
				// Each rectangle starts at the stored point and spans the panel's full size, so
				// the text is clipped only by the panel edges.
				TextRenderer.DrawText(e.Graphics, "時", Font, new Rectangle(m_LocationHour.X, m_LocationHour.Y, Width, Height), 
					foreColor, TextFormatFlags.TextBoxControl | TextFormatFlags.NoPadding);
				TextRenderer.DrawText(e.Graphics, "分", Font, new Rectangle(m_LocationMinutes.X, m_LocationMinutes.Y, Width, Height),
					foreColor, TextFormatFlags.TextBoxControl | TextFormatFlags.NoPadding);
			}
			else
			{
				// 「:」を描画
				TextRenderer.DrawText(e.Graphics, ":", Font, 
					new Rectangle(m_LocationHour.X, m_LocationHour.Y, Width, Height), foreColor, 
					TextFormatFlags.TextBoxControl | TextFormatFlags.NoPadding);
			}
		}

		/// <summary>
		/// Repaint colon
		/// </summary>
		/// <param name="locationHour"></param>
		public void RedrawColon(Point locationHour)
		{
			m_LocationHour = locationHour;
			m_IsJapanStyle = false;
			Invalidate();
		}

		/// <summary>
		/// Repaint Japanese time
		/// </summary>
		/// <param name="locationHour"></param>
		/// <param name="locationMinites"></param>
		public void RedrawColon(Point locationHour, Point locationMinites)
		{
			m_LocationHour = locationHour;
			m_LocationMinutes = locationMinites;
			m_IsJapanStyle = true;
			Invalidate();
		}
		
		// 出力内容が日本語かどうか
		private bool m_IsJapanStyle;
		// 「時」または「:」を表示する出力位置
		private Point m_LocationHour = Point.Empty;
		// 「分」を表示する出力位置
		private Point m_LocationMinutes = Point.Empty;
	}
}
