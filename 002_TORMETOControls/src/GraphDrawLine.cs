/*
 * Draws a series as a polyline through its data points, mapping each point to the primary
 * horizontal ticks and to either the primary or the secondary vertical scale. It also resets each
 * data item's path to a small circle around its point. The data list is sorted in place by label
 * id first, so callers see the series reordered. The legend routine draws a short, thick line
 * segment with no point markers left of the legend text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace TORMETO.Controls
{
    /// <summary>
    /// 線グラフ描画クラス
    /// </summary>
    public class GraphDrawLine : GraphDrawBase
    {
        #region パブリックメソッド
        /// <summary>
        /// データ描画メソッド
        /// </summary>
        /// <param name="series">データ系列クラス</param>
        /// <param name="graphPlotArea">グラフプロット領域</param>
        public override void GraphDraw(GraphDataSeries series, GraphPlotArea graphPlotArea)
        {
            // 変化の折れ線描画
            List<PointF> changePoints = new List<PointF>();
            // Primary series are measured upward from the zero line at PrimaryOrigin with no
            // offset; secondary series are measured from the bottom edge after subtracting the
            // secondary minimum. For a secondary axis from 10 to 60 on a 200 px high plot the
            // ratio is 4, so a value of 35 sits 4 × 25 = 100 px above the bottom.
            float verticalGraphRatio = ((TargetAxisType.Primary == series.TargetAxis) ? graphPlotArea.PrimaryVerticalGraphRatio : graphPlotArea.SecondaryVerticalGraphRatio);
            float axisMinimum = (TargetAxisType.Primary == series.TargetAxis) ? 0 : graphPlotArea.SecondaryVerticalAxis.MinimumValue;
            float axisOriginY = (TargetAxisType.Primary == series.TargetAxis) ? graphPlotArea.PrimaryOrigin.Y : graphPlotArea.LeftBottomPoint.Y;

            //グラフの描画のために、配列を整列しておく
            series.DataCollection.Sort((x, y) => x.HorizontalLabelId - y.HorizontalLabelId);

            series.DataCollection.ForEach(data =>
            {
                //ポイントのX位置を求める
                PointF graphPoint = new PointF();
                // X uses the same tick spacing as the bars, so points line up with bar centres;
                // with a 100 px spacing, label id 2 lands 200 px right of the origin.
                graphPoint.X = graphPlotArea.PrimaryOrigin.X + (graphPlotArea.AreaRectangle.Width / (graphPlotArea.PrimaryHorizontalAxis.ScaleCount - 1) * data.HorizontalLabelId);
                graphPoint.Y = axisOriginY - (verticalGraphRatio * (data.Value - axisMinimum));

                changePoints.Add(graphPoint);

                // A 14 px circle around each point replaces the data's path, so repeated draws
                // keep only the circle of the last draw.
                data.AreaPath.Reset();
                data.AreaPath.AddEllipse(graphPoint.X - 7, graphPoint.Y - 7, 14, 14);
            });

            if (graphPlotArea.ColorType == GraphColorType.Colorful)
            {
                // Colour mode draws a 6 px line with large point markers; monochrome mode uses the
                // series hatch style instead of its colour.
                GraphViewTools.DrawColorGraphLine(graphPlotArea.TargetGraphics, changePoints, 6, series.Color, LinePointType.Big);
            }
            else
            {
                GraphViewTools.DrawMonochromeGraphLine(graphPlotArea.TargetGraphics, changePoints, 6, series.HatchStyle, LinePointType.Big);
            }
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
                // The segment runs horizontally at the text's vertical centre, from SymbolLength
                // plus the right padding left of the text up to the right padding, and its
                // thickness equals the text height.
                GraphViewTools.DrawColorGraphLine(
                    graphExplanatoryArea.TargetGraphics,
                    new List<PointF>()
                    {
                        new PointF(explanatory.TextRectangle.X - graphExplanatoryArea.AreaPadding.Right - graphExplanatoryArea.SymbolLength  , explanatory.Location.Y + (explanatory.TextRectangle.Height/ 2)),
                        new PointF(explanatory.TextRectangle.X - graphExplanatoryArea.AreaPadding.Right                             , explanatory.Location.Y + (explanatory.TextRectangle.Height / 2))
                    },
                     explanatory.TextRectangle.Height,
                    graphExplanatoryArea.SeriesCollection.GetSeries(explanatory.SeriesId, explanatory.GraphDraw.GetType()).Color,
                    LinePointType.None);
            }
            else
            {
                GraphViewTools.DrawMonochromeGraphLine(
                    graphExplanatoryArea.TargetGraphics,
                    new List<PointF>()
                    {
                        new PointF(explanatory.TextRectangle.X - graphExplanatoryArea.AreaPadding.Right - graphExplanatoryArea.SymbolLength  , explanatory.Location.Y + (explanatory.TextRectangle.Height/ 2)),
                        new PointF(explanatory.TextRectangle.X - graphExplanatoryArea.AreaPadding.Right                             , explanatory.Location.Y + (explanatory.TextRectangle.Height / 2))
                    },
                    explanatory.TextRectangle.Height,
                    graphExplanatoryArea.SeriesCollection.GetSeries(explanatory.SeriesId, explanatory.GraphDraw.GetType()).HatchStyle,
                    LinePointType.None);
            }
        }
        #endregion
    }
}
