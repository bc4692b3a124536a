/*
 * An entry box for whole-money amounts, with optional three-digit comma grouping, an optional
 * minus sign, digit-count and value limits, a lock mode that paints a mask over the text, and a
 * popup calculator. The static constructor reads one application setting before any instance
 * exists. Setting Digit, FormatComma or LockText rebuilds the cached lock mask, and setting
 * ValueLocked also redraws the control. Money and CellValue turn the text into a decimal, clamped
 * to the limits, and the Money setter formats a decimal back into grouped text. The interface
 * members let an outside reference button open the same calculator.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
  /// <summary>
  /// 金額入力部品。 ３桁カンマ表記、マイナス入力可です。
  /// </summary>
  [ToolboxBitmap(typeof(TextBox))]
  public partial class TormetoMoneyBox : TormetoTextBoxBase, ITableControl, IReferableControl
  {
    /// <summary>ロック文字のデフォルト値です。</summary>
    private const string DefaultLockText = "*";

    // 電卓を表示するときにアプリケーションの設定ファイルにキー
    // TormetoMoneyBox.CalculatorOnMinusIfAllSelected と bool 値を持たせておくと、
    // マイナス演算子（-）表示時の全選択時の挙動を切り替えられる。
    // （「-1,000」の文字列を全選択して「-」押下したときの挙動）
    // 2012/01/18 以前からの仕様を継続させるには、値に false を指定しておく。
    // false はこのクラスの静的フィールド（Boolean型）の初期値です。
    private const string CalculatorOnMinusIfAllSelectedConfigKey = "TormetoMoneyBox.CalculatorOnMinusIfAllSelected";
    /// <summary>
    /// 電卓を開いたときにマイナス演算子（-）押下で全選択時にどういう挙動をするか。
    /// </summary>
    private static bool CalculatorOnMinusIfAllSelected { get; set; }

    /// <summary>
    /// Runs once per type, before the first instance is created. When the key is missing from
    /// appSettings, the property keeps its default of false.
    /// </summary>
    static TormetoMoneyBox()
    {
      if (Array.Exists(ConfigurationManager.AppSettings.AllKeys,
        key => key == CalculatorOnMinusIfAllSelectedConfigKey))
      {
        // The match is case-insensitive, so "TRUE" gives true and any other value, such as "1" or
        // "yes", gives false.
        CalculatorOnMinusIfAllSelected = string.Compare(ConfigurationManager.AppSettings[CalculatorOnMinusIfAllSelectedConfigKey],
          "true", true) == 0;
      }
    }

    #region メンバ変数

    /// <summary>PCA電卓オブジェクト。</summary>
    private TormetoCalculator Calculator;

    /// <summary>３桁カンマ表記、マイナス符号を含めない</summary>
    private bool m_FormatComma = true;

    /// <summary>整数部の最大桁数</summary>
    private int m_Digit;

    /// <summary>マイナス値の整数部の最大桁数</summary>
    private int m_MinusDigit;

    /// <summary>
    /// 入力できる最大の金額
    /// <para>0 の場合は制限なしとみなす。</para>
    /// </summary>
    private decimal m_MaxLimit;

    /// <summary>
    /// 入力できる最小の金額
    /// <para>0 の場合は制限なしとみなす。</para>
    /// </summary>
    private decimal m_MinLimit;

    /// <summary>
    /// マイナスを許可するかどうか
    /// </summary>
    private bool m_AllowMinus;

    /// <summary>
    /// マイナスを表示するかどうかを判定するフラグです。
    /// </summary>
    private bool m_IsMinus;

    /// <summary>
    /// 電卓を表示するかどうかを決めます。
    /// </summary>
    private bool m_ShowCalculator = true;

    /// <summary>
    /// ロック状態時の表示文字列を格納します。
    /// </summary>
    private string m_LockText = DefaultLockText;

    /// <summary>
    /// ロック状態を表すフラグです。
    /// </summary>
    private bool m_ValueLocked;

    /// <summary>
    /// ロック文字列を格納する変数です。
    /// </summary>
    private string m_LockString;

    /// <summary>
    /// ファンクションキーの有効／無効を切り替えるためのフラグです。
    /// </summary>
    private bool m_SuppressF8Key;

    /// <summary>
    /// 入力直前のテキスト保持用
    /// </summary>
    private string m_CacheText = string.Empty;

    /// <summary>
    /// BackSpaceキー押下時フラグ
    /// </summary>
    private bool m_IsBackSpaceKeyPress = false;

    #endregion

    #region コンストラクタ、デストラクタ

    /// <summary>
    /// コンストラクタです。
    /// </summary>
    public TormetoMoneyBox()
    {
      // InitializeComponent has an empty body. The two settings below set up right-aligned,
      // digits-only input with the IME turned off.
      this.InitializeComponent();
      this.TextAlign = HorizontalAlignment.Right;
      this.ImeMode = ImeMode.Disable;
    }

    #endregion

    /// <summary>
    /// マネーボックスに入ったテキストの横揃えを、左揃えか右揃えにするかを指定します。
    /// </summary>
    [DefaultValue(typeof(HorizontalAlignment), "Right")]
    public new HorizontalAlignment TextAlign
    {
      // TextAlign is redeclared only so that its designer default matches the Right value set in
      // the constructor; it reads and writes the base property unchanged.
      get { return base.TextAlign; }
      set { base.TextAlign = value; }
    }

    /// <summary>
    /// 入力可能な最大桁数
    /// </summary>
    [Category("PCAデータ")]
    [Description("金額の入力可能桁数（３桁ごとのカンマは含まない）")]
    [DefaultValue(typeof(int), "0")]
    public int Digit
    {
      get { return this.m_Digit; }
      set
      {
        // A negative count is stored as 0. A value of 0 means no limit, because every digit check
        // first tests 0 < m_Digit.
        if (value < 0)
        {
          this.m_Digit = 0;
        }
        else
        {
          this.m_Digit = value;
        }
        // The lock mask's length is taken from Digit, so it is rebuilt here. The control is
        // repainted only while it is locked.
        this.UpdateLockText();
      }
    }

    /// <summary>
    /// マイナス入力可能な最大桁数
    /// </summary>
    [Category("PCAデータ")]
    [Description("マイナス金額の入力可能桁数（マイナス記号および３桁ごとのカンマは含まない）" + "\n" 
      + "デフォルトは 0（Digitプロパティの設定に従う）です。")]
    [DefaultValue(typeof(int), "0")]
    public int MinusDigit
    {
      get { return this.m_MinusDigit; }
      set
      {
        // As with Digit, 0 means no separate limit: the key checks then apply m_Digit to negative
        // amounts too, and CreatePasteText substitutes Digit for it.
        if (value < 0)
        {
          this.m_MinusDigit = 0;
        }
        else
        {
          this.m_MinusDigit = value;
        }
      }
    }

    /// <summary>
    /// マイナス入力を許可するかどうか
    /// </summary>
    [Category("PCA動作")]
    [Description("マイナス入力が可能かどうかです。")]
    [DefaultValue(typeof(bool), "false")]
    public bool AllowMinus
    {
      get { return this.m_AllowMinus; }
      set { this.m_AllowMinus = value; }
    }

    /// <summary>
    /// ３桁カンマ表記をするかどうか
    /// </summary>
    [Category("PCAデータ")]
    [Description("３桁ごとにカンマを表示するように整形するかどうかです。")]
    [DefaultValue(typeof(bool), "true")]
    public bool FormatComma
    {
      get { return this.m_FormatComma; }
      set
      {
        this.m_FormatComma = value;
        this.UpdateLockText();
      }
    }

    /// <summary>
    /// 入力できる最大の金額
    /// <para>0 の場合は制限なしとみなす。</para>
    /// </summary>
    [Category("PCAデータ")]
    [Description("入力可能な最大の金額です。")]
    [DefaultValue(typeof(decimal), "0")]
    public decimal MaxLimit
    {
      get { return this.m_MaxLimit; }
      set
      {
        // A negative value is ignored and the previous limit is kept. So MaxLimit is always 0 or
        // more, and 0 means unlimited.
        if (decimal.Zero <= value)
        {
          this.m_MaxLimit = value;
        }
      }
    }

    /// <summary>
    /// 入力できる最小の金額
    /// <para>0 の場合は制限なしとみなす。</para>
    /// </summary>
    [Category("PCAデータ")]
    [Description("入力可能な最小の金額です。")]
    [DefaultValue(typeof(decimal), "0")]
    public decimal MinLimit
    {
      get { return this.m_MinLimit; }
      set
      {
        // A positive value is ignored, so MinLimit is always 0 or less, and 0 means no lower
        // limit.
        if (value <= decimal.Zero)
        {
          this.m_MinLimit = value;
        }
      }
    }

    [Category("PCAデータ")]
    [Description("金額型(decimal)アクセス用の値を設定します。" + "\n"
      + "未入力の場合は「0円」と評価されます。")]
    [DefaultValue(typeof(decimal), "0")]
    public decimal Money
    {
      get
      {
        // decimal.TryParse uses NumberStyles.Number here, which accepts the display's thousands
        // commas. For example, "1,000" parses to 1000 and "-2,500" parses to -2500.
        decimal value;
        if (this.TextLength == 0
          || !decimal.TryParse(this.Text, out value))
        {
          // Empty or unparseable text reads as 0 instead of throwing.
          value = 0;
        }

        // The getter clamps instead of failing. For example, with MaxLimit 500, text "1,000" reads
        // as 500 while the text itself is left unchanged.
        if (MaxLimit != decimal.Zero && MaxLimit < value)
        {
          value = MaxLimit;
        }
        if (MinLimit != decimal.Zero && value < MinLimit)
        {
          value = MinLimit;
        }

        return value;
      }
      set
      {
        // Unlike the getter, the setter rejects an out-of-range value with an exception, and the
        // text stays unchanged.
        if (MaxLimit != decimal.Zero && MaxLimit < value
          || MinLimit != decimal.Zero && value < MinLimit)
        {
          throw new ArgumentOutOfRangeException();
        }

        // Currency format with no symbol, no decimals and negative pattern 2 ("$-n" with an empty
        // symbol). For example, -1234 becomes "-1,234" and 0 becomes "0".
        NumberFormatInfo nfInfo = new NumberFormatInfo();
        nfInfo.CurrencySymbol = "";
        nfInfo.CurrencyNegativePattern = 2;
        nfInfo.CurrencyDecimalDigits = 0;

        // Assigning Text raises OnTextChanged, which re-applies the comma and digit-limit rules.
        // An amount longer than Digit allows therefore leaves the box empty.
        this.Text = string.Format(nfInfo, "{0:C}", value);
      }
    }

    /// <summary>
    /// 電卓を表示するかのフラグ
    /// </summary>
    [Category("PCA動作")]
    [Description("F8キーまたは演算子キー押下で電卓を表示させるかどうかを設定します。")]
    [DefaultValue(typeof(bool), "true")]
    public bool ShowCalculator
    {
      get { return this.m_ShowCalculator; }
      set { this.m_ShowCalculator = value; }
    }

    /// <summary>
    /// 入力不可能かどうかを指定する。
    /// <para>
    /// * ここで入力不可と設定を行っても、キーボードによるフォーカス移動操作は可能です。
    /// * うっかり変更してしまう恐れがなくなるという程度の用途を想定しています。
    /// </para>
    /// </summary>
    [Category("PCA動作")]
    [Description("ロック状況")]
    [DefaultValue(typeof(bool), "false")]
    public bool ValueLocked
    {
      get { return this.m_ValueLocked; }
      set
      {
        this.m_ValueLocked = value;
        // A non-selectable control cannot take focus by mouse. The arrow cursor signals that the
        // text cannot be edited.
        this.SetStyle(ControlStyles.Selectable, !value);
        this.Cursor = value ? Cursors.Default : Cursors.IBeam;

        // The repaint is forced on both lock and unlock, so that the mask is drawn or cleared
        // straight away.
        this.UpdateLockText(true);
      }
    }

    [Category("PCA動作")]
    [Description("ロック文字列")]
    [DefaultValue(typeof(string), DefaultLockText)]
    public string LockText
    {
      get { return this.m_LockText; }
      set
      {
        // Any string is accepted here. A null or empty value is replaced by "*" only when
        // GetLockString builds the mask.
        this.m_LockText = value;
        this.UpdateLockText();
      }
    }

    /// <summary>
    /// F8キーやoperatorキー（「=」、「*」、「/」、「+」）による電卓表示を消す
    /// <para>DBのItemAttribute.Detailにfalseを明示した場合にtrueになる。</para>
    /// </summary>
    internal bool SuppressF8Key
    {
      get { return this.m_SuppressF8Key; }
      set { this.m_SuppressF8Key = value; }
    }

    [Browsable(false)]
    public override object CellValue
    {
      get
      {
        // Empty text maps to null. Any other text maps to the clamped Money value, so unparseable
        // text gives 0.
        if (this.TextLength == 0)
        {
          return null;
        }
        else
        {
          return this.Money;
        }
      }
      set
      {
        if (value != null)
        {
          decimal convertedValue;
          // The value is parsed through its string form. An in-range number is formatted by the
          // Money setter, and an out-of-range number makes that setter throw
          // ArgumentOutOfRangeException.
          if (decimal.TryParse(value.ToString(), out convertedValue))
          {
            this.Money = convertedValue;
          }
          else
          {
            // Null or non-numeric values clear the box instead of throwing.
            this.Text = string.Empty;
          }
        }
        else
        {
          this.Text = string.Empty;
        }
      }
    }

    [Browsable(false)]
    public override object UncompletedCellValue
    {
      // The box keeps no separate partial value, so the uncompleted value is the same as
      // CellValue.
      get { return this.CellValue; }
    }

    bool IReferableControl.CanRefer
    {
      get
      {
        // フォーカスを持っている場合のみ、参照ボタン押下可能
        if (this.ContainsFocus && this.ShowCalculator)
        {
          return true;
        }
        return false;
      }
    }

    void IReferableControl.PerformRefer()
    {
      // Goes through the same checks as the F8 key, so calling this on a read-only or locked box
      // does nothing.
      this.ShowCalculatorDialog();
    }
  }
}
