/*
 * Draws monthly sales as bars and monthly cost as a line on a TormetoGraphBox. Draw sets the
 * horizontal axis title, installs SalesAxis as the axis creator and SalesConverter in the
 * converter collection, attaches itself to the box, and then hands over the data and draws. The
 * converter numbers the months from 1, and the axis puts an empty label before and after the month
 * labels.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TORMETO.Controls;

namespace ControlsExample
{
    /// <summary>
    /// 月別売上（グラフに渡すデータ）。
    /// </summary>
    internal class MonthlySales
    {
        public string Month;
        public float Sales;
        public float Cost;
    }

    /// <summary>
    /// 月別売上の棒グラフ（売上）と折れ線グラフ（原価）を TormetoGraphBox に描く制御部品です。
    /// </summary>
    internal class SalesGraph : GraphControllerBase
    {
        public void Draw(TormetoGraphBox box, List<MonthlySales> data)
        {
            ViewSetting.PrimaryHorizontalAxis.Title = "月";
            AxisCreater = new SalesAxis(ViewSetting, data);
            ConverterCollection.Add(new SalesConverter());
            box.GraphController = this;
            SetGraphData(data);
            DrawGraph();
        }

        public override ContextMenuStrip GraphValueRightClick()
        {
            // No context menu is returned for a right-click on a graph value.
            return null;
        }

        /// <summary>売上を棒、原価を折れ線の系列にする</summary>
        private class SalesConverter : GraphConverterBase<MonthlySales>
        {
            public override GraphDataSeriesCollection ToGraphData(List<MonthlySales> data)
            {
                // Both series use the primary axis and the same Order; only the draw style and
                // colour tell them apart.
                GraphDataSeries sales = new GraphDataSeries { Name = "売上", Color = Color.SteelBlue, TargetAxis = TargetAxisType.Primary, GraphDraw = new GraphDrawBar(), Order = 0 };
                GraphDataSeries cost = new GraphDataSeries { Name = "原価", Color = Color.OrangeRed, TargetAxis = TargetAxisType.Primary, GraphDraw = new GraphDrawLine(), Order = 0 };
                // Month i is placed at x = i + 1, so three months give points at x = 1, 2 and 3.
                // An empty list gives two empty series.
                for (int i = 0; i < data.Count; i++)
                {
                    sales.DataCollection.Add(new GraphData(i + 1, data[i].Sales));
                    cost.DataCollection.Add(new GraphData(i + 1, data[i].Cost));
                }
                return new GraphDataSeriesCollection { sales, cost };
            }
        }

        /// <summary>横軸は月（両端は空の目盛り）、縦軸は自動</summary>
        private class SalesAxis : AxisCreaterBase<MonthlySales>
        {
            public SalesAxis(GraphViewSetting setting, List<MonthlySales> data) : base(setting, data)
            {
            }

            /// <summary>
            /// With three months the labels are "", then the three month names, then "", and
            /// ScaleCount is 3 + 2 = 5. An empty list leaves just the two empty labels and
            /// ScaleCount 2.
            /// </summary>
            protected override void CreatePrimaryHorizontalAxis(List<MonthlySales> data)
            {
                AxisInfo axis = ViewSetting.PrimaryHorizontalAxis;
                axis.ValueLabelCollection = new List<GraphLabel> { new GraphLabel(string.Empty) };
                data.ForEach(item => axis.ValueLabelCollection.Add(new GraphLabel(item.Month)));
                axis.ValueLabelCollection.Add(new GraphLabel(string.Empty));
                axis.ScaleCount = data.Count + 2;
            }

            /// <summary>
            /// No secondary horizontal axis is built, because both series target the primary axis.
            /// </summary>
            protected override void CreateSecondaryHorizontalAxis(List<MonthlySales> data)
            {
            }
        }
    }
}
