namespace TORMETO.Controls
{
	/// <summary>
	/// グラフ描画クラス抽象クラス
	/// </summary>
	public abstract class GraphDrawBase
	{
		#region パブリックメソッド
		/// <summary>
		/// データ描画メソッド
		/// </summary>
		/// <param name="series">データ系列クラス</param>
		/// <param name="graphPlotArea">グラフプロット領域</param>
		public abstract void GraphDraw(GraphDataSeries series, GraphPlotArea graphPlotArea);

		/// <summary>
		/// 目安描画メソッド
		/// </summary>
		/// <param name="graphExplanatoryArea">グラフ目安エリア</param>
		/// <param name="explanatory">目安</param>
		public abstract void ExplanatoryDraw(GraphExplanatoryArea graphExplanatoryArea, GraphExplanatoryArea.Explanatory explanatory);
		#endregion
	}
}
