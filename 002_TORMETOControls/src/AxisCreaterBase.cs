/*
 * Builds the vertical and horizontal axis settings of a graph into a shared GraphViewSetting. The
 * constructor stores the view setting and the entity list, SetGraphData supplies the series
 * collection, and CreateAxis then builds the primary vertical axis, the secondary vertical axis
 * and the two horizontal axes that subclasses define, in that order. Each vertical axis gets its
 * tick step by trying candidate steps from a fixed table until one divides the end value with the
 * larger magnitude and reaches the other end within a tick limit. The secondary axis takes its
 * tick count from the primary and may be shifted so that the two origins share an index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Controls
{
  /// <summary>
  /// 軸生成管理クラス
  /// </summary>
  public abstract class AxisCreaterBase<T> : IAxisCreater
  {
    #region メンバ変数

    /// <summary>
    /// Shared with the caller; the axis methods write their results into its PrimaryVerticalAxis
    /// and SecondaryVerticalAxis, and label fonts and colours come from it.
    /// </summary>
    private GraphViewSetting m_ViewSetting;
    /// <summary>
    /// Null until SetGraphData is called, and CreateAxis dereferences it, so SetGraphData must come
    /// first.
    /// </summary>
    private GraphDataSeriesCollection m_SeriesCollection;
    /// <summary>
    /// Passed unchanged to the subclass's horizontal axis builders.
    /// </summary>
    private List<T> m_BusinessEntityCollection;

    #endregion メンバ変数

    #region プロパティ

    protected GraphViewSetting ViewSetting
    {
      get { return m_ViewSetting; }
      set { m_ViewSetting = value; }
    }

    #endregion プロパティ

    #region コンストラクタ
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="viewSetting"></param>
    /// <param name="businessEntityCollection"></param>
    public AxisCreaterBase(GraphViewSetting viewSetting, List<T> businessEntityCollection)
    {
      m_ViewSetting = viewSetting;
      this.m_BusinessEntityCollection = businessEntityCollection;
    }

    #endregion

    #region IAxisCreater メンバ

    /// <summary>
    /// グラフデータのセット
    /// </summary>
    /// <param name="seriesCollection"></param>
    public void SetGraphData(GraphDataSeriesCollection seriesCollection)
    {
      this.m_SeriesCollection = seriesCollection;
    }

    /// <summary>
    /// 軸の生成
    /// </summary>
    public void CreateAxis()
    {
      // The primary axis must be built before the secondary one, because the secondary reads the
      // primary's ScaleCount and origin index.
      CreatePrimaryVerticalAxis(m_SeriesCollection.FindSeries(TargetAxisType.Primary));
      CreateSecondaryVerticalAxis(m_SeriesCollection.FindSeries(TargetAxisType.Secondary));

      // Horizontal axes come from the entity list, not from the series, and are left to
      // subclasses.
      CreatePrimaryHorizontalAxis(m_BusinessEntityCollection);
      CreateSecondaryHorizontalAxis(m_BusinessEntityCollection);
    }

    #endregion

    #region 一時軸生成メソッド

    /// <summary>
    /// Clears the previous ticks first, so a null or empty series collection leaves the primary
    /// axis empty; otherwise it builds the axis with a limit of 10 ticks.
    /// </summary>
    protected virtual void CreatePrimaryVerticalAxis(GraphDataSeriesCollection seriesCollection)
    {
      // 軸情報を初期化する
      m_ViewSetting.PrimaryVerticalAxis.Clear();

      if (seriesCollection == null || seriesCollection.Count < 1)
        return;

      AutoCreatePrimaryVerticalAxis(seriesCollection, 10);
    }

    /// <summary>
    /// Same clearing rule as the primary axis, but the tick limit here comes from the primary axis
    /// instead of a fixed number.
    /// </summary>
    protected virtual void CreateSecondaryVerticalAxis(GraphDataSeriesCollection secondarySeriesCollection)
    {
      // 結果軸（右）は一旦初期化
      m_ViewSetting.SecondaryVerticalAxis.Clear();

      if (secondarySeriesCollection == null || secondarySeriesCollection.Count < 1)
        return;

      AutoCreateSecondaryVerticalAxis(secondarySeriesCollection);
    }

    /// <summary>
    /// 基軸（左）を自動で生成する
    /// </summary>
    /// <param name="seriesCollection"></param>
    /// <param name="scaleLimitCount"></param>
    protected virtual void AutoCreatePrimaryVerticalAxis(GraphDataSeriesCollection seriesCollection, int scaleLimitCount)
    {
      //軸情報格納オブジェクトが生成されていない場合は生成する
      if (m_ViewSetting.PrimaryVerticalAxis == null)
      {
        m_ViewSetting.PrimaryVerticalAxis = new AxisInfo();
      }

      //グラフデータ（系列グラフのみ）を取得する
      float maximumValue = GraphAreasTools.ToGraphRoundUp(
        seriesCollection.GetMaximumGraphDataValue(),
        ((int)Math.Abs(seriesCollection.GetMaximumGraphDataValue())).ToString().Length - 1);
      // The rounding position is one less than the digit count of the truncated absolute value, so
      // 85.3 gives 1 and 0.5 gives 0; the maximum is rounded up and the minimum down.
      float minimumValue = GraphAreasTools.ToGraphRoundDown(
        seriesCollection.GetMinimumGraphDataValue(),
        ((int)Math.Abs(seriesCollection.GetMinimumGraphDataValue())).ToString().Length - 1); ;

      // The primary axis is both the source of ValueShift and the output axis here.
      AutoCreateVerticalAxis(seriesCollection, maximumValue, minimumValue, scaleLimitCount, TargetAxisType.Primary,
        m_ViewSetting.PrimaryVerticalAxis);
    }

    /// <summary>
    /// 軸を自動生成する
    /// </summary>
    /// <param name="seriesCollection">グラフ系列コレクション</param>
    /// <param name="maximumValue">目盛りをつける最大値</param>
    /// <param name="minimumValue">目盛りをつける最小値</param>
    /// <param name="scaleLimitCount">目盛りの最大数（＋をつける場合はプラス、－をつける場合はマイナスを記述する</param>
    /// <param name="axisType">生成対象の軸の種類</param>
    /// <param name="axis">出力対象の軸情報</param>
    public void AutoCreateVerticalAxis(GraphDataSeriesCollection seriesCollection, float maximumValue,
      float minimumValue, int scaleLimitCount, TargetAxisType axisType, AxisInfo axis)
    {
      // Returns without touching the axis, which the callers have already cleared.
      if (seriesCollection == null)
      {
        return;
      }

      // An inverted range also leaves the axis unchanged.
      if (maximumValue < minimumValue)
      {
        return;
      }

      // maximumAbsolute takes the end with the larger magnitude, ties going to maximumValue: max
      // 30 and min -80 give maximumAbsolute -80 and minimumAbsoulute 30.
      float maximumAbsolute = (Math.Abs(maximumValue) >= Math.Abs(minimumValue)) ? maximumValue : minimumValue;
      float minimumAbsoulute = (Math.Abs(maximumValue) < Math.Abs(minimumValue)) ? maximumValue : minimumValue;

      //補正
      if (Math.Sign(maximumValue) == Math.Sign(minimumValue) && axisType == TargetAxisType.Primary)
      {
        // For the primary axis only, ends with the same sign are stretched to zero: 80 and 20
        // become 80 and 0, and -20 and -80 become -80 and 0.
        minimumAbsoulute = 0;
      }

      //はじめに軸数値が多く着くと想定される軸値で試行する
      float scaleValue = (float)Math.Pow(10, (GraphAreasTools.CountValueLength(maximumAbsolute) - 2));
      int scaleCount = 0;
      bool isLoop = true;
      // The starting step is ten to the power of CountValueLength(maximumAbsolute) minus two;
      // candidates are that step times each entry, tried in ascending order, so the smallest
      // candidate that fits wins.
      float[] patternTable = new float[]{
        1, 2, 2.5f, 3, 4 ,5, 10, 20, 25, 30, 40, 50 ,100 
      };

      //試行回数
      for (int i = 0; i <= patternTable.Length; i++)
      {
        // Once all 13 candidates fail, the scan restarts from the first entry: the primary axis
        // allows one more tick, while the secondary keeps its tick count fixed and instead rounds
        // maximumAbsolute up if positive or down otherwise.
        if (i == patternTable.Length)
        {
          //軸表示パターンが見つからなかった場合、ループをやり直す
          i = 0;
          if (axisType == TargetAxisType.Primary)
          {
            scaleLimitCount++;
          }
          else
          {
            maximumAbsolute = Math.Sign(maximumAbsolute) > 0 ?
              GraphAreasTools.ToGraphRoundUp(maximumAbsolute, GraphAreasTools.CountValueLength(maximumAbsolute)) :
              GraphAreasTools.ToGraphRoundDown(maximumAbsolute, GraphAreasTools.CountValueLength(maximumAbsolute));
          }
        }

        //パターンテーブルを利用し値のルールが見つかるまで試行する
        float scaleValueTurn = scaleValue * patternTable[i];

        //基軸数値の割り切れるパターンを取得する
        if (maximumAbsolute % scaleValueTurn != 0)
        {
          // A candidate must divide maximumAbsolute exactly so that a tick lands on it; with 80, a
          // step of 3 is skipped.
          continue;
        }

        //集計用に変数を定義する
        float loop = maximumAbsolute;
        // Counts steps taken from maximumAbsolute; on success it is the number of intervals.
        scaleCount = 1;

        for (; scaleCount <= scaleLimitCount; scaleCount++)
        {       
          // Walks one step toward the other end: down when maximumAbsolute is positive, up when it
          // is negative.
          loop = loop + (scaleValueTurn * Math.Sign(maximumAbsolute)) * -1;

          // Walking down, success comes once the walk reaches or passes minimumAbsoulute: 80 to 0
          // with step 10 reaches 0 on step 8, so scaleCount is 8.
          if (maximumAbsolute >= minimumAbsoulute)
          {
            if (minimumAbsoulute < loop)
            {
              continue;
            }
            else
            {
              isLoop = false;
              scaleValue = scaleValueTurn;
              break;
            }
          }
          else
          {
            // Walking up, success comes once the walk reaches or passes minimumAbsoulute: -80 to
            // 30 with step 20 stops at 40 after 6 steps.
            if (minimumAbsoulute <= loop)
            {
              isLoop = false;
              scaleValue = scaleValueTurn;
              break;
            }
          }
        }
        // isLoop only turns false on success, so any failure moves on to the next candidate.
        if (isLoop == false)
        {
          break;
        }
      }

      //return
      axis.ScaleCount = (axisType == TargetAxisType.Primary) ? scaleCount + 1 : scaleLimitCount + 1; //基軸は０始まりなので１を足す
      // The secondary axis always gets scaleLimitCount + 1 ticks, matching the primary, whatever
      // its walk needed.
      axis.ScaleValue = scaleValue;
      // When axis is the view setting's own axis of that type, ValueShift keeps its value.
      axis.ValueShift = (axisType == TargetAxisType.Primary) ? m_ViewSetting.PrimaryVerticalAxis.ValueShift : m_ViewSetting.SecondaryVerticalAxis.ValueShift;
      // Labels start from maximumAbsolute, which for the secondary axis may have been rounded
      // during retries.
      CreateLabelCollection(maximumAbsolute, axis);
    }

    protected virtual void AutoCreateSecondaryVerticalAxis(GraphDataSeriesCollection secondarySeriesCollection)
    {
      //軸情報格納オブジェクトが生成されていない場合は生成する
      if (m_ViewSetting.SecondaryVerticalAxis == null)
      {
        m_ViewSetting.SecondaryVerticalAxis = new AxisInfo();
      }

      //グラフデータ（系列グラフのみ）を取得する
      float maximumValue = GraphAreasTools.ToGraphRoundUp(
        secondarySeriesCollection.GetMaximumGraphDataValue(),
        ((int)Math.Abs(secondarySeriesCollection.GetMaximumGraphDataValue())).ToString().Length - 1);
      float minimumValue = GraphAreasTools.ToGraphRoundDown(
        secondarySeriesCollection.GetMinimumGraphDataValue(),
        ((int)Math.Abs(secondarySeriesCollection.GetMinimumGraphDataValue())).ToString().Length - 1);

      // Passing the primary's ScaleCount minus one makes the secondary end with the same
      // ScaleCount.
      AutoCreateVerticalAxis(secondarySeriesCollection, maximumValue, minimumValue,
        m_ViewSetting.PrimaryVerticalAxis.ScaleCount - 1,//Createの戻り値である＋1分を予め引いておく
        TargetAxisType.Secondary, m_ViewSetting.SecondaryVerticalAxis);

      //原点が存在しない場合は処理を行わない
      int secondaryOriginIndex = GraphAreasTools.FindOriginIndex(m_ViewSetting.SecondaryVerticalAxis);
      // A negative secondary origin index stops alignment; equal indices need no shift.
      int primaryOriginIndex = GraphAreasTools.FindOriginIndex(m_ViewSetting.PrimaryVerticalAxis);

      //結果軸の原点が存在しない場合
      if (secondaryOriginIndex < 0)
      {
        return;
      }

      //合わせる必要がない場合
      if (secondaryOriginIndex == primaryOriginIndex)
      {
        return;
      }

      //基軸の原点に合わせて修正を行う
      int shiftIndex = secondaryOriginIndex - primaryOriginIndex;

      //原点をインデックスとしてスケールを出力する
      float scaleValue = m_ViewSetting.SecondaryVerticalAxis.ScaleValue;
      // Shifting both ends by shiftIndex steps previews the secondary range with its origin moved
      // to the primary's index: step 50 with indices 3 and 1 moves the range up by 100.
      float maximum = m_ViewSetting.SecondaryVerticalAxis.MaximumValue + (scaleValue * shiftIndex);
      float minimum = m_ViewSetting.SecondaryVerticalAxis.MinimumValue + (scaleValue * shiftIndex);
      // Picks the larger-magnitude end; here a tie goes to minimum.
      float maxAbs = (Math.Abs(maximum) - Math.Abs(minimum) > 0) ? maximum : minimum;

      //グラフデータが表示しきれていない場合
      if (maximum < secondarySeriesCollection.GetMaximumGraphDataValue())
      {
        //軸情報を更新する
        m_ViewSetting.PrimaryVerticalAxis.ScaleCount += Math.Abs(shiftIndex);
        // When the shifted range would cut off data, both axes gain |shiftIndex| ticks, and the
        // primary labels are rebuilt by stepping from the primary's minimum.
        CreateLabelCollection(m_ViewSetting.PrimaryVerticalAxis.MinimumValue, m_ViewSetting.PrimaryVerticalAxis);

        //結果軸を再生産する
        m_ViewSetting.SecondaryVerticalAxis.ScaleCount = m_ViewSetting.PrimaryVerticalAxis.ScaleCount;
        // Read from the secondary's current values, which still hold the unshifted range because
        // its labels are only rebuilt at the end.
        maxAbs = Math.Abs(m_ViewSetting.SecondaryVerticalAxis.MaximumValue) - Math.Abs(m_ViewSetting.SecondaryVerticalAxis.MinimumValue) > 0 ?
          m_ViewSetting.SecondaryVerticalAxis.MaximumValue : m_ViewSetting.SecondaryVerticalAxis.MinimumValue;
      }
      else if (minimum > secondarySeriesCollection.GetMinimumGraphDataValue())
      {
        //軸情報を更新する
        m_ViewSetting.PrimaryVerticalAxis.ScaleCount += Math.Abs(shiftIndex);
        // Same widening, but the primary labels are rebuilt by stepping from its maximum.
        CreateLabelCollection(m_ViewSetting.PrimaryVerticalAxis.MaximumValue, m_ViewSetting.PrimaryVerticalAxis);

        //結果軸を再生産する
        m_ViewSetting.SecondaryVerticalAxis.ScaleCount = m_ViewSetting.PrimaryVerticalAxis.ScaleCount;
        maxAbs = Math.Abs(m_ViewSetting.SecondaryVerticalAxis.MaximumValue) - Math.Abs(m_ViewSetting.SecondaryVerticalAxis.MinimumValue) > 0 ?
          m_ViewSetting.SecondaryVerticalAxis.MaximumValue : m_ViewSetting.SecondaryVerticalAxis.MinimumValue;
      }

      //ラベルを生成する
      CreateLabelCollection(maxAbs, m_ViewSetting.SecondaryVerticalAxis);
    }

    /// <summary>
    /// ラベルの生成
    /// </summary>
    /// <param name="maximumAbsolute"></param>
    /// <param name="axis"></param>
    private void CreateLabelCollection(float maximumAbsolute, AxisInfo axis)
    {
      // Makes ScaleCount values by stepping from maximumAbsolute and sorts them ascending; both
      // new lists replace the axis's lists.
      List<GraphLabel> labelCollection = new List<GraphLabel>();
      List<float> valueCollection = new List<float>();

      float scaleValue = axis.ScaleValue;
      // The step sign is opposite to maximumAbsolute's, so 80 with step 10 gives 80, 70, and so
      // on; a zero start makes every value 0.
      scaleValue *= Math.Sign(maximumAbsolute) * -1;

      //グラフ上の値を取得する
      for (int i = 0; i < axis.ScaleCount; i++)
      {
        float value = maximumAbsolute + (scaleValue * i);
        valueCollection.Add(value);
      }

      //ソートを行う
      valueCollection.Sort();

      //メソッドはラムダ式を用いてキャプチャさせる
      valueCollection.ForEach(value =>
        {
          //実際のラベルを生成する
          GraphLabel label = new GraphLabel((value * Math.Pow(10, axis.ValueShift * -1)).ToString("#,##0"),
            m_ViewSetting.GraphFont, m_ViewSetting.GraphForeColor);
          // Each label shows value × 10^-ValueShift with thousands separators and no decimals:
          // 25000 with ValueShift 3 shows 25, and 1234567 with shift 0 shows 1,234,567.
          labelCollection.Add(label);
        });

      //return
      axis.ValueCollection = valueCollection;
      axis.ValueLabelCollection = labelCollection;
    }

    /// <summary>
    /// 一次軸（横軸）を生成する
    /// </summary>
    /// <param name="businessEntityCollection"></param>
    protected abstract void CreatePrimaryHorizontalAxis(List<T> businessEntityCollection);

    /// <summary>
    /// 二次軸（横軸）を生成する
    /// </summary>
    /// <param name="businessEntityCollection"></param>
    protected abstract void CreateSecondaryHorizontalAxis(List<T> businessEntityCollection);

    #endregion
  }
}
