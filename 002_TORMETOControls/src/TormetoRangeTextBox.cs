/*
 * A user control for entering a range as two text boxes, From and To, with a "～" label between
 * them and a title shown in one of three layouts: a group box caption, a labeled-line caption, or
 * a side label that may carry a check box and a help button. Most input and style properties are
 * forwarded to both inner text boxes and read back from the From box alone. Layout is rebuilt by
 * UpdateLayout after size, font and length changes. It has no effect until OnHandleCreated creates
 * the ControlSizeUnit that supplies every width and height. Inner text changes and focus losses
 * are raised again as this control's own events, with this control as sender.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.ComponentModel.Design;
using System.ComponentModel;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
	/// <summary>
	/// 開始値と終了値の範囲を入力するテキストボックスコントロールです。
	/// </summary>
	[ToolboxBitmap(typeof(TextBox))]
	public class TormetoRangeTextBox : System.Windows.Forms.UserControl, ILabeledLine, IAutoTopMargin, ISupportStatusMessage
	{
		/// <summary>
		/// Effective width, in half-width characters, from the left edge of the From box to the
		/// right edge of the To box; 0 gives the range label a fixed width of five base widths
		/// instead. It is written only through SetOptimumRangeLength.
		/// </summary>
		private int m_MaxRangeLength;
		/// <summary>
		/// The raw value last assigned to MaxRangeLength, kept so that SetOptimumRangeLength can
		/// prefer it in design mode when it is wide enough.
		/// </summary>
		private int m_DesignLength;
		private bool m_LabeledLineVisible;
		/// <summary>
		/// Backing value returned by the ImeMode getter, which hides the base property with new.
		/// </summary>
		private ImeMode m_ImeMode;
		/// <summary>
		/// While this is false, or in design mode, the ImeMode setter also copies the new mode into
		/// both boxes' ImeDefault.
		/// </summary>
		private bool m_ImeInitFlag;

		private bool m_CheckVisible;
		/// <summary>
		/// Remembered check state, so that a value assigned to Checked while no check box exists
		/// can be applied when one is created before the handle exists.
		/// </summary>
		private bool m_Checked;
		/// <summary>
		/// Exists only while CheckVisible is true; it is disposed and set to null when CheckVisible
		/// turns false, and the Checked getter then reports false.
		/// </summary>
		private TormetoCheckBox CheckInput;

		private bool m_RangeBorder;
		/// <summary>
		/// Null until OnHandleCreated; UpdateLayout and UpdateHelpButtonLayout return at once while
		/// it is null.
		/// </summary>
		private ControlSizeUnit m_SizeUnit;

		private bool m_HelpEnabled;
		/// <summary>
		/// Created on demand by HelpEnabled and hosted inside LabelTitle, so its coordinates are
		/// relative to the label.
		/// </summary>
		private TormetoHelpButton m_HelpButton;
		private IClientProcess m_ClientProcess;

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Docked to fill the control; it holds the From box, range label and To box in group box
		/// and labeled-line modes, and is hidden in plain mode.
		/// </summary>
		private TormetoGroupBox GroupRange;
		/// <summary>
		/// Title shown beside the inputs only when the group box is hidden; in the other modes the
		/// group caption shows the title.
		/// </summary>
		private TormetoLabel LabelTitle;
		private TormetoTextBox TextBoxFrom;
		private TormetoTextBox TextBoxTo;
		private System.Windows.Forms.Label LabelRange;

		#region チェック状態が変更された時に発生するイベント

		/// <summary>
		/// 入力チェックボックスのチェック状態が変更されたときに発生します。
		/// </summary>
		[Category("TORMETO")]
		[Description("入力チェックボックスのチェック状態が変更されたときに発生します。")]
		public event System.EventHandler CheckedChanged;

		#endregion

		#region テキスト変更・フォーカス移動に関するイベント

		/// <summary>
		/// 開始テキストが変更されたときに発生するイベント
		/// </summary>
		[Category("TORMETO")]
		[Description("開始テキストボックスの値が変更されたときに発行します。")]
		public event System.EventHandler TextChangedFrom;

		/// <summary>
		/// 終了テキストが変更されたときに発生するイベント
		/// </summary>
		[Category("TORMETO")]
		[Description("終了テキストボックスの値が変更されたときに発行します。")]
		public event System.EventHandler TextChangedTo;

		/// <summary>
		/// 開始値のフォーカスが外れた時に発生するイベント
		/// </summary>
		[Category("TORMETO")]
		[Description("開始日付から入力フォーカスが失われるときに発生します。")]
		public event System.EventHandler LeaveFrom;

		/// <summary>
		/// 終了値のフォーカスが外れた時に発生するイベント
		/// </summary>
		[Category("TORMETO")]
		[Description("終了日付から入力フォーカスが失われるときに発生します。")]
		public event System.EventHandler LeaveTo;

		#endregion

		#region 文字入力に関する設定プロパティ
		/// <summary>
		/// 入力可能文字の組み合わせアイテムの配列です。
		/// </summary>
		[Category("PCA動作"), DefaultValue(typeof(char[]), "null"), Description("入力可能文字の組み合わせ（配列）\nこのプロパティ設定はAllowTextFlagsプロパティより優先されます。\nまた、このプロパティ設定よりDenyCharsプロパティが優先されます。")]
		public char[] AllowChars
		{
			// The getter reads only the From box, while the setter writes both boxes so that the
			// two halves of the range accept the same input; the same pattern is used by the
			// forwarding properties below.
			get { return TextBoxFrom.AllowChars; }
			set
			{
				TextBoxFrom.AllowChars = value;
				TextBoxTo.AllowChars = value;
			}
		}
		/// <summary>
		/// 入力可能文字フラグの組み合わせアイテムです。
		/// </summary>
		[Category("PCA動作"), DefaultValue(typeof(AllowTextFlags), "All"), Description("入力可能文字フラグの組み合わせ")]
		public AllowTextFlags AllowTextFlags
		{
			get { return TextBoxFrom.AllowTextFlags; }
			set
			{
				TextBoxFrom.AllowTextFlags = value;
				TextBoxTo.AllowTextFlags = value;
			}
		}
		#endregion

		#region フォーカス移動に関する設定プロパティ

		/// <summary>
		/// 方向キーやリターンキーの入力でフォーカス移動を可能にします。
		/// </summary>
		[Category("PCA動作"), DefaultValue(typeof(bool), "true"), Description("方向キーやリターンキーの入力により自動的にフォーカスを移動するかどうか")]
		public bool AutoMoveFocus
		{
			get { return TextBoxFrom.AutoMoveFocus; }
			set
			{
				TextBoxFrom.AutoMoveFocus = value;
				TextBoxTo.AutoMoveFocus = value;
			}
		}

		/// <summary>
		/// 上下キーでフォーカス移動を可能にします。
		/// </summary>
		[Category("PCA動作"), DefaultValue(typeof(bool), "true"), Description("上キー、下キーの入力により自動的にフォーカスを移動するかどうか")]
		public bool AutoMoveFocusUpDown
		{
			get { return TextBoxFrom.AutoMoveFocusUpDown; }
			set
			{
				TextBoxFrom.AutoMoveFocusUpDown = value;
				TextBoxTo.AutoMoveFocusUpDown = value;
			}
		}

		#endregion

		#region TextBoxサイズを自動で調整するプロパティ

        /// <summary>
        /// トップマージン値を自動で設定するかどうか設定します。
        /// </summary>
        private bool m_AutoTopMargin = true;

        /// <summary>
        /// コントロールのサイズを文字数から計算して調整するか
        /// </summary>
		[Category("PCA配置"), DefaultValue(typeof(bool), "true"), Description("このコントロールのサイズを自動的に調整するかどうか")]
		public bool AutoTextSize
		{
			get { return m_AutoTextSize; }
			set
			{
				// Layout is rebuilt only on a real change, because with auto sizing the control's
				// own height and width are recomputed.
				if (this.m_AutoTextSize != value)
				{
					this.m_AutoTextSize = value;
					UpdateLayout();
				}
			}
		}

		/// <summary>
		/// コントロールのサイズを文字数から計算して調整するか
		/// </summary>
		private bool m_AutoTextSize = true;

		#endregion

		#region スタイルに関するプロパティ

		/// <summary>
		/// GotFocus状態でClickされた時に文字列を全選択するかどうか
		/// </summary>
		[Category("PCA動作"), DefaultValue(typeof(bool), "true"), Description("フォーカスのない状態からクリックされた時に値を選択常態にするかどうか")]
		public bool ClickSelectAll
		{
			get { return TextBoxFrom.ClickSelectAll; }
			set
			{
				TextBoxFrom.ClickSelectAll = value;
				TextBoxTo.ClickSelectAll = value;
			}
		}

		/// <summary>
		/// 入力不可能な文字アイテムの配列です。
		/// </summary>
		[Category("PCA動作"), DefaultValue(typeof(char[]), "null"), Description("入力不可能文字の組み合わせ（配列）\nこのプロパティ設定はAllowTextFlagsプロパティより優先されます。\nまた、このプロパティ設定はAllowCharsプロパティより優先されます。")]
		public char[] DenyChars
		{
			get { return TextBoxFrom.DenyChars; }
			set
			{
				TextBoxFrom.DenyChars = value;
				TextBoxTo.DenyChars = value;
			}
		}

		/// <summary>
		/// ０詰めするかどうかです。
		/// </summary>
		[Category("PCA動作"), DefaultValue(typeof(bool), "false"), Description("０詰めするかどうかです。")]
		public bool FillZeroFlag
		{
			get { return TextBoxFrom.FillZeroFlag; }
			set
			{
				TextBoxFrom.FillZeroFlag = value;
				TextBoxTo.FillZeroFlag = value;
			}
		}

		/// <summary>
		/// フィルター文字フラグアイテムの組み合わせアイテムです。
		/// </summary>
		[Category("PCA動作"), DefaultValue(typeof(AllowTextFlags), "None"), Description("フィルター文字フラグの組み合わせ")]
		public AllowTextFlags FilterTextFlags
		{
			get { return TextBoxFrom.FilterTextFlags; }
			set
			{
				TextBoxFrom.FilterTextFlags = value;
				TextBoxTo.FilterTextFlags = value;
			}
		}

		/// <summary>
		/// テキストボックス コントロールのテキストを表示するのに使用される前景色です。
		/// </summary>
		[Category("PCA表示"), DefaultValue(typeof(Color), "WindowText"), Description("テキストボックスのテキストを表示するのに使用される前景色です。")]
		public override Color ForeColor
		{
			get { return TextBoxFrom.ForeColor; }
			set
			{
				TextBoxFrom.ForeColor = value;
				TextBoxTo.ForeColor = value;
			}
		}

		/// <summary>
		/// 選択されたときのオブジェクトの IME 状態を決定します。
		/// </summary>
		[Category("PCA動作"), DefaultValue(typeof(ImeMode), "NoControl"), Description("選択されたときのオブジェクトの IME 状態を決定します。")]
		[Browsable(true)]
		public new ImeMode ImeMode
		{
			get { return m_ImeMode; }

			set
			{
				// base.ImeMode is kept in step as well, because the new property hides it from
				// callers that use this type.
				base.ImeMode = value;
				m_ImeMode = value;
				
				// The chosen mode becomes the default that OnGotFocus restores into both text
				// boxes.
				if (this.DesignMode == true || m_ImeInitFlag == false)
				{					
					this.TextBoxFrom.ImeDefault = value;
					this.TextBoxTo.ImeDefault = value;
				}
			}
		}

		/// <summary>
		/// デフォルトとなるIMEモード
		/// </summary>
		[Category("PCA動作"),DefaultValue(typeof(ImeMode), "NoControl"), Description("デフォルトとなるIMEモード"), ReadOnly(true)]
		public ImeMode ImeDefault
		{
			// Marked read-only for the property grid, but it can still be assigned from code, and
			// both boxes are updated together.
			get { return TextBoxFrom.ImeDefault; }
			set
			{
				TextBoxFrom.ImeDefault = value;
				TextBoxTo.ImeDefault = value;
			}
		}

		/// <summary>
		/// ラベルの文字の配置
		/// </summary>
		[Category("PCA表示"), DefaultValue(typeof(System.Drawing.ContentAlignment), "MiddleLeft"), Description("ラベルのテキストの配置")]
		public System.Drawing.ContentAlignment LabelTextAlign
		{
			get { return LabelTitle.TextAlign; }
			set { LabelTitle.TextAlign = value; }
		}

		/// <summary>
		/// テキストボックスコントロールに入力可能な最大バイト数を指定します。
		/// </summary>
		[Category("PCA動作"), DefaultValue(typeof(int), "0"), Description("入力制限バイト数")]
		public int LimitLength
		{
			get { return TextBoxFrom.LimitLength; }
			set
			{
				// Only 0 to 512 inclusive is accepted; for example, 513 throws before either box
				// is touched, so both keep their old limit.
				if (value < 0 || value > 512)
				{
					throw new TormetoArgumentException();
				}
				TextBoxFrom.LimitLength = value;
				TextBoxTo.LimitLength = value;
			}
		}

		/// <summary>
		/// テキストボックスコントロールに入力できる最大文字数を指定します。
		/// </summary>
		[Category("PCA動作"), DefaultValue(typeof(int), "32767"), Description("テキストボックスコントロールに入力できる最大文字数を指定します。")]
		public int MaxLength
		{
			get { return TextBoxFrom.MaxLength; }
			set
			{
				TextBoxFrom.MaxLength = value;
				TextBoxTo.MaxLength = value;
			}
		}

		/// <summary>
		/// ラベルに表示可能なテキスト文字数（半角ベース）
		/// ラベルの幅はこの文字数と現在のフォントから計算されます。 
		/// ラベルをテキストボックスの上に配置する場合は設定できません。
		/// </summary>
		[Category("PCA動作"),DefaultValue(typeof(int), "20"), Description("ラベルに表示可能なテキスト文字数（半角ベース）\nラベルの幅はこの文字数と現在のフォントから計算されます。 \nラベルをテキストボックスの上に配置する場合は設定できません。")]
		public int MaxLabelLength
		{
			get { return LabelTitle.MaxTextLength; }
			set
            {
                // Only 0 to 128 inclusive is accepted, checked before the label is changed.
                if (value < 0 || value > 128)
                {
                    throw new TormetoArgumentException();
                }
                // The label width is derived from this length in UpdateInnerControlLayout, so a
                // relayout is needed only when the value changes.
                if (LabelTitle.MaxTextLength != value)
                {
				    this.LabelTitle.MaxTextLength = value;
					UpdateLayout();
                }
			}
		}

		/// <summary>
		/// FROMコントロール～TOコントロールまでの幅(半角ベース)になります。
		/// </summary>
		[Category("PCA動作"),DefaultValue(typeof(int), "0"), Description("FROMコントロール～TOコントロールまでの幅(半角ベース)になります。")]
		public int MaxRangeLength
		{
			get { return m_MaxRangeLength; }
			set
			{
				// The previous effective length is kept because SetOptimumRangeLength can turn the
				// requested value into a different one; relayout happens only when the effective
				// value moves.
				int max = this.m_MaxRangeLength;
				this.m_DesignLength = value;
				// The current MaxTextLength is passed so that, in design mode, the range is never
				// narrower than two boxes plus the separator.
				this.SetOptimumRangeLength(this.MaxTextLength, value);
				if(this.m_MaxRangeLength != max)
				{
					UpdateLayout();
				}
			}
		}

		/// <summary>
		/// テキストボックスコントロールに表示可能なテキスト文字数（半角ベース）
		/// テキストの幅はこの文字数と現在のフォントから計算されます。 
		/// </summary>
		[Category("PCA動作"),DefaultValue(typeof(int), "20"), Description("テキストボックスに表示可能な文字数(半角ベース)\nテキストの幅はこの文字数と現在のフォントから計算されます。 ")]
		public int MaxTextLength
		{
			get { return TextBoxFrom.MaxTextLength; }
			set
			{
				// Only the From box is compared, on the basis that both boxes always receive the
				// same value here.
				if (this.TextBoxFrom.MaxTextLength != value)
				{
					TextBoxFrom.MaxTextLength = value;
					TextBoxTo.MaxTextLength = value;
					UpdateLayout();
				}
			}
		}

		/// <summary>
		/// ラベルに表示されるテキスト
		/// </summary>
		[Category("PCA表示"), DefaultValue(typeof(string), ""), Description("グループボックスのタイトルを取得又は設定")]
		public string RangeGroupBoxText
		{
			get { return GroupRange.Text; }
			set
			{
				// The caption and the side label get the same text, so the title appears in
				// whichever layout is active.
				if (GroupRange.Text != value)
				{
					GroupRange.Text = value;
					LabelTitle.Text = value;
				}
			}
		}

		/// <summary>
		/// テキストボックスのテキストが読み取り専用かどうかを示す値
		/// </summary>
		[Category("PCA動作"), DefaultValue(typeof(bool), "false"), Description("テキストボックスのテキストが読み取り専用かどうかを示す値")]
		public bool ReadOnly
		{
			get { return TextBoxFrom.ReadOnly; }
			set
			{
				TextBoxFrom.ReadOnly = value;
				TextBoxTo.ReadOnly = value;
			}
		}

		/// <summary>
		/// テキストボックスの配置。
		/// </summary>
		[Category("PCA表示"), DefaultValue(typeof(HorizontalAlignment), "Left"), Description("テキストボックスの配置を取得または設定します。")]
		public HorizontalAlignment TextAlign
		{
			get { return TextBoxFrom.TextAlign; }
			set
			{
				TextBoxFrom.TextAlign = value;
				TextBoxTo.TextAlign = value;
			}
		}

		/// <summary>
		/// テキストボックス コントロールのテキストを表示するのに使用される背景色です。
		/// </summary>
		[Category("PCA表示"), DefaultValue(typeof(Color), "Window"), Description("テキストボックスのテキストを表示するのに使用される背景色です。")]
		public Color TextBackColor
		{
			get { return TextBoxFrom.BackColor; }
			set
			{
				TextBoxFrom.BackColor = value;
				TextBoxTo.BackColor = value;
			}
		}

		/// <summary>
		/// テキストボックスの文字列
		/// </summary>
		[Category("PCA表示"), DefaultValue(typeof(string), ""), Description("From側の文字列を取得または設定します。")]
		public string TextFrom
		{
			// Setting this raises the From box's TextChanged, which reaches
			// TextBoxFrom_TextChanged and can auto-check the check box.
			get { return TextBoxFrom.Text; }
			set { TextBoxFrom.Text = value; }
		}
		/// <summary>
		/// テキストボックスの文字列
		/// </summary>
		[Category("PCA表示"), DefaultValue(typeof(string), ""), Description("To側の文字列を取得または設定します。")]
		public string TextTo
		{
			get { return TextBoxTo.Text; }
			set { TextBoxTo.Text = value; }
		}

		/// <summary>
		/// 末尾の半角スペースをトリムするかどうか
		/// </summary>
		[Category("PCA動作"), DefaultValue(typeof(bool), "false"), Description("末尾の空白文字を削除するかどうかです。")]
		public bool TrimEndMode
		{
			get { return TextBoxFrom.TrimEndMode; }
			set
			{
				TextBoxFrom.TrimEndMode = value;
				TextBoxTo.TrimEndMode = value;
			}
		}

		/// <summary>
		/// 先頭の半角スペースをトリムするかどうか
		/// </summary>
		[Category("PCA動作"), DefaultValue(typeof(bool), "false"), Description("先頭の空白文字を削除するかどうかです。")]
		public bool TrimStartMode
		{
			get { return TextBoxFrom.TrimStartMode; }
			set
			{
				TextBoxFrom.TrimStartMode = value;
				TextBoxTo.TrimStartMode = value;
			}
		}
			
		/// <summary>
		/// テキストボックス範囲をグループボックスで描画するかどうか
		/// </summary>
		private bool m_RangeGroupBoxVisible = true;

		/// <summary>
		/// テキストボックス範囲をグループボックスで描画するかどうか
		/// </summary>
		[Category("PCA表示"), DefaultValue(typeof(bool), "true"), Description("テキストボックス範囲をグループボックスで囲むかどうか")]
		public bool RangeGroupBoxVisible
		{
			get { return m_RangeGroupBoxVisible; }
			set
			{
				// Switching modes is allowed only on a real change, because turning the group box
				// on switches off labeled-line, check box and help modes.
				if (m_RangeGroupBoxVisible != value)
				{
					m_RangeGroupBoxVisible = value;
					// The three range controls must be moved into or out of the group box before
					// UpdateLayout positions them.
					SetGroupVisible(value);
					if(m_RangeGroupBoxVisible == true)
					{
						// The field is already set at this point, so the nested setters see group
						// mode as active; HelpEnabled, for example, is forced to stay false.
						LabeledLineVisible = false;
						CheckVisible = false;
						HelpEnabled = false;
					}
					UpdateLayout();
				}
			}
		}

		/// <summary>
		/// TormetoLabeledLine風に描画するかを示します。
		/// </summary>
		[Category("PCA表示"), DefaultValue(typeof(bool), "false"), Description("TormetoLabeledLine風に描画するかどうかを取得および設定します。")]
		public bool LabeledLineVisible
		{
			get { return m_LabeledLineVisible; }
			set
			{
				if (m_LabeledLineVisible == value)
				{
					return;
				}
				m_LabeledLineVisible = value;
				if(m_LabeledLineVisible == true)
				{
					// Labeled-line mode draws inside the group box, so the box must be shown; the
					// field is written directly instead of the property, so the
					// RangeGroupBoxVisible setter cannot run and switch labeled-line mode back
					// off.
					if (this.RangeGroupBoxVisible != true)
					{
						this.SetGroupVisible(true);
					}
					m_RangeGroupBoxVisible = false;
					CheckVisible = false;
					HelpEnabled = false;
				}
				// The group box itself is told to draw in labeled-line style.
				GroupRange.LabeledLineVisible = value;

				// The top margin can be set only once the size unit exists; before the handle is
				// created this step is skipped.
				if (this.m_SizeUnit != null)
				{
					TormetoLabeledLine.SetTopMargin(this, this.m_SizeUnit.BaseHeight);
				}
				this.UpdateLayout();
			}		
		}

		/// <summary>
		/// 自動でTopマージン値を設定するかどうかを示す値。
		/// </summary>
		[Category("PCA配置"), DefaultValue(typeof(bool), "true"), Description("自動でTopマージン値を設定するかどうかを取得または設定します。")]
		public bool AutoTopMargin
		{
			// Reports false whenever labeled-line mode is off, whatever was stored; the stored
			// value comes back into effect when labeled-line mode is turned on.
			get { return (this.LabeledLineVisible == false) ? false : m_AutoTopMargin; }
			set
			{
				if (m_AutoTopMargin == value)
				{
					return;
				}
				m_AutoTopMargin = value;
				if(this.m_SizeUnit != null)
				{
					TormetoLabeledLine.SetTopMargin(this, this.m_SizeUnit.BaseHeight);
				}
			}	
		}
		
		/// <summary>
		/// チェックボックスを表示するかどうか
		/// </summary>
		[Category("PCA表示"), DefaultValue(typeof(bool), "false"), Description("チェックボックスを表示するかどうか")]
		public bool CheckVisible
		{
			get { return m_CheckVisible; }
			set
			{
				if (this.m_CheckVisible != value)
				{
					this.m_CheckVisible = value;
					if (this.m_CheckVisible == true)
					{
						// The properties are used here, not the fields, so the group box is moved
						// out and the layout side effects of those setters run.
						this.RangeGroupBoxVisible = false;
						this.LabeledLineVisible = false;

						// Layout is suspended while the new check box is configured and added, so
						// the control is not laid out half-built.
						SuspendLayout();

						this.CheckInput = new TormetoCheckBox();
						this.CheckInput.Location = new System.Drawing.Point(0, 0);
						this.CheckInput.MaxTextLength = 3;
						this.CheckInput.Name = "m_CheckBox";
						this.CheckInput.Size = new System.Drawing.Size(21, 20);
						this.CheckInput.TabIndex = 0;
						// The check box is left out of the tab order, so Tab moves straight to the
						// text boxes.
						this.CheckInput.TabStop = false;
						this.CheckInput.Text = "";
						this.CheckInput.UseVisualStyleBackColor = true;
						// The handler is attached before any Checked assignment, so restoring
						// m_Checked just below can already raise CheckedChanged.
						this.CheckInput.CheckedChanged += new System.EventHandler(this.CheckInput_CheckedChanged);

						// The remembered state is applied only before the handle exists; after
						// that, a newly created check box starts unchecked.
						if (this.IsHandleCreated == false)
						{
							this.CheckInput.Checked = this.m_Checked;
						}

						this.Controls.Add(CheckInput);

						ResumeLayout(false);
					}
					else if (this.CheckInput != null)
					{
						SuspendLayout();

						// Removal comes before disposal, and the field is cleared so that the
						// Checked getter and LabelTitle_Click no longer reach a disposed box.
						this.Controls.Remove(CheckInput);
						CheckInput.Dispose();
						CheckInput = null;

						ResumeLayout(false);
					}

					// The check box shifts the title label to the right, so the inner layout has
					// to be redone.
					UpdateLayout();
				}
			}
		}

		/// <summary>
		/// チェック状態
		/// </summary>
		/// <value>通常はこのコンポーネントがチェックされているとき true。それ以外の場合は false。既定値は false です。</value>
		[Category("PCA表示"), DefaultValue(typeof(bool), "false"), Description("コンポーネントがチェックされた状態かどうかを示します。")]
		public bool Checked
		{
			// Without a check box the control reports unchecked, even when m_Checked holds true.
			get { return (this.CheckInput != null) ? this.CheckInput.Checked : false; }
			set
			{
				// Stored even without a check box, so that a box created later, before the handle
				// exists, starts with this state.
				this.m_Checked = value;
				if (this.CheckInput != null)
				{
					this.CheckInput.Checked = value;
				}
			}
		}

		/// <summary>
		/// 範囲ラベルに境界線を描画するかどうか
		/// </summary>
		[Category("PCA表示"), DefaultValue(typeof(bool), "false"), Description("範囲ラベルに境界線を描画するかどうかを示します。")]
		public bool RangeBorder
		{
			get { return m_RangeBorder; }
			set
			{
				if (m_RangeBorder != value)
				{
					m_RangeBorder = value;
					// Only a repaint is needed, because OnPaint decides from this flag whether to
					// draw the border.
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// 余白
		/// </summary>
		[DefaultValue(typeof(System.Windows.Forms.Padding), "0,0,0,0")]
		public new System.Windows.Forms.Padding Margin
		{
			get { return base.Margin; }
			set { base.Margin = value; }
		}

		/// <summary>
		/// コントロールの外形サイズ
		/// </summary>
		[Category("PCA配置")]
		[DefaultValue(typeof(Size), "294, 50")]
		[Browsable(true)]
		[Description("コントロールのサイズです。\nAutoTextSizeをtrueに設定しているシングルラインの場合は、SizeのHeight変更が無視されます。")]
		public new Size Size
		{
			get { return base.Size; }
			set
			{
				// With auto sizing, only the width is applied, and the height stays as computed.
				// Because setting Width raises OnSizeChanged, UpdateLayout then recomputes the
				// width from the inner controls once layout is active.
				if (AutoTextSize == true)
				{
                    this.Width = value.Width;
				}
				else
				{
					base.Size = value;
				}
			}
		}

		/// <summary>
		/// コントロールの高さ
		/// </summary> 
		[DefaultValue(typeof(int), "50")]
		public new int Height
		{
			get { return base.Height; }
			set
			{
				// With auto sizing, the height is owned by UpdateLayout, so outside assignments
				// are ignored.
				if (AutoTextSize == true)
				{
					return;
				}
                base.Height = value;
			}
		}
		#endregion

		/// <summary>
		/// FROM側のテキストの編集状態
		/// </summary>
		[Browsable(false)]
		public bool IsTextFromModified	
		{
			// Works together with BackupTextFrom and RestoreTextFrom, which save and restore the
			// value that this flag is measured against.
			get { return TextBoxFrom.IsTextModified; }
		}

		/// <summary>
		/// TO側のテキストの編集状態
		/// </summary>
		[Browsable(false)]
		public bool IsTextToModified
		{
			get { return TextBoxTo.IsTextModified; }
		}

		#region ヘルプボタンを表示するかどうかを設定するプロパティ
		/// <summary>
		/// ヘルプボタンを表示するかどうかを示す値。
		/// </summary>
		[Category("PCA表示"), DefaultValue(typeof(bool), "false"), Description("ヘルプボタンを表示するかどうか設定します。")]
		public bool HelpEnabled
		{
			get { return m_HelpEnabled; }
			set
			{
				if (m_HelpEnabled != value)
				{
					m_HelpEnabled = value;
					// Help mode is refused in group box or labeled-line mode; for example, setting
					// true while the group box is shown leaves the flag false and creates no
					// button.
					if (this.RangeGroupBoxVisible == true || this.LabeledLineVisible == true)
					{
						m_HelpEnabled = false;
					}

					if (m_HelpEnabled == true)
					{
						// An existing button is reused instead of being recreated.
						if (m_HelpButton == null)
						{
							m_HelpButton = new TormetoHelpButton();
						}
						// Contents id and client process are copied now, because their setters
						// only forward values to a button that already exists.
						m_HelpButton.ContentsId = this.HelpContentsId;
						m_HelpButton.ClientProcess = this.ClientProcess;
						// The button lives inside LabelTitle, so it is shown only while the title
						// label is shown, that is, outside group modes.
						this.LabelTitle.Controls.Add(m_HelpButton);
						UpdateHelpButtonLayout();
					}
					else
					{
						if (m_HelpButton != null)
						{
							// The button is removed from the label before it is disposed, and the
							// field is cleared so that later property setters skip it.
							LabelTitle.Controls.Remove(m_HelpButton);
							m_HelpButton.Dispose();
							m_HelpButton = null;
						}
					}
				}
			}
		}

		/// <summary>
		/// ヘルプコンテンツのIDを示す値。
		/// </summary>
		[Category("PCA表示"), DefaultValue(typeof(string), ""), Description("ヘルプコンテンツのIdを設定します。")]
		public string HelpContentsId
		{
			get { return m_HelpContentsId; }
			set
			{
				// Stored even without a button, so that HelpEnabled can hand it over when it
				// creates one.
				m_HelpContentsId = value;
				if (m_HelpButton != null)
				{
					m_HelpButton.ContentsId = m_HelpContentsId;
				}
			}
		}
		private string m_HelpContentsId = string.Empty;
		#endregion

		/// <summary>
		/// フレームワーククライアント処理を決定するための値。
		/// </summary>
		[Browsable(false)]
		public IClientProcess ClientProcess
		{
			get { return m_ClientProcess; }
			set
			{
				// Stored for a later button in the same way as HelpContentsId.
				m_ClientProcess = value;
				if (m_HelpButton != null)
				{
					m_HelpButton.ClientProcess = m_ClientProcess;
				}
			}
		}

		/// <summary>
		/// FROM側へフォーカスを移動する
		/// </summary>
		public void FocusFrom()
		{
			TextBoxFrom.Focus();
		}

		/// <summary>
		/// TO側へフォーカスを移動する
		/// </summary>
		public void FocusTo()
		{
			TextBoxTo.Focus();
		}

		/// <summary>
		/// FROM側変更判定用にデータを退避する
		/// </summary>
		public void BackupTextFrom()
		{
			// Takes a snapshot in the From box; IsTextFromModified compares against it and
			// RestoreTextFrom brings it back.
			TextBoxFrom.BackupText();
		}

		/// <summary>
		/// TO側変更判定用にデータを退避する
		/// </summary>
		public void BackupTextTo()
		{
			TextBoxTo.BackupText();
		}

		/// <summary>
		/// FROM側変更判定用に退避したデータを復帰する
		/// </summary>
		public void RestoreTextFrom()
		{
			TextBoxFrom.RestoreText();
		}

		/// <summary>
		/// TO側変更判定用に退避したデータを復帰する
		/// </summary>
		public void RestoreTextTo()
		{
			TextBoxTo.RestoreText();
		}

		#region 他のコントロールの状態が変化するイベント

		/// <summary>
		/// 処理前にTextBoxFromへフォーカスを移す必要がある場合に使用するイベント
		/// </summary>
		[Browsable(false)]
		public event EventHandler PreEnter;

		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public TormetoRangeTextBox()
		{
			// Creates the inner controls, and with the group box shown by default it places the
			// text boxes directly on this control.
			InitializeComponent();

			// The inner controls take the initial auto-size setting here; later changes to
			// AutoTextSize only trigger relayout.
			this.LabelTitle.AutoTextSize = this.AutoTextSize;
			this.TextBoxFrom.AutoTextSize = this.AutoTextSize;
			this.TextBoxTo.AutoTextSize = this.AutoTextSize;

			// The title label takes its colours, border and gradient from the shared default label
			// style.
			this.LabelTitle.ForeColor = DefaultLabelStyle.ForeColor;
			this.LabelTitle.BackColor = DefaultLabelStyle.BackColor;
			this.LabelTitle.BorderStyle = DefaultLabelStyle.BorderStyle;
			this.LabelTitle.GradientMode = DefaultLabelStyle.GradientMode;
			this.LabelTitle.TopAlign = false;

			// 初期マージン設定
			this.Margin = new Padding(0);

			// Moves the text boxes, range label and the default group mode into the group box.
			SetGroupVisible(m_RangeGroupBoxVisible);
            
			// m_SizeUnit is still null at this point, so this returns at once; the first effective
			// layout happens in OnHandleCreated.
			UpdateLayout();
		}

		/// <summary>
		/// 使用されているリソースに、後処理を実行します。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing)
		{
			// Only the designer components container is disposed here; child controls are handled
			// by the base control.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#region Windows フォーム デザイナ生成コード

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.GroupRange = new TormetoGroupBox();
			this.LabelTitle = new TormetoLabel();
			this.TextBoxFrom = new TormetoTextBox();
			this.LabelRange = new System.Windows.Forms.Label();
			this.TextBoxTo = new TormetoTextBox();
			this.SuspendLayout();
			// 
			// GroupRange
			// 
			this.GroupRange.Dock = System.Windows.Forms.DockStyle.Fill;
			this.GroupRange.Location = new System.Drawing.Point(0, 0);
			this.GroupRange.Name = "GroupRange";
			this.GroupRange.Size = new System.Drawing.Size(301, 54);
			this.GroupRange.TabIndex = 0;
			this.GroupRange.TabStop = false;
			this.GroupRange.Text = "TextBox";
			// 
			// LabelTitle
			//
			this.LabelTitle.AutoTextSize = false;
			this.LabelTitle.Location = new System.Drawing.Point(6, 15);
			this.LabelTitle.Name = "LabelTitle";
			this.LabelTitle.Size = new System.Drawing.Size(93, 19);
			this.LabelTitle.TabIndex = 2;
			this.LabelTitle.Text = "TextBox";
			this.LabelTitle.UseDisabledColor = false;
			this.LabelTitle.Click += new System.EventHandler(this.LabelTitle_Click);
			// 
			// textBoxFrom
			// 
			this.TextBoxFrom.CellValue = "";
			this.TextBoxFrom.Location = new System.Drawing.Point(72, 15);
			this.TextBoxFrom.Name = "TextBoxFrom";
			this.TextBoxFrom.Size = new System.Drawing.Size(120, 20);
			this.TextBoxFrom.TabIndex = 3;
			this.TextBoxFrom.Leave += new System.EventHandler(this.TextBoxFrom_Leave);
			this.TextBoxFrom.TextChanged += new System.EventHandler(this.TextBoxFrom_TextChanged);
			// 
			// labelRange
			// 
			this.LabelRange.Location = new System.Drawing.Point(155, 15);
			this.LabelRange.Name = "LabelRange";
			this.LabelRange.Size = new System.Drawing.Size(39, 20);
			this.LabelRange.TabIndex = 3;
			this.LabelRange.Text = "～";
			this.LabelRange.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// textBoxTo
			// 
			this.TextBoxTo.CellValue = "";
			this.TextBoxTo.Location = new System.Drawing.Point(191, 16);
			this.TextBoxTo.Name = "TextBoxTo";
			this.TextBoxTo.Size = new System.Drawing.Size(120, 20);
			this.TextBoxTo.TabIndex = 4;
			this.TextBoxTo.Leave += new System.EventHandler(this.TextBoxTo_Leave);
			this.TextBoxTo.TextChanged += new System.EventHandler(this.TextBoxTo_TextChanged);
			// 
			// TormetoRangeTextBox
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(TextBoxTo);
			this.Controls.Add(LabelRange);
			this.Controls.Add(TextBoxFrom);
			this.Controls.Add(LabelTitle);
			this.Controls.Add(GroupRange);
			this.Name = "TormetoRangeTextBox";
			this.Size = new System.Drawing.Size(301, 54);
			this.ResumeLayout(false);
		}
		#endregion

		#region イベント発行メソッド

		/// <summary>
		/// ハンドルが作成されたときに発生するイベントです。
		/// </summary>
		/// <param name="e">イベントデータを格納している EventArgs</param>
		protected override void OnHandleCreated(EventArgs e)
		{
			// The base call runs first so that the handle exists before the size unit is built
			// from this control; its BaseWidth, BaseHeight and ControlHeight drive every layout
			// calculation.
			base.OnHandleCreated(e);
			m_SizeUnit = new ControlSizeUnit(this);

			// なぜか領域の再計算に失敗するので明示的に呼んで対処
			SetGroupVisible(m_RangeGroupBoxVisible);
			// This is the first UpdateLayout call that can do real work, because the size unit now
			// exists.
			UpdateLayout();
		}

		/// <summary>
		/// コントロールが初回表示される前にレイアウトを更新します。
		/// </summary>
		/// <param name="e">イベント データを格納する EventArgs。</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Relayout once more just before first display, after the parent has applied its own
			// settings.
			UpdateLayout();
		}

		/// <summary>
		/// フォントが変更されたときに発生するイベントを発生させます。
		/// </summary>
		/// <param name="e">イベント データを格納している EventArgs</param>
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			// Control widths and heights come from the size unit, so a font change needs a new
			// layout.
			UpdateLayout();
		}

		/// <summary>
		/// サイズが変更されたときに発生するイベントを発生させます。
		/// </summary>
		/// <param name="e">イベント データを格納している EventArgs</param>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// UpdateLayout assigns Bounds itself, so a size it changes comes back through here for
			// another pass.
			UpdateLayout();
		}

		/// <summary>
		/// コントロールがフォーカスを受け取ったときのイベントを発生させます。
		/// </summary>
		/// <param name="e">イベント データを格納している EventArgs</param>
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);	
			// Each time the control gets focus, both boxes return to their default IME mode.
			TextBoxFrom.ImeMode = this.TextBoxFrom.ImeDefault;

			TextBoxTo.ImeMode = this.TextBoxTo.ImeDefault;
		}

		/// <summary>
		/// コントロールが入力フォーカスを失うときのイベントを発生させます。
		/// </summary>
		/// <param name="e">イベント データを格納している EventArgs</param>
		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
		}

        /// <summary>
        /// 再描画イベント。レンジボーダーが表示されている時はカスタム描画を行う。
        /// </summary>
		/// <param name="e">イベント データを格納している EventArgs</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// In group box mode the frame comes from the group box, so the range border is not
			// drawn.
			if (this.RangeGroupBoxVisible == true)
			{
				// グループボックスで描画する場合、境界線は描画しない
				return;
			}

			if (this.RangeBorder == false)
			{
				return;
			}

			// When visual styles cannot be rendered, a flat border in the dark control colour is
			// drawn around the client area instead.
			if (TextBoxRenderer.IsSupported)
			{
				// XPスタイルのテキストボックスを描画
				TextBoxRenderer.DrawTextBox(e.Graphics, this.ClientRectangle, TextBoxState.Normal);
			}
			else
			{
				// 枠線描画
				ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
			}
		}

		/// <summary>
		/// コントロールがアクティブになったときのイベントを発生させます。発生前に PreEnter を通知します。
		/// </summary>
		/// <param name="e">イベント データを格納している EventArgs</param>
		protected override void OnEnter(EventArgs e)
		{
			// PreEnter fires before base.OnEnter, so its handlers can move focus to TextBoxFrom
			// before the Enter listeners run.
			if (this.PreEnter != null)
			{
				this.PreEnter(this, EventArgs.Empty);
			}

			base.OnEnter(e);
		}
		#endregion

		/// <summary>
		/// グループ枠表示状態を変更する
		/// </summary>
		/// <param name="groupboxVisible">グループ枠を表示状態かどうか</param>
		private void SetGroupVisible(bool groupboxVisible)
		{
			// The group box and the title label are toggled in opposite directions, so exactly one
			// of them is shown and enabled.
			GroupRange.Enabled = groupboxVisible;
			GroupRange.Visible = groupboxVisible;
			LabelTitle.Enabled = !groupboxVisible;
			LabelTitle.Visible = !groupboxVisible;

			// Each move is guarded by a Contains check, so calling this again with the same value
			// changes nothing.
			if(groupboxVisible == true)
			{
				if (this.Controls.Contains(TextBoxFrom) == true)
				{
					this.Controls.Remove(TextBoxFrom);
				}
				if (this.Controls.Contains(LabelRange) == true)
				{
					this.Controls.Remove(LabelRange);
				}
				if (this.Controls.Contains(TextBoxTo) == true)
				{
					this.Controls.Remove(TextBoxTo);
				}
				// Once inside the group box, the coordinates of the three range controls are
				// relative to the group box, which is docked at the origin.
				if (GroupRange.Controls.Contains(TextBoxFrom) == false)
				{
					GroupRange.Controls.Add(TextBoxFrom);
				}
				if (GroupRange.Controls.Contains(LabelRange) == false)
				{
					GroupRange.Controls.Add(LabelRange);
				}
				if (GroupRange.Controls.Contains(TextBoxTo) == false)
				{
					GroupRange.Controls.Add(TextBoxTo);
				}
			}
			else
			{
				// The reverse move puts the range controls back directly on this control for plain
				// and check box mode.
				if (GroupRange.Controls.Contains(TextBoxFrom) == true)
				{
					GroupRange.Controls.Remove(TextBoxFrom);
				}
				if (GroupRange.Controls.Contains(LabelRange) == true)
				{
					GroupRange.Controls.Remove(LabelRange);
				}
				if (GroupRange.Controls.Contains(TextBoxTo) == true)
				{
					GroupRange.Controls.Remove(TextBoxTo);
				}
				if (this.Controls.Contains(TextBoxFrom) == false)
				{
					this.Controls.Add(TextBoxFrom);
				}
				if (this.Controls.Contains(LabelRange) == false)
				{
					this.Controls.Add(LabelRange);
				}
				if (this.Controls.Contains(TextBoxTo) == false)
				{
					this.Controls.Add(TextBoxTo);
				}
			}
		}

		/// <summary>
		/// レンジラベルのサイズを計算する。デザイン時の長さを生かそうと模索する。
		/// </summary>
		/// <param name="textLength">内部の文字数</param>
		/// <param name="rangeLength">指定された文字長</param>
		private void SetOptimumRangeLength(int textLength, int rangeLength)
		{
			// Outside design mode, the requested length is taken as is, even if it is narrower
			// than the two boxes.
			if (this.DesignMode == false)
			{
				this.m_MaxRangeLength = rangeLength;
				return;
			}

			// A length of 0 keeps the fixed-width separator mode and is not widened.
			if (rangeLength == 0)
			{
				this.m_MaxRangeLength = rangeLength;
				return;
			}

			// With no text length there is no minimum to enforce.
			if (textLength == 0)
			{
				this.m_MaxRangeLength = rangeLength;
				return;
			}

			// From-To両端に設定できる最小文字数
			// -[From(1)] - (1)[～( )] - ( )[To(1)]
			int requestLength = (textLength + 1) * 2 + 5;

			// Worked example: with MaxTextLength 20, the minimum is (20 + 1) * 2 + 5 = 47; a
			// design length of 50 is kept, and a design length of 40 becomes 47.
			if (this.m_DesignLength >= requestLength)
			{
				this.m_MaxRangeLength = this.m_DesignLength;
				return;
			}

			this.m_MaxRangeLength = requestLength;
		}

		#region レイアウト更新メソッド
		/// <summary>
		/// 描画レイアウトを更新するメソッド
		/// </summary>
		private void UpdateLayout()
		{
			// Before OnHandleCreated there are no metrics to lay out with.
			if (this.m_SizeUnit == null)
			{
				// 初期化中
				return;
			}

			// Both base sizes being zero means the metrics are not usable yet.
			if (this.m_SizeUnit.BaseHeight == 0 && this.m_SizeUnit.BaseWidth == 0)
			{
				// コントロールが未完成状態
				return;
			}
			
			// Group mode takes priority, then labeled-line mode, and plain mode is the fallback;
			// the mode setters normally keep at most one of these flags on.
			if (this.RangeGroupBoxVisible == true)
			{
				UpdateRangeGroupBoxVisibleLayout();
			}
			else if (this.LabeledLineVisible == true)
			{
				UpdateLabeledLineVisibleLayout();
			}
			else
			{
				UpdateGroupBoxInvisibleLayout();
			}

			// The help button is placed last because its position depends on the title label size
			// just set.
			UpdateHelpButtonLayout();
		}

		/// <summary>
		/// グループ枠が可視でない場合のレイアウト更新メソッド
		/// </summary>
		private void UpdateGroupBoxInvisibleLayout()
		{
			// グループボックスの状態を設定
			if (GroupRange.Enabled == true || GroupRange.Visible == true)
			{
				// Plain mode needs the range controls directly on this control, so they are moved
				// out if the group box is still active.
				SetGroupVisible(false);
			}

			// Starts from the current bounds, so the location in the parent is kept and only the
			// size may change.
			Rectangle rect = this.Bounds;
			if (AutoTextSize == true)
			{
				rect.Height = m_SizeUnit.ControlHeight;
			}

			// Places the inputs slightly below the vertical centre; for example, a height of 24
			// and a box height of 20 give 4 * 9 / 15 = 2 in integer arithmetic.
			int top = (rect.Height - TextBoxFrom.Height) * 9 / 15; // 内容物TOP位置
			int left = 0;

			// labelTop is reused as right-hand padding; it is 0 here, so the width ends exactly at
			// the right edge of the To box.
			int labelTop = left;
			this.UpdateInnerControlLayout(top, left);
			
			if (AutoTextSize == true)
			{
				rect.Width = TextBoxTo.Right + labelTop;
			}
			this.Bounds = rect;
		}

		/// <summary>
		/// LabeledLine描画の場合のレイアウト更新メソッド
		/// </summary>
		private void UpdateLabeledLineVisibleLayout()
		{
			// グループボックスの状態を設定
			if (GroupRange.Enabled == false || GroupRange.Visible == false)
			{
				SetGroupVisible(true);
			}

			Rectangle rect = this.Bounds;
			if (AutoTextSize == true)
			{
				// Two rows: the caption line on top and the inputs on the second row.
				rect.Height = m_SizeUnit.ControlHeight * 2;
			}

			// Inputs start one control height down and are indented by one base width; the group
			// box is docked at the origin, so these coordinates match the control's own.
			int top = m_SizeUnit.ControlHeight; // 内容物TOP位置
			int left = m_SizeUnit.BaseWidth;

			this.UpdateInnerControlLayout(top, left);

			if (AutoTextSize == true)
			{
				// Right padding is three fifths of a control height; for example, 20 gives 12.
				rect.Width = TextBoxTo.Right + (m_SizeUnit.ControlHeight * 3 / 5);
			}
			this.Bounds = rect;
		}

		/// <summary>
		/// グループ枠表示の場合のレイアウト更新メソッド
		/// </summary>
		private void UpdateRangeGroupBoxVisibleLayout()
		{
			// グループボックスの状態を設定
			if (GroupRange.Enabled == false || GroupRange.Visible == false)
			{
				SetGroupVisible(true);
			}

			Rectangle rect = this.Bounds;
			if (AutoTextSize == true)
			{
				// For example, a ControlHeight of 20 gives a height of 50, and with a box height
				// of 20, top becomes 30 * 9 / 15 = 18.
				rect.Height = m_SizeUnit.ControlHeight * 5 / 2;
			}

			int top = (rect.Height - TextBoxFrom.Height) * 9 / 15; // 内容物TOP位置

			// The same three-fifths indent is used on both sides; labelTop carries it to the width
			// calculation.
			int left = (m_SizeUnit.ControlHeight * 3 / 5);
			
			int labelTop = left;
			this.UpdateInnerControlLayout(top, left);
			
			if (AutoTextSize == true)
			{
				rect.Width = TextBoxTo.Right + labelTop;
			}
			this.Bounds = rect;
		}

		/// <summary>
		/// 内部コントロールの配置を更新するメソッド
		/// </summary>
		/// <param name="top">内部コントロールのTop座標</param>
		/// <param name="left">内部コントロールのLeft座標</param>
		private void UpdateInnerControlLayout(int top, int left)
		{
			// The check box and title label are positioned only when the group box is hidden; in
			// the group modes the caption replaces them.
			if (GroupRange.Visible == false)
			{
				if (this.CheckVisible == true && this.CheckInput != null)
				{
					this.CheckInput.Top = top;
					this.CheckInput.Left = left;
					// Each leading control pushes the next one to the right, in the order check
					// box, title label, From box.
					left = this.CheckInput.Right;
				}

				LabelTitle.Top = top;
				LabelTitle.Height = TextBoxFrom.Height;
				LabelTitle.Left = left;
				// The label width comes from the size unit for MaxLabelLength half-width
				// characters.
				LabelTitle.Width = m_SizeUnit.GetLabelWidth(MaxLabelLength);
				left = LabelTitle.Right;
			}

			TextBoxFrom.Top = top;
			TextBoxFrom.Left = left;

			// Label上下広げ量
			int rangepadding = 1;

			// With no range length, the separator gets a fixed width of five base widths, inset by
			// one pixel at the top and bottom.
			if (this.MaxRangeLength == 0)
			{
				this.LabelRange.Top = TextBoxFrom.Top + rangepadding;
				this.LabelRange.Height = TextBoxFrom.Height - rangepadding * 2;
				this.LabelRange.Left = TextBoxFrom.Right;
				this.LabelRange.Width = m_SizeUnit.BaseWidth * 5;

				TextBoxTo.Top = TextBoxFrom.Top;
				TextBoxTo.Left = LabelRange.Right;
			}
			else
			{
				// Otherwise the separator takes whatever width remains; for example, a total of
				// 300 with two boxes of 120 leaves 60, and a total of 200 would give -40, clamped
				// to 0 so the boxes touch.
				int rangelength = m_SizeUnit.GetControlWidth(this.MaxRangeLength) - (TextBoxFrom.Width + TextBoxTo.Width);
				rangelength = Math.Max(rangelength, 0);				

				this.LabelRange.Top = TextBoxFrom.Top + rangepadding;
				this.LabelRange.Height = TextBoxFrom.Height - rangepadding * 2;
				this.LabelRange.Left = TextBoxFrom.Right;
				this.LabelRange.Width = rangelength;

				TextBoxTo.Top = TextBoxFrom.Top;
				TextBoxTo.Left = LabelRange.Right;
			}
		}
		#endregion

		/// <summary>
		/// ヘルプボタンのレイアウト更新メソッド
		/// </summary>
		private void UpdateHelpButtonLayout()
		{
			// Also called straight from HelpEnabled, possibly before the handle exists, so the
			// same guards as UpdateLayout apply.
			if (this.m_SizeUnit == null)
			{
				// 初期化中
				return;
			}

			if (this.m_SizeUnit.BaseHeight == 0 && this.m_SizeUnit.BaseWidth == 0)
			{
				// コントロールが未完成状態
				return;
			}

			if (m_HelpButton != null && this.HelpEnabled == true)
			{
				// A square button two pixels smaller than a control height (20 gives 18), centred
				// vertically and one pixel in from the label's right edge.
				m_HelpButton.Width = m_HelpButton.Height = m_SizeUnit.ControlHeight - 2;
				m_HelpButton.Top = (this.LabelTitle.Height - m_HelpButton.Height) / 2;
				m_HelpButton.Left = this.LabelTitle.Width - m_HelpButton.Width - 1;
			}

		}

		#region　イベント処理

		/// <summary>
		/// FROM側コントロールのフォーカスが外れたときのイベント
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
		private void TextBoxFrom_Leave(object sender, System.EventArgs e)
		{
			// Leaving a filled From box while To is empty copies From into To, giving a
			// single-value range; the copy raises To-side text-change handling before LeaveFrom is
			// raised.
			if (TextFrom != string.Empty && TextTo == string.Empty)
			{
				TextTo = TextFrom;
			}

			if (LeaveFrom != null)
			{
				// Raised with this control as sender, not the inner text box.
				this.LeaveFrom(this, e);
			}
		}

		/// <summary>
		/// TO側コントロールのフォーカスが外れたときのイベント
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
		private void TextBoxTo_Leave(object sender, System.EventArgs e)
		{
			if (LeaveTo != null)
			{
				LeaveTo(this, e);
			}
		}

		/// <summary>
		/// ラベルがクリックされたときのイベント
		/// </summary>
		private void LabelTitle_Click(object sender, System.EventArgs e)
		{
			// Clicking the title first focuses the label; if focus did not land inside this
			// control, nothing else happens, so the check box is not toggled either.
			if (Enabled == true)
			{
				this.LabelTitle.Focus();
			}

            if (this.ContainsFocus == false)
            {
                return;
            }

            // Focus is forwarded to the first enabled box, From before To.
            if (TextBoxFrom.Enabled == true)
            {
                TextBoxFrom.Focus();
            }
            else if (TextBoxTo.Enabled == true)
            {
                TextBoxTo.Focus();
            }

			if (m_CheckVisible == true)
			{
				// CheckInput is created whenever m_CheckVisible is set, so it can be toggled here;
				// the change raises CheckedChanged.
				this.CheckInput.Checked = !this.CheckInput.Checked;
			}
		}

		/// <summary>
		/// FROM側情報が更新された時のイベント
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
		private void TextBoxFrom_TextChanged(object sender, System.EventArgs e)
		{
			// チェックボックス状態を設定
			if (m_CheckVisible == true && CheckInput != null)
			{
				// Typing in either box checks the check box once either side has text; clearing
				// the text never unchecks it.
				if (CheckInput.Checked == false)
				{
                    if (string.IsNullOrEmpty(TextBoxFrom.Text) == false
                        || string.IsNullOrEmpty(TextBoxTo.Text) == false)
                    {
                        CheckInput.Checked = true;
                    }
				}
			}

            // イベント処理
			if (TextChangedFrom != null)
			{
				// Raised with this control as sender.
				TextChangedFrom(this, e);
			}
		}
		
		/// <summary>
		/// TO側情報が更新された時のイベント
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
		private void TextBoxTo_TextChanged(object sender, System.EventArgs e)
		{
			// チェックボックス状態を設定
			if (m_CheckVisible == true && CheckInput != null)
			{
				// Same auto-check rule as the From side; both boxes are tested, not only the one
				// that changed.
				if (CheckInput.Checked == false)
				{
                    if (string.IsNullOrEmpty(TextBoxFrom.Text) == false
                        || string.IsNullOrEmpty(TextBoxTo.Text) == false)
                    {
                        CheckInput.Checked = true;
                    }
				}
			}

            // イベント処理
			if (TextChangedTo != null)
			{
				TextChangedTo(this, e);
			}
		}

		/// <summary>
		/// チェック状態更新メソッド
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
		private void CheckInput_CheckedChanged(object sender, System.EventArgs e)
		{
			// The handler can still be invoked while CheckInput is being replaced, so it is
			// null-checked before CheckedChanged is raised with this control as sender.
			if (this.CheckInput != null)
			{
                bool m_Checked = this.CheckInput.Checked;
				if (this.CheckedChanged != null)
				{
					this.CheckedChanged(this, e);
				}
			}
		}
		#endregion

		#region ISupportStatusMessage メンバ

		/// <summary>
		/// ファンクションバー表示メッセージを取得する
		/// </summary>
		/// <returns>ファンクションバー表示メッセージ</returns>
		public string GetStandardMessage()
		{
			// The status message is taken from the From box alone.
			return this.TextBoxFrom.GetStandardMessage();
		}

		#endregion
	}
}
