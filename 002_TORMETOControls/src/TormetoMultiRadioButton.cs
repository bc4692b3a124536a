using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Globalization;
using Microsoft.Win32;

using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>
    /// TORMETO システム標準スタイルの RadioButton を提供します。
    /// </summary>
    [Serializable()]
	[ToolboxBitmap(typeof(System.Windows.Forms.RadioButton))]
	public class TormetoMultiRadioButton: UserControl, ITableControl, ITormetoDataBinding, ILabeledLine, IAutoTopMargin
	{
		#region RadioButton項目コレクションクラス
        /// <summary>
        /// RadioButton表示項目のコレクションクラスです。
        /// </summary>
		[Serializable()]
		public class ItemCollection : CollectionBase
		{

			/// <summary>
			/// Target type for string tags converted in OnInsert; changing it later leaves tags
			/// that are already stored untouched.
			/// </summary>
			private TypeCode m_ItemDataType = TypeCode.Int32;
            /// <summary>
            /// Subscribers of ItemUpdate; the owning control adds its handler in its constructor,
            /// so each list change rebuilds, measures and lays out the buttons.
            /// </summary>
            private EventHandler m_ItemUpdate;

			/// <summary>
			/// 新しいインスタンスを作成します。
			/// </summary>
			public ItemCollection()
			{
			}

            /// <summary>
            /// RadioButton 項目を追加します。
            /// </summary>
            /// <param name="obj">追加する RadioButton 項目</param>
            public int Add(Item obj)
            {
                // A string Tag is converted here before anything is stored, e.g. Tag "2" with
                // ItemType Int32 becomes the int 2; if conversion throws, the item is neither
                // stored nor hooked.
                this.OnInsert(this.InnerList.Count, obj);
                // Only items added through this method get their edits forwarded; items inserted
                // through the IList interface, as in the visible-item lists, stay unhooked.
                obj.TextChenged += new EventHandler(Item_TextChenged);
                obj.TextLengthChanged += new EventHandler(Item_TextLengthChanged);
                // Adding through InnerList bypasses the CollectionBase hooks, so this method runs
                // OnInsert above for the ItemType conversion, hooks the item's events and raises
                // ItemUpdate itself.
                int ret = this.InnerList.Add(obj);
                // Exactly one ItemUpdate per Add, because InnerList.Add does not reach
                // OnInsertComplete.
                this.RaiseItemUpdate();
                return ret;
            }

            /// <summary>
            /// 指定インデックスの項目を取得または設定します。
            /// </summary>
            public Item this[int index]
            {
                get
                {
                    // Out-of-range reads return null instead of throwing, which makes SelectedItem
                    // return null when SelectedIndex is -1 and lets GetValue fall into its catch.
                    if (index < 0 || this.Count <= index)
                    {
                        return null;
                    }
                    else
                    {
                        return (Item)this.InnerList[index];
                    }
                }
                set
                {
                    // Out-of-range writes are dropped without any error.
                    if (index < 0 || this.Count <= index)
                    {
                        return;
                    }
                    // Stored directly into InnerList: no ItemType conversion, no event hooks and
                    // no ItemUpdate, so a caller that needs the buttons refreshed must rebuild
                    // them itself, as SelectedItem does.
                    this.InnerList[index] = value;
                }
            }
            /// <summary>
            /// リストが変更された場合に発生します。
            /// </summary>
            [Category("PCAデータ")]
            [Description("リストが変更された場合に発生するイベントです。")]
            public event EventHandler ItemUpdate
            {
                add
                {
                    m_ItemUpdate += value;
                }
                remove
                {
                    m_ItemUpdate -= value;
                }
            }

			/// <summary>
			/// RadioButton 項目の値の型です。
			/// </summary>
			public TypeCode ItemType
			{
				get
				{
					return m_ItemDataType;
				}
				set
				{
					// Only inserts made after this assignment are converted to the new type;
					// GetShowItemListAndRbtList sets String so its copies keep the tags they
					// already have.
					m_ItemDataType = value;
				}
			}

            /// <summary>
            /// RadioButton 項目からテキストを取得します。
            /// </summary>
            public string GetText(object value)
            {
                // Matches by string form, so value 2 finds an item whose Tag is the int 2 or the
                // string "2"; the first match wins. The value and every Tag visited must be
                // non-null because ToString is called on both.
                foreach (Item item in this.InnerList)
                {
                    if (item.Tag.ToString().Equals(value.ToString()))
                    {
                        return item.Text;
                    }
                }
                // An empty string, not null, when no tag matches.
                return "";
            }

            /// <summary>
            /// RadioButton 項目から値を取得します。
            /// </summary>
            public object GetTag(string text)
            {
                // Ordinal, case-sensitive match on the display text; the first match wins and null
                // is returned when none matches.
                foreach (Item item in this.InnerList)
                {
                    if (item.Text.Equals(text))
                    {
                        return item.Tag;
                    }
                }
                return null;
            }

			protected override void OnInsert(int index, Object value)
			{
                // Runs for inserts through the IList interface and through Add. A string Tag, such
                // as the default "0", is converted to ItemType before it is stored.
                // Convert.ChangeType throws FormatException for text that does not parse, and that
                // cancels the insert.
                if (((Item)value).Tag != null && ((Item)value).Tag.GetType() == typeof(string))
                {
                    ((Item)value).Tag = Convert.ChangeType(((Item)value).Tag, m_ItemDataType);
                }
			}
			/// <summary>
			/// Reached after inserts through the IList interface or Insert; Add bypasses this and
			/// raises the event itself.
			/// </summary>
			protected override void OnInsertComplete(int index, Object value)
			{
				this.RaiseItemUpdate();
			}
			/// <summary>
			/// Removal through RemoveAt or the IList interface rebuilds the control's buttons
			/// through ItemUpdate, so the surplus button at the end is disposed.
			/// </summary>
			protected override void OnRemoveComplete(int index, Object value)
			{
				this.RaiseItemUpdate();
			}
			/// <summary>
			/// Clear also rebuilds; with zero items CreateRadioButton disposes every button, and
			/// measuring and layout then return early.
			/// </summary>
			protected override void OnClearComplete()
			{
				this.RaiseItemUpdate();
			}
			private void RaiseItemUpdate()
			{
                this.OnItemUpdate(new EventArgs());
			}

            /// <summary>
            /// ItemUpdate イベントを発生させます。
            /// </summary>
            /// <param name="e"></param>
            protected virtual void OnItemUpdate(EventArgs e)
            {
                if (m_ItemUpdate != null)
                {
                    m_ItemUpdate(this, e);
                }
            }

            /// <summary>
            /// Forwarding item edits as ItemUpdate makes a changed Text or TextLength re-measure
            /// and re-lay the buttons of the owning control.
            /// </summary>
            private void Item_TextLengthChanged(object sender, EventArgs e)
            {
                this.OnItemUpdate(e);
            }

            private void Item_TextChenged(object sender, EventArgs e)
            {
                this.OnItemUpdate(e);
            }
		}

		/// <summary>
		/// RadioButton 表示項目を表すクラスです。
		/// </summary>
        [Serializable()]
		[TypeConverter(typeof(ItemConverterTormetoMultiRadioButtons))]
		public class Item
		{
			/// <summary>
			/// Free name for the item; in the shown code only the TypeConverter reads it.
			/// </summary>
			private string m_Label = "";
			private string m_Text = "";
			/// <summary>
			/// This string default is converted to ItemType when the item is inserted into an
			/// ItemCollection.
			/// </summary>
			private object m_Tag = "0";
			/// <summary>
			/// Pixel width written by MeasuredRadioButton and read by the size and layout code;
			/// zero until the first measure.
			/// </summary>
			private int m_Width;
			/// <summary>
			/// Width in half-width character units; 0 means the width is measured from the text
			/// itself.
			/// </summary>
			private int m_TextLength = 0;

            /// <summary>
            /// 新しいインスタンスを作成します。
            /// </summary>
			public Item(){}
			/// <summary>
			/// 新しいインスタンスを作成します。
			/// </summary>
            /// <param name="value">項目の値</param>
			/// <param name="text">項目のテキスト</param>
			public Item(object value, string text):this(value, text, 0, String.Empty){}
			/// <summary>
			/// 新しいインスタンスを作成します。
			/// </summary>
			/// <param name="value">項目の値</param>
			/// <param name="text">項目のテキスト</param>
            /// <param name="textLength">RadioButton 上の テキスト幅</param>
			public Item(object value, string text, int textLength):this(value, text, textLength, String.Empty){}
			/// <summary>
			/// 新しいインスタンスを作成します。
			/// </summary>
            /// <param name="value">項目の値</param>
            /// <param name="text">項目のテキスト</param>
            /// <param name="textLength">RadioButton 上の テキスト幅</param>
			/// <param name="label">この項目に付ける名称</param>
			public Item(object value, string text, int textLength, string label)
			{
				// Fields are assigned directly, so no TextChenged is raised; TextLength goes
				// through its setter so a negative value is still rejected.
				this.m_Text = text;
				this.m_Tag = value;
				this.TextLength = textLength;
				this.m_Label = label;
			}
			/// <summary>
			/// 項目の名称を取得または設定します。
			/// </summary>
			[Category("PCAその他")]
			[Description("選択項目の名称を取得または設定します。")]
			public string Label
			{
				get
				{
					return this.m_Label;
				}
				set
				{
					this.m_Label = value;
				}
			}

			/// <summary>
			/// 項目のテキストを取得または設定します。
			/// </summary>
            [Category("PCAその他")]
            [Description("選択項目の表示テキストを取得または設定します。")]
            public string Text
			{
				get
				{
					return this.m_Text;
				}
				set
				{
					// Equal assignments raise nothing, so writing the same text again does not
					// trigger a rebuild of the buttons.
					if (this.m_Text != value)
					{
						this.m_Text = value;
						if (this.TextChenged != null) this.TextChenged(this, new EventArgs());
					}
				}
			}
			internal event EventHandler TextChenged;
			/// <summary>
			/// 項目の値を文字列型で取得または設定します。
			/// </summary>
			[Category("PCAその他")]
            [Description("選択項目の値を取得または設定します。")]
            public string Tag_
			{
				get
				{
					// Convert.ToString yields an empty string for a null tag; the int 3 reads as
					// "3".
					return Convert.ToString(m_Tag, System.Globalization.CultureInfo.CurrentCulture);
				}
				set
				{
                    // Keeps the tag's current type: with an int Tag, "5" becomes the int 5, and
                    // text that does not parse throws FormatException. A null or non-convertible
                    // tag is replaced by the raw string.
                    if (m_Tag != null && m_Tag is IConvertible)
                    {
                        m_Tag = Convert.ChangeType(value, m_Tag.GetType());
                    }
                    else
                    {
                        m_Tag = value;
                    }
				}
			}
			/// <summary>
			/// 項目の値を object 型で取得または設定します。
			/// </summary>
            [Browsable(false)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public object Tag
			{
				get
				{
					return m_Tag;
				}
				set
				{
					// Stored exactly as given, without conversion to the collection's ItemType.
					m_Tag = value;
				}
			}

			/// <summary>
			/// テキストの最大文字数を_文字単位（256バイトの場合は128文字を指定）で設定します（0:指定なし）
			/// </summary>
			[Category("PCAその他")]
			[DefaultValue(0)]
			[Description("ラジオボタンの幅の文字数(半角ベース)")]
			public int TextLength
			{
				get { return this.m_TextLength; }
				set
				{
					// Negative widths throw; zero switches MeasuredRadioButton to measuring the
					// text.
					if (value < 0) throw new TormetoArgumentException();
					if (this.m_TextLength != value)
					{
						this.m_TextLength = value;
                        if (this.TextLengthChanged != null) this.TextLengthChanged(this, new EventArgs());
                    }
				}
			}
            internal event EventHandler TextLengthChanged;

			/// <summary>
			/// 項目の幅
			/// </summary>
			internal int Width
			{
				get
				{
					return this.m_Width;
				}
				set
				{
					this.m_Width = value;
				}
			}
		}

		/// <summary>
		/// RadioButton 表示項目の TypeConverter クラスです。
		/// </summary>
        internal class ItemConverterTormetoMultiRadioButtons : System.ComponentModel.ExpandableObjectConverter
		{
			/// <summary>
			/// String and InstanceDescriptor are the two extra targets; the descriptor lets the
			/// designer write a constructor call for each item.
			/// </summary>
			public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Type destinationType)
			{
                if (destinationType == typeof(string))
                {
                    return true;
                }
                if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                {
                    return true;
                }
                return base.CanConvertTo(context, destinationType);
			}
			
			public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType)
			{
				// Compares full type names as strings, so only values whose type is exactly Item
				// are handled here; anything else goes to the base converter.
				if ((value == null) || (value.GetType().ToString() != typeof(Item).ToString()))
				{
					return base.ConvertTo(context, culture, value, destinationType);
				}
				// Tag_ is read rather than Tag, so tag holds the string form of the value and is
				// never null.
				object tag =
					value.GetType().GetProperty("Tag_").GetValue(value, null);
				string text =
					(string)value.GetType().GetProperty("Text").GetValue(value, null);
				int textLength =
					(int)value.GetType().GetProperty("TextLength").GetValue(value, null);
				string label =
					(string)value.GetType().GetProperty("Label").GetValue(value, null);

                if (destinationType == typeof(string))
                {
                    // Four comma-separated fields: label "", value 1, text "Yes" and TextLength 0
                    // give ",1,Yes,0".
                    return label + "," + tag + "," + text + "," + textLength.ToString();
                }
                if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                {
                    ConstructorInfo ci = null;
                    string test = value.ToString();

                    // The constructor is looked up by the runtime type of tag, which comes from
                    // Tag_, followed by string, Int32 and String for text, width and label.
                    if (tag == null)
                    {
                        ci = typeof(Item).GetConstructor(new Type[] { typeof(object), typeof(string), typeof(Int32), typeof(String) });
                    }
                    else
                    {
                        ci = typeof(Item).GetConstructor(new Type[] { tag.GetType(), typeof(string), typeof(Int32), typeof(String) });
                    }
                    if (ci != null)
                    {
                        if (tag is IConvertible)
                        {
                            // The generated code passes the value in string form; when that item
                            // is later added through Add, OnInsert converts it back to ItemType.
                            return new System.ComponentModel.Design.Serialization.InstanceDescriptor(ci, new object[] { tag, text, textLength, label });
                        }
                        throw new TormetoArgumentException("value に 数値以外の不正な値が定義されています。");
                    }
                }
                // Reached when no constructor was found and for every other destination type.
                return base.ConvertTo(context, culture, value, destinationType);
			}
		}
		#endregion

        #region 初期化
		/// <summary>
		/// One ToolTip component for the whole control; the ToolTip property registers the same
		/// text on the control and each of its descendants.
		/// </summary>
		private ToolTip toolTip1;

        /// <summary>
        /// Border drawn by OnPaint around the area right of the label; the base border stays None.
        /// </summary>
        private BorderStyle m_BorderStyle = BorderStyle.Fixed3D;
        /// <summary>
        /// Container used for both the group-box look and the labeled-line look; when neither is
        /// on, LayoutRadioButton parks it off-screen at size zero.
        /// </summary>
        private TormetoGroupBox m_GroupBox;

        /// <summary>
        /// RadioButton インスタンスを格納するリスト
        /// </summary>
        private List<RadioButton> m_RbtList;
        /// <summary>
        /// Source of truth for the buttons: m_RbtList is rebuilt to match it index for index.
        /// </summary>
        private ItemCollection m_ItemList;
        private bool m_AutoMoveFocus = true;
        private bool m_AutoMoveFocusUpDown;
        private bool m_AutoTextSize = true;
        /// <summary>
        /// Checked value kept while no check box exists; CheckVisible applies it to a new check box
        /// only if the handle is not yet created.
        /// </summary>
        private bool m_Cheked;
        private bool m_CheckVisible;
        private bool m_GroupBoxVisible;
        private bool m_AutoLayout;
        private bool m_AutoXMargin;
        private bool m_AutoYMargin;
        private bool m_Vertical;
        private bool m_UseMnemonic = true;

        /// <summary>
        /// Zero means computed; FixRowCount is read only when m_Vertical is true and FixColumnCount
        /// only when it is false.
        /// </summary>
        private int m_FixRowCount;
        private int m_FixColumnCount;
        /// <summary>
        /// Loop index of SetSelectedValue, left at the matched index or at -1.
        /// </summary>
        private int m_Index;
        private int m_YMargin;
        private int m_XOffset;
        private int m_YOffset;
        /// <summary>
        /// Same value SetGroupBoxVisible restores when the group box is hidden.
        /// </summary>
        private int m_XMargin = 7;
        /// <summary>
        /// Added to every measured button height, giving each row a few pixels of spacing.
        /// </summary>
        private int m_YTextMargin = 4;
        private int m_MaxTextLength;
        /// <summary>
        /// Results of the last layout or size calculation, exposed read-only through RowCount and
        /// ColumnCount.
        /// </summary>
        private int m_RowCount;
        private int m_ColumnCount;
        /// <summary>
        /// Widest, narrowest and tallest visible buttons from MeasuredRadioButton; a zero width
        /// stops sizing and layout.
        /// </summary>
        private int m_RbtWidthMax;
        private int m_RbtWidthMin;
        private int m_RbtHeight;
        /// <summary>
        /// Background for the area beside the label and for the buttons in plain mode.
        /// </summary>
        private Color m_RightBackColor = SystemColors.Window;
        private TormetoLabel m_lblText;
        private TormetoCheckBox m_CheckBox;
        /// <summary>
        /// Converts character counts to pixels for the current font; null until OnHandleCreated,
        /// and the measuring and layout methods return early while it is null.
        /// </summary>
        private ControlSizeUnit m_SizeUnit;
        private bool m_HelpEnabled;
        private TormetoHelpButton m_HelpButton;
        private IClientProcess m_ClientProcess;
        private string m_HelpContentsId = string.Empty;

        public TormetoMultiRadioButton()
		{
			// Must run first because it creates m_lblText, which the following lines style.
			this.InitializeComponent();
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
				 | ControlStyles.DoubleBuffer, true);
			// The base border stays None; the chosen border is painted by OnPaint instead.
			base.BorderStyle = BorderStyle.None;
            Margin = new Padding(0, 0, 0, 0);

			// The group box exists from the start, so SetGroupBoxVisible and CreateRadioButton can
			// move buttons into it at any time.
			m_GroupBox = new TormetoGroupBox();
			this.Controls.Add(m_GroupBox);
			m_GroupBox.Size = this.Size;
			m_lblText.BackColor = DefaultLabelStyle.BackColor;
            m_lblText.ForeColor = DefaultLabelStyle.ForeColor;
			m_lblText.BorderStyle = DefaultLabelStyle.BorderStyle;
			m_lblText.GradientMode = DefaultLabelStyle.GradientMode;
            m_lblText.TopAlign = false;

            m_RbtList = new List<RadioButton>();
            m_ItemList = new ItemCollection();
            // Every later add, remove, clear or item edit rebuilds the buttons; before the handle
            // exists the rebuild still creates buttons, but measuring and layout return early.
            m_ItemList.ItemUpdate += new EventHandler(m_ItemList_ItemUpdate);
            this.RightBackColor = SystemColors.Window;

            // Enabling or disabling the control switches the buttons between the normal back
            // colors and SystemColors.Control.
            EnabledChanged += NecessaryToChangeChildControlsBackColor;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.m_lblText = new TormetoLabel();
			this.SuspendLayout();
			// 
			// m_lblText
			// 
			this.m_lblText.AutoTextSize = false;
			this.m_lblText.Location = new System.Drawing.Point(3, 0);
			this.m_lblText.MaxTextLength = 20;
			this.m_lblText.Name = "m_lblText";
			this.m_lblText.Size = new System.Drawing.Size(49, 24);
			this.m_lblText.TabIndex = 0;
			this.m_lblText.UseDisabledColor = false;
			this.m_lblText.Click += new System.EventHandler(this.LabelText_Click);
			// 
			// TormetoMultiRadioButton
			// 
			this.Controls.Add(this.m_lblText);
			this.Name = "TormetoMultiRadioButton";
			this.Size = new System.Drawing.Size(206, 22);
			this.ResumeLayout(false);

		}

	    #endregion

        #region プロパティ
        /// <summary>
        /// フォントの種類を取得または設定します
        /// </summary>
        [Category("PCA表示")]
        public override System.Drawing.Font Font
        {
            get { return base.Font; }
            set
            {
                base.Font = value;
                // Every descendant, buttons included, gets the font; button sizes depend on it, so
                // they are measured and laid out again.
                foreach (Control control in this.GetAllControls(this))
                {
                    control.Font = value;
                }
                this.MeasuredRadioButton();
                this.RedrawControls();
            }
        }

        /// <summary>
        /// 前景色を取得および設定します
        /// </summary>
        [Category("PCA表示")]
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set
            {
                base.ForeColor = value;
                foreach (Control control in this.GetAllControls(this))
                {
                    // The label keeps its own label-style fore color.
                    if (control != this.m_lblText)
                    {
                        control.ForeColor = value;
                    }
                }
            }
        }

        /// <summary>
        /// コントロールにフォーカスがあるかを取得します
        /// </summary>
        public new bool Focused
        {
            get
            {
                // Focus usually sits on a child button or the check box, so focus anywhere below
                // the control counts.
                foreach (Control control in this.GetAllControls(this))
                {
                    if (control.Focused)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// プロパティ値が既定値と異なるかを判断します
        /// </summary>
        protected new bool ShouldSerializeForeColor()
        {
            // Lets the designer omit ForeColor while it equals SystemColors.ControlText.
            return !this.ForeColor.Equals(SystemColors.ControlText);
        }

        /// <summary>
        /// 背景色を取得および設定します。
        /// </summary>
        [Category("PCA表示")]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                base.BackColor = value;
                foreach (Control control in this.GetAllControls(this))
                {
                    // The caption label keeps its label-style back color.
                    if (control != this.m_lblText) control.BackColor = value;
                }
                // The loop just gave the buttons BackColor; they are reset to
                // MultiRadioButtonBackColor, which is RightBackColor when neither group box nor
                // labeled line is shown.
                this.SetChildControlsBackColor(MultiRadioButtonBackColor);
            }
        }

        /// <summary>
        /// プロパティ値が既定値と異なるかを判断します
        /// </summary>
        protected new bool ShouldSerializeBackColor()
        {
            return !this.BackColor.Equals(SystemColors.Control);
        }

        /// <summary>
		/// コントロールの境界線のスタイルを取得または設定します。
		/// </summary>
    [Category("PCA表示")]
    [DefaultValue(BorderStyle.Fixed3D)]
		public BorderStyle BorderStyle
		{
			get
			{
				return m_BorderStyle;
			}
			set
			{
				// Keeps the base border off even when the border is changed, since OnPaint draws
				// it.
				base.BorderStyle = BorderStyle.None;
				m_BorderStyle = value;
                // Invalidate makes OnPaint draw the new border around the area right of the label.
                this.SetChildControlsBackColor(MultiRadioButtonBackColor);
				this.Invalidate();
			}
		}

        /// <summary>
        /// ショートカット メニューを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        public override ContextMenu ContextMenu
        {
            get
            {
                return base.ContextMenu;
            }
            set
            {
                base.ContextMenu = value;
                // Buttons created later get the menu from CreateRadioButton.
                foreach (Control control in this.GetAllControls(this))
                {
                    control.ContextMenu = value;
                }
            }
        }

		/// <summary>
		/// RadioButton 項目のコレクション数を取得します。
		/// </summary>
        [Browsable(false)]
        public int Count
		{
			// Counts items, hidden buttons included.
			get { return m_ItemList.Count; }
        }

        /// <summary>
        /// 行数を取得または設定します。（=0：表示高さで自動計算）
        /// </summary>
        [Category("PCA動作")]
        [Description("RadioButton を配置する行数を取得または設定します。（=0：表示高さで自動計算）")]
        [DefaultValue(0)]
        public int FixRowCount
        {
            get { return m_FixRowCount; }
            set
            {
                // Only read when Vertical is true.
                m_FixRowCount = value;
                RedrawControls();
            }
        }

		/// <summary>
		/// 表示されているRadioButtonの行数を返します。
		/// </summary>
        [Browsable(false)]
        public int RowCount
		{
			get{ return m_RowCount;}
		}

		/// <summary>
		/// 列数を取得または設定します。（=0：表示幅で自動計算）
		/// </summary>
        [Category("PCA動作")]
        [Description("RadioButton を配置する列数を取得または設定します。（=0：表示幅で自動計算）")]
        [DefaultValue(0)]
        public int FixColumnCount
        {
            get { return m_FixColumnCount; }
            set
            {
                // Only read when Vertical is false; a value above the item count is cut down to
                // the item count when sizing.
                m_FixColumnCount = value;
                RedrawControls();
            }
        }

		/// <summary>
		/// 表示されているRadioButtonの列数を返します。
		/// </summary>
        [Browsable(false)]
        public int ColumnCount
		{
			get{ return m_ColumnCount;}
		}

        /// <summary>
        /// RadioButtonをグループボックス表示にするかどうかを取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("ラジオボタンを囲むグループボックスを表示するかどうかを取得および設定します。")]
        [DefaultValue(false)]
        public bool GroupBoxVisible
        {
            get { return m_GroupBoxVisible; }
            set
            {
                // Turning the group box on switches off the labeled line and the check box, since
                // the three modes exclude each other; turning it off leaves them as they are.
                this.m_GroupBoxVisible = value;

                if (this.m_GroupBoxVisible)
                {
                    this.LabeledLineVisible = false;
                    this.m_GroupBox.LabeledLineVisible = false;
                    this.CheckVisible = false;
                }
                this.SetGroupBoxVisible(value);
            }
        }

        /// <summary>
        /// Sets margins for the chosen container: 12 and 6 pixels inside a group box, 6 and 6 with
        /// the labeled line, 7 and 0 beside the label; these overwrite any XMargin or YMargin set
        /// earlier.
        /// </summary>
        private void SetGroupBoxVisible(bool visible)
        {
            if (visible)
            {
                this.m_XMargin = 12;
                this.m_YMargin = 6;
                if (m_LabeledLineVisible)
                {
                    this.m_XMargin = 6;
                }
            }
            else
            {
                this.m_XMargin = 7;
                this.m_YMargin = 0;
            }
            // Each button moves to the container of the new mode; buttons created later are placed
            // by CreateRadioButton.
            if (this.m_ItemList != null && this.m_RbtList != null)
            {
                if (visible)
                {
                    foreach (RadioButton rdb in this.m_RbtList)
                    {
                        this.Controls.Remove(rdb);
                        this.m_GroupBox.Controls.Add(rdb);
                    }
                }
                else
                {
                    foreach (RadioButton rdb in this.m_RbtList)
                    {
                        this.m_GroupBox.Controls.Remove(rdb);
                        this.Controls.Add(rdb);
                    }
                }
            }
            this.m_GroupBox.Visible = visible;
            this.m_GroupBox.Enabled = visible;
            // Margins, parent and background area have changed, so layout and button colors are
            // updated after the move.
            this.RedrawControls();
            this.SetChildControlsBackColor(MultiRadioButtonBackColor);
        }

        /// <summary>
        /// TormetoLabeledLineによる描画を行うかどうかを取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("TormetoLabeledLine風に描画するかどうかを取得および設定します。")]
        [DefaultValue(false)]
        public bool LabeledLineVisible
        {
            get
            {
                return m_LabeledLineVisible;
            }
            set
            {
                // Only real changes act, so repeated assignments do not move buttons or reset
                // margins.
                if (m_LabeledLineVisible != value)
                {
                    m_LabeledLineVisible = value;
                    if (m_LabeledLineVisible)
                    {
                        // The labeled line reuses the group-box container: the flag is true only
                        // for the duration of SetGroupBoxVisible, then cleared so GroupBoxVisible
                        // still reports false.
                        this.m_GroupBoxVisible = true;
                        this.SetGroupBoxVisible(true);
                        this.m_GroupBoxVisible = false;
                        this.CheckVisible = false;
                    }
                    else
                    {
                        // Moves the buttons back beside the label unless a real group box is still
                        // wanted.
                        if (!this.m_GroupBoxVisible)
                        {
                            this.GroupBoxVisible = false;
                        }
                    }
                    this.m_GroupBox.LabeledLineVisible = value;

                    if (m_SizeUnit != null)
                    {
                        // The top margin can only be adjusted once the size unit exists, that is
                        // after the handle is created.
                        TormetoLabeledLine.SetTopMargin<TormetoMultiRadioButton>(this, this.m_SizeUnit.BaseHeight);
                    }
                    this.RedrawControls();
                    this.Invalidate();
                }
            }
        }
        private bool m_LabeledLineVisible;

        /// <summary>
        /// AutoTopMarginの値を保持する変数です。
        /// </summary>
        private bool m_AutoTopMargin = true;
        /// <summary>
        /// 自動でTopMargin値を設定するかどうかを設定します。
        /// </summary>
        [Category("PCA配置")]
        [Description("自動でTopマージン値を設定するかどうかを取得または設定します。")]
        [DefaultValue(true)]
        public bool AutoTopMargin
        {
            get
            {
                // Reports false whenever the labeled line is off, whatever value was stored.
                return this.LabeledLineVisible ? this.m_AutoTopMargin : false;
            }
            set
            {
                if (m_AutoTopMargin != value)
                {
                    m_AutoTopMargin = value;
                    if (m_SizeUnit != null)
                    {
                        TormetoLabeledLine.SetTopMargin<TormetoMultiRadioButton>(this, this.m_SizeUnit.BaseHeight);
                    }
                }
            }
        }

        /// <summary>
        /// リターンキーの入力により自動的にフォーカスを移動するかどうかを設定します。
        /// </summary>
		[Category("PCA動作")]
        [Description("リターンキーの入力により自動的にフォーカスを移動するかどうかを取得または設定します。")]
		[DefaultValue(true)]
		public bool AutoMoveFocus
		{
			get
			{
				return m_AutoMoveFocus;
			}
			set
			{
				// Read by ProcessDialogKey, which turns Enter and Shift+Enter into Tab moves while
				// this is true.
				m_AutoMoveFocus = value;
			}
		}

        /// <summary>
        /// 上キー、下キーの入力により自動的にフォーカスを移動するかどうか
        /// </summary>
		[Category("PCA動作")]
        [Description("上キー、下キーの入力により自動的にフォーカスを移動するかどうか")]
		[DefaultValue(false)]
		public bool AutoMoveFocusUpDown
		{
			get
			{
				return m_AutoMoveFocusUpDown;
			}
			set
			{
				m_AutoMoveFocusUpDown = value;
			}
		}

        /// <summary>
        /// ラベルの AutoTextSize プロパティの値に応じて、ラベルのサイズをラベルの内容に合わせて自動的に調整するかどうかを設定します。
        /// </summary>
		[Category("PCA配置")]
        [Description("このコントロールのサイズを自動的に調整するかどうかを取得または設定します。")]
		[DefaultValue(true)]
		public bool AutoTextSize
    {
      get
      {
        return m_AutoTextSize;
      }
      set
      {
        // While true, RedrawControls resizes the whole control to the size computed from the
        // items.
        m_AutoTextSize = value;
        this.RedrawControls();
      }
    }

        /// <summary>
        /// RadioButton の自動配置を行うかどうかを設定します。
        /// </summary>
        [Category("PCA配置")]
        [Description("RadioButton を自動配置するかどうかの値を取得または設定します。（true:自動配置する、false:自動配置しない）")]
        [DefaultValue(false)]
        public bool AutoLayout
        {
            get { return this.m_AutoLayout; }
            set
            {
                // AutoLayout and the automatic margins exclude each other; enabling AutoLayout
                // clears both margin flags.
                this.m_AutoLayout = value;
                if (value)
                {
                    this.m_AutoXMargin = false;
                    this.m_AutoYMargin = false;
                }
                this.RedrawControls();
            }
        }

        /// <summary>
        /// RadioButton 同士の横方向の間隔を自動設定するかどうかを設定します。
        /// </summary>
        [Category("PCA配置")]
        [Description("RadioButton の横マージンを自動で設定するかどうかを設定します。マージンの値は現在設定しているフォントから計算されます。")]
        [DefaultValue(false)]
        public bool AutoXMargin
        {
            get { return this.m_AutoXMargin; }
            set
            {
                if (this.m_AutoXMargin != value)
                {
                    this.m_AutoXMargin = value;
                    if (value)
                    {
                        // Enabling an automatic margin turns AutoLayout off; disabling it leaves
                        // AutoLayout as it is.
                        this.m_AutoLayout = false;
                    }
                    this.RedrawControls();
                }
            }
        }

        /// <summary>
        /// RadioButton の左右同士の縦方向の間隔を自動設定するかどうかを設定します。
        /// </summary>
        [Category("PCA配置")]
        [Description("RadioButton の縦マージンを自動で設定するかどうかを設定します。マージンの値は現在設定しているフォントから計算されます。")]
        [DefaultValue(false)]
        public bool AutoYMargin
        {
            get { return this.m_AutoYMargin; }
            set
            {
                if (this.m_AutoYMargin != value)
                {
                    this.m_AutoYMargin = value;
                    if (value)
                    {
                        this.m_AutoLayout = false;
                    }
                    this.RedrawControls();
                }
            }
        }

        /// <summary>
		/// RadioButtonを配置する左右両端のマージンの値を取得または設定します。
		/// </summary>
        [Category("PCA配置")]
        [Description("RadioButton 配置時の左右両端のマージンを取得または設定します。")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(7)]
		public int XMargin
    {
			  get
			  {
				  return m_XMargin;
			  }
			  set
			  {
				  // Used as given unless AutoXMargin is on; SetGroupBoxVisible overwrites it
				  // whenever the container mode changes.
				  m_XMargin = value;
          RedrawControls();
			  }
		  }

		/// <summary>
		/// RadioButtonを配置する上下両端のマージンの値を取得または設定します。
		/// </summary>
        [Category("PCA配置")]
        [Description("RadioButton 配置時の上下両端のマージンを取得または設定します。")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(0)]
		public int YMargin
    {
			  get
			  {
				  return m_YMargin;
			  }
			  set
			  {
				  // Used as given unless AutoYMargin is on; SetGroupBoxVisible overwrites it
				  // whenever the container mode changes.
				  m_YMargin = value;
          RedrawControls();
			  }
		}

		/// <summary>
		/// RadioButton配置時の横方向間隔を取得または設定します。
		/// </summary>
        [Category("PCA配置")]
        [Description("RadioButton 配置時の横方向間隔を取得または設定します。")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(0)]
		public int XOffset
    {
			  get
			  {
				  return m_XOffset;
			  }
			  set
			  {
				  // Gap between columns, added once for each column after the first.
				  m_XOffset = value;
          RedrawControls();
			  }
		  }

		/// <summary>
		/// RadioButton配置時の縦方向間隔を取得または設定します。
		/// </summary>
        [Category("PCA配置")]
        [Description("RadioButton 配置時の縦方向間隔を取得または設定します。")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(0)]
		public int YOffset
    {
			  get
			  {
				  return m_YOffset;
			  }
			  set
			  {
				  // Gap between rows, added once for each row after the first.
				  m_YOffset = value;
          RedrawControls();
			  }
		}

		/// <summary>
		/// RadioButton の配置方向を取得または設定します。（true:縦方向優先、false:横方法優先
		/// </summary>
        [Category("PCA配置")]
        [Description("RadioButton の縦方向優先配置をするかどうかを示す値を取得または設定します。（true:縦方向優先、false:横方法優先")]
        [DefaultValue(false)]
        public bool Vertical
        {
            get
            {
                return m_Vertical;
            }
            set
            {
                // True fills each column top to bottom before moving right; false fills each row
                // left to right before moving down.
                m_Vertical = value;
                RedrawControls();
            }
        }

		/// <summary>
		/// RadioButton に表す項目を管理した ItemCollection を取得します。
		/// </summary>
        [Description("RadioButton に含まれている項目のコレクションを表すオブジェクトを取得します。")]
        [Category("PCAデータ")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ItemCollection ItemList
	    {
            get
            {
                return this.m_ItemList;
            }
		}
		/// <summary>
		/// RadioButton の項目の値の型を取得または設定します。
		/// </summary>
        [Description("RadioButton の項目値の型を取得または設定します。")]
        [Category("PCAデータ")]
        [DefaultValue(TypeCode.Int32)]
		public TypeCode ItemType
		{
            // Applies to items inserted after the change; tags already stored keep their type.
            get { return this.m_ItemList.ItemType; }
            set { this.m_ItemList.ItemType = value; }
		}

		/// <summary>
		/// RadioButtonの項目の表示値を取得または設定します。
		/// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object SelectedValue
		{
			get
			{
				// Returns DBNull.Value, not null, when nothing is checked.
				return GetSelectedValue();
			}
            set
            {
                // Null and DBNull both uncheck every button; any other value is matched by string
                // form in SetSelectedValue, and a value with no match also leaves every button
                // unchecked.
                if (value == null || value.Equals(DBNull.Value))
                {
                    this.SetSelectedValue(null);
                }
                else
                {
                    this.SetSelectedValue(value);
                }
            }
		}

        /// <summary>
        /// 現在選択されている RadioButton 項目を指定しているインデックスを取得または設定します。（未選択：-1）
        /// </summary>
        [Description("現在選択されている RadioButton 項目を指定しているインデックスを取得または設定します。（未選択：-1）")]
        [Browsable(false)]
        [DefaultValue(-1)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public int SelectedIndex
        {
            get
            {
                // The position in m_RbtList, which equals the ItemList index with hidden buttons
                // counted.
                for (int i = 0; i < this.m_RbtList.Count; i++)
                {
                    if (this.m_RbtList[i].Checked)
                    {
                        return i;
                    }
                }
                return -1;
            }
            set
            {
                // -1 unchecks every button; an index at or above the button count is ignored.
                if (value == -1)
                {
                    // 未選択状態にする
                    foreach (RadioButton rdb in m_RbtList)
                    {
                        rdb.Checked = false;
                    }
                }
                else if (value < m_RbtList.Count)
                {
                    m_RbtList[value].Checked = true;
                }
            }
        }

        /// <summary>
        /// 現在選択されている RadioButton 項目に対応する Item を取得または設定します。
        /// </summary>
        [Description("現在選択されている RadioButton 項目に対応する Item を取得または設定します。")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Item SelectedItem
        {
            get
            {
                // Null when nothing is checked, because the indexer returns null for -1.
                return this.ItemList[this.SelectedIndex];
            }
            set
            {
                // With nothing selected the indexer ignores the write. The indexer raises no
                // ItemUpdate, so rebuilding, measuring and layout are run here.
                this.ItemList[this.SelectedIndex] = value;
                this.CreateRadioButton();
                this.MeasuredRadioButton();
                this.RedrawControls();
            }
        }

        /// <summary>
        /// ToolTip を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("コントロールに表示する ToolTip Text を設定します。")]
        [DefaultValue("")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string ToolTip
        {
            get
            {
                return this.toolTip1.GetToolTip(this);
            }
            set
            {
                // The text goes to the control and to each descendant present now; null instead
                // removes every tool tip of the shared component.
                if (value != null)
                {
                    this.toolTip1.SetToolTip(this, value);
                    foreach (Control control in this.GetAllControls(this))
                    {
                        this.toolTip1.SetToolTip(control, value);
                    }
                }
                else
                {
                    this.toolTip1.RemoveAll();
                }
            }
        }

        /// <summary>
		/// コントロールの表示テキストを取得または設定します。
		/// </summary>
        [Category("PCA表示")]
        [Description("コントロールのテキストを取得または設定します。")]
        [DefaultValue("")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override string Text
		{
      get
      {
        return base.Text;
      }
			set
			{
				// Null is rejected; the text is copied to both the group box caption and the
				// label, so it shows in whichever mode is active.
				if (value == null)
				{
					throw new TormetoArgumentException();
				}
				if (base.Text != value)
				{
					base.Text = value;
					this.m_GroupBox.Text = value;
					this.m_lblText.Text = value;
				}
			}
		}

        /// <summary>
        /// ラベルに表示可能なテキスト文字数（半角ベース）を取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("ラベルに表示可能なテキスト文字数（半角ベース）")]
        [DefaultValue(20)]
        public int MaxLabelLength
        {
            get
            {
                return this.m_lblText.MaxTextLength;
            }
            set
            {
                // Accepts 0 to 128 half-width characters; the label width derived from it moves
                // the start of the buttons and shrinks FieldWidth.
                if (value < 0 || 128 < value)
                {
                    throw new TormetoArgumentException();
                }
                if (this.m_lblText.MaxTextLength != value)
                {
                    this.m_lblText.MaxTextLength = value;
                    this.RedrawControls();
                }
            }
        }

        /// <summary>
        /// ラベルのテキストの配置を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("ラベルのテキストの配置を取得または設定します。")]
        [DefaultValue(ContentAlignment.MiddleLeft)]
        public ContentAlignment TextAlign
        {
            get
            {
                return this.m_lblText.TextAlign;
            }
            set
            {
                this.m_lblText.TextAlign = value;
            }
        }

        /// <summary>
		/// RadioButton のコレクションを返します。
		/// </summary>
        [Category("TORMETO")]
        [Browsable(false)]
        public List<RadioButton> RadioButtons
		{
			get
			{
                // The live list, in ItemList order, including hidden buttons.
                return m_RbtList;
			}
		}

		/// <summary>
		/// チェックボックスを表示するかどうかを取得または設定します。
		/// </summary>
        [Category("PCA表示")]
        [Description("チェックボックスを表示するかどうか")]
        [DefaultValue(false)]
        public bool CheckVisible
	    {
			get { return m_CheckVisible; }
            set
            {
                if (this.m_CheckVisible != value)
                {
                    this.m_CheckVisible = value;
                    if (this.m_CheckVisible)
                    {
                        // The check box cannot coexist with the group box or the labeled line.
                        this.GroupBoxVisible = false;
                        this.LabeledLineVisible = false;
                        this.SuspendLayout();
                        this.m_CheckBox = new TormetoCheckBox();
                        // Centered vertically; LayoutRadioButton re-centers it and shifts the
                        // label and buttons right by its width.
                        this.m_CheckBox.Location = new System.Drawing.Point(0, (this.Height - this.m_CheckBox.Height) / 2);
                        this.m_CheckBox.MaxTextLength = 3;
                        this.m_CheckBox.Name = "m_CheckBox";
                        this.m_CheckBox.Size = new System.Drawing.Size(21, 20);
                        this.m_CheckBox.TabIndex = 0;
                        // Tab navigation skips the check box; it is reached by clicking it or the
                        // caption label.
                        this.m_CheckBox.TabStop = false;
                        this.m_CheckBox.Text = "";
                        this.m_CheckBox.UseVisualStyleBackColor = true;
                        this.m_CheckBox.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
                        // The stored m_Cheked is applied only while the handle does not yet exist.
                        if (!this.IsHandleCreated)
                        {
                            this.m_CheckBox.Checked = m_Cheked;
                        }
                        this.Controls.Add(this.m_CheckBox);
                        this.ResumeLayout(false);
                    }
                    else if (m_CheckBox != null)
                    {
                        this.SuspendLayout();
                        this.Controls.Remove(this.m_CheckBox);
                        // Disposed on hide, so Checked reads false afterwards and the next show
                        // creates a fresh box.
                        this.m_CheckBox.Dispose();
                        this.m_CheckBox = null;
                        this.ResumeLayout(false);
                    }
                    RedrawControls();
                }
            }
        }

		/// <summary>
		/// コンポーネントがチェックされた状態かどうかを示す値を取得または設定します。
		/// </summary>
        [Category("PCA表示")]
        [Description("コンポーネントがチェックされた状態かどうかを示します。")]
        [DefaultValue(false)]
        public bool Checked
	    {
      get
      {
          // False without a check box, whatever value was last assigned.
          return this.m_CheckBox == null ? false : this.m_CheckBox.Checked;
      }
      set
      {
          // Stored so a check box created later, before the handle exists, can start in this
          // state.
          this.m_Cheked = value;
          if (this.m_CheckBox != null)
          {
              this.m_CheckBox.Checked = value;
          }
      }
		}

        /// <summary>
        /// Checked プロパティの値が Control で変更されたとき発生するイベントです。
        /// </summary>
        [Category("TORMETO")]
        [Description("CheckedChangedプロパティが変更されるときに発生します。")]
        [Browsable(true)]
        public event EventHandler CheckedChanged;

        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (this.m_CheckBox != null)
            {
                if (CheckedChanged != null)
                {
                    CheckedChanged(this, e);
                }
            }
        }

        /// <summary>
        /// 外部スペースを取得または設定します。
        /// </summary>
        [DefaultValue(typeof(System.Windows.Forms.Padding), "0,0,0,0")]
        public new System.Windows.Forms.Padding Margin
        {
            get
            {
                return base.Margin;
            }
            set
            {
                base.Margin = value;
            }
        }

        /// <summary>
        /// コントロール幅をTextLengthを基に算出した幅に固定(=0:自動調整)
        /// </summary>
        [Description("コントロール幅をTextLengthを基に算出した幅に固定(=0:自動調整)")]
        [Category("PCA動作")]
        [DefaultValue(0)]
        public int MaxTextLength
        {
            get
            {
                return m_MaxTextLength;
            }
            set
            {
                // Negative values are ignored; 0 removes the width cap used with AutoTextSize.
                if (value < 0)
                {
                    return;
                }
                m_MaxTextLength = value;
                RedrawControls();
            }
        }

        /// <summary>
        /// RadioButtonを挟むグループボックスを囲む外側に表示する領域の背景色
        /// </summary>
        [Description("グループボックス非表示時の右側の背景色")]
        [Category("PCA表示")]
        [DefaultValue(typeof(Color), "Window")]
        public Color RightBackColor
        {
            get { return m_RightBackColor; }
            set
            {
                m_RightBackColor = value;
                this.SetChildControlsBackColor(MultiRadioButtonBackColor);
                this.Invalidate();
            }
        }

        /// <summary>
        /// ヘルプボタンを表示するかどうか設定します
        /// </summary>
        [DefaultValue(false)]
        [Category("PCA表示")]
        [Description("ヘルプボタンを表示するかどうか設定します。")]
        public bool HelpEnabled
        {
            get { return m_HelpEnabled; }
            set
            {
                if (m_HelpEnabled != value)
                {
                    m_HelpEnabled = value;
                    // Help cannot be turned on with the group box or labeled line, because the
                    // button lives inside the caption label, which those modes hide.
                    if (GroupBoxVisible || LabeledLineVisible)
                    {
                        m_HelpEnabled = false;
                    }
                    if (m_HelpEnabled)
                    {
                        if (m_HelpButton == null)
                        {
                            m_HelpButton = new TormetoHelpButton();
                        }
                        m_HelpButton.ContentsId = HelpContentsId;
                        m_HelpButton.ClientProcess = ClientProcess;
                        // The help button is a child of the label and is placed at its right edge.
                        m_lblText.Controls.Add(m_HelpButton);
                        UpdateHelpButtonLayout();
                    }
                    else
                    {
                        if (m_HelpButton != null)
                        {
                            m_lblText.Controls.Remove(m_HelpButton);
                            m_HelpButton.Dispose();
                            m_HelpButton = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ヘルプコンテンツのIdを設定します
        /// </summary>
        [DefaultValue("")]
        [Category("PCA表示")]
        [Description("ヘルプコンテンツのIdを設定します。")]
        public string HelpContentsId
        {
            get { return m_HelpContentsId; }
            set
            {
                m_HelpContentsId = value;
                if (m_HelpButton != null)
                {
                    m_HelpButton.ContentsId = m_HelpContentsId;
                }
            }
        }

        /// <summary>
        /// ヘルプボタンで使用するIClientProcessインスタンスを設定します
        /// </summary>
        [Browsable(false)]
        public IClientProcess ClientProcess
        {
            get { return m_ClientProcess; }
            set
            {
                m_ClientProcess = value;
                if (m_HelpButton != null)
                {
                    m_HelpButton.ClientProcess = m_ClientProcess;
                }
            }
        }

        /// <summary>
        /// 前にアンパサンドが付いている最初の文字をコントロールのニーモニック キーとして使用するかどうかを示す値を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [DefaultValue(true)]
        [Description("前にアンパサンドが付いている最初の文字をコントロールのニーモニック キーとして使用するかどうかを示す値を取得または設定します。")]
        public bool UseMnemonic
        {
            get { return m_UseMnemonic; }
            set
            {
                m_UseMnemonic = value;

                // Rebuilds because the mnemonic setting is copied to each button and changes the
                // width measured for its text.
                this.UpdateRadioButton();
            }
        }


        /// <summary>
        /// 現在のグループボックス表示状態に合わせた値から、実際に横オフセット位置の算出を行います
        /// </summary>
        private int RadioButtonXMargin
        {
            get
            {
                // With AutoXMargin the margin follows the font: ControlHeight 20 gives 20*3/5 = 12
                // in a group box, BaseWidth with the labeled line, and a fixed 7 beside the label.
                // It reads m_SizeUnit, so it is only evaluated after the handle exists.
                if (this.AutoXMargin)
                {
                    int RadioButtonXMargin = 0;
                    if (this.m_GroupBoxVisible)
                    {
                        RadioButtonXMargin = this.m_SizeUnit.ControlHeight * 3 / 5;
                    }
                    else if (this.m_LabeledLineVisible)
                    {
                        RadioButtonXMargin = this.m_SizeUnit.BaseWidth;
                    }
                    else
                    {
                        RadioButtonXMargin = 7;
                    }

                    return RadioButtonXMargin;
                }

                return m_XMargin;
            }
        }

        /// <summary>
        /// 現在のグループボックス表示状態に合わせた値から、実際に縦オフセット位置の算出を行います
        /// </summary>
        private int RadioButtonYMargin
        {
            get
            {
                // With AutoYMargin, both container modes use BaseWidth as the vertical margin;
                // beside the label the margin is 0.
                if (this.AutoYMargin)
                {
                    int RadioButtonYMargin = 0;
                    if (this.m_GroupBoxVisible || this.m_LabeledLineVisible)
                    {
                        RadioButtonYMargin = this.m_SizeUnit.BaseWidth;
                    }
                    else
                    {
                        RadioButtonYMargin = 0;
                    }

                    return RadioButtonYMargin;
                }

                return m_YMargin;
            }
        }
		#endregion

        #region メソッド
        /// <summary>
        /// 配下のすべてのコントロールを取得します。
        /// </summary>
		private Control[] GetAllControls(Control top)
		{
			// Depth-first: each child is followed by its own descendants, so buttons inside the
			// group box are reached right after the group box.
			ArrayList al = new ArrayList();
            foreach (Control ctrl in top.Controls)
			{
				al.Add ( ctrl ) ;
				al.AddRange ( GetAllControls ( ctrl )) ;
			}
			return (Control[])al.ToArray ( typeof (Control)) ;
		}
        #endregion

        #region オーバーライドメソッド
        /// <summary>
        /// コントロールのハンドル作成後に実行されるコードを記述します。
        /// </summary>
        /// <param name="e">イベントデータ</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Creating the size unit unblocks measuring and layout, so the first full build,
            // measure and layout run here.
            this.m_SizeUnit = new ControlSizeUnit(this);
            CreateRadioButton();
            this.MeasuredRadioButton();
            this.RedrawControls();
        }

        /// <summary>
        /// サイズが変更されたときに発生します。
        /// </summary>
        /// <param name="e">e</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Also the re-entry point when RedrawControls itself changes Size.
            RedrawControls();
        }

        /// <summary>
        /// 初期化後に実行されるコードを記述します。
        /// </summary>
        /// <param name="e">イベントデータ</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            RedrawControls();
        }

        /// <summary>
        /// フォントが変更されたときに発生します。
        /// </summary>
        /// <param name="e">イベントデータ</param>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // Buttons get the new font before measuring, since their text width depends on it.
            foreach (RadioButton rdb in m_RbtList)
            {
                rdb.Font = this.Font;
            }
            this.MeasuredRadioButton();
            this.RedrawControls();
        }

        /// <summary>
        /// リサイズやプロパティの変更に伴う再配置を行います。
        /// </summary>
        private void RedrawControls()
        {
            if (this.m_SizeUnit == null)
            {
                return;
            }
            if (AutoTextSize)
            {
                // When the computed size differs, only Size is changed and the method returns; the
                // resize calls RedrawControls again, which then finds the size settled and lays
                // out.
                Size FormSize = this.MeasuredControl();
                if (Size != FormSize)
                {
                    this.Size = FormSize;
                    return;
                }
            }
            int height = this.ClientRectangle.Height;
            // A client height below 16 is raised to 16, and layout waits for the resize that
            // follows.
            if (height < 16)
            {
                height = 16;
                base.SetClientSizeCore(this.ClientRectangle.Width, height);
                return;
            }
            LayoutRadioButton();
        }

        /// <summary>
        /// マルチラジオボタン上で押されたキーを処理し、コントロールで使用するキーを通知します。
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (AutoMoveFocus)
            {
                switch (keyData)
                {
                case Keys.Return:
                // This combination equals Return | Shift, since 1 | 4 | 8 is 13, the Return code;
                // removing the Return bits leaves Shift, so Shift+Enter becomes Shift+Tab and
                // moves focus back.
                case Keys.LButton | Keys.MButton | Keys.Back | Keys.Shift:
                    keyData &= ~Keys.Return;
                    keyData |= Keys.Tab;
                    break;
                case Keys.Up:
                    // Up becomes Shift+Tab, a backward move, only when AutoMoveFocusUpDown is set;
                    // otherwise Up is passed on unchanged.
                    if (AutoMoveFocusUpDown)
                    {
                        keyData &= ~Keys.Up;
                        keyData |= Keys.Tab | Keys.Shift;
                    }
                    break;
                case Keys.Down:
                    if (AutoMoveFocusUpDown)
                    {
                        // Down shares every bit with Up | Down, so clearing them leaves zero, and
                        // adding Tab makes a forward move.
                        keyData &= ~(Keys.Up | Keys.Down);
                        keyData &= ~(Keys.Shift);
                        keyData |= Keys.Tab;
                    }
                    break;
                }
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// LabelText がクリックされたら TormetoCheckBox ないし RadioButton にフォーカスを持たせます
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void LabelText_Click(object sender, EventArgs e)
        {
            // A click on the caption focuses the checked button if it is enabled, or the check box
            // when nothing is checked.
            int index = SelectedIndex;
            if (0 <= index && index < m_RbtList.Count)
            {
                if (this.m_RbtList[index].Enabled)
                {
                    this.m_RbtList[index].Focus();
                }
            }
            else if (m_CheckVisible)
            {
                this.m_CheckBox.Focus();
            }

            // The check box toggles only once focus has actually landed inside the control.
            if (!this.Focused)
            {
                return;
            }
            if (m_CheckVisible)
            {
                // So a click on the caption flips the check box.
                m_CheckBox.Checked = !m_CheckBox.Checked;
            }
        }

		/// <summary>
		/// RadioButton の有効/無効を取得します。
		/// </summary>
		/// <exception cref="TormetoArgumentException">index に 不正な値が定義されています。</exception>
		public bool GetEnabled(int index)
		{
            if (this.m_RbtList == null || this.m_ItemList == null)
            {
                return false;
            }
            if (index < 0 || this.m_RbtList.Count <= index)
            {
                // Valid indexes run from 0 to the button count minus one; any other index throws.
                throw new TormetoArgumentException("index に 不正な値が定義されています。");
            }
			return this.m_RbtList[index].Enabled;
		}

		/// <summary>
		/// RadioButton の有効/無効を設定します。
		/// </summary>
		/// <exception cref="TormetoArgumentException">index に 不正な値が定義されています。</exception>
		public void SetEnabled(int index, bool value)
		{
            if (this.m_RbtList == null || this.m_ItemList == null)
            {
                return;
            }
            if (index < 0 || this.m_RbtList.Count <= index)
            {
                throw new TormetoArgumentException("index に 不正な値が定義されています。");
            }
            this.m_RbtList[index].Enabled = value;
		}

        /// <summary>
        /// RadioButton の表示/非表示を設定します。
        /// </summary>
        /// <exception cref="TormetoArgumentException">index に 不正な値が定義されています。</exception>
        public void SetVisible(int index, bool visible)
        {
            if (this.m_RbtList == null || this.m_ItemList == null)
            {
                return;
            }
            if (index < 0 || this.m_RbtList.Count <= index)
            {
                throw new TormetoArgumentException("index に 不正な値が定義されています。");
            }
            // Hiding a button raises VisibleChanged, which re-measures and re-lays out so the
            // remaining buttons close the gap.
            this.m_RbtList[index].Visible = visible;
        }

        /// <summary>
        /// ItemList の RadioButton インスタンスを生成します。
        /// </summary>
        private void CreateRadioButton()
        {
            // Surplus buttons are disposed from the end, so the list shrinks to the item count
            // while lower indexes stay valid.
            for (int Sw = this.m_RbtList.Count - 1; Sw >= this.m_ItemList.Count; Sw--)
            {
                m_RbtList[Sw].Dispose();
                m_RbtList.RemoveAt(Sw);
            }
            Color backColor = this.MultiRadioButtonBackColor;

            for (int Sw = 0; Sw < m_ItemList.Count; Sw++)
            {
                if (m_RbtList.Count <= Sw)
                {
                    // Existing buttons are reused by position; every entry must be a
                    // TormetoRadioButton for the cast below.
                    m_RbtList.Add(new TormetoRadioButton());
                }
                TormetoRadioButton rbt = m_RbtList[Sw] as TormetoRadioButton;
                // rbt2 is a plain RadioButton used only to give rbt a starting size;
                // MeasuredRadioButton and layout set the real size.
                RadioButton rbt2 = new RadioButton();
                rbt.Text = m_ItemList[Sw].Text;
                rbt2.Text = m_ItemList[Sw].Text;
                // The name is the item index; GetValue parses it back to look up the item's Tag.
                rbt.Name = Sw.ToString();
                rbt.Font = this.Font;
                rbt.ContextMenu = this.ContextMenu;
                rbt.ForeColor = this.ForeColor;
                rbt.BackColor = backColor;
                rbt.UseMnemonic = this.UseMnemonic;
                rbt2.UseMnemonic = this.UseMnemonic;
                // コントロールの大きさは自力で設定
                rbt.AutoTextSize = false;
                rbt.Size = rbt2.Size;
                // Each handler is removed before being added, so a reused button keeps exactly one
                // subscription.
                rbt.CheckedChanged -= new System.EventHandler(this.Rdb_CheckedChanged);
                rbt.CheckedChanged += new System.EventHandler(this.Rdb_CheckedChanged);
                rbt.Enter -= new System.EventHandler(this.Rbt_Enter);
                rbt.Enter += new System.EventHandler(this.Rbt_Enter);
                rbt.Leave -= new System.EventHandler(this.Rbt_Leave);
                rbt.Leave += new System.EventHandler(this.Rbt_Leave);
                rbt.VisibleChanged -= new System.EventHandler(this.Rbt_VisibleChanged);
                rbt.VisibleChanged += new System.EventHandler(this.Rbt_VisibleChanged);
                // The group box and the labeled line both host the buttons inside m_GroupBox.
                if (this.m_GroupBoxVisible || this.m_LabeledLineVisible)
                {
                    this.Controls.Remove(rbt);
                    this.m_GroupBox.Controls.Add(rbt);
                }
                else
                {
                    this.m_GroupBox.Controls.Remove(rbt);
                    this.Controls.Add(rbt);
                }
            }
            this.SetChildControlsBackColor(MultiRadioButtonBackColor);
        }

        /// <summary>
        /// RadioButton インスタンスのサイズを測定します
        /// </summary>
        private void MeasuredRadioButton()
        {
            if (this.m_SizeUnit == null)
            {
                return;
            }
            if (m_ItemList.Count == 0 || m_RbtList.Count == 0)
            {
                return;
            }
            // Min starts at 10000 so the first visible width replaces it; if no button is visible,
            // max stays 0, which stops sizing and layout.
            m_RbtWidthMax = 0;
            m_RbtWidthMin = 10000;
            m_RbtHeight = 0;

            // A temporary panel parents the measuring buttons while they size themselves; it is
            // disposed at the end.
            Panel p = new Panel();
            for (int Sw = 0; Sw < m_ItemList.Count; Sw++)
            {
                RadioButton rbt = m_RbtList[Sw];
                SizeF f;
                // A fixed TextLength wins, e.g. TextLength 6 gives GetControlWidth(6) by
                // BaseHeight, before the 4-pixel text margin is added to the height.
                if (0 < m_ItemList[Sw].TextLength)
                {
                    f = new SizeF(this.m_SizeUnit.GetControlWidth(this.m_ItemList[Sw].TextLength), this.m_SizeUnit.BaseHeight);
                }
                else
                {
                    // Otherwise the width comes from an auto-sized copy with the same text, font
                    // and mnemonic setting, and the height from GetTextSize.
                    RadioButton rbt2 = new RadioButton();
                    rbt2.AutoSize = false;
                    rbt2.Text = rbt.Text;
                    rbt2.Font = rbt.Font;
                    rbt2.AutoSize = true;
                    rbt2.UseMnemonic = this.UseMnemonic;
                    p.Controls.Add(rbt2);
                    f = new SizeF(rbt2.Width, GetTextSize(rbt.Text, rbt).Height);
                    p.Controls.Remove(rbt2);
                    rbt2.Dispose();
                }
                f.Height += this.m_YTextMargin;
                // Every item gets a width, hidden or not, so a button that becomes visible already
                // has one.
                this.m_ItemList[Sw].Width = (int)f.Width;

                // Only visible buttons shape the shared min, max and height.
                if (rbt.Visible)
                {
                    m_RbtWidthMax = System.Math.Max(m_RbtWidthMax, (int)f.Width);
                    m_RbtWidthMin = System.Math.Min(m_RbtWidthMin, (int)f.Width);
                    m_RbtHeight = System.Math.Max(m_RbtHeight, (int)f.Height);
                }
            }
            p.Dispose();
        }

        /// <summary>
        /// Label の Text プロパティの値に応じて、Label のサイズを Label の内容に合わせて自動的に調整します。
        /// </summary>
        private Size MeasuredControl()
        {
            Size sz = this.Size;

            // Returns the current size until measuring has produced widths, so RedrawControls then
            // leaves Size alone.
            if (this.m_ItemList == null || this.m_RbtList == null || this.m_ItemList.Count == 0 || this.m_RbtList.Count == 0 || this.m_RbtWidthMin == 0 || this.m_RbtWidthMax == 0)
            {
                return sz;
            }

            TormetoMultiRadioButton.ItemCollection ilist;
            List<RadioButton> rlist;
            this.GetShowItemListAndRbtList(out ilist, out rlist);

            if (ilist.Count == 0 || rlist.Count == 0)
            {
                return sz;
            }

            // Row and column counts are fixed first because the size is computed from them.
            this.SetColumnCountAndRowCount();
            sz = this.MeasuredControlByColumnCountAndRowCount(this.m_ColumnCount, this.m_RowCount);

            return sz;
        }

        /// <summary>
        /// コントロールの表示状態に合わせて、
        /// 列数(CommandCount)と行数(RowCount)の算出を行います
        /// </summary>
        private void SetColumnCountAndRowCount()
        {
            if (this.m_SizeUnit == null)
            {
                return;
            }
            TormetoMultiRadioButton.ItemCollection ilist;
            List<RadioButton> rlist;
            this.GetShowItemListAndRbtList(out ilist, out rlist);

            this.m_ColumnCount = 1;
            if (!this.m_Vertical)
            {
                if (this.m_FixColumnCount != 0)
                {
                    this.m_ColumnCount = m_FixColumnCount;
                }
                else if (AutoTextSize && this.m_MaxTextLength != 0)
                {
                    int me;
                    int[] wArray;
                    int da;
                    // Tries 1, 2, 3 … columns, dealing items round-robin into columns. Widths 50,
                    // 60, 40 with margin 7, no XOffset and a cap of 130: one column needs 60+14 =
                    // 74, two need 50+60+14 = 124, three need 150+14 = 164 and stop the search,
                    // leaving 2 columns.
                    for (int i = 1; i <= ilist.Count; i++)
                    {
                        wArray = new int[ilist.Count];
                        for (da = 0; da < wArray.Length; da++)
                        {
                            wArray[da] = 0;
                        }
                        for (da = 0; da < ilist.Count; da++)
                        {
                            int x = da % i;
                            wArray[x] = (int)System.Math.Max(wArray[x], (double)ilist[da].Width);
                        }
                        me = this.m_XOffset * (i - 1) + 2 * this.RadioButtonXMargin;
                        foreach (int w in wArray)
                        {
                            me += w;
                        }
                        // Stops at the first count that overflows; the last fitting count stays in
                        // m_ColumnCount, and 1 remains if even one column overflows.
                        if (this.m_SizeUnit.GetTextBoxWidth(this.m_MaxTextLength) < me)
                        {
                            break;
                        }
                        this.m_ColumnCount = i;
                    }
                }
                else
                {
                    // Without a width cap every visible item goes on one row.
                    this.m_ColumnCount = ilist.Count;
                }
                // Ceiling division: 5 items in 2 columns need (5+2-1)/2 = 3 rows.
                this.m_RowCount = (ilist.Count + this.m_ColumnCount - 1) / this.m_ColumnCount;

                // A fixed column count larger than the item count is cut down to the item count.
                if (ilist.Count < this.m_ColumnCount)
                {
                    this.m_ColumnCount = ilist.Count;
                }
                // Zero visible items give zero rows, so at least one row is kept.
                if (this.m_RowCount <= 0)
                {
                    this.m_RowCount = 1;
                }
            }
            else
            {
                if (this.m_FixRowCount != 0)
                {
                    this.m_RowCount = this.m_FixRowCount;
                }
                else
                {
                    // Vertical without FixRowCount stacks every item in one column.
                    this.m_RowCount = ilist.Count;
                }
                this.m_ColumnCount = (ilist.Count + this.m_RowCount - 1) / this.m_RowCount;
                if (ilist.Count < this.m_RowCount)
                {
                    this.m_RowCount = ilist.Count;
                }
                if (this.m_ColumnCount <= 0)
                {
                    this.m_ColumnCount = 1;
                }
            }
        }

        /// <summary>
        /// 引数で受け取った列数、行数に従いコントロールのサイズの算出を行います
        /// </summary>
        private Size MeasuredControlByColumnCountAndRowCount(int columnCount, int rowCount)
        {
            // Zero counts return the current size, which also avoids dividing by rowCount below.
            Size sz = this.Size;
            if (columnCount == 0 || rowCount == 0)
            {
                return sz;
            }

            TormetoMultiRadioButton.ItemCollection ilist;
            List<RadioButton> rlist;
            this.GetShowItemListAndRbtList(out ilist, out rlist);

            int w = 0;
            if (AutoTextSize && this.m_MaxTextLength != 0)
            {
                // With AutoTextSize and a MaxTextLength, the width of the button area is fixed
                // regardless of item widths.
                w = this.m_SizeUnit.GetTextBoxWidth(this.m_MaxTextLength);
            }
            else
            {
                int[] wArray = new int[columnCount];
                for (int i = 0; i < wArray.Length; i++)
                {
                    wArray[i] = 0;
                }

                for (int i = 0; i < ilist.Count; i++)
                {
                    int k = 0;
                    if (!this.m_Vertical)
                    {
                        //横並び(列数優先)
                        k = i % columnCount;
                    }
                    else
                    {
                        //縦並び(行数優先)
                        k = i / rowCount;
                    }
                    // Each column is as wide as its widest item; widths 50, 60, 40 in 2 horizontal
                    // columns put items 0 and 2 in column 0 (50) and item 1 in column 1 (60).
                    wArray[k] = (int)System.Math.Max(wArray[k], (double)ilist[i].Width);
                }

                // 列の合計分を計算
                w = m_XOffset * (columnCount - 1) + 2 * this.RadioButtonXMargin;
                // Total width is the column widths, plus XOffset between columns and the margin on
                // both sides: 50 + 60 + 0 + 2*7 = 124.
                foreach (int i in wArray)
                {
                    w += i;
                }
            }

            // コントロールの高さ計算
            int h = m_RbtHeight * rowCount + m_YOffset * (rowCount - 1) + m_YMargin * 2;
            if (AutoYMargin)
            {
                if (this.m_GroupBoxVisible)
                {
                    h = this.m_SizeUnit.ControlHeight * 5 / 2;
                    h = h + m_RbtHeight * (rowCount - 1) + m_YOffset * (rowCount - 1); // gb + rdb+1行
                }
                else if (this.m_LabeledLineVisible)
                {
                    h = this.m_SizeUnit.ControlHeight * 2;
                    h = h + m_RbtHeight * (rowCount - 1) + m_YOffset * (rowCount - 1); // lbl + rdb+1行
                }
                else
                {
                    h = m_RbtHeight * rowCount + m_YOffset * (rowCount - 1);
                }
            }

            if (this.m_GroupBoxVisible || this.m_LabeledLineVisible)
            {
                if (!AutoTextSize || this.m_MaxTextLength == 0)
                {
                    SizeF Sz = this.GetTextSize(this.m_GroupBox.Text, this.m_GroupBox);
                    // The box must be wide enough for its caption: caption width plus three
                    // BaseWidth, where adding 0.9999 before truncation rounds a fractional width
                    // up.
                    w = (int)System.Math.Max(w, (double)(Sz.Width + 0.9999 + this.m_SizeUnit.BaseWidth * (float)3));
                }
                if (!AutoYMargin)
                {
                    // Room for the caption above the rows, 6 pixels less for the labeled line.
                    h = h + this.m_SizeUnit.BaseHeight * 3 / 2;
                    if (this.m_LabeledLineVisible)
                    {
                        h -= 6;
                    }
                }
            }
            else
            {
                // Beside the label, width grows by the label width and the check box width, and
                // height by 4 pixels.
                w += this.m_SizeUnit.GetLabelWidth(this.MaxLabelLength);
                h += 4; // Label の Height = 23
                if (this.m_CheckVisible && this.m_CheckBox != null)
                {
                    w += this.m_CheckBox.Width;
                }
            }
            sz = new Size(w, h);
            return sz;
        }

        /// <summary>
        /// RadioButton コントロールの配置を行います。
        /// </summary>
        private void LayoutRadioButton()
        {
            if (this.m_SizeUnit == null)
            {
                return;
            }
            if (this.m_ItemList == null || this.m_RbtList == null || this.m_ItemList.Count == 0 || this.m_RbtList.Count == 0 || this.m_RbtWidthMin == 0 || this.m_RbtWidthMax == 0)
            {
                return;
            }

            TormetoMultiRadioButton.ItemCollection ilist;
            List<RadioButton > rlist;
            this.GetShowItemListAndRbtList(out ilist, out rlist);

            if (ilist.Count == 0 || rlist.Count == 0)
            {
                return;
            }

            int defCols;
            int v1;
            int minSize;
            int size;
            // Margins are read once; xMargin and yMargin become the start position and are shifted
            // below for the check box, caption or label.
            int xMargin = this.RadioButtonXMargin;
            int yMargin = this.RadioButtonYMargin;
            int pl = xMargin;
            int pt = yMargin;
            int dt = 0;
            int i;
            int j;
            int k;
            int r;
            int[] wArray = null;
            int mWidth = 0;
            int mHeight;
            this.m_ColumnCount = 1;
            int checkSpace = 0;

            // チェックボックスの表示位置を設定
            if (CheckVisible && this.m_CheckBox != null && !this.GroupBoxVisible)
            {
                // Only outside group-box mode: the check box sits at the left edge, centered, and
                // pushes the buttons right by its width.
                this.m_CheckBox.Top = (this.Height - this.m_CheckBox.Height) / 2;
                this.m_CheckBox.Left = 0;
                checkSpace = this.m_CheckBox.Width;
                xMargin += checkSpace;
            }

            if (!this.m_Vertical)
            {
                if (this.m_FixColumnCount == 0)
                {
                    // v1 is the width left for buttons after the label and check box.
                    v1 = this.FieldWidth;
                    if (this.m_RbtWidthMin + m_XOffset == 0)
                    {
                        defCols = ilist.Count;
                    }
                    else
                    {
                        // defCols is how many of the narrowest button fit and minSize how many of
                        // the widest: with v1 200, margin 7, no XOffset and widths 40 to 60,
                        // (200-14)/40 = 4 and (200-14)/60 = 3.
                        defCols = ((v1 - 2 * this.RadioButtonXMargin + m_XOffset) / (this.m_RbtWidthMin + m_XOffset));
                    }
                    if (this.m_RbtWidthMax + m_XOffset == 0)
                    {
                        minSize = ilist.Count;
                    }
                    else
                    {
                        minSize = ((v1 - 2 * this.RadioButtonXMargin + m_XOffset) / (m_RbtWidthMax + m_XOffset));
                    }
                    // Both are clamped to between 1 and the item count, with minSize not above
                    // defCols, so the search below has at least one candidate.
                    if (defCols > ilist.Count)
                    {
                        defCols = ilist.Count;
                    }
                    if (defCols <= 0)
                    {
                        defCols = 1;
                    }
                    if (minSize > defCols)
                    {
                        minSize = defCols;
                    }
                    if (minSize <= 0)
                    {
                        minSize = 1;
                    }

                    int[] colWidths = new int[defCols];
                    wArray = new int[defCols];
                    // Fallback if no candidate fits: one column as wide as the widest button, one
                    // row per item, and the current width.
                    wArray[0] = m_RbtWidthMax;
                    mWidth = this.Width;
                    m_RowCount = ilist.Count;
                    // Tries each count from minSize up and keeps the largest whose real column
                    // widths fit; widths 50, 60, 40 in 3 columns take 150+14 = 164 ≤ 200, giving 3
                    // columns and 1 row.
                    for (k = minSize; k <= defCols; k++)
                    {
                        for (i = 0; i < colWidths.Length; i++)
                        {
                            colWidths[i] = 0;
                        }
                        for (i = 0; i < ilist.Count; i++)
                        {
                            int t = i % k;
                            colWidths[t] = (int)System.Math.Max(colWidths[t], (double)ilist[i].Width);
                        }
                        size = this.m_XOffset * (k - 1) + 2 * this.RadioButtonXMargin;
                        foreach (int t in colWidths)
                        {
                            size += t;
                        }
                        // m_ColumnCount, m_RowCount, wArray and mWidth are updated only for
                        // counts whose total width fits in FieldWidth.
                        if (size > v1)
                        {
                            break;
                        }
                        m_ColumnCount = k;
                        m_RowCount = (ilist.Count + m_ColumnCount - 1) / m_ColumnCount;
                        mWidth = size;
                        for (i = 0; i < m_ColumnCount; i++)
                        {
                            wArray[i] = colWidths[i];
                        }
                    }
                }
                else
                {
                    // Fixed count: rows by ceiling division and column widths by index modulo the
                    // count, without checking the available width.
                    m_ColumnCount = this.m_FixColumnCount;
                    m_RowCount = (ilist.Count + m_ColumnCount - 1) / m_ColumnCount;

                    wArray = new int[this.m_ColumnCount];
                    for (i = 0; i < wArray.Length; i++)
                    {
                        wArray[i] = 0;
                    }
                    for (i = 0; i < ilist.Count; i++)
                    {
                        int t = i % m_ColumnCount;
                        wArray[t] = (int)System.Math.Max(wArray[t], (double)ilist[i].Width);
                    }
                    mWidth = this.m_XOffset * (m_ColumnCount - 1) + 2 * this.RadioButtonXMargin;
                    foreach (int t in wArray)
                    {
                        mWidth += t;
                    }
                }
            }
            else
            {
                if (this.m_FixRowCount == 0)
                {
                    if (this.m_RbtHeight + m_YOffset == 0)
                    {
                        this.m_RowCount = ilist.Count;
                    }
                    else
                    {
                        // Rows that fit in the height: (Height - 2*margin + YOffset) / (button
                        // height + YOffset), e.g. (70 + 5) / (20 + 5) = 3.
                        this.m_RowCount = (this.Height - 2*this.RadioButtonYMargin + m_YOffset) / (m_RbtHeight + m_YOffset);
                    }
                    if (this.m_RowCount <= 0)
                    {
                        this.m_RowCount = 1;
                    }
                }
                else
                {
                    this.m_RowCount = this.m_FixRowCount;
                }
                if (this.m_RowCount > ilist.Count)
                {
                    this.m_RowCount = ilist.Count;
                }
                this.m_ColumnCount = (ilist.Count + m_RowCount - 1) / m_RowCount;
                if (this.m_ColumnCount <= 0)
                {
                    this.m_ColumnCount = 1;
                }

                wArray = new int[m_ColumnCount];
                for (i = 0; i < ilist.Count; i++)
                {
                    // Column of item i when filling top to bottom is i / rows; with 3 rows, items
                    // 0 to 2 go in column 0 and 3 to 5 in column 1.
                    k = i / m_RowCount;
                    wArray[k] = (int)System.Math.Max(wArray[k], (double)ilist[i].Width);
                }
                mWidth = this.m_XOffset * (m_ColumnCount - 1) + 2 * this.RadioButtonXMargin;
                foreach (int t in wArray)
                {
                    mWidth += t;
                }
            }

            // コントロールハイト計算
            mHeight = m_RbtHeight * m_RowCount + m_YOffset * (m_RowCount - 1) + this.RadioButtonYMargin * 2;

            // With a container the caption needs room: width grows by BaseWidth, height by 1.5
            // BaseHeight, and the rows start below the caption.
            if (this.m_GroupBoxVisible || this.m_LabeledLineVisible)
            {
                mWidth += m_SizeUnit.BaseWidth;
                mHeight += this.m_SizeUnit.BaseHeight * 3 / 2;

                // 開始位置を決める
                if (!AutoYMargin)
                {
                    yMargin += this.m_SizeUnit.BaseHeight;
                }
                else
                {
                    // AutoYMargin start inside a group box: ControlHeight 20 gives (50 - 20) * 9 /
                    // 15 + 2 = 20.
                    yMargin = ((this.m_SizeUnit.ControlHeight * 5 / 2 - this.m_SizeUnit.ControlHeight) * 9) / 15 + 2;
                }
                if (m_LabeledLineVisible)
                {
                    mHeight -= 6;
                    if (!AutoYMargin)
                    {
                        yMargin += 4;
                    }
                    else
                    {
                        // With the labeled line the rows start just below one control height, e.g.
                        // at 22 for ControlHeight 20.
                        yMargin = this.m_SizeUnit.ControlHeight + 2;
                    }
                }
            }
            else
            {
                // Beside the label the rows start after the label width and 2 pixels down.
                mWidth += m_SizeUnit.GetControlWidth(MaxLabelLength);
                xMargin += this.m_SizeUnit.GetLabelWidth(MaxLabelLength);
                mHeight += 4;
                yMargin += 2;
            }

            // Spreads spare width over the columns and spare height over the rows.
            if (m_AutoLayout)
            {
                r = this.FieldWidth;
                if (r > mWidth)
                {
                    if (m_ColumnCount > 1)
                    {
                        // Extra width per gap is added to every column: 200 - 164 = 36 over 2 gaps
                        // gives 18 each, and what remains, 200 - 164 - 36 = 0, is split left and
                        // right.
                        size = (r - mWidth) / (m_ColumnCount - 1);
                        for (i = 0; i < m_ColumnCount; i++)
                        {
                            wArray[i] += size;
                        }
                    }
                    else
                    {
                        size = 0;
                    }
                    xMargin += (r - mWidth - size * (m_ColumnCount - 1)) / 2;
                }

                if (Height != mHeight)
                {
                    if (m_RowCount > 0)
                    {
                        // dt is the spare height shared by rows+1 gaps, e.g. (60 - 44) / 3 = 5; it
                        // is negative when the control is shorter than needed.
                        dt = (Height - mHeight) / (m_RowCount + 1);
                    }
                    yMargin += dt;
                }
            }

            if (!this.m_Vertical)
            {
                pt = yMargin;
                for (i = 0; i < ilist.Count; i++)
                {
                    // Horizontal fill: column j is i % columns; each row starts at xMargin, and
                    // the last column moves pt down by one row plus dt.
                    j = i % m_ColumnCount;

                    RadioButton rbt = rlist[i];
                    if (j == 0)
                    {
                        pl = xMargin;
                    }
                    rbt.Left = pl;
                    rbt.Top = pt;
                    // Each button keeps its own measured width; the column width only decides
                    // where the next column begins.
                    rbt.Width = ilist[i].Width;
                    rbt.Height = m_RbtHeight;
                    pl += wArray[j] + m_XOffset;
                    if (j == m_ColumnCount - 1)
                    {
                        pt += m_RbtHeight + dt + m_YOffset;
                    }
                }
            }
            else
            {
                pl = xMargin;
                for (i = 0; i < ilist.Count; i++)
                {
                    // Vertical fill: row r is i % rows and column j is i / rows; the last row of a
                    // column moves pl right by that column's width.
                    r = i % m_RowCount;
                    j = i / m_RowCount;
                    RadioButton rbt = rlist[i];
                    if (r == 0)
                    {
                        pt = yMargin;
                    }
                    rbt.Left = pl;
                    rbt.Top = pt;
                    rbt.Width = ilist[i].Width;
                    rbt.Height = m_RbtHeight;
                    pt += m_RbtHeight + dt + m_YOffset;
                    if (r == m_RowCount - 1)
                    {
                        pl += wArray[j] + m_XOffset;
                    }
                }
            }
            wArray = null;
            // Containers fill the whole control and hide the label; otherwise the label takes the
            // left strip after the check box.
            if (this.m_GroupBoxVisible || this.m_LabeledLineVisible)
            {
                this.m_lblText.Visible = false;
                this.m_GroupBox.Location = new System.Drawing.Point(0, 0);
                this.m_GroupBox.Size = new Size(Width, Height);
            }
            else
            {
                m_lblText.Visible = true;
                this.m_lblText.Top = 0;
                this.m_lblText.Left = checkSpace;
                this.m_lblText.Width = this.m_SizeUnit.GetLabelWidth(this.MaxLabelLength);
                this.m_lblText.Height = Height;
                this.UpdateHelpButtonLayout();
                // グループボックスが表示されなくなるという不可解なバグ回避のため、不可視位置に移動したうえで非表示にする
                this.m_GroupBox.Location = new System.Drawing.Point(-100, -100);
                this.m_GroupBox.Size = new Size(0, 0);
            }
            this.Invalidate();
        }

        /// <summary>
        /// HelpButton関連レイアウトを更新します
        /// </summary>
        private void UpdateHelpButtonLayout()
        {
            if (m_SizeUnit == null)
            {
                return;
            }
            if (m_SizeUnit.BaseHeight == 0 && m_SizeUnit.BaseWidth == 0)
            {
                return;
            }
            if (m_HelpButton != null && HelpEnabled)
            {
                // Square button two pixels smaller than a control, centered vertically and flush
                // right inside the label with a 1-pixel gap.
                m_HelpButton.Height = m_HelpButton.Width = m_SizeUnit.ControlHeight - 2;
                m_HelpButton.Top = (m_lblText.Height - m_HelpButton.Height) / 2;
                m_HelpButton.Left = m_lblText.Width - m_HelpButton.Width - 1;
            }
        }
        private int FieldWidth
        {
            get
            {
                // Client width left for buttons: client 300, label 100 and check box 21 leave 179
                // beside the label; container modes get the full width.
                int mwidth = this.ClientRectangle.Width;
                if (!this.m_GroupBoxVisible && !this.m_LabeledLineVisible)
                {
                    mwidth -= this.m_SizeUnit.GetLabelWidth(this.MaxLabelLength);
                    if (this.m_CheckVisible && this.m_CheckBox != null)
                    {
                        mwidth -= this.m_CheckBox.Width;
                    }
                }
                return mwidth;
            }
        }

        /// <summary>
        /// コントロールの描画を行います。
        /// </summary>
        /// <param name="e">イベントデータ</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The labeled line is drawn from the group box's caption here and base painting is
            // skipped.
            if (this.m_LabeledLineVisible)
            {
                TormetoLabeledLine.RenderLabeledLine(Application.RenderWithVisualStyles, e.Graphics, this.m_GroupBox, true);

                return;
            }

            base.OnPaint(e);

            if (!this.GroupBoxVisible && !this.m_LabeledLineVisible)
            {
                // The area right of the label is painted in RightBackColor, or
                // SystemColors.Control when disabled, matching the button background from
                // MultiRadioButtonBackColor.
                Rectangle rightRect = new Rectangle(this.m_lblText.Right, 0, this.Width - this.m_lblText.Right, Height);

                Brush brush;
                if (this.Enabled)
                {
                    brush = new SolidBrush(this.RightBackColor);
                }
                else
                {
                    brush = new SolidBrush(SystemColors.Control);
                }
                e.Graphics.FillRectangle(brush, rightRect);
                brush.Dispose();

                // FixedSingle frames the right area in black, Fixed3D in the visual-style text
                // border color or ControlDark, and None draws no frame.
                switch (m_BorderStyle)
                {
                    case BorderStyle.FixedSingle:
                        ControlPaint.DrawBorder(e.Graphics, rightRect, Color.Black, ButtonBorderStyle.Solid);
                        break;
                    case BorderStyle.Fixed3D:
                        Color borderColor = System.Windows.Forms.VisualStyles.VisualStyleRenderer.IsSupported ? System.Windows.Forms.VisualStyles.VisualStyleInformation.TextControlBorder : SystemColors.ControlDark;
                        ControlPaint.DrawBorder(e.Graphics, rightRect, borderColor, ButtonBorderStyle.Solid);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// SelectedValue プロパティの値が Control で変更されたとき発生するイベントです。
        /// </summary>
        [Category("PCAプロパティ変更")]
        [Description("SelectedValue プロパティの値が Control で変更されたとき発生するイベントです。")]
        public event EventHandler SelectedValueChanged;

        /// <summary>
        /// ラジオボタンのチェック状態が変更されたときに発生するイベントハンドラです。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void Rdb_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rdb = sender as RadioButton;
            // CheckedChanged fires for the button that turns off and the one that turns on; only
            // the latter raises SelectedValueChanged, so unchecking every button raises nothing.
            if (!rdb.Checked)
            {
                return;
            }
            if (SelectedValueChanged != null)
            {
                this.SelectedValueChanged.Invoke(this, new EventArgs());
            }
            // Choosing a button also ticks the check box.
            if (m_CheckVisible && this.m_CheckBox != null && !this.m_CheckBox.Checked)
            {
                this.m_CheckBox.Checked = true;
            }
        }

        private void m_ItemList_ItemUpdate(object sender, EventArgs e)
        {
            this.UpdateRadioButton();
        }

        private void UpdateRadioButton()
        {
            // Order matters: buttons must exist before measuring reads them, and widths must be
            // measured before layout uses them.
            this.CreateRadioButton();
            this.MeasuredRadioButton();
            this.RedrawControls();
        }

        /// <summary>
        /// RadioButton の名前に対する項目に含まれている値を取得します。
        /// </summary>
        private object GetValue(string name)
        {
            object retValue;
            int index;

            // A name that is not a number, or an index the indexer answers with null, throws
            // inside the try; either way DBNull.Value is returned.
            try
            {
                index = Convert.ToInt32(name);
                retValue = m_ItemList[index].Tag;
            }
            catch
            {
                index = -1;
                retValue = DBNull.Value;
            }
            return retValue;
        }

        /// <summary>
        /// RadioButton の選択項目に含まれている値を取得します。
        /// </summary>
        private object GetSelectedValue()
        {
            foreach (RadioButton rdb in this.m_RbtList)
            {
                if (rdb.Checked)
                {
                    return GetValue(rdb.Name);
                }
            }
            return DBNull.Value;
        }

        /// <summary>
        /// RadioButton の選択項目に含まれている値を設定します。
        /// </summary>
        private int SetSelectedValue(object value)
        {
            // Returns -1 without touching any button when there is nothing to select.
            if (this.m_RbtList.Count == 0 || this.m_ItemList.Count == 0)
            {
                return -1;
            }

            if (value == null)
            {
                foreach (RadioButton rdb in this.m_RbtList)
                {
                    rdb.Checked = false;
                }
                return -1;
            }
            // Walks the items in order, unchecking each miss until the first match, which it
            // checks; value "2" matches an int Tag 2 by string form. With no match every button
            // ends unchecked and -1 is returned.
            m_Index = 0;
            while ( m_Index < m_ItemList.Count)
            {
                if (value.ToString().Equals(m_ItemList[m_Index].Tag.ToString()))
                {
                    this.m_RbtList[m_Index].Checked = true;
                    return m_Index;
                }
                this.m_RbtList[m_Index].Checked = false;
                m_Index++;
            }
            m_Index = -1;
            return m_Index;
        }

        #region 文字列サイズ取得-----------------------------------------
        private SizeF GetTextSize(string Text, Control ctrl)
        {
            ControlSizeUnit csu = new ControlSizeUnit(ctrl);
            // Two extra half-width units leave room for the radio glyph before the text; the
            // result is converted with a size unit for the given control's font.
            int length = StringTool.GetStringWidth(Text);
            length += 2; // RadioButton 用

            return new SizeF(csu.GetControlWidth(length), csu.BaseHeight);
        }
        #endregion
        #endregion

        #region ITableControl メンバ
		object ITableControl.CellValue
		{
			get
			{
                // The cell value is the selected index, or null when nothing is selected.
                if (this.SelectedIndex < 0)
                {
                    return null;
                }
                return this.SelectedIndex;
			}
			set
			{
				if (value == null)
				{
					return;
				}
				// Only int values within the item range select; anything else, out-of-range
				// indexes included, leaves the selection as it is.
				if (!(value is int))
				{
					return;
				}
				int index = (int)value;
				if (0 <= index && index < this.ItemList.Count)
				{
					this.SelectedIndex = index;
				}
			}
		}

		object ITableControl.UncompletedCellValue
		{
			get
			{
				return ((ITableControl)this).CellValue;
			}
		}
        #endregion

        #region ITormetoDataBinding メンバ
        private object m_BindingEntity;
        [Category("PCAデータ")]
        public object BindingEntity
        {
            get { return m_BindingEntity; }
            set { m_BindingEntity = value; }
        }
        private string m_TargetProperty;
        [Category("PCAデータ")]
        public string TargetProperty
        {
            get { return m_TargetProperty; }
            set { m_TargetProperty = value; }
        }
        public void BindData(DataBindingDirection direction)
        {
            // TargetProperty must name a public property of the entity. EntityToControl copies
            // that property into SelectedValue; the other direction writes SelectedValue back,
            // which is DBNull.Value when nothing is checked.
            if (this.BindingEntity == null || string.IsNullOrEmpty(this.TargetProperty))
            {
                return;
            }
            PropertyInfo pi = this.BindingEntity.GetType().GetProperty(this.TargetProperty);
            if (direction == DataBindingDirection.EntityToControl)
            {
                this.SelectedValue = pi.GetValue(this.BindingEntity, null);
            }
            else
            {
                pi.SetValue(this.BindingEntity, this.SelectedValue, null);
            }
        }
        #endregion

        /// <summary>
        /// クリックされた場合の処理
        /// </summary>
        /// <param name="clickPos">マウスがクリックされた座標</param>
        /// <returns>ボタンを選択したかどうか</returns>
        internal bool PerformActionOnClick(Point clickPos)
        {
            // Bounds are in the parent's coordinates, so clickPos must be relative to whichever
            // container holds the buttons; the first button containing it is checked and focused.
            bool isHit = false;
            foreach (RadioButton rdb in this.m_RbtList)
            {
                if (rdb.Bounds.Contains(clickPos))
                {
                    rdb.Checked = true;
                    rdb.Focus();
                    isHit = true;
                    break;
                }
            }
            return isHit;
        }

        //============================================================================
        // 配下コントロールの背景色の変更
        //============================================================================

        private void NecessaryToChangeChildControlsBackColor(object sender, EventArgs e)
        {
            // UserPreferenceChanged 経由でこのイベントが発生した場合は、変更対象かどうかを判定しておく
            UserPreferenceChangedEventArgs args = e as UserPreferenceChangedEventArgs;
            // From EnabledChanged the arguments are plain EventArgs and the colors are always
            // reapplied; with UserPreferenceChangedEventArgs only a VisualStyle change reapplies
            // them.
            if (args != null)
            {
                if (args.Category != UserPreferenceCategory.VisualStyle)
                {
                    return;
                }
            }
            SetChildControlsBackColor(MultiRadioButtonBackColor);
        }

        private void SetChildControlsBackColor(Color backColor)
        {
            if (this.m_RbtList != null)
            {
                foreach (RadioButton rdb in this.m_RbtList)
                {
                    rdb.BackColor = backColor;
                }
            }
        }

        /// <summary>
        /// マルチラジオボタンの背景色を返します
        /// </summary>
        private Color MultiRadioButtonBackColor
        {
            get
            {
                Color backColor;
                if (this.Enabled)
                {
                    // Beside the label the buttons share RightBackColor, inside a container the
                    // control's BackColor; when disabled, plain mode uses SystemColors.Control as
                    // OnPaint does.
                    backColor = (!this.m_GroupBoxVisible && !this.m_LabeledLineVisible) ? this.RightBackColor : this.BackColor;
                }
                else
                {
                    backColor = (!this.m_GroupBoxVisible && !this.m_LabeledLineVisible) ? SystemColors.Control : this.BackColor;
                }

                return backColor;
            }
        }

        /// <summary>
        /// コントロールに投入されたことを通知するイベントです
        /// </summary>
        [Category("TORMETO")]
        [Description("マルチラジオボタンのアイテムが入力されたことを通知するイベントです。")]
        [Browsable(true)]
        public event EventHandler<MultiRadioItemEventArgs> EnterItem;

        private void Rbt_Enter(object sender, EventArgs e)
        {
            if (this.EnterItem == null || sender == null || m_RbtList == null || m_RbtList.Count <= 0)
            {
                return;
            }
            // posId is the index in m_RbtList, which equals the ItemList index with hidden buttons
            // counted.
            int posId = -1;
            // 送信元の sender が m_RbtList 内の何番目のものかを調べる
            for (int i = 0; i < this.m_RbtList.Count; i++)
            {
                if ((RadioButton)sender == this.m_RbtList[i])
                {
                    posId = i;
                    break;
                }
            }
            if (0 <= posId)
            {
                MultiRadioItemEventArgs ea = new MultiRadioItemEventArgs(posId);
                this.EnterItem(this, ea);
            }
        }

        /// <summary>
        /// コントロールから入力フォーカスが離れたことを通知するイベントです
        /// </summary>
        [Category("TORMETO")]
        [Description("マルチラジオボタンのアイテムから入力フォーカスが離れたことを通知するイベントです。")]
        [Browsable(true)]
        public event EventHandler<MultiRadioItemEventArgs> LeaveItem;

        private void Rbt_Leave(object sender, EventArgs e)
        {
            if (this.LeaveItem == null || sender == null || m_RbtList == null || m_RbtList.Count <= 0)
            {
                return;
            }
            // Same index lookup as Rbt_Enter, reported through LeaveItem.
            int posId = -1;
            // 送信元の sender が m_RbtList 内の何番目のものかを調べる
            for (int i = 0; i < this.m_RbtList.Count; i++)
            {
                if ((RadioButton)sender == this.m_RbtList[i])
                {
                    posId = i;
                    break;
                }
            }
            if (0 <= posId)
            {
                MultiRadioItemEventArgs ea = new MultiRadioItemEventArgs(posId);
                this.LeaveItem(this, ea);
            }
        }

        private void Rbt_VisibleChanged(object sender, EventArgs e)
        {
            // Skipped while the control or the button is being disposed.
            if (this.Disposing || ((RadioButton)sender).Disposing)
            {
                return;
            }
            // Hidden buttons drop out of measuring and layout, so the others are re-measured and
            // re-placed.
            this.MeasuredRadioButton();
            this.RedrawControls();
        }

        private void GetShowItemListAndRbtList(out TormetoMultiRadioButton.ItemCollection itemList, out List<RadioButton> rbtList)
        {
            itemList = new TormetoMultiRadioButton.ItemCollection();
            // Items are added through IList so this temporary list does not subscribe to their
            // events. With ItemType String, string tags are left as they are.
            itemList.ItemType = TypeCode.String;
            rbtList = new List<RadioButton>();
            // Both outputs stay empty when there are no items or no buttons.
            if (this.m_ItemList == null || this.m_ItemList.Count == 0 || this.m_RbtList == null || this.m_RbtList.Count == 0)
            {
                return;
            }
            // Output indexes pair up with each other, not with ItemList: with button 1 hidden,
            // output index 1 holds item 2. m_RbtList must be at least as long as m_ItemList, as
            // CreateRadioButton leaves it.
            for (int i = 0; i < this.m_ItemList.Count; i++)
            {
                if (this.m_RbtList[i].Visible)
                {
                    ((IList)itemList).Add(this.m_ItemList[i]);
                    rbtList.Add(this.m_RbtList[i]);                    
                }
            }
        }

        /// <summary>
        /// 指定した文字がアクセス キーとして渡されたかを確認します。
        /// </summary>
        /// <param name="charCode">キー操作で使用される文字</param>
        /// <returns>指定した文字がアクセス キーとして渡された場合は true、渡されていない場合は false</returns>
        protected override bool ProcessMnemonic(char charCode)
        {
            // In group-box mode with nothing selected the mnemonic checks the first visible
            // button; beside the label with a selection it focuses the checked button. Other cases
            // fall to the base handling.
            if (IsMnemonic(charCode, this.Text))
            {
                if (m_GroupBoxVisible && this.SelectedValue == DBNull.Value)
                {
                    TormetoMultiRadioButton.ItemCollection itemList;
                    List<RadioButton> rbtList;
                    GetShowItemListAndRbtList(out itemList, out rbtList);
                    if (itemList.Count != 0 && rbtList.Count != 0)
                    {
                        rbtList[0].Checked = true;
                        return true;
                    }
                }
                else if (!m_GroupBoxVisible && this.SelectedValue != DBNull.Value)
                {
                    foreach (RadioButton childRdb in m_RbtList)
                    {
                        if (childRdb.Checked)
                        {
                            childRdb.Focus();
                            break;
                        }
                    }              
                    return true;
                }
            }

            return base.ProcessMnemonic(charCode);
        }
    }
}
