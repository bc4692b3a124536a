/*
 * Base for converters that turn a list of entities into a graph series collection: SetGraphdata
 * stores a list, and ToGraphData() passes that stored list to the subclass's conversion.
 */
using System.Collections.Generic;

namespace TORMETO.Controls
{
  /// <summary>
  /// グラフコンバーター基底クラス
  /// </summary>
  public abstract class GraphConverterBase<T> : IGraphConverter where T : class
  {
    #region メンバ

    /// <summary>
    /// Null until a non-null list is set; ToGraphData() hands it over as it is.
    /// </summary>
    private List<T> m_TargetCollection;

    #endregion

    #region IGraphConverter メンバ

    /// <summary>
    /// グラフコレクション変換メソッド
    /// </summary>
    /// <returns></returns>
    public abstract GraphDataSeriesCollection ToGraphData(List<T> businessEntityCollection);

    /// <summary>
    /// グラフコレクション変換メソッド
    /// </summary>
    /// <returns></returns>
    public GraphDataSeriesCollection ToGraphData()
    {
      return ToGraphData(m_TargetCollection);
    }

    /// <summary>
    /// グラフコレクション変換関連メソッド
    /// </summary>
    /// <param name="businessEntityCollection"></param>
    /// <returns></returns>
    public void SetGraphdata(object businessEntityCollection)
    {
      //型が異なる場合は判定しない
      if (businessEntityCollection.GetType() != typeof(List<T>))
      {
        // Only an argument whose runtime type is exactly List<T> is accepted; derived lists and
        // other types are ignored without error.
        return;
      }
      SetGraphdata(businessEntityCollection as List<T>);
    }

    #endregion

    /// <summary>
    /// グラフデータの設定メソッド
    /// </summary>
    /// <param name="businessEntityCollection"></param>
    /// <returns></returns>
    public void SetGraphdata(List<T> businessEntityCollection)
    {
      if (businessEntityCollection == null)
      {
        // A null list is ignored, so the previously stored list stays.
        return;
      }
      m_TargetCollection = businessEntityCollection;
    }
  }
}
