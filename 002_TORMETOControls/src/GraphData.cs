/*
 * Holds one plotted value, the id of its horizontal label and the area it occupies, kept as a
 * GraphicsPath.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace TORMETO.Controls
{
  /// <summary>
  /// グラフデータ
  /// </summary>
  public class GraphData
  {
    #region メンバ

    private int m_HorizontalLabelId;
    private Single m_Value;
    private GraphicsPath m_AreaPath = new GraphicsPath();

    #endregion メンバ

    /// <summary>
    /// Each shorter constructor chains to the two-argument one with 0 for the missing id or value.
    /// </summary>
    public GraphData()
      : this(0, 0)
    {
    }

    public GraphData(int horizontalId)
      : this(horizontalId, 0)
    {
    }

    public GraphData(System.Single value)
      : this(0, value)
    {
    }

    public GraphData(int horizontalId, Single value)
    {
      this.m_HorizontalLabelId = horizontalId;
      this.m_Value = value;
    }

    #region プロパティ

    public int HorizontalLabelId
    {
      get { return this.m_HorizontalLabelId; }
      set { this.m_HorizontalLabelId = value; }
    }

    public Single Value
    {
      get { return this.m_Value; }
      set { this.m_Value = value; }
    }

    public RectangleF AreaRectangle
    {
      get
      {
        // A rectangle path has four points; a path with fewer gives an empty rectangle.
        if (m_AreaPath.PointCount < 4)
          return new RectangleF();

        // Location is point 0 and size is point 2 minus point 0: a rectangle at (10,20) sized
        // 30×40 has points (10,20), (40,20), (40,60), (10,60), so it reads back as 30×40.
        return new RectangleF(m_AreaPath.PathPoints[0],
              new SizeF(m_AreaPath.PathPoints[2].X - m_AreaPath.PathPoints[0].X,
               m_AreaPath.PathPoints[2].Y - m_AreaPath.PathPoints[0].Y));
      }
      set
      {
        // Each set replaces the rectangle held in the path, so the getter reads back the
        // last one set.
        m_AreaPath.Reset();
        m_AreaPath.AddRectangle(value);
      }
    }

    /// <summary>
    /// Replacing the path changes what AreaRectangle reads, which uses only points 0 and 2.
    /// </summary>
    public GraphicsPath AreaPath
    {
      get { return this.m_AreaPath; }
      set { this.m_AreaPath = value; }
    }

    #endregion プロパティ
  }
}
