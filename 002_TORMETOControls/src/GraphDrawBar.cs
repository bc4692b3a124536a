/*
 * Draws each data item of a bar series as a vertical bar whose height is its absolute value scaled
 * by the plot area's primary ratio. When there are several bar series, their bars sit side by side
 * inside one horizontal unit, ordered by series order, and each bar's rectangle is stored back on
 * its data item. The legend routine draws a bar-shaped symbol just left of the legend text,
 * coloured or hatched according to the colour mode.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace TORMETO.Controls
{
    /// <summary>
    /// 棒グラフ描画クラス
    /// </summary>
    public class GraphDrawBar : GraphDrawBase
    {
		/// <summary>
		/// データ描画メソッド
		/// </summary>
		/// <param name="series">データ系列クラス</param>
		/// <param name="graphPlotArea">グラフプロット領域</param>
		public override void GraphDraw(GraphDataSeries series, GraphPlotArea graphPlotArea)
		{
			//横の１単位分の矩形
			RectangleF horizontalScaleArea = new RectangleF();
			// One unit is the spacing between horizontal ticks; for a 400 px wide plot with
			// ScaleCount 5 that is 400 / 4 = 100 px.
			horizontalScaleArea.Width = graphPlotArea.AreaRectangle.Width / (graphPlotArea.PrimaryHorizontalAxis.ScaleCount-1);
			horizontalScaleArea.Height = graphPlotArea.AreaRectangle.Height;
			horizontalScaleArea.Y = graphPlotArea.AreaRectangle.Y;

			//棒の横幅（見栄えで細身にする）
			float barWidth = (horizontalScaleArea.Width / graphPlotArea.SeriesCollection.FindSeries(GetType()).Count)  - (graphPlotArea.BarInterval / graphPlotArea.SeriesCollection.FindSeries(GetType()).Count);

            // Each unit is centred on its tick, and barWidth splits the unit among all bar series
            // less a share of BarInterval: with a 100 px unit, two bar series and BarInterval 20,
            // barWidth = 50 − 10 = 40. For label id 1 and origin X 50 the unit starts at 100, so
            // order 0 starts at 110 and order 1 at 150. Positive values rise above the origin line
            // and zero or negative ones hang below it; only the primary axis is used.
            series.DataCollection.ForEach(data =>
            {
			    //横１単位の左端
			    horizontalScaleArea.X = graphPlotArea.PrimaryOrigin.X + (horizontalScaleArea.Width * data.HorizontalLabelId) - horizontalScaleArea.Width / 2;

			    //棒の矩形を作る
			    RectangleF barArea = new RectangleF();
			    //横幅（幅は見栄えで細身にする)
			    barArea.Width = barWidth;
			    //グラフの比率をかけた実際の高さを求める
			    barArea.Height = (float)(graphPlotArea.PrimaryVerticalGraphRatio * Math.Abs(data.Value));
			    //棒と棒の間を間隔分あける
			    barArea.X = horizontalScaleArea.X + (barWidth * series.Order) + (graphPlotArea.BarInterval / 2);
			    //正の値ならプラスの値のところまで
			    barArea.Y = (data.Value > 0) ? (graphPlotArea.PrimaryOrigin.Y - barArea.Height) : graphPlotArea.PrimaryOrigin.Y;

			    if (graphPlotArea.ColorType == GraphColorType.Colorful)
			    {
				    GraphViewTools.DrawVerticalColorBar(graphPlotArea.TargetGraphics, barArea, series.Color, graphPlotArea.BackColor);
			    }
			    else
			    {
				    GraphViewTools.DrawMonochromeBar(graphPlotArea.TargetGraphics, barArea, series.HatchStyle);
			    }

			    // The rectangle is written back after drawing so the data item carries the bounds
			    // of its latest bar.
			    data.AreaRectangle = barArea;
            });
		}

		/// <summary>
		/// 目安描画メソッド
		/// </summary>
		/// <param name="graphExplanatoryArea">グラフ目安エリア</param>
		/// <param name="explanatory">目安</param>
		public override void ExplanatoryDraw(GraphExplanatoryArea graphExplanatoryArea, GraphExplanatoryArea.Explanatory explanatory)
		{
			if (graphExplanatoryArea.ColorType == GraphColorType.Colorful)
			{
				GraphViewTools.DrawHorizontalBar(
					graphExplanatoryArea.TargetGraphics,
					new RectangleF(
						explanatory.TextRectangle.X - graphExplanatoryArea.AreaPadding.Right - graphExplanatoryArea.SymbolLength,
						explanatory.Location.Y,
						graphExplanatoryArea.SymbolLength,
						explanatory.TextRectangle.Height
					),
					graphExplanatoryArea.SeriesCollection.GetSeries(explanatory.SeriesId, explanatory.GraphDraw.GetType()).Color,
					graphExplanatoryArea.BackColor);
			}
			else
			{
				GraphViewTools.DrawMonochromeBar(
					graphExplanatoryArea.TargetGraphics,
					new RectangleF(
						explanatory.TextRectangle.X - graphExplanatoryArea.AreaPadding.Right - graphExplanatoryArea.SymbolLength,
						explanatory.Location.Y,
						graphExplanatoryArea.SymbolLength,
						explanatory.TextRectangle.Height
					),
					graphExplanatoryArea.SeriesCollection.GetSeries(explanatory.SeriesId, explanatory.GraphDraw.GetType()).HatchStyle);
			}
		}
	}
}
