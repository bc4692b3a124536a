/*
 * A list of data series with the lookups the chart needs: by order and exact drawing type, by
 * target axis, by drawing type, the overall largest and smallest values, hit-testing a point and
 * finding the series that owns a data item. Every search walks the series and their DataCollection
 * in list order, except GetData, which walks the series from last to first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace TORMETO.Controls
{
    /// <summary>
    /// グラフ表示するためのデータクラスを管理するコレクションクラス
    /// </summary>
    public class GraphDataSeriesCollection : List<GraphDataSeries>
    {

        /// <summary>
        /// IDと描画タイプイメージを指定して、データコレクションを取り出す
        /// </summary>
        /// <param name="seriesId">データID</param>
        /// <param name="graphDrawType">グラフの描画オブジェクトの型</param>
        /// <returns>グラフデータクラス</returns>
        public GraphDataSeries GetSeries(int seriesId, Type graphDrawType)
        {
            foreach (var src in this)
            {
                // GetType() equality means a series whose drawing object is a subclass of
                // graphDrawType does not match. The first match in list order is returned.
                if (src.Order == seriesId && src.GraphDraw.GetType() == graphDrawType) return src;
            }
            return null;
        }

        /// <summary>
        /// 縦軸の基準で探す関数
        /// </summary>
        /// <returns></returns>
        public GraphDataSeriesCollection FindSeries(TargetAxisType taegetAxis)
        {
            var result = new GraphDataSeriesCollection();

            foreach (var src in this)
            {
                if (src.TargetAxis == taegetAxis) result.Add(src);
            }
            
            // When nothing matches this returns null rather than an empty collection, so callers
            // must check for null.
            return result.Count != 0 ? result : null;
        }

        /// <summary>
        /// 表示するグラフの種類で探す関数
        /// </summary>
        /// <returns></returns>
        public GraphDataSeriesCollection FindSeries(Type graphDrawType)
        {

            var result = new GraphDataSeriesCollection();

            foreach (var src in this)
            {
                if (src.GraphDraw.GetType() == graphDrawType) result.Add(src);
            }

            // Follows the same null-on-no-match rule as the axis search.
            return result.Count != 0 ? result : null;
        }

        /// <summary>
        /// コレクション内に存在する各データコレクション内のデータ要素から、その最大値を返す
        /// </summary>
        public virtual float GetMaximumGraphDataValue()
        {
            // Starts from float.MinValue, so when no series holds any data that value comes back
            // instead of 0.
            float result = float.MinValue;

            this.ForEach(dataCollection =>
            {
                dataCollection.DataCollection.ForEach(data =>
                {
                    result = result < data.Value ? data.Value : result;
                });
            });

            return result;
        }

        /// <summary>
        /// コレクション内に存在する各データコレクション内のデータ要素から、その最小値を返す
        /// </summary>
        public virtual float GetMinimumGraphDataValue()
        {
            // Mirrors the maximum search: float.MaxValue comes back when there is no data.
            float result = float.MaxValue;

            this.ForEach(dataCollection =>
            {
                dataCollection.DataCollection.ForEach(data =>
                {
                    result = result > data.Value ? data.Value : result;

                });
            });

            return result;
        }

        /// <summary>
        /// コレクション内に存在する各データコレクション内のデータ要素から、指定した位置を含む図形データクラスを返す
        /// </summary>
        public virtual GraphData GetData(PointF point)
        {
            //着目点の記憶をし、より逆に遡って検査をする。
            foreach (GraphDataSeries series in GetReverse())
            {
                // Series are tried from last to first, so where shapes of several series overlap,
                // the item from the later series is returned. Within a series, items are tried
                // first to last.
                foreach (GraphData data in series.DataCollection)
                {
                    // GraphicsPath.IsVisible tests whether the point lies inside this item's area
                    // path.
                    if (data.AreaPath.IsVisible(point)) return data;
                }
            }
            //見つからなかった場合は、nullを返す
            return null;
        }

        /// <summary>
        /// 現在のコレクション内を反転した順序でアクセスする反復子を返す
        /// </summary>
        IEnumerable<object> GetReverse()
        {
            // Yields object, so the foreach in GetData casts each item back to GraphDataSeries.
            for (int i = Count - 1; i >= 0; i--) yield return this[i];
        }

        /// <summary>
        /// 引数の子データが属しているデータシリーズを返します。
        /// </summary>
        /// <param name="strayData">子データ</param>
        /// <returns>親データ</returns>
        public virtual GraphDataSeries FindParent(GraphData strayData)
        {
            foreach (GraphDataSeries dataSeries in this)
            {
                foreach (GraphData data in dataSeries.DataCollection)
                {
                    // Casting both sides to object forces a reference comparison, so only the very
                    // same instance matches and an equal copy does not.
                    if ((object)data == (object)strayData) return dataSeries;
                }
            }
            //見つからなかった場合は、nullを返す
            return null;
        }


    }
}
