/*
 * Holds the settings of one function-key command as a component that is hidden from the toolbox
 * and the design surface: its key, modifier, text, tooltip, emphasis, enabled and visible flags,
 * z-order and tag. Every property setter except Tag compares the new value with the stored one and
 * returns early if nothing changed. Otherwise it stores the value and raises the internal
 * CommandChanged event, so listeners in the same assembly can react. PerformClick raises the
 * public Click event for whoever handles the command's action.
 */
using System;
using System.ComponentModel;

namespace TORMETO.Controls
{
  /// <summary>
  /// PCAファンクションコマンドオブジェクトに必要な情報を示すクラスです。
  /// </summary>
  [
  ToolboxItem(false),
  DesignTimeVisible(false)
  ]
  public class TormetoFunctionCommand : Component
  {
    // members ------------------------------------------------------------
    private FunctionKey m_Key = FunctionKey.F1;
    /// <summary>
    /// Has no initializer, so it starts at the enum's zero value.
    /// </summary>
    private FunctionModifierKeys m_ModifierKeys;
    /// <summary>
    /// Starting at String.Empty matches the DefaultValue of "" on Text, so the designer does not
    /// serialize an unchanged value.
    /// </summary>
    private string m_Text = String.Empty;
    private string m_ToolTipText = String.Empty;
    private bool m_Enabled = true;
    private bool m_Visible = true;
    /// <summary>
    /// Starts at 0, which matches the DefaultValue on ZOrder.
    /// </summary>
    private short m_ZOrder;
    /// <summary>
    /// This is the only field whose changes raise no CommandChanged.
    /// </summary>
    private object m_Tag;
    private bool m_EmphasisVisible = false;

    // constructors -------------------------------------------------------
    /// <summary>
    /// TormetoFunctionCommandクラスの新しいインスタンスを初期化します。(既定のコンストラクター)
    /// </summary>
    public TormetoFunctionCommand()
    {
    }

    // public properties --------------------------------------------------
    /// <summary>
    /// このコマンドに対するファンクションキーを取得または設定します。
    /// </summary>
    [
    Category("PCAデータ"),
    Description("このコマンドに対するファンクションキーを設定します。"),
    DefaultValue(typeof(FunctionKey), "F1")
    ]
    public FunctionKey FunctionKey
    {
      get { return m_Key; }
      set
      {
        // Assigning the current value returns here without raising CommandChanged, so repeated
        // assignments cause no redundant notifications.
        if( m_Key == value )
          return;

        // The field is stored before the event is raised, so handlers that read FunctionKey see
        // the new key.
        m_Key = value;

        RaiseCommandChangedEvent();
      }
    }

    /// <summary>
    /// このコマンドに対する修飾子キーを取得または設定します。
    /// </summary>
    [
    Category("PCAデータ"),
    Description("このコマンドに対する修飾子キーを設定します。"),
    DefaultValue(typeof(FunctionModifierKeys), "None")
    ]
    public FunctionModifierKeys ModifierKeys
    {
      get { return m_ModifierKeys; }
      set
      {
        // The same early return applies: for example, setting None twice notifies listeners only
        // once.
        if( m_ModifierKeys == value )
          return;

        m_ModifierKeys = value;
        RaiseCommandChangedEvent();
      }
    }

    /// <summary>
    /// このコマンドに対するテキストを取得または設定します。
    /// </summary>
    [
    Category("PCA表示"),
    Description("このコマンドに対するテキストを設定します。"),
    DefaultValue(typeof(string), "")
    ]
    public string Text
    {
      get { return m_Text; }
      set
      {
        // String == compares contents, not references. Assigning null while the field holds ""
        // counts as a change, so null is stored and the event is raised.
        if( m_Text == value )
          return;

        m_Text = value;

        RaiseCommandChangedEvent();
      }
    }

    /// <summary>
    /// このコマンドに対するツールチップのテキストを取得または設定します。
    /// </summary>
    [
    Category("PCA表示"),
    Description("このコマンドに対するツールチップのテキストを設定します。"),
    DefaultValue(typeof(string), "")
    ]
    public string ToolTipText
    {
      get { return m_ToolTipText; }
      set
      {
        // Tooltip text follows the same rules: a change is stored and announced, and an equal
        // value is ignored.
        if( m_ToolTipText == value )
          return;

        m_ToolTipText = value;

        RaiseCommandChangedEvent();
      }
    }

    /// <summary>
    /// このコマンドを強調表示(ボタン画像を「赤背景白文字」、テキストを太字)にするかどうかを取得または設定します。
    /// </summary>
    [
    Category("PCA表示"),
    Description("このコマンドを強調表示(ボタン画像を「赤背景白文字」、テキストを太字)にするかどうかを設定します。"),
    DefaultValue(typeof(bool), "false")
    ]
    public bool EmphasisVisible
    {
      get { return m_EmphasisVisible; }
      set
      {
        // Emphasis changes are announced like any other change, so listeners can react to the new
        // value.
        if( m_EmphasisVisible == value )
          return;

        m_EmphasisVisible = value;

        RaiseCommandChangedEvent();
      }
    }

    /// <summary>
    /// このコマンドが有効かどうかを取得または設定します。
    /// </summary>
    [
    Category("PCA動作"),
    Description("このコマンドが有効かどうかを設定します。"),
    DefaultValue(typeof(bool), "true")
    ]
    public bool Enabled
    {
      get { return m_Enabled; }
      set
      {
        // Toggling Enabled false and back to true raises two events, one for each real change.
        if( m_Enabled == value )
          return;

        m_Enabled = value;

        RaiseCommandChangedEvent();
      }
    }

    /// <summary>
    /// このコマンドが表示されるかどうかを取得または設定します。
    /// </summary>
    [
    Category("PCA動作"),
    Description("このコマンドが表示されるかどうかを設定します。"),
    DefaultValue(typeof(bool), "true")
    ]
    public bool Visible
    {
      get { return m_Visible; }
      set
      {
        if( m_Visible == value )
          return;

        m_Visible = value;

        RaiseCommandChangedEvent();
      }
    }

    /// <summary>
    /// 複数のコマンドが同じファンクションに割り当てられている際、無効な状態での表示順を取得または設定します。
    /// </summary>
    [
    Category("PCA動作"),
    Description("複数のコマンドが同じファンクションに割り当てられている際、無効な状態での表示順をを設定します。"),
    DefaultValue(typeof(short), "0")
    ]
    public short ZOrder
    {
      get { return m_ZOrder; }
      set
      {
        // The order value is not checked against any range; any short value, including negatives,
        // is stored and announced.
        if( m_ZOrder == value )
          return;

        m_ZOrder = value;
        RaiseCommandChangedEvent();
      }
    }

    /// <summary>
    /// このコマンドに関連づけられた任意のオブジェクトを取得または設定します。
    /// </summary>
    [
    Category("PCAデータ"),
    Description("このコマンドに関連づけられた任意のオブジェクトを取得または設定します。"),
    ]
    public object Tag
    {
      get { return m_Tag; }
      // There is no equality check and no event here, so listeners are not told when the tag
      // changes.
      set { m_Tag = value; }
    }

    /// <summary>
    /// このコマンドがクリックされた際、ファンクション実行のためのコードを実行します。
    /// </summary>
    public void PerformClick()
    {
      // クリックイベントを発生させる
      if( this.Click != null )
        this.Click( this, EventArgs.Empty );
    }

    // public events ------------------------------------------------------
    /// <summary>
    /// このコマンドがクリックされた際に発生します。
    /// </summary>
    public event EventHandler Click;

    /// <summary>
    /// このコマンドの内容が変更されたことを示します。
    /// </summary>
    internal event EventHandler CommandChanged;

    /// <summary>
    /// Handlers run synchronously on the setter's thread before the setter returns. When no handler
    /// is attached, the null check skips the call.
    /// </summary>
    private void RaiseCommandChangedEvent()
    {
      // 変更を通知
      if( CommandChanged != null )
        CommandChanged( this, EventArgs.Empty );
    }
  }
}
