/*
 * Static drawing helpers for the graph view: labels, gradient color bars, hatched monochrome bars,
 * and polylines with optional round point marks. Color bars blend the bar color halfway toward the
 * background for the light end and draw the outline in a color darkened to two thirds. Both line
 * helpers build a pen and brush sized from the point size, then share DrawGraphLine. That method
 * turns on anti-aliasing for the drawing and then restores the caller's smoothing mode.
 * ResetRandom puts the shared seeded Random back to its starting state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace TORMETO.Controls
{
    /// <summary>
    /// グラフの描画ツールです（ラベル・棒・折れ線の描画）。
    /// </summary>
    internal static class GraphViewTools
    {
        #region フィールド

        /// <summary>配色用の乱数（ResetRandom で同じ並びに戻す）</summary>
        private static Random m_Random = new Random(0);

        #endregion

        #region メソッド

        /// <summary>
        /// 配色用の乱数を初期状態に戻します。
        /// </summary>
        public static void ResetRandom()
        {
            // The fixed seed 0 makes the sequence repeat identically after each reset.
            m_Random = new Random(0);
        }

        /// <summary>
        /// ラベルを描画します。
        /// </summary>
        public static void DrawLabel(Graphics graphics, List<GraphLabel> labels)
        {
            // Null labels and empty texts are skipped. Each drawn label gets its own brush, which
            // is disposed right after use.
            foreach (GraphLabel label in labels)
            {
                if (label == null || string.IsNullOrEmpty(label.Text))
                {
                    continue;
                }
                using (Brush brush = new SolidBrush(label.TextColor))
                {
                    // The text is laid out inside TextRectangle using the label's own
                    // StringFormat.
                    graphics.DrawString(label.Text, label.TextFont, brush, label.TextRectangle, label.TextFormat);
                }
            }
        }

        /// <summary>
        /// 縦棒をカラーで描画します（左右方向に背景色へ淡くするグラデーション）。
        /// </summary>
        public static void DrawVerticalColorBar(Graphics graphics, RectangleF rect, Color color, Color backColor)
        {
            // Horizontal mode varies the color from left to right across the bar's width.
            DrawColorBar(graphics, rect, color, backColor, LinearGradientMode.Horizontal);
        }

        /// <summary>
        /// 横棒（凡例）をカラーで描画します（上下方向に背景色へ淡くするグラデーション）。
        /// </summary>
        public static void DrawHorizontalBar(Graphics graphics, RectangleF rect, Color color, Color backColor)
        {
            // Vertical mode varies the color from top to bottom across the bar's height.
            DrawColorBar(graphics, rect, color, backColor, LinearGradientMode.Vertical);
        }

        /// <summary>
        /// 棒をモノクロ（ハッチ）で描画します。
        /// </summary>
        public static void DrawMonochromeBar(Graphics graphics, RectangleF rect, HatchStyle hatchStyle)
        {
            // A zero or negative size draws nothing, not even the outline.
            if (rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }
            using (Brush brush = new HatchBrush(hatchStyle, Color.Black, Color.White))
            {
                graphics.FillRectangle(brush, rect);
            }
            // The outline is drawn after the fill so it stays on top.
            graphics.DrawRectangle(Pens.Black, rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// 折れ線をカラーで描画します。
        /// </summary>
        public static void DrawColorGraphLine(Graphics graphics, List<PointF> points, float size, Color color, LinePointType pointType)
        {
            // The pen width is a third of the point size, with a floor of 1: size 9 gives 3, and
            // size 2 gives 1.
            using (Pen pen = new Pen(color, Math.Max(1f, size / 3f)))
            using (Brush brush = new SolidBrush(color))
            {
                DrawGraphLine(graphics, points, size, pen, brush, pointType);
            }
        }

        /// <summary>
        /// 折れ線をモノクロ（点はハッチ）で描画します。
        /// </summary>
        public static void DrawMonochromeGraphLine(Graphics graphics, List<PointF> points, float size, HatchStyle hatchStyle, LinePointType pointType)
        {
            // The line itself stays solid black; only the point marks use the hatch.
            using (Pen pen = new Pen(Color.Black, Math.Max(1f, size / 3f)))
            using (Brush brush = new HatchBrush(hatchStyle, Color.Black, Color.White))
            {
                DrawGraphLine(graphics, points, size, pen, brush, pointType);
            }
        }

        private static void DrawColorBar(Graphics graphics, RectangleF rect, Color color, Color backColor, LinearGradientMode mode)
        {
            // An empty or inverted rectangle returns before any brush or pen is created.
            if (rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }
            // Each channel is averaged with integer division, and alpha comes from the bar color.
            // For example, color (200,100,0) on white (255,255,255) gives light (227,177,127).
            Color light = Color.FromArgb(color.A, (color.R + backColor.R) / 2, (color.G + backColor.G) / 2, (color.B + backColor.B) / 2);
            // The gradient runs from the light color at the start edge of rect to the full color
            // at the opposite edge.
            using (Brush brush = new LinearGradientBrush(rect, light, color, mode))
            using (Pen pen = new Pen(ControlPaintDark(color)))
            {
                graphics.FillRectangle(brush, rect);
                graphics.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
            }
        }

        private static Color ControlPaintDark(Color color)
        {
            // Each channel is scaled by 2/3 with integer math, keeping alpha: 200 becomes 133 and
            // 100 becomes 66.
            return Color.FromArgb(color.A, color.R * 2 / 3, color.G * 2 / 3, color.B * 2 / 3);
        }

        private static void DrawGraphLine(Graphics graphics, List<PointF> points, float size, Pen pen, Brush brush, LinePointType pointType)
        {
            // A null or empty list draws nothing and leaves the smoothing mode untouched.
            if (points == null || points.Count == 0)
            {
                return;
            }
            // The current mode is saved so it can be restored after drawing.
            SmoothingMode mode = graphics.SmoothingMode;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // DrawLines needs at least two points, so a single point gets only its mark.
            if (1 < points.Count)
            {
                graphics.DrawLines(pen, points.ToArray());
            }
            // 点の大きさ（Big は size、Small はその半分）
            float diameter = (pointType == LinePointType.Big) ? size : (pointType == LinePointType.Small) ? size / 2f : 0f;
            // The diameter is 0 for any point type other than Big or Small, so no marks are drawn.
            // For example, size 8 with Small gives a 4-pixel circle.
            if (0 < diameter)
            {
                foreach (PointF point in points)
                {
                    // This centers the circle on the data point: point (10,20) with diameter 4
                    // gives a 4×4 box starting at (8,18).
                    RectangleF mark = new RectangleF(point.X - diameter / 2f, point.Y - diameter / 2f, diameter, diameter);
                    graphics.FillEllipse(brush, mark);
                    // The mark outline is always black, whatever color the pen or brush has.
                    graphics.DrawEllipse(Pens.Black, mark);
                }
            }
            // This puts back the smoothing mode saved before drawing.
            graphics.SmoothingMode = mode;
        }

        #endregion
    }
}
