using System;
using System.Drawing;



namespace TORMETO.Controls
{
  /// <summary>
  /// FusenComboBoxのアイテム
  /// </summary>
  public abstract class FusenComboBoxItemBase : ICloneable
  {
    /// <summary>
    /// Each subclass must return a new instance of its own type so that Clone keeps the concrete
    /// item kind.
    /// </summary>
    protected abstract FusenComboBoxItemBase CreateCloneItem();


    /// <summary>
    /// コンボボックスのアイテムのテキスト
    /// <para type="description">
    /// コンボボックスのアイテムのテキストを取得します。
    /// </para>
    /// </summary>
    public string Text
    {
      // Text and FusenColor are set only by subclass constructors, so a clone has to copy them
      // through its constructor.
      get;
      protected set;
    }

    /// <summary>
    /// ユーザーが選択したものかどうか
    /// <para type="description">
    /// ユーザーに選択された状態であるかどうかを設定します
    /// </para>
    /// </summary>
    public bool Checked
    {
      get;
      set;
    }

    /// <summary>
    /// アイテムの識別用データ
    /// <para type="description">
    /// 任意の識別データのを設定します
    /// </para>
    /// </summary>
    public object Tag
    {
      get;
      set;
    }

    /// <summary>
    /// 付箋のタイプ
    /// <para type="description">
    /// 付箋のタイプを示すタイプを取得します。
    /// </para>
    /// </summary>
    public FusenComboBoxItemType FusenItemType
    {
      get;
      protected set;
    }


    /// <summary>
    /// 付箋の色
    /// <para type="description">
    /// 付箋色を取得します。
    /// </para>
    /// </summary>
    public Color FusenColor
    {
      get;
      protected set;
    }

    /// <summary>
    /// クローンメソッド
    /// <para type="description">
    /// クローンメソッドです。
    /// </para>
    /// </summary>
    /// <returns>クローンデータ</returns>
    public object Clone()
    {
      // The result is a new item, but Tag is copied by reference, so the original and the clone
      // share the same Tag object.
      return this.CreateCloneItem();
    }
    
    
    /// <summary>
    /// 文字列返却
    /// <para type="description">
    /// 文字列返却メソッド
    /// </para>
    /// </summary>
    /// <returns>派生先クラスでオーバーライドした文字列 初期値では空文字列</returns>
    public override string ToString()
    {
      // This always returns an empty string, so code that shows items through ToString gets no
      // text unless a subclass overrides it.
      return string.Empty;
    }
  }

  /// <summary>
  /// 任意のコンボ項目
  /// </summary>
  public class FusenComboBoxItem : FusenComboBoxItemBase
  {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="text">コンボボックスのアイテム文字列</param>
    /// <param name="color">付箋の色</param>
    public FusenComboBoxItem(string text, Color color)
      : base()
    {
      // コンボボックスのアイテムを設定
      this.Text = text;

      // Items built with this constructor are always Normal; the other item types come only from
      // FusenComboBoxDefaultItem.
      this.FusenItemType = FusenComboBoxItemType.Normal;

      // 付箋の色を設定
      this.FusenColor = color;
    }


    protected override FusenComboBoxItemBase CreateCloneItem()
    {
      // Checked and Tag are not constructor parameters, so they are copied with the initializer
      // after construction.
      return new FusenComboBoxItem( this.Text, this.FusenColor )
      {
        Checked = this.Checked,
        Tag = this.Tag,
      };
    }
  }

  /// <summary>
  /// 未使用・クリアなどのデフォルト項目
  /// </summary>
  internal class FusenComboBoxDefaultItem : FusenComboBoxItemBase
  {
    /// <summary>
    /// This constructor sets no color, so FusenColor keeps the default value of Color.
    /// </summary>
    public FusenComboBoxDefaultItem(string text, FusenComboBoxItemType fusenItemType)
      : base()
    {
      // コンボボックスのアイテムを設定
      this.Text = text;
      this.FusenItemType = fusenItemType;
    }

    protected override FusenComboBoxItemBase CreateCloneItem()
    {
      // The clone passes only Text and FusenItemType to the constructor, so its FusenColor is the
      // default value of Color.
      return new FusenComboBoxDefaultItem( this.Text, this.FusenItemType )
      {
        Checked = this.Checked,
        Tag = this.Tag
      };
    }
  }
}
