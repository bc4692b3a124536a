/*
 * Plain settings holder for one graph series: its order, name, colour and hatch style, the
 * vertical axis it targets, the object that draws it and its list of GraphData points.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace TORMETO.Controls
{
  /// <summary>
  /// グラフデータ系列クラス
  /// </summary>
  public class GraphDataSeries
  {
    #region private変数

    private int m_Order;
    private string m_Name;
    private Color m_Color;
    private HatchStyle m_HatchStyle;
    private TargetAxisType m_TargetAxis;

    /// <summary>
    /// Starts as an empty list, so a new series has no points rather than null; the setter can
    /// replace it.
    /// </summary>
    private List<GraphData> m_DataCollection = new List<GraphData>();
    /// <summary>
    /// Null until set; nothing here creates a drawing object.
    /// </summary>
    private GraphDrawBase m_GraphDraw;

    /// <summary>
    /// New series start flagged true unless the flag is cleared.
    /// </summary>
    private bool m_IsExplanatory = true;

    #endregion

    #region プロパティ

    public int Order
    {
      get { return this.m_Order; }
      set { this.m_Order = value; }
    }

    public string Name
    {
      get { return this.m_Name; }
      set { this.m_Name = value; }
    }

    public Color Color
    {
      get { return this.m_Color; }
      set { this.m_Color = value; }
    }

    public HatchStyle HatchStyle
    {
      get { return this.m_HatchStyle; }
      set { this.m_HatchStyle = value; }
    }

    public TargetAxisType TargetAxis
    {
      get { return this.m_TargetAxis; }
      set { this.m_TargetAxis = value; }
    }

    public GraphDrawBase GraphDraw
    {
      get { return this.m_GraphDraw; }
      set { this.m_GraphDraw = value; }
    }

    public List<GraphData> DataCollection
    {
      get { return this.m_DataCollection; }
      set { this.m_DataCollection = value; }
    }

    public bool IsExplanatory
    {
      get { return this.m_IsExplanatory; }
      set { this.m_IsExplanatory = value; }
    }

    #endregion ここまで
  }
}
