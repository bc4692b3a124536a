/*
 * Holds one axis's title settings, tick step and count, tick values with their labels, value shift
 * and unit label, as filled in by the axis builders. MaximumValue and MinimumValue are computed
 * from the tick values. Clone makes a copy with new lists and with labels produced by
 * GraphLabel.Clone.
 */
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;

namespace TORMETO.Controls
{
  /// <summary>
  /// 軸情報クラス
  /// </summary>
  public class AxisInfo
  {
    #region メンバ

    private string m_Title;
    private bool m_UseTitle;
    private AreaBorderStyle m_TitleBorderStyle;
    /// <summary>
    /// Starts empty rather than null, so Clear and Clone work on a new instance.
    /// </summary>
    private List<GraphLabel> m_ValueLabelCollection = new List<GraphLabel>();
    private List<float> m_ValueCollection = new List<float>();

    private int m_ScaleCount;
    private float m_ScaleValue;
    private int m_ValueShift;

    private GraphLabel m_UnitLabel = new GraphLabel();

    #endregion メンバ

    #region プロパティ

    public string Title
    {
      get { return this.m_Title; }
      // Setting a title also turns UseTitle on; set UseTitle afterwards to hide the title.
      set
      {
        m_Title = value;
        m_UseTitle = true;
      }
    }

    public bool UseTitle
    {
      get { return this.m_UseTitle; }
      set { this.m_UseTitle = value; }
    }

    public AreaBorderStyle TitleBorderStyle
    {
      get { return this.m_TitleBorderStyle; }
      set { this.m_TitleBorderStyle = value; }
    }

    public List<GraphLabel> ValueLabelCollection
    {
      get { return m_ValueLabelCollection; }
      set { m_ValueLabelCollection = value; }
    }

    public List<float> ValueCollection
    {
      get { return m_ValueCollection; }
      set { m_ValueCollection = value; }
    }

    public int ScaleCount
    {
      get { return this.m_ScaleCount; }
      set { this.m_ScaleCount = value; }
    }

    public float ScaleValue
    {
      get { return this.m_ScaleValue; }
      set { this.m_ScaleValue = value; }
    }

    /// <summary>
    /// Enumerable.Max throws InvalidOperationException on an empty list, so read this and
    /// MinimumValue only after tick values exist.
    /// </summary>
    public float MaximumValue
    {
      get { return m_ValueCollection.Max( ); }
    }

    public float MinimumValue
    {
      get { return m_ValueCollection.Min( ); }
    }

    /// <summary>
    /// Labels show tick values multiplied by ten to the power of minus this number.
    /// </summary>
    public int ValueShift
    {
      get { return this.m_ValueShift; }
      set { this.m_ValueShift = value; }
    }

    public GraphLabel UnitLabel
    {
      get { return this.m_UnitLabel; }
      set { this.m_UnitLabel = value; }
    }

    #endregion ここまで

    #region 

    /// <summary>
    /// Empties the tick lists in place and zeroes step and count, while title, ValueShift and unit
    /// label are kept.
    /// </summary>
    public void Clear()
    {
      this.m_ValueLabelCollection.Clear();
      this.m_ValueCollection.Clear();
      this.m_ScaleCount = 0;
      this.m_ScaleValue = 0;
    }

    /// <summary>
    /// AxisInfoのコピーを作成する
    /// </summary>
    /// <returns>
    /// AxisInfoのコピー
    /// </returns>
    public AxisInfo Clone()
    {
      // Sets the new instance's private fields directly; the tick list is copied, so changes to
      // the copy's values do not reach this axis.
      AxisInfo copyAxisInfo = new AxisInfo
      {
        m_ScaleCount = this.m_ScaleCount,
        m_ScaleValue = this.m_ScaleValue,
        m_Title = this.m_Title,
        m_TitleBorderStyle = this.m_TitleBorderStyle,
        m_UnitLabel = this.m_UnitLabel.Clone(),
        m_UseTitle = this.m_UseTitle,
        m_ValueCollection = new List<float>(this.m_ValueCollection),
        m_ValueLabelCollection = this.ValueLabelCollectionClone(),
        m_ValueShift = this.m_ValueShift
      };
      return copyAxisInfo;
    }

    /// <summary>
    /// ValueLabelCollectionのコピーを作成する
    /// </summary>
    /// <returns>
    /// ValueLabelCollectionのコピー
    /// </returns>
    private List<GraphLabel> ValueLabelCollectionClone()
    {
      List<GraphLabel> collection = new List<GraphLabel>();
      for (int i = 0; i < this.m_ValueLabelCollection.Count; i++)
      {
        collection.Add(this.m_ValueLabelCollection[i].Clone());
      }
      return collection;
    }

    #endregion 
  }

}
