/*
 * Shows one check box per entry of an item collection, laid out in a grid inside a group box
 * frame, a labeled-line frame, or to the right of a caption label with an optional header check
 * box and help button. A change to the item list or to an item's text or width raises ItemUpdate,
 * and the control handles it with a full rebuild: CreateCheckBox matches the boxes to the items,
 * MeasuredCheckBox stores pixel widths, and RedrawControls resizes the control and then calls
 * LayoutCheckBox to place them. All measuring and layout depend on m_SizeUnit, which is created
 * only in OnHandleCreated, so until the handle exists those steps return early and only the boxes
 * are created. Selection state lives in the boxes' Checked flags, and each box's Name holds its
 * index so that values can be mapped back to item Tags. SelectedValueChanged is batched through
 * the m_EventEnabled flag, while ItemCheckedChanged, EnterItem and LeaveItem report a box's
 * position in the list.
 */
namespace TORMETO.Controls
{
    #region 名前空間

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Drawing;
    using System.Globalization;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Windows.Forms.VisualStyles;
    using Microsoft.Win32;
    using TORMETO.BaseFramework;

    #endregion

    /// <summary>
    /// TORMETO.Controls：PCA風マルチチェックボックスです。
    /// </summary>
    /// <example>
    /// <code>
    /// TormetoMultiCheckBox1.ItemList.Add( 1, "テスト１（１）" );
    /// TormetoMultiCheckBox1.ItemList.Add( 2, "テスト２（２）" );
    /// TormetoMultiCheckBox1.ItemList.Add( 3, "テスト３（３）" );
    /// </code>
    /// <para>TORMETO.Controls：PCA風マルチチェックボックス:チェックボックスの配置制御サンプル</para>
    /// <para>
    /// TormetoMultiCheckBox1.FixColumnCount = 3;	// 3 列で CheckBox 配置を行う。
    /// .
    /// .
    /// TormetoMultiCheckBox2.AutoLayout= true;			// CheckBox 配置を自動調整する。
    /// TormetoMultiCheckBox2.ItemList.add( new Item(0,"項目１") );	// 項目 １
    /// TormetoMultiCheckBox2.ItemList.add( new Item(1,"項目２") );	// 項目 ２
    /// TormetoMultiCheckBox2.ItemList.add( new Item(2,"項目３") );	// 項目 ３
    /// TormetoMultiCheckBox2.ItemList.add( new Item(3,"項目４") );	// 項目 ４
    /// TormetoMultiCheckBox2.FixColumnCount = 2;			// 横 ２列です。
    /// TormetoMultiCheckBox2.XOffset = 20;				// 横方向の配置間隔 20
    /// TormetoMultiCheckBox2.YOffset = 0;				// 縦方向の配置間隔の調整値は 0
    /// TormetoMultiCheckBox2.XMargin = 20;				// 左右端のマージン
    /// TormetoMultiCheckBox2.YMargin = 0;				// 上下端のマージンは 0
    /// TormetoMultiCheckBox2.MaxTextLength = 0;			// 縦幅は自動調整のまま
    /// .
    /// .
    /// </para>
    /// </example>
    [Serializable]
    [ToolboxBitmap( typeof( CheckBox ) )]
    public class TormetoMultiCheckBox : UserControl, ILabeledLine, IAutoTopMargin
    {
        #region 列挙型

        /// <summary>
        /// Item コレクション を表すクラスです。
        /// </summary>
        [Serializable]
        public class ItemCollection : System.Collections.CollectionBase
        {
            #region フィールド
            /// <summary>
            /// CheckBox の List項目値の型。
            /// </summary>
            private System.TypeCode m_ItemDataType = System.TypeCode.Int32;
            /// <summary>
            /// ItemUpdate のEventHandler
            /// </summary>
            private System.EventHandler m_ItemUpdate;
            #endregion

            #region プロパティ

            /// <summary>
            /// CheckBox の項目値の型を取得または設定します。
            /// </summary>
            /// <returns>項目値の型。</returns>
            public TypeCode ItemType
            {
                // Read only by OnInsert when an item is added, so changing it later does not
                // convert the Tags of items already in the list.
                get { return m_ItemDataType; }
                set { m_ItemDataType = value; }
            }
          
            #endregion

            #region イベント

            /// <summary>
            /// リストが変更された場合に発生します。
            /// </summary>
            [Description("リストが変更された場合に発生するイベントです。")]
            [Category("PCAデータ")]
            public event System.EventHandler ItemUpdate
            {
                // Handlers are combined into m_ItemUpdate, which OnItemUpdate invokes with this
                // collection as sender; the owning control subscribes in its constructor so every
                // list change reaches its rebuild.
                add { m_ItemUpdate += value; }
                remove { m_ItemUpdate -= value; }
            }
            #endregion

            #region メソッド

            /// <summary>
            /// PCA風マルチチェックボックスのアイテムを追加します。
            /// </summary>
            /// <param name="obj">アイテムを表すオブジェクト。</param>
            /// <returns></returns>
            public int Add( TormetoMultiCheckBox.Item obj )
            {
                // If the string Tag cannot be converted to ItemType (for example "abc" with
                // Int32), Convert.ChangeType throws here, before any handler is attached or the
                // item is stored, so the list is left unchanged.
                this.OnInsert( InnerList.Count, obj );
                // Item のプロパティ値が変更されたときのハンドラを追加。
                obj.TextChanged += new System.EventHandler( Item_TextChanged );
                // Handlers are attached on every call, so adding the same Item object twice
                // subscribes twice and one later text change then raises ItemUpdate twice.
                obj.TextLengthChanged += new System.EventHandler( Item_TextLengthChanged );

                // InnerList.Add bypasses CollectionBase's OnInsert and OnInsertComplete, so
                // OnInsert is run above for the string-to-ItemType conversion and ItemUpdate is
                // raised here.
                int new_list_count = InnerList.Add( obj );
                // Raised only after the item is stored, so the owner's rebuild that runs through
                // ItemUpdate already sees the new count.
                this.RaiseItemUpdate();

                // InnerList.Add returns the zero-based position of the new entry, so the first Add
                // returns 0 and the third returns 2.
                return new_list_count;
            }

            /// <summary>
            /// PCA風マルチチェックボックスのアイテムを追加します。
            /// </summary>
            /// <param name="value">項目値。</param>
            /// <param name="text">項目テキスト。</param>
            /// <returns></returns>
            public int Add( object value, string text )
            {
                // The two-argument constructor sets TextLength 0 and an empty Label, so the box
                // width is later measured from the text rather than fixed.
                TormetoMultiCheckBox.Item Item = new TormetoMultiCheckBox.Item( value, text );
                this.OnInsert( InnerList.Count, Item );
                
                // Item のプロパティ値が変更されたときのハンドラを追加。
                Item.TextChanged += new System.EventHandler( Item_TextChanged );
                Item.TextLengthChanged += new System.EventHandler( Item_TextLengthChanged );
                
                // As in Add(Item), OnInsert is run above, so a string value becomes ItemType.
                int new_list_count = InnerList.Add( Item );
                // Each Add raises ItemUpdate once, so filling the list with n items runs the
                // owner's full rebuild n times.
                this.RaiseItemUpdate();

                return new_list_count;
            }
            
            
            /// <summary>
            /// 指定したindexのItemを取得します。
            /// </summary>
            /// <param name="index"></param>
            /// <returns>Item</returns>
            public TormetoMultiCheckBox.Item this[ int index ]
            {
                // Assigning through this indexer writes InnerList directly: no Tag conversion, no
                // handler subscription and no ItemUpdate, so the caller must refresh the owner, as
                // the SelectedItems setter does after its loop.
                set { this.InnerList[ index ] = value; }
                // An index outside 0 to Count-1 throws ArgumentOutOfRangeException from the inner
                // ArrayList.
                get { return ( Item )this.InnerList[ index ]; }
            }

            /// <summary>
            /// Cb_ValueList に対する項目名称(表示名)を取得します。
            /// </summary>
            /// <param name="value">項目値</param>
            /// <returns>項目名称(表示名)</returns>
            public string GetText( object value )
            {
                foreach( TormetoMultiCheckBox.Item Item in this.InnerList )
                {
                    // Values are compared by their string forms, so an int 1 matches a Tag of 1 or
                    // "1"; with duplicate Tags the first item in list order wins. A null value or
                    // a null Tag throws NullReferenceException here.
                    if( Item.Tag.ToString().Equals( value.ToString() ) )
                    {
                        return Item.Text;
                    }
                }
                // An unmatched value gives an empty string, not null.
                return "";
            }
        
            /// <summary>
            /// Cb_ValueList に対する値を取得します。
            /// </summary>
            /// <param name="text">項目名称名(表示名)</param>
            /// <returns>値</returns>
            public object GetTag( string text )
            {
                foreach( TormetoMultiCheckBox.Item Item in this.InnerList )
                {
                    // string.Equals is an exact, case-sensitive ordinal comparison; with duplicate
                    // texts the first item in list order wins.
                    if( Item.Text.Equals( text ) )
                    {
                        return Item.Tag;
                    }
                }
                // null is returned when no text matches, which callers cannot tell apart from an
                // item whose Tag is null.
                return null;
            }

            /// <summary>
            /// 新しい要素を追加する直前に行う処理。
            /// </summary>
            /// <param name="index">インデックス。</param>
            /// <param name="value">値。</param>
            protected override void OnInsert( int index, object value )
            {
                // 値の型が指定されたアイテムデータ型と一致していない場合は変換する。
                if( ((Item)value).Tag != null
                    && ((Item)value).Tag.GetType() == typeof(string) )
                {
                    ((Item)value).Tag = Convert.ChangeType( ((Item)value).Tag, m_ItemDataType );
                }
            }

            /// <summary>
            /// コレクション内に新しい要素を挿入した直後に行う処理。
            /// </summary>
            /// <param name="index">添え字。</param>
            /// <param name="value">値。</param>
            protected override void OnInsertComplete( int index, object value )
            {
                // Reached for inserts made through the IList interface of CollectionBase, as
                // GetShowItemListAndCbList does; the typed Add methods write InnerList and raise
                // the event themselves.
                this.RaiseItemUpdate();
            }


            /// <summary>
            /// コレクションから要素を削除した直後の処理。
            /// </summary>
            /// <param name="index">添え字。</param>
            /// <param name="value">値。</param>
            protected override void OnRemoveComplete( int index, object value )
            {
                // Handlers attached by Add stay on a removed Item, so a later text change on that
                // Item still raises ItemUpdate on this collection.
                this.RaiseItemUpdate();
            }

        
            /// <summary>
            /// コレクション内のすべての要素をクリアした直後に行う処理。
            /// </summary>
            protected override void OnClearComplete()
            {
                // Raised once after every item is gone, so the owner disposes all its boxes in a
                // single rebuild.
                this.RaiseItemUpdate();
            }

            /// <summary>
            /// リスト項目更新イベントを発行する。
            /// </summary>
            private void RaiseItemUpdate()
            {
                // Handlers get a plain EventArgs with no detail of what changed and must re-read
                // the whole list.
                this.OnItemUpdate( new EventArgs() );
            }

            /// <summary>
            /// リスト項目更新イベントを発行する。
            /// </summary>
            /// <param name="e">イベント発行元オブジェクト</param>
            /// <remarks>
            /// .NET Framework ガイドラインに沿った命名規約
            /// http://support.microsoft.com/kb/311112/ja
            /// </remarks>
            protected virtual void OnItemUpdate( System.EventArgs e )
            {
                // With no subscribers nothing is raised, which is the case for the temporary
                // collection built in GetShowItemListAndCbList.
                if( m_ItemUpdate != null )
                {
                    m_ItemUpdate( this, e );
                }
            }

            #endregion

            #region イベント

            /// <summary>
            /// 項目のテキストつのサイズが変更された時に発生するイベントです。
            /// </summary>
            /// <param name="sender">イベントハンドラ。</param>
            /// <param name="e">イベント引数。</param>
            private void Item_TextLengthChanged( object sender, System.EventArgs e )
            {
                // A width change and a text change both funnel into ItemUpdate, so either triggers
                // the same full rebuild as adding an item.
                this.OnItemUpdate( e );
            }
            
            /// <summary>
            /// 項目が変更された時に発生するイベントです。
            /// </summary>
            /// <param name="sender">イベントハンドラ。</param>
            /// <param name="e">イベント引数。</param>
            private void Item_TextChanged( object sender, System.EventArgs e )
            {
                // The EventArgs created by the Item is passed on unchanged.
                this.OnItemUpdate( e );
            }

            #endregion

        }

        /// <summary>
        /// 選択項目を表すクラスです。
        /// </summary>
        [TypeConverter( typeof( TormetoMultiCheckBox.ItemConverterTormetoMultiCheckBox ) )]
        [Serializable]
        public class Item
        {
            #region フィールド

            /// <summary>
            /// 選択項目の名称です。
            /// </summary>
            private string m_Label = "";

            /// <summary>
            /// 選択項目のテキストです。
            /// </summary>
            private string m_Text = "";
            /// <summary>
            /// 選択項目の値です。
            /// </summary>
            private object m_Tag = "0";
            /// <summary>
            /// チェックボックスの幅 を文字数(半角ベース)で設定
            /// </summary>
            private int m_TextLength;
            /// <summary>
            /// コントロールの幅を格納する。
            /// </summary>
            private int m_Width;

            #endregion

            #region イベント
            /// <summary>
            /// 選択項目のテキストが変更されたときに発行されます。
            /// </summary>
            internal event System.EventHandler TextChanged;
            
            /// <summary>
            /// 選択項目のテキストのサイズが変更されたときに発行されます。
            /// </summary>
            internal event System.EventHandler TextLengthChanged;
           
            #endregion

            #region コンストラクタ
            /// <summary>
            /// 選択項目を直接指定しないコンストラクタです。
            /// </summary>
            public Item(){}

            /// <summary>
            /// 値とテキストを指定して選択項目を生成するコンストラクタです。
            /// </summary>
            /// <param name="value">項目値。</param>
            /// <param name="text">表示テキスト。</param>
            public Item( object value, string text ) : this( value, text, 0, string.Empty ) { }

            /// <summary>
            /// 値・テキスト・テキストの長さを指定して 選択項目を生成するコンストラクタです。
            /// </summary>
            /// <param name="value">項目値。</param>
            /// <param name="text">表示テキスト。</param>
            /// <param name="textLength">項目表示枠の長さ。</param>
            public Item( object value, string text, int textLength ) : this( value, text, textLength, string.Empty ) { }

            /// <summary>
            /// 値・テキスト・テキストの長さ・ラベル名を指定して 選択項目を生成するコンストラクタです。
            /// </summary>
            /// <param name="value">項目値。</param>
            /// <param name="text">項目名表示テキスト。</param>
            /// <param name="textLength">項目表示枠の長さ。</param>
            /// <param name="label">項目名。</param>
            public Item( object value, string text, int textLength, string label )
            {
				m_Text = text;
				// The value is stored as given; conversion to the collection's ItemType happens
				// only when the item is inserted.
				m_Tag = value;
				// Assigned through the property so that a negative length throws here; no
				// TextLengthChanged handler can be attached yet, so nothing is raised.
				this.TextLength = textLength;
				m_Label = label;
            }

            #endregion

            #region プロパティ

            /// <summary>
            /// 選択項目の名称を取得または設定します。
            /// </summary>
            [Description( "選択項目の名称を取得または設定します。" )]
            [Category( "PCAその他" )]
            public string Label
            {
                get { return m_Label; }
                set { m_Label = value; }
            }

            /// <summary>
            /// 選択項目の表示テキストを取得または設定します。
            /// </summary>
            [Description( "選択項目の表示テキストを取得または設定します。" )]
            [Category( "PCAその他" )]
            public string Text
            {
                get { return m_Text; }
                set
                {
                    // Only a real change raises TextChanged, so assigning the same text again
                    // causes no rebuild of the owner.
                    if( m_Text != value )
                    {
                        m_Text = value;

                        //Inherit のOnChangeを発行
                        if( this.TextChanged != null )
                        {
                            // TextChanged is internal and subscribed by ItemCollection.Add, so an
                            // Item not yet added to a collection raises it to nobody.
                            this.TextChanged( this, new System.EventArgs() );
                        }
                    }
                }
            }

            /// <summary>
            /// 選択項目の値を取得または設定します。
            /// </summary>
            [Description( "選択項目の値を取得または設定します。" )]
            [Category( "PCAその他" )]
            public string Tag_
            {
                get
                {
                    // Formats the Tag with the current culture; Convert.ToString returns an empty
                    // string for a null Tag.
                    return Convert.ToString( m_Tag, CultureInfo.CurrentCulture );
                }
                set
                {
                    // Keeps the current Tag's type: with an int Tag, setting "12" stores the int
                    // 12, and a non-numeric string throws FormatException. A null or
                    // non-convertible Tag is replaced by the raw string.
                    if( m_Tag != null && m_Tag is IConvertible )
                    {
                        m_Tag = Convert.ChangeType( value, m_Tag.GetType() );
                    }
                    else
                    {
                        m_Tag = value;
                    }
                }
            }

            /// <summary>
            /// 選択項目の値を取得または設定します。
            /// </summary>
            [Browsable( false )]
            [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
            public object Tag
            {
                // Unlike Tag_, this setter stores any object without conversion; it is hidden from
                // the property grid and from designer serialization, so Tag_ is what the designer
                // shows and the converter reads.
                get { return m_Tag; }
                set { m_Tag = value; }
            }

            /// <summary>
            /// チェックボックスの幅 を文字数(半角ベース)で設定
            /// </summary>
            /// <value>表板枠の長さ。</value>
            [DefaultValue( 0 )]
            [Category( "PCAその他" )]
            [Description( "チェックボックスの幅の文字数(半角ベース)" )]
            public int TextLength
            {
                get { return m_TextLength; }
                set
                {
                    // Negative widths throw; 0 means MeasuredCheckBox measures the box from its
                    // text.
                    if( value < 0 )
                    {
                        throw new TormetoArgumentException();
                    }

                    // An unchanged value raises nothing, so no rebuild runs.
                    if( m_TextLength != value )
                    {
                        m_TextLength = value;

                        //テキストのサイズが変わったのでイベントを発行
                        if( this.TextLengthChanged != null )
                        {
                            this.TextLengthChanged( this, new System.EventArgs() );
                        }
                    }
                }
            }

            /// <summary>
            /// コントロールの幅を取得または設定する。
            /// </summary>
            /// <value>項目の幅。</value>
            internal int Width
            {
                // Pixel width written by MeasuredCheckBox and read by the column calculations and
                // LayoutCheckBox; it is not a character count.
                get { return m_Width; }
                set { m_Width = value; }
            }
            #endregion
        }

        /// <summary>
        /// Item 構造体を変換するためのクラスです。
        /// </summary>
        internal class ItemConverterTormetoMultiCheckBox : ExpandableObjectConverter
        {
            /// <summary>
            /// CanConvertToプロパティ
            /// </summary>
            /// <param name="context">ITypeDescriptorContext オブジェクトです。</param>
            /// <param name="destinationType">変換後の型を指す Type です。</param>
            /// <returns>context から destinationType への変換が可能であれば true、変換が不可能であれば false。</returns>
            public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
            {
                // Both string and InstanceDescriptor are claimed so the designer can show an Item
                // as text and emit a constructor call for it.
                if( destinationType == typeof( string ) )
                {
                    return true;
                }
                if( destinationType == typeof( InstanceDescriptor ) )
                {
                    return true;
                }

                return base.CanConvertTo( context, destinationType );
            }

            /// <summary>
            /// ConvertToメソッド
            /// </summary>
            /// <param name="context">ITypeDescriptorContext オブジェクトです。</param>
            /// <param name="culture">CultureInfo オブジェクトです。null の場合は、カルチャーは現在のカルチャーから推定されます。</param>
            /// <param name="value">変換対象の値です。</param>
            /// <param name="destinationType">変換後の型を指す Type です。</param>
            /// <returns>後へ変換されたオブジェクト。</returns>
            /// <exception cref="TormetoArgumentException">value が数値<see langword="TypeCode.String"/>ではない場合</exception>
            public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType )
            {
                //型の判定
                if( value == null
                    || value.GetType().ToString() != typeof( TormetoMultiCheckBox.Item ).ToString() )
                {
                    // Anything that is not an Item, null included, goes to the base converter.
                    return base.ConvertTo( context, culture, value, destinationType );
                }

                // Properties are read by reflection; Tag_ returns the Tag as a current-culture
                // string, so the descriptor below carries a string Tag, and OnInsert converts it
                // back to ItemType when the recreated item is added through the collection.
                object m_Tag = value.GetType().GetProperty( "Tag_" ).GetValue( value, null );
                string Text = ( string )value.GetType().GetProperty( "Text" ).GetValue( value, null );
                int TextLength = ( int )value.GetType().GetProperty("TextLength").GetValue(value, null);
                string Label = ( string )value.GetType().GetProperty( "Label" ).GetValue( value, null );

                //Item生成
                if( destinationType == typeof( String ) )
                {
                    // Example: Label "", tag 1, text "A" and TextLength 0 give ",1,A,0".
                    return Label + "," + m_Tag + "," + Text + ","+TextLength.ToString();
                }

                if( destinationType == typeof( InstanceDescriptor ) )
                {
                    ConstructorInfo ctor = null;

                    //null のときは string として構造変更
                    if( m_Tag == null )
                    {
                        ctor = typeof( TormetoMultiCheckBox.Item ).GetConstructor(
                            new System.Type[] {
					                typeof(object),
					                typeof(string),
					                typeof(int),		//TextLength
					                typeof(string)
				                } );
                    }
                    else
                    {
                        ctor = typeof( TormetoMultiCheckBox.Item ).GetConstructor(
                            new System.Type[] {
                                    m_Tag.GetType(),
                                    typeof( string ),
                                    typeof(int),		//TextLength
                                    typeof( string )
                                } );
                    }

                    // If no constructor is found, control falls through to the base converter.
                    if( ctor != null )
                    {
                        if( m_Tag is IConvertible )
                        {
                            // Arguments follow the constructor order value, text, textLength,
                            // label, so the generated code recreates the item with all four
                            // properties.
                            return new InstanceDescriptor( ctor, new object[] { m_Tag, Text, TextLength, Label } );
                        }
                        else
                        {
                            // A Tag that is not IConvertible is rejected with an exception instead
                            // of being written.
                            throw new TormetoArgumentException( "value に 数値以外の不正な値が定義されています。" );
                        }

                    }
                }
                return base.ConvertTo( context, culture, value, destinationType );
            }
        }

        #endregion

        #region フィールド

        /// <summary>
        /// HelpButton の EventHandler
        /// </summary>
        private bool m_HelpEnabled;

        /// <summary>
        /// HelpButton
        /// </summary>
        private TormetoHelpButton m_HelpButton;

        /// <summary>
        /// IClientProcess
        /// </summary>
        private IClientProcess m_ClientProcess;

        private System.Windows.Forms.BorderStyle m_BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        private bool m_GroupBoxVisible = true;
        private bool m_LabeledLineVisible;
        /// <summary>
        /// Set by CheckVisible; when true the header check box exists and sits left of the caption
        /// label.
        /// </summary>
        private bool m_CheckVisible;
        /// <summary>
        /// Checked value kept while the header check box may not exist; CheckVisible copies it into
        /// a newly created header box only before the handle is created.
        /// </summary>
        private bool m_Cheked;
        private bool m_AutoMoveFocus = true;
        private bool m_AutoTextSize = true;		// 自動的にコントロールのサイズを調整するかどうか
        private bool m_AutoLayout = true;		// 自動的に配置するかどうか
        /// <summary>
        /// AutoXMargin, AutoYMargin and AutoLayout exclude each other: turning either margin flag
        /// on clears AutoLayout, and turning AutoLayout on clears both margin flags.
        /// </summary>
        private bool m_AutoXMargin = false;
        private bool m_AutoYMargin = false;
        /// <summary>
        /// true fills columns top to bottom (item i goes to column i / RowCount); false fills rows
        /// left to right (column i % ColumnCount).
        /// </summary>
        private bool m_Vertical = false;
        private bool m_UseMnemonic = true;
        /// <summary>
        /// Same values that SetGroupBoxVisible(true) writes; that method overwrites both margins
        /// whenever the group box visibility or labeled-line mode changes, discarding values set
        /// through XMargin and YMargin.
        /// </summary>
        private int m_XMargin = 12;
        private int m_YMargin = 6;
        private int m_YOffset = 5;			// ｙ方向の差分調整値

        private int m_FixRowCount = 0;		// 固定的な配置列の行数 = 0 なら自動
        private int m_FixColumnCount = 0;		// 固定的な配置行の列数 = 0 なら自動
        /// <summary>
        /// Cleared while many boxes are checked at once so SelectedValueChanged fires a single time
        /// at the end instead of once per box.
        /// </summary>
        private bool m_EventEnabled = true;

        /// <summary>
        /// One box per item, aligned by index with m_ItemList; each box's Name is its index as
        /// text, which GetValue parses back.
        /// </summary>
        private List<System.Windows.Forms.CheckBox> m_CbList;
        private TormetoMultiCheckBox.ItemCollection m_ItemList;
        /// <summary>
        /// Null until OnHandleCreated; RedrawControls, MeasuredCheckBox, SetColumnCountAndRowCount
        /// and LayoutCheckBox all return early while it is null.
        /// </summary>
        private ControlSizeUnit m_SizeUnit;

        /// <summary>
        /// Added to every measured item height in MeasuredCheckBox.
        /// </summary>
        private const int m_YTextMargin = 4;	// グループボックスのテキスト部分の高さ
        private int m_XOffset = 0;					// x方向の差分調整値
        private int m_MaxTextLength = 0;				// 幅を head_length 基準の文字数に固定値
        /// <summary>
        /// Written by SetColumnCountAndRowCount and again by LayoutCheckBox; both are 0 before the
        /// first layout.
        /// </summary>
        private int m_RowCount;				// 配置された行数
        private int m_ColumnCount;				// 配置された列数
        /// <summary>
        /// Set by MeasuredCheckBox; sizing and layout are skipped while either this or m_CbWidthMin
        /// is 0.
        /// </summary>
        private int m_CbWidthMax;                   // item 幅の最大値
        private int m_CbWidthMin;                   // item 幅の最小値
        private int m_CbHeight;                     // item 高さ
        private string m_HelpContentsId = string.Empty;
        private Color m_RightBackColor = SystemColors.Window;
        /// <summary>
        /// Effective only in labeled-line mode; the AutoTopMargin getter reports false otherwise
        /// while keeping this stored value.
        /// </summary>
        private bool m_AutoTopMargin = true;

        #endregion

        #region コンストラクタ
        /// <summary>
		/// TORMETO.Controls.TormetoMultiCheckBox クラスのインスタンスを初期化します。
		/// </summary>
		public TormetoMultiCheckBox( )
		{
            // InitializeComponent creates the tooltip and caption label; the group box and item
            // lists are created afterwards in this constructor.
            InitializeComponent();

            // ResizeRedraw repaints the whole control on resize, which OnPaint needs because it
            // fills and borders the area right of the label.
            SetStyle( ControlStyles.ResizeRedraw, true );
            SetStyle( ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true );

            // The base border stays None; the chosen BorderStyle is drawn by OnPaint around the
            // item area instead.
            base.BorderStyle = BorderStyle.None;
			base.Margin = new Padding();

			// The group box starts at the control's size; LayoutCheckBox later either stretches it
			// over the control or parks it off-screen.
			m_GroupBox = new TormetoGroupBox();
			this.Controls.Add( m_GroupBox );

			m_GroupBox.Size = this.Size;

			//ラベルの初期化
			m_lblText.BackColor = DefaultLabelStyle.BackColor;
			m_lblText.ForeColor = DefaultLabelStyle.ForeColor;
			m_lblText.BorderStyle = DefaultLabelStyle.BorderStyle;
			m_lblText.GradientMode = DefaultLabelStyle.GradientMode;
			m_lblText.TopAlign = false;

			m_CbList = new List<System.Windows.Forms.CheckBox>();
			m_ItemList = new TormetoMultiCheckBox.ItemCollection();

			// Subscribed before any item exists, so every later list or item change reaches
			// UpdateCheckBox.
			m_ItemList.ItemUpdate += new EventHandler( m_ItemList_ItemUpdate );
            // Set through the property so the stored color and box colors stay in step; no boxes
            // exist yet, so only the color is stored.
            this.RightBackColor = SystemColors.Window;

            // Enabling or disabling recolors the boxes, since a disabled control uses
            // SystemColors.Control behind the items in plain mode.
            this.EnabledChanged += new EventHandler( NecessaryToChangeChildControlsBackColor );
		}

        #endregion

        #region デストラクタ

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true。破棄されない場合は、false。</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && this.components != null )
            {
                // components holds the tooltip created in InitializeComponent.
                this.components.Dispose();
            }
            base.Dispose( disposing );
        }

        #endregion

        #region Designer generated code
        
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        // メモ：
        // 以下のプロシージャは Windows フォーム デザイナで必要です。
		// コード エディタを使って変更しないでください。
		private TormetoGroupBox m_GroupBox;
		private System.Windows.Forms.ToolTip toolTip1;
		private TormetoLabel m_lblText;		// ラベル枠非表示の場合のテキスト用ラベル
		
		/// <summary>
		/// 本コンポーネントの表示状態を設定するのコンポーネントです。
		/// </summary>
		private TormetoCheckBox m_CheckBox;
		
		/// <summary>
		/// Only the tooltip and caption label are built here; the group box, item boxes and header
		/// check box are created in code elsewhere in this class.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip( this.components );
            this.m_lblText = new TORMETO.Controls.TormetoLabel();
            this.SuspendLayout();
            // 
            // m_lblText
            // 
            this.m_lblText.AutoTextSize = false;
            this.m_lblText.Location = new System.Drawing.Point( 3, 9 );
            this.m_lblText.MaxTextLength = 20;
            this.m_lblText.Name = "m_lblText";
            this.m_lblText.Size = new System.Drawing.Size( 66, 20 );
            this.m_lblText.TabIndex = 0;
            this.m_lblText.UseDisabledColor = false;
            this.m_lblText.Click += new System.EventHandler( this.m_lblText_Click );
            // 
            // TormetoMultiCheckBox
            // 
            this.Controls.Add( this.m_lblText );
            this.Name = "TormetoMultiCheckBox";
            this.Size = new System.Drawing.Size( 160, 40 );
            this.ResumeLayout( false );
		}
		#endregion

        #region プロパティ

        /// <summary>
        /// テキストのフォントを取得または設定します。
        /// </summary>
        [Category( "PCA表示" )]
        [Description( "コントロールでテキストを表示するフォントです。" )]
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;

                // フォント設定前に MeasuredCheckBox を呼ぶと 0 になり予期せぬ動作になるため、
                // 先にフォントを設定し、その後に MeasuredCheckBox を呼んでいます。
                foreach( Control ctrl in GetAllControls( this ) )
                {
                    // GetAllControls is recursive, so boxes parented to the group box and the help
                    // button inside the label also get the font.
                    ctrl.Font = value;
                }

                this.MeasuredCheckBox();
                this.RedrawControls();
            }
        }
        
        /// <summary>
        /// 前景色を取得または設定します。
        /// </summary>
        [Category( "PCA表示" )]
        [Description( "テキストを表示するのに使用される、このコンポーネントの前景色です。" )]
        [DefaultValue( typeof( Color ), "ControlText" )]
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;

                foreach( Control ctrl in GetAllControls( this ) )
                {
                    // The caption label keeps the colors it took from DefaultLabelStyle in the
                    // constructor.
                    if( ctrl != m_lblText )
                    {
                        ctrl.ForeColor = value;
                    }                
                }

            }
        }

        /// <summary>
        /// フォーカスを持っているかどうかを取得します。
        /// </summary>
        public override bool Focused
        {
            get
            {
                // True when any descendant has focus, so the control counts as focused while one
                // of its boxes does.
                foreach( Control ctrl in GetAllControls( this ) )
                {
                    if( ctrl.Focused )
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// <see cref="ForeColor"/>プロパティの値をリソースへ保持するかどうかを示す値を返します。
        /// </summary>
        /// <returns>保持する場合は<see langword="true"/>、
        /// それ以外は<see langword="false"/>。</returns>
        protected bool ShouldSerializeForeColor()
        {
            // The designer writes ForeColor only when it differs from ControlText, matching its
            // DefaultValue.
            return !ForeColor.Equals( SystemColors.ControlText );
        }

        /// <summary>
        /// 背景色を取得または設定します。
        /// </summary>
        [Category( "PCA表示" )]
        [Description( "コンポーネントの背景色です。" )]
        [DefaultValue( typeof( Color ), "Control" )]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;

                foreach( Control ctrl in GetAllControls( this ) )
                {
                    if( ctrl != m_lblText )
                    {
                        ctrl.BackColor = value;
                    }
                }
                // After the blanket assignment the boxes are set again to MultiCheckBoxBackColor,
                // which in plain mode is RightBackColor rather than BackColor.
                SetChildControlsBackColor( this.MultiCheckBoxBackColor );
            }
        }

        /// <summary>
        /// <see cref="BackColor"/>プロパティの値をリソースへ保持するかどうかを示す値を返します。
        /// </summary>
        /// <returns>保持する場合は<see langword="true"/>、
        /// それ以外は<see langword="false"/>。</returns>
        protected bool ShouldSerializeBackColor()
        {
            return !BackColor.Equals( SystemColors.Control );
        }

		/// <summary>
		/// 境界線のスタイルを取得または設定します。
		/// </summary>

		[Category("PCA表示")]
		[DefaultValue(typeof(System.Windows.Forms.BorderStyle), "Fixed3D")]
		[Description("境界線のスタイルです。")]
		public System.Windows.Forms.BorderStyle BorderStyle
		{
			get { return m_BorderStyle; }
			set
			{
                // The base border is forced back to None each time; the chosen style only changes
                // what OnPaint draws.
                base.BorderStyle = BorderStyle.None;

				m_BorderStyle = value;
				this.SetChildControlsBackColor( this.MultiCheckBoxBackColor );
				// Invalidate so OnPaint redraws the border around the item area with the new
				// style.
				this.Invalidate();
			}
		}

        /// <summary>
        /// コントロールに関連付けられているコンテキスト メニューを取得または設定します。
        /// </summary>
        public override ContextMenu ContextMenu
        {
            get
            {
                return base.ContextMenu;
            }
            set
            {
                base.ContextMenu = value;
                // Applied to the current children; CreateCheckBox copies the menu onto boxes
                // created later.
                foreach( Control ctrl in GetAllControls( this ) )
                {
                    ctrl.ContextMenu = value;
                }
            }
        }

		/// <summary>
		/// Margin プロパティを取得、または設定します。
		/// </summary>
		/// <value>The margin.</value>
		[DefaultValue(typeof(Padding), "0,0,0,0")]
		new public Padding Margin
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
		/// CheckBox の項目の指定されたオブジェクトです。
		/// </summary>
		/// <value>特定の行インデックス。</value>
		[Browsable(false)]
        public int Count
		{
			get
			{
				// Counts items, including those whose boxes are hidden.
				return m_ItemList.Count;
			}
		}

		/// <summary>
		/// CheckBox を配置する行数を取得および設定します。
		/// </summary>
		/// <value>設定する配置列の行数。</value>
		[DefaultValue(typeof(int), "0")]
		[Category("PCA配置")]
		[Description("CheckBox を配置する行数を取得または設定します。（=0：表示高さで自動計算）")]
		public int FixRowCount
		{
			get
			{
				return m_FixRowCount;
			}
			set
			{
				m_FixRowCount = value;

				// Used only when Vertical is true; 0 means the row count is derived from the
				// control height.
				this.RedrawControls();
			}
		}

		/// <summary>
		/// CheckBox を配置して行数を取得します。
		/// </summary>


		[Browsable(false)]
		public int RowCount
		{
			get
			{
				// Result of the last layout calculation; 0 before the first layout.
				return m_RowCount;
			}
		}

		/// <summary>
		/// CheckBox を配置する列数を取得および設定します。
		/// </summary>
		/// <value>配置列数。</value>
		[DefaultValue(typeof(int), "0")]
		[Category("PCA配置")]
		[Description("CheckBox を配置する列数を取得または設定します。（=0：表示幅で自動計算）")]
		public int FixColumnCount
		{
			get
			{
				return m_FixColumnCount;
			}
			set
			{
				// Used only when Vertical is false; 0 means the column count is fitted to the
				// available width.
				m_FixColumnCount = value;
				this.RedrawControls();
			}
		}

		/// <summary>
		/// CheckBox を配置して列数を取得します。
		/// </summary>
		[Browsable(false)]
		public int ColumnCount
		{
			get
			{
				return m_ColumnCount;
			}
		}

		/// <summary>
		/// チェックボックスを囲むグループボックスを表示するかどうかを取得および設定します。
		/// </summary>
		/// <value>値が<c>true</c>の場合は表示、<c>false</c> の場合は表示しない。</value>
		[DefaultValue(typeof(bool), "true")]
        [Category( "PCA表示" )]
        [Description( "チェックボックスを囲むグループボックスを表示するかどうかです。" )]
		public bool GroupBoxVisible
		{
			get
			{
				return m_GroupBoxVisible;
			}
			set
			{
				m_GroupBoxVisible = value;

				// Showing the group box switches off labeled-line mode and the header check box,
				// which cannot be combined with it.
				if( m_GroupBoxVisible )
				{
					this.LabeledLineVisible = false;
					m_GroupBox.LabeledLineVisible = false;
					this.CheckVisible = false;
				}

				// Called for both true and false so the margins, the boxes' parent and the group
				// box visibility are updated either way.
				this.SetGroupBoxVisible( value );
			}
		}

		/// <summary>
		/// グループボックスの表示を設定します。
		/// </summary>
		/// <param name="visible">コントロールを表示する場合は <c>true</c>。それ以外の場合は <c>false</c>。</param>
		private void SetGroupBoxVisible( bool visible )
		{
			if( visible )
			{
				// Resets the margins, overwriting any XMargin or YMargin set earlier: 12 and 6
				// with a group box, 6 horizontally when labeled-line mode is on, and 15 and 0 with
				// no frame.
				m_XMargin = 12;
				m_YMargin = 6;

				if( m_LabeledLineVisible == true )
				{
					m_XMargin = 6;
				}
			}
			else
			{
				m_XMargin = 15;
				m_YMargin = 0;
			}

			if( m_ItemList != null && m_CbList != null )
			{
				if( visible )
				{
					//グループボックス表示
				
					foreach( System.Windows.Forms.CheckBox cbx in m_CbList )
					{
						//配置コントロールの親をグループボックス上に移す。
						this.Controls.Remove( cbx );
						// Boxes are moved into the group box so they draw inside its frame; in
						// plain mode they move back onto this control.
						m_GroupBox.Controls.Add( cbx );
					}
				}
				else
				{
					//グループボックス非表示
					foreach( System.Windows.Forms.CheckBox cbx in m_CbList )
					{
						//配置コントロールの親をコントロール上に置く
						m_GroupBox.Controls.Remove( cbx );
						this.Controls.Add( cbx );
					}

				}
			}

			this.RedrawControls();

            this.SetChildControlsBackColor( this.MultiCheckBoxBackColor );
			// Hiding the group box also disables it, and showing it enables it again.
			m_GroupBox.Visible = visible;
			m_GroupBox.Enabled = visible;
		}

		/// <summary>
		/// TormetoLabeledLine風に描画するかどうかを取得および設定します。
		/// </summary>
		[Category( "PCA表示" )]
		[Description( "TormetoLabeledLine風に描画するかどうかを取得および設定します。" )]
		[DefaultValue( typeof( bool ), "false" )]
		public bool LabeledLineVisible
		{
			get
			{
				return m_LabeledLineVisible;
			}
			set
			{
				// An unchanged value returns at once, avoiding a needless re-parenting and layout
				// pass.
				if( m_LabeledLineVisible == value )
				{
					return;
				}

				m_LabeledLineVisible = value;

				if( m_LabeledLineVisible == true )
				{
					// m_GroupBoxVisible is true only while SetGroupBoxVisible moves the boxes into
					// the group box and applies the labeled-line margins, then false again, so
					// this mode reuses the group box as the container while GroupBoxVisible
					// reports false.
					m_GroupBoxVisible = true;
					this.SetGroupBoxVisible( true );
					m_GroupBoxVisible = false;
					this.CheckVisible = false;
				}
				else if( m_GroupBoxVisible == false )
				{
					// Turning the line off without a group box goes through GroupBoxVisible =
					// false, which moves the boxes back onto this control and resets the
					// plain-mode margins.
					this.GroupBoxVisible = false;
				}

				// The group box takes the same flag and draws itself in line style while it is
				// true.
				m_GroupBox.LabeledLineVisible = value;

				if( m_SizeUnit != null )
				{
                    // The top margin is recomputed from the base height once the handle, and so
                    // m_SizeUnit, exists.
                    TormetoLabeledLine.SetTopMargin(this, m_SizeUnit.BaseHeight);
				}

				this.RedrawControls();
				this.Invalidate();
			}
		}

		/// <summary>
		/// 自動でTopマージン値を設定するかどうかを取得または設定します。
		/// </summary>
		/// <value><b>true</b>:自動でTopマージン値を設定する。<b>false</b>:自動でTopマージン値を設定しない。</value>
		/// <remarks>
		/// AutoTopMarginを有効にするには、LabeledLineVisibleプロパティにtrue
		///  ( グループ化された 1 本の線が垂直方向の中央部分に水平に描画された LabeledLine ) が必要です。
		///  プロパティ値がTrueのとき、LabeledLineテキストBaseline配置になるようにTopマージンを調整します。
		/// </remarks>
        [Category("PCA配置")]
        [Description("自動でTopマージン値を設定するかどうかを取得または設定します。")]
		[DefaultValue(typeof(bool), "true")]
		public bool AutoTopMargin
		{
			get
			{
				// Outside labeled-line mode this reports false, while the stored flag is kept for
				// when the mode is turned on.
				if (!this.LabeledLineVisible)
				{
					return false;
				}

				return m_AutoTopMargin;
			}
			set
			{
				if (m_AutoTopMargin == value)
				{
					return;
				}

				m_AutoTopMargin = value;

				if (m_SizeUnit != null)
				{
                    TormetoLabeledLine.SetTopMargin(this, m_SizeUnit.BaseHeight);
				}
			}
		}

		/// <summary>
		/// リターンキーの入力により自動的にフォーカスを移動するかどうかを取得および設定します。
		/// </summary>
		/// <value>値が<c>true</c>の場合は自動移動、<c>false</c> の場合は自動移動しない。</value>
		[DefaultValue(typeof(bool), "true")]
        [Category( "PCA動作" )]
        [Description( "リターンキーの入力により自動的にフォーカスを移動するかどうかを取得または設定します。" )]
		public bool AutoMoveFocus
		{
			get
			{
				return m_AutoMoveFocus;
			}
			set
			{
				m_AutoMoveFocus = value;
			}
		}

		/// <summary>
		/// コントロールのサイズを自動的に調整するかどうかを取得および設定します。
		/// </summary>
		/// <value>値が<c>true</c>の場合はサイズを自動的に調整、<c>false</c> の場合は自動的にサイズを調整しない。</value>
    [DefaultValue(typeof(bool), "true")]
        [Category( "PCA配置" )]
        [Description( "このコントロールのサイズを自動的に調整するかどうかを取得または設定します。" )]
		public bool AutoTextSize
		{
			get
			{
				return m_AutoTextSize;
			}
			set
			{
				// When true, RedrawControls first resizes the control to its computed size before
				// placing the boxes.
				m_AutoTextSize = value;

				this.RedrawControls();
			}
		}

		/// <summary>
		/// チェックボックスを自動配置するかどうかの値を取得および設定します。
		/// </summary>
		/// <value>値が<c>true</c>の場合は自動配置する、<c>false</c> の場合は自動配置しない。</value>
    [DefaultValue(typeof(bool), "true")]
        [Category( "PCA配置" )]
        [Description( "CheckBox を自動配置するかどうかの値を取得または設定します。（true:自動配置する、false:自動配置しない）" )]
		public bool AutoLayout
		{
			get
			{
				return m_AutoLayout;
			}
			set
			{
				m_AutoLayout = value;

				// Enabling AutoLayout clears both auto margin flags, so spacing is then driven by
				// spreading spare width and height.
				if( value == true )
				{
					m_AutoXMargin = false;
					m_AutoYMargin = false;
				}

				this.RedrawControls();
			}
		}

		/// <summary>
		/// チェックボックスの横マージンを自動で設定するかどうかを取得および設定します。
		/// </summary>
		/// <value>値が<c>true</c>の場合は横方向マージンを自動で設定する、<c>false</c> の場合は横方向マージンを自動で設定しない。</value>
    [DefaultValue(typeof(bool), "false")]
        [Category( "PCA配置" )]
        [Description( "CheckBox の横マージンを自動で設定するかどうかを設定します。マージンの値は現在設定しているフォントから計算されます。" )]
		public bool AutoXMargin
		{
			get
			{
				return m_AutoXMargin;
			}
			set
			{
				if( m_AutoXMargin != value )
				{
					m_AutoXMargin = value;

					if( value == true )
					{
						// Enabling the auto horizontal margin turns AutoLayout off, so spare width
						// is no longer spread between columns.
						m_AutoLayout = false;
					}

					this.RedrawControls();
				}
			}
		}

		/// <summary>
		/// チェックボックスの縦マージンを自動で設定するかどうかを取得および設定します。
		/// </summary>
		/// <value>値が<c>true</c>の場合は縦方向マージンを自動で設定する、<c>false</c> の場合は縦方向マージンを自動で設定しない。</value>
    [DefaultValue(typeof(bool), "false")]
        [Category( "PCA配置" )]
        [Description( "CheckBox の縦マージンを自動で設定するかどうかを設定します。マージンの値は現在設定しているフォントから計算されます。" )]
		public bool AutoYMargin
		{
			get
			{
				return m_AutoYMargin;
			}
			set
			{
				if( m_AutoYMargin != value )
				{
					m_AutoYMargin = value;

					if( value == true )
					{
						m_AutoLayout = false;
					}

					this.RedrawControls();
				}
			}
		}

		/// <summary>
		/// チェックボックス配置時の左右両端のマージンを取得および設定します。
		/// </summary>
		/// <value>設定するマージン値(pixel)。</value>
    [DefaultValue(typeof(int), "12")]
        [Category( "PCA配置" )]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description( "CheckBox 配置時の左右両端のマージンです。" )]
		public int XMargin
		{
			get
			{
				return m_XMargin;
			}
			set
			{
				// Not read while AutoXMargin is true, and overwritten by SetGroupBoxVisible when
				// the frame mode changes.
				m_XMargin = value;

				this.RedrawControls();
			}
		}

		/// <summary>
		/// チェックボックス配置時の上下両端のマージンを取得および設定します。
		/// </summary>
		/// <value>設定するマージン値(pixel)。</value>
    [DefaultValue(typeof(int), "6")]
        [Category( "PCA配置" )]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description( "CheckBox 配置時の上下両端のマージンです。" )]
		public int YMargin
		{
			get
			{
				return m_YMargin;
			}
			set
			{
				m_YMargin = value;

				this.RedrawControls();
			}
		}

		/// <summary>
		/// X方向のオフセット
		/// </summary>
    [DefaultValue(typeof(int), "0")]
        [Category( "PCA配置" )]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description( "CheckBox 配置時の横方向間隔です。" )]
		public int XOffset
		{
			get
			{
				return m_XOffset;
			}
			set
			{
				// Gap in pixels between columns; with AutoLayout the spare width is added on top
				// of it.
				m_XOffset = value;

				this.RedrawControls();
			}
		}

		/// <summary>
		/// Y方向のオフセット
		/// </summary>
    [DefaultValue(typeof(int), "5")]
        [Category( "PCA配置" )]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description( "CheckBox 配置時の縦方向間隔です。" )]
		public int YOffset
		{
			get
			{
				return m_YOffset;
			}
			set
			{
				// Gap between rows; in vertical mode it is also part of the formula that decides
				// how many rows fit.
				m_YOffset = value;
				this.RedrawControls();
			}
		}

		/// <summary>
		/// チェックボックスの縦方向優先配置をするかどうかを取得および設定します。
		/// </summary>
		/// <value>
		/// 値が<c>true</c>の場合は縦方向優先、<c>false</c> の場合は横方向を優先。
		/// (AutoLayout、FixRowCount、FixColumnCount プロパティの値により変更されます)
		/// 縦方向優先の場合、FixRowCount、FixColumnCount を指定の場合は無効になる。
		/// </value>
    [DefaultValue(typeof(bool), "false")]
        [Category( "PCA配置" )]
        [Description( "CheckBox の縦方向優先配置をするかどうかです。（true:縦方向優先、false:横方法優先" )]
		public bool Vertical
		{
			get
			{
				return m_Vertical;
			}
			set
			{
				m_Vertical = value;

				this.RedrawControls();
			}
		}

		/// <summary>
		/// CheckBox に含まれている項目のコレクションを表すオブジェクトを取得します。
		/// </summary>
		/// <value>含まれている<see cref="Item"/>の配列。</value>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[RefreshProperties( RefreshProperties.All )]
        [Category( "PCAデータ" )]
        [Description( "CheckBox に含まれている項目のコレクションを表すオブジェクトを取得します。" )]
		public TormetoMultiCheckBox.ItemCollection ItemList
		{
			get
			{
				// The same collection instance for the control's lifetime; the designer serializes
				// its contents.
				return m_ItemList;
			}
		}

		/// <summary>
		/// CheckBox の項目値の型を取得または設定します。
		/// </summary>
    [DefaultValue(typeof(TypeCode), "Int32")]
        [Category( "PCAデータ" )]
        [Description( "CheckBox の項目値の型を取得または設定します。" )]
		public TypeCode ItemType
		{
			get
			{
				return m_ItemList.ItemType;
			}
			set
			{
				// Affects only items added afterwards, since Tags are converted at insertion.
				m_ItemList.ItemType = value;
			}
		}

		/// <summary>
		/// 選択されているアイテムの値を取得または設定します。
		/// </summary>
		/// <value>選択されているアイテムの値。</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object[] SelectedValues
		{
			get
			{
				return this.GetSelectedValues();
			}
			set
			{
				// Null and empty arrays clear every box through SetSelectedValues(null).
				if( value == null || value.Equals(System.DBNull.Value) || value.Length == 0 )
				{
					this.SetSelectedValues( null );
				}
				else
				{
					this.SetSelectedValues( value );
				}
			}
		}

		/// <summary>
		/// 現在選択されている CheckBox 項目を指定しているインデックスの配列を取得および設定します。
		/// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
		[RefreshProperties( RefreshProperties.All )]
		[Browsable(false)]
		[Description("現在選択されている CheckBox 項目を指定しているインデックスの配列を取得または設定します。")]
		public int[] SelectedIndices
		{
			get
			{
				// Returns null, not an empty array, when there are no boxes; with boxes but none
				// checked it returns an empty array.
				if( m_CbList.Count == 0 )
				{
					return null;
				}

				System.Collections.ArrayList Values = new System.Collections.ArrayList();

				for( Int32 i = 0; i < m_CbList.Count; i++ )
				{
					if( m_CbList[ i ].Checked )
					{
						Values.Add( i );
					}
				}

				// Indices are in ascending order: boxes 0 and 2 checked give {0, 2}.
				return ( int[] )Values.ToArray( typeof( int ) );
			}
			set
			{
				// Clearing raises SelectedValueChanged once, and each box checked below raises it
				// again because m_EventEnabled stays true here.
				this.ClearSelected();

				if( value != null && value.Length != 0 )
				{
					// Array.Sort reorders the caller's array in place; indices outside the box
					// range simply match nothing.
					Array.Sort( value );
					for( int i = 0; i < m_CbList.Count; i++ )
					{
						for( int j = 0; j < value.Length; j++ )
						{
							if( i == value[ j ] )
							{
								m_CbList[ i ].Checked = true;
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// 現在選択されている CheckBox 項目に対応する Item の配列を取得または設定します。
		/// </summary>
		/// <value>選択された項目を含む<see cref="Item"/>。</value>
		[RefreshProperties( RefreshProperties.All )]
		[Browsable(false)]
		[Description("現在選択されている CheckBox 項目に対応する Item の配列を取得または設定します。")]
		public Item[] SelectedItems
		{
			get
			{
				System.Collections.ArrayList Values = new System.Collections.ArrayList();
			
				for( Int32 j = 0; j < m_ItemList.Count; j++ )
				{
					// SelectedIndices is rebuilt on every access in this loop; the resulting items
					// come out in list order.
					for( Int32 i = 0; i < this.SelectedIndices.Length; i++ )
					{
						if( j == this.SelectedIndices[ i ] )
						{
							Values.Add( m_ItemList[ j ] );

							break;
						}
					}
				}
			
				return ( Item[] )Values.ToArray( typeof( Item ) );
			}
			set
			{
				// value[i] replaces the item at the i-th checked position, so value needs at least
				// one entry per checked box. The indexer raises no ItemUpdate, so the boxes,
				// widths and layout are redone by the calls after the loop.
				for( Int32 j = 0; j < m_ItemList.Count; j++ )
				{
					for( Int32 i = 0; i < this.SelectedIndices.Length; i++ )
					{
						if( j == this.SelectedIndices[ i ] )
						{
							m_ItemList[ j ] = value[ i ];
							break;
						}

					}
				}
				
                // The rebuild runs after all replacements so the boxes take the new items' texts
                // and widths.
                this.CreateCheckBox();
                this.MeasuredCheckBox();
				this.RedrawControls();
			}
		}

		/// <summary>
		/// コントロールに表示する ToolTip Text を設定します。
		/// </summary>
		/// <value>ToolTipに関連付けられているオブジェクト。</value>
		[DefaultValue( typeof( string ), "" )]
		[Category("PCA表示")]
		[Description("コントロールに表示する ToolTip Text を設定します。")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string ToolTip
		{
			get
			{
				// Returns the tip set on this control itself, not on its children.
				return toolTip1.GetToolTip( this );
			}
			set
			{
				// The tip is put on this control and every current child; boxes created later do
				// not get it.
				if( value != null )
				{
					toolTip1.SetToolTip( this, value );
					foreach( Control ctrl in GetAllControls( this ) )
					{
						toolTip1.SetToolTip( ctrl, value );
					}
				}
				else
				{
					// Passing null clears every tip registered through toolTip1, on this control
					// and on its children.
					toolTip1.RemoveAll();
				}
			}
		}

		/// <summary>
		/// コントロールに関連付けられたテキストを取得または設定します。
		/// </summary>
		/// <value>コントロールに表示するテキスト。</value>
		/// <exception cref="TormetoArgumentException"><see langword="null"/>が指定された場合。</exception>
		[Category("PCA表示")]
		[Description("コントロールに関連付けられたテキストです。")]
		[DefaultValue( typeof( string ), "" )]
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
				// null throws; an empty string is accepted.
				if( value == null )
				{
					throw new TormetoArgumentException();
				}

				if( base.Text != value )
				{
					// The caption goes to both the group box title and the side label, so
					// switching between modes keeps it.
					base.Text = value;
					m_GroupBox.Text = value;
					m_lblText.Text = value;
				}
			}
		}

		/// <summary>
		/// ラベルに表示可能なテキスト文字数（半角ベース）
		/// </summary>
		/// <value>表示可能な文字数。</value>
        [DefaultValue(typeof(int), "20")]
        [Category( "PCA動作" )]
        [Description( "ラベルに表示可能なテキスト文字数（半角ベース）" )]
		public int MaxLabelLength
		{
			get
			{
				return m_lblText.MaxTextLength;
			}
			set
			{
				// Range is 0 to 128 half-width characters; anything outside throws.
				if( value < 0 || value > 128 )
				{
					throw new TormetoArgumentException();
				}

				if( m_lblText.MaxTextLength != value )
				{
					m_lblText.MaxTextLength = value;
					this.RedrawControls();
				}
			}
		}

		/// <summary>
		/// ラベルのテキストの配置を取得または設定します。
		/// </summary>
		/// <value>テキストを配置する場所。</value>
		/// <exception cref="InvalidEnumArgumentException">新しい値は ContentAlignment 値の 1 つではない場合。</exception>
    [DefaultValue(typeof(System.Drawing.ContentAlignment), "MiddleLeft")]
        [Category( "PCA表示" )]
        [Description( "ラベルのテキストの配置です。" )]
		public System.Drawing.ContentAlignment TextAlign
		{
			get
			{
				return m_lblText.TextAlign;
			}
			set
			{
				m_lblText.TextAlign = value;
			}
		}

		/// <summary>
		/// チェックボックスを表示するかどうか
		/// </summary>
		/// <value> <b>true</b>:表示。<b>false</b>:非表示。</value>
    [DefaultValue(typeof(bool), "false")]
        [Category( "PCA表示" )]
        [Description( "チェックボックスを表示するかどうか" )]
		public bool CheckVisible
		{
			get
			{
				return m_CheckVisible;
			}
			set
			{
				if( m_CheckVisible != value )
				{
					m_CheckVisible = value;

					// Turning the header check box on forces both frame modes off first, since the
					// box is drawn only beside the caption label.
					if( m_CheckVisible )
					{
						//グループボックスが表示ならチェックボックスは表示しない
						this.GroupBoxVisible = false;

						//ラベル付き横線表示ならチェックボックスは表示しない
						this.LabeledLineVisible = false;

						//コントロールのコレクションを一時的に中断する。
						this.SuspendLayout();

						//本コンポーネントの表示状態を設定するコンポーネントをインスタンス化する。
						this.m_CheckBox = new TormetoCheckBox();

						//インスタンス化 => コントロールの追加

						// m_CheckBox
						// 
						this.m_CheckBox.Location = new System.Drawing.Point(0, (this.Height - m_CheckBox.Height) / 2);
						this.m_CheckBox.MaxTextLength = 3;
						this.m_CheckBox.Name = "m_CheckBox";
						this.m_CheckBox.Size = new System.Drawing.Size(21, 20);
						this.m_CheckBox.TabIndex = 0;
						this.m_CheckBox.TabStop = false;
						this.m_CheckBox.Text = "";
						this.m_CheckBox.UseVisualStyleBackColor = true;
						// The header box's CheckedChanged is forwarded as this control's
						// CheckedChanged event.
						this.m_CheckBox.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);

						//ハンドル作成前に値が設定されている場合には値を反映させる
						if (!this.IsHandleCreated)
						{
							// Only before the handle exists is the stored value copied in; a
							// header box created afterwards starts unchecked.
							m_CheckBox.Checked = m_Cheked;
						}

						//コントロールのコレクションにコンポーネントを追加する。
						this.Controls.Add(m_CheckBox);

						//レイアウト ロジックを再開する。
						this.ResumeLayout(false);
					}
					else if (m_CheckBox != null)
					{
						//通常表示の場合
						//本コンポーネントを非表示にする。

						//コントロールのコレクションを一時的に中断する。
						this.SuspendLayout();

						//コレクションコントロールから本コンポーネントを消去する。
						Controls.Remove(m_CheckBox);

						//本コンポーネントを解放する。
						m_CheckBox.Dispose();
						// Clearing the field makes Checked return false and stops layout from
						// reserving width for the header box.
						m_CheckBox = null;

						//レイアウト ロジックを再開する。
						this.ResumeLayout(false);
					}

					// Layout is redone so the label and items shift by the header box width, or
					// back.
					this.RedrawControls();
				}
			}
		}

		/// <summary>
		/// コンポーネントがチェックされた状態かどうかを示す値を取得または設定します。
		/// </summary>
		/// <value>コンポーネントの本コンポーネントの表示状態を設定するコンポーネント。</value>
		/// <returns>
		/// <b>true</b>が設定されている場合は、チェックされた状態です。
		/// <b>false</b>が設定されている場合は、非チェック状態で<b>false</b> が返されます。
		/// </returns>
        [DefaultValue(typeof(bool), "false")]
        [Category( "PCA表示" )]
        [Description( "コンポーネントがチェックされた状態かどうかを示します。" )]
		public bool Checked
		{
			get
			{
				//ライブラリをロードしていなくてもチェック状態を取れるようにする
				if (this.m_CheckBox == null)
				{
					return false;
				}

				return m_CheckBox.Checked;
			}
			set
			{
				//ライブラリをロードしていなくても状態を反映できるようにする
				m_Cheked = value;
				// The value is always stored, so a header box created later before the handle
				// exists can pick it up.
				if (this.m_CheckBox != null)
				{
					this.m_CheckBox.Checked = value;
				}
			}
		}

		/// <summary>
		/// <see cref="Checked"/>プロパティの値が変更されたときに発生します。
		/// </summary>
		[Category("TORMETO")]
		[Description("CheckedChangedプロパティが変更されるときに発生します。")]
		[Browsable(true)]
		public event System.EventHandler CheckedChanged;

		/// <summary>
		/// <see cref="TormetoCheckBox"/>の <see cref="CheckedChanged"/>イベントハンドラです。
		/// 本コンポーネントの <see cref="CheckedChanged"/>イベントを発生させます。
		/// </summary>
		/// <param name="sender">イベント発行オブジェクト。</param>
		/// <param name="e">イベント引数。</param>
		private void CheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// Raised only while the header box exists.
			if (this.m_CheckBox != null)
			{
				//親イベント起動
				if (this.CheckedChanged != null)
				{
					this.CheckedChanged.Invoke(this, e);
				}
			}
		}

		/// <summary>
		/// コントロール幅をTextLengthを基に算出した幅に固定(=0:自動調整)
		/// </summary>
		/// <value>チェックボックスの幅。</value>
    [DefaultValue(typeof(int), "0")]
        [Category( "PCA動作" )]
        [Description( "コントロール幅をTextLengthを基に算出した幅に固定(=0:自動調整)" )]
		public int MaxTextLength
		{
			set
			{
				// Negative values are ignored rather than rejected.
				if( value < 0 )
				{
					return;
				}

				// A nonzero value together with AutoTextSize fixes the item area width at
				// GetTextBoxWidth(MaxTextLength) and fits as many columns as possible into it.
				m_MaxTextLength = value;

				this.RedrawControls();
			}
			get
			{
				return m_MaxTextLength;
			}
		}

		/// <summary>
		/// グループボックス非表示時の右側の背景色を取得または設定します。
		/// </summary>
		[DefaultValue(typeof(Color), "Window")]
		[Category("PCA表示")]
        [Description("グループボックス非表示時の右側の背景色です。")]
		public Color RightBackColor
		{
			set
			{
				m_RightBackColor = value;
                // Only affects the boxes in plain mode, where MultiCheckBoxBackColor resolves to
                // this color; OnPaint uses it for the area right of the label.
                SetChildControlsBackColor( this.MultiCheckBoxBackColor );
				this.Invalidate();
			}
			get
			{
				return m_RightBackColor;
			}
		}

        /// <summary>
        /// ヘルプボタンを表示するかどうか設定します。
        /// </summary>
        [Category( "PCA表示" )]
        [Description( "ヘルプボタンを表示するかどうか設定します。" )]
        [DefaultValue( false )]
        public bool HelpEnabled
        {
            set
            {
                if( m_HelpEnabled != value )
                {
                    m_HelpEnabled = value;

                    // The help button is allowed only in plain label mode; with a group box or
                    // labeled line the flag is forced back to false, which is the case under the
                    // default GroupBoxVisible of true.
                    if( this.GroupBoxVisible || this.LabeledLineVisible )
                    {
                        m_HelpEnabled = false;
                    }

                    if( m_HelpEnabled )
                    {
                        if( m_HelpButton == null )
                        {
                            m_HelpButton = new TormetoHelpButton();
                        }

                        m_HelpButton.ContentsId = this.HelpContentsId;
                        m_HelpButton.ClientProcess = this.ClientProcess;

                        // The button is a child of the caption label and is positioned at its
                        // right edge by UpdateHelpButtonLayout.
                        m_lblText.Controls.Add( m_HelpButton );

                        this.UpdateHelpButtonLayout();
                    }
                    else
                    {
                        if( m_HelpButton != null )
                        {
                            m_lblText.Controls.Remove( m_HelpButton );
                            // The button is disposed and rebuilt on the next enable, taking the
                            // current HelpContentsId and ClientProcess then.
                            m_HelpButton.Dispose();
                            m_HelpButton = null;
                        }
                    }
                }
            }
            get
            {
                return m_HelpEnabled;
            }
        }

        /// <summary>
        /// ヘルプコンテンツのIdを取得または設定します。
        /// </summary>
        [Category( "PCA表示" )]
        [Description( "ヘルプコンテンツのIdを設定します。" )]
        [DefaultValue( "" )]
        public string HelpContentsId
        {
            set
            {
                m_HelpContentsId = value;

                // Pushed to an existing button; a button created later reads the stored id.
                if( m_HelpButton != null )
                {
                    m_HelpButton.ContentsId = m_HelpContentsId;
                }
            }
            get
            {
                return m_HelpContentsId;
            }
        }

        /// <summary>
        /// connection to client
        /// </summary>
        [Browsable( false )]
        public IClientProcess ClientProcess
        {
            set
            {
                m_ClientProcess = value;

                // Pushed to an existing button; a button created later reads the stored value.
                if( m_HelpButton != null )
                {
                    m_HelpButton.ClientProcess = m_ClientProcess;
                }
            }
            get
            {
                return m_ClientProcess;
            }
        }

        /// <summary>
        /// 前にアンパサンドが付いている最初の文字をコントロールのニーモニック キーとして使用するかどうかを示す値を取得または設定します。
        /// </summary>
        /// <value>初期設定値は<b>true</b>。</value>
        /// <remarks>
        /// このプロパティに<b>true</b>が設定されている場合は、前にアンパサンドが付いている次の文字をコントロールのニーモニック キーとして使用します。
        /// このプロパティに<b>false</b>が設定されている場合は、前にアンパサンドが付いているすべての文字がそのまま表示されます。
        /// </remarks>
        [Category( "PCA表示" )]
        [DefaultValue( true )]
        [Description( "前にアンパサンドが付いている最初の文字をコントロールのニーモニック キーとして使用するかどうかを示す値を取得または設定します。" )]
        public bool UseMnemonic
        {
            set
            {
                m_UseMnemonic = value;
                // Runs the full rebuild, because mnemonic handling changes both the shown text and
                // the measured widths.
                this.UpdateCheckBox();
            }
            get
            {
                return m_UseMnemonic;
            }
        }

		#endregion


		#region 外部からの呼び出し用、および非公開プロパティ＆関数

		/// <summary>
		/// チェックボックスの横境界線の文字数を取得します。
		/// </summary>
		/// <value>チェックボックスの横境界線の文字数を計算した値<c>Int32</c></value>
		private int CheckBoxXMargin
		{
			get
			{
				// With AutoXMargin: 3/5 of ControlHeight in group box mode (ControlHeight 20 gives
				// 12), BaseWidth in labeled-line mode, 15 otherwise, and 0 before the handle
				// exists.
				if( this.AutoXMargin )
				{
					int amount = 0;
					if( m_SizeUnit != null )
					{
						if( m_GroupBoxVisible )
						{
							amount = m_SizeUnit.ControlHeight * 3 / 5;
						}
						else if( m_LabeledLineVisible )
						{
							amount = m_SizeUnit.BaseWidth;
						}
						else
						{
							amount = 15;
						}
					}
					return amount;
				}
				else
				{
					return m_XMargin;
				}
			}
		}

		/// <summary>
		/// チェックボックスの縦境界線の文字数を取得します。
		/// </summary>
		/// <value>チェックボックスの縦境界線の文字数を計算した値<c>Int32</c></value>
		private int CheckBoxYMargin
		{
			get
			{
				if( this.AutoYMargin )
				{
					int amount = 0;

					if( m_SizeUnit != null )
					{
						// With AutoYMargin: BaseWidth in either frame mode, 0 without a frame or
						// before the handle exists.
						if( m_GroupBoxVisible || m_LabeledLineVisible )
						{
							amount = m_SizeUnit.BaseWidth;
						}
						else
						{
							amount = 0;
						}
					}

					return amount;
				}
				else
				{
					return m_YMargin;
				}
			}
		}

		/// <summary>
		/// コントロールを全て取得します。
		/// </summary>
		/// <param name="top">指定するコントロール。</param>
		/// <returns>取得したコントロール。</returns>
		private Control[] GetAllControls( Control top )
		{
			System.Collections.ArrayList ctrlList = new System.Collections.ArrayList();

			foreach( Control ctrl in top.Controls )
			{
				ctrlList.Add( ctrl );
				// Depth-first: each child is followed by all its descendants, so boxes inside the
				// group box and the help button inside the label are included.
				ctrlList.AddRange(GetAllControls( ctrl ));
			}

			return ( Control[] )ctrlList.ToArray( typeof( Control ) );
		}
		#endregion

        #region イベント処理

        /// <summary>
        /// ハンドル作成時に行われる処理
        /// </summary>
        /// <param name="e">Eventargs</param>
        protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated( e );

			// Layout first becomes possible here, because every measuring and layout method
			// returns while m_SizeUnit is null.
			m_SizeUnit = new ControlSizeUnit( this );

			// The boxes are synced with the items again, then measured and laid out for the first
			// time, in that order, since measuring needs the boxes and layout needs the widths.
			this.CreateCheckBox();

			this.MeasuredCheckBox();
			this.RedrawControls();
		}

		/// <summary>
		/// コントロールのサイズが変更された時に行われる処理
		/// </summary>
		/// <param name="e">Eventargs</param>
		protected override void OnResize( EventArgs e )
		{
			base.OnResize( e );

			// RedrawControls may set Size itself, which re-enters OnResize once with the final
			// size.
			this.RedrawControls();
		}


		/// <summary>
		/// オンロードの処理
		/// </summary>
		/// <param name="e">Eventargs</param>
		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );

			// Layout runs again once the control is loaded.
			RedrawControls();
		}

		/// <summary>
		/// フォントが変更された時に行われる処理
		/// </summary>
		/// <param name="e">Eventargs</param>
		protected override void OnFontChanged( EventArgs e )
		{
			base.OnFontChanged( e );

			//チェックボックスのフォントを変更する
			foreach( CheckBox cbx in m_CbList )
			{
				// The boxes take the new font before re-measuring, since their widths depend on
				// it.
				cbx.Font = this.Font;
			}

			//チェックボックスのサイズを計算する
			this.MeasuredCheckBox();

			//コントロールを再配置する
			this.RedrawControls();
		}


		//--------------------
		//レイアウト計算
		//--------------------

		/// <summary>
		/// コントロールを再配置します。
		/// </summary>
		private void RedrawControls()
		{
			// Nothing can be measured before the handle exists.
			if( m_SizeUnit == null )
			{
				return;
			}

			int height;
			Size size;

			if( this.AutoTextSize )
			{
				size = this.MeasuredControl();

				// When the computed size differs, Size is set and the method returns: the resize
				// raises OnResize, which calls this method again and reaches LayoutCheckBox with
				// the new size.
				if( this.Size != size )
				{
					this.Size = size;

					return;
				}
			}

			//コントロールの表示領域サイズが小さい場合は調整する

			height = this.ClientRectangle.Height;

			// A client height under 16 is raised to 16 and layout is left to the call triggered by
			// that resize.
			if( height < 16 )
			{
				height = 16;

				//最小サイズ強制変更
				this.SetClientSizeCore( this.ClientRectangle.Width, height );

				return;
			}

			this.LayoutCheckBox();
		}

		/// <summary>
		/// オーバーライド
		/// Enterキーによるフォーカス移動
		/// </summary>
		protected override bool ProcessDialogKey( Keys keyData )
		{
			if( this.AutoMoveFocus )
			{
				if( keyData == Keys.Return
					|| keyData == ( Keys.Shift | Keys.Enter ) )
				{
                    //Enterを無効にしてTabキーに変更する。

                    //keyDataが(Return or Shift+Return)なので
                    //Returnを消して(~Returnを適用し)、
                    //Tabを設定にしました。
                    //
                    //Enterを無効にして欲しい場合は
                    //AutoMoveフォーカスをfalseにしてください
					const Int32 returnDisable = ~( int )Keys.Return;

					// Example: Return becomes Tab and Shift+Return becomes Shift+Tab, so the
					// dialog moves focus forward or backward.
					keyData &= ( Keys )returnDisable;

					keyData |= Keys.Tab;
				}
			}

			return base.ProcessDialogKey( keyData );
		}

		/// <summary>
		/// Cb_ValueList に対する List CheckBox（Cb_Value_?）を取得します。
		/// </summary>
		/// <param name="index">項目インデックス</param>
		/// <returns>CheckBox（Cb_Value_?）</returns>
		private System.Windows.Forms.CheckBox GetCheckBox( int index )
		{
            // null is returned only if the lists are missing; an index outside the boxes throws.
            if( m_CbList == null || m_ItemList == null )
            {
                return null;
            }

            if (index < 0 || m_CbList.Count <= index)
			{
				throw new TormetoArgumentException( "index に 不正な値が定義されています。" );
			}

			return m_CbList[ index ];
		}

		/// <summary>
		/// Cb_ValueList に対する List CheckBox（Cb_Value_?） の活性状態を取得します。
		/// </summary>
		/// <param name="index">項目インデックス</param>
		/// <returns>CheckBox（Cb_Value_?）の活性状態</returns>
		public bool GetEnabled( int index )
		{
			System.Windows.Forms.CheckBox oItem = this.GetCheckBox( index );

			if( oItem == null )
			{
				return false;
			}

			return oItem.Enabled;
		}

		/// <summary>
		/// Cb_ValueList に対する List CheckBox（Cb_Value_?） の選択状態を取得します。
		/// </summary>
		/// <param name="index">項目インデックス</param>
		/// <returns>CheckBox（Cb_Value_?）の選択状態</returns>
		public bool GetSelected( int index )
		{
			System.Windows.Forms.CheckBox oItem = this.GetCheckBox( index );

			if( oItem == null )
			{
				return false;
			}

			return oItem.Checked;
		}

		/// <summary>
		/// Cb_ValueList に対する List CheckBox（Cb_Value_?） の可視状態を取得します。
		/// </summary>
		/// <param name="index">項目インデックス</param>
		/// <returns>CheckBox（Cb_Value_?）の可視状態</returns>
		public bool GetVisible( int index )
		{
			System.Windows.Forms.CheckBox oItem = this.GetCheckBox( index );

			if( oItem == null )
			{
				return false;
			}

			return oItem.Visible;
		}

		/// <summary>
		/// Cb_ValueList に対する List CheckBox（Cb_Value_?） の活性状態を設定します。
		/// </summary>
		/// <param name="index">項目インデックス</param>
		/// <param name="value">活性なら True</param>
		public void SetEnabled( int index, bool value )
		{
			System.Windows.Forms.CheckBox oItem = this.GetCheckBox( index );

			if( oItem == null )
			{
				return;
			}

			if( value )
			{
				// Enabling any box re-enables the whole control first, so the box can take input.
				if( !this.Enabled ) this.Enabled = true;
			}

			oItem.Enabled = value;

			// Disabling the last enabled box disables the whole control.
			if( m_CbList.Exists( c => c.Enabled ) == false )
			{
				this.Enabled = false;
			}
		}

		/// <summary>
		/// Cb_ValueList に対する List CheckBox（Cb_Value_?） の選択状態を設定します。
		/// </summary>
		/// <param name="index">項目インデックス</param>
		/// <param name="value">選択状態なら True</param>
		public void SetSelected( int index, bool value )
		{
			// After setting Checked, Cb_CheckedChanged is called by hand, so SelectedValueChanged
			// fires twice when the state actually changed and once when it did not.
			System.Windows.Forms.CheckBox Item = this.GetCheckBox( index );

			if( Item == null )
			{
				return;
			}

			//チェック状態が変わると、チェックボックスのイベントが走るが
			//チェック状態の更新は、移動続けるため、先にチェック状態を更新
			Item.Checked = value;

			//チェック状態が更新されると、イベントの仕様変更されるために
			//変更された後の状態を指定
			this.Cb_CheckedChanged( Item, new EventArgs() );
		}

		/// <summary>
		/// Cb_ValueList に対する List CheckBox（Cb_Value_?）の可視状態を設定します。
		/// </summary>
		/// <param name="index">項目インデックス</param>
		/// <param name="value">可視状態なら True</param>
		public void SetVisible( int index, bool value )
		{
			System.Windows.Forms.CheckBox oItem = this.GetCheckBox( index );

			if( oItem == null )
			{
				return;
			}

			// Hiding or showing a box raises VisibleChanged, whose handler re-measures and lays
			// out again so hidden items take no space.
			oItem.Visible = value;
		}

		/// <summary>
		/// マルチチェックボックスの選択状態を全選択にします。
		/// </summary>
		public void AllSelected()
		{
            if( m_CbList == null || m_ItemList == null )
            {
                return;
            }

			// With no boxes there is nothing to check and no event is raised.
			if( m_CbList.Count == 0 )
			{
				return;
			}

			//SelectedValueChangedイベントを走らせない状態する
			m_EventEnabled = false;

			//全部を選択する
			foreach( CheckBox Item in m_CbList )
			{
				// Each change still raises ItemCheckedChanged per box; only SelectedValueChanged
				// is held back until the explicit call afterwards.
				Item.Checked = true;
			}

			//SelectedValueChangedイベントを走る状態にする
			m_EventEnabled = true;

			//SelectedValueChangedイベントを明示的に起動する
			Cb_CheckedChanged( this.m_CbList[ 0 ], new EventArgs() );
		}

		/// <summary>
		/// マルチチェックボックスの選択状態をクリアします。
		/// </summary>
		public void ClearSelected()
		{
            if( m_CbList == null || m_ItemList == null )
            {
                return;
            }

			if( m_CbList.Count == 0 )
			{
				return;
			}

			// Suppresses SelectedValueChanged while clearing so the explicit call below raises it
			// only once.
			m_EventEnabled = false;

			foreach( CheckBox Item in m_CbList )
			{
				Item.Checked = false;
			}

			m_EventEnabled = true;

			// Box 0 is passed as sender, so ItemCheckedChanged also reports index 0 here whether
			// or not that box changed.
			Cb_CheckedChanged( this.m_CbList[ 0 ], new EventArgs() );
		}

		/// <summary>
		/// Matches m_CbList to m_ItemList: surplus boxes at the end are disposed, missing ones
		/// appended, and every box is refreshed from its item. Boxes are reused by position and
		/// keep their Checked state, so after an item is removed a check belongs to whichever item
		/// now sits at that index.
		/// </summary>
		private void CreateCheckBox()
		{
			// チェックボックスの方が多い場合は削除する。
			if( m_CbList.Count > m_ItemList.Count )
			{
				for( int i = m_CbList.Count - 1; i >= m_ItemList.Count; i-- )
				{
					// Disposing a box also removes it from its parent's Controls.
					m_CbList[ i ].Dispose();
					m_CbList.RemoveAt( i );
				}
			}

			Color backColor = this.MultiCheckBoxBackColor;

			for( int i = 0; i < m_ItemList.Count; i++ )
			{
				// 指定された位置にない場合コントロールを作成する。
				if( m_CbList.Count <= i )
				{
					m_CbList.Add( new TormetoCheckBox() );
				}

				// コントロールを取得する
				TormetoCheckBox CheckBox = ( TormetoCheckBox )m_CbList[ i ];

				// 非サイズ計測用チェックボックス
				System.Windows.Forms.CheckBox CheckBoxTmp = new System.Windows.Forms.CheckBox();

				CheckBox.Text = m_ItemList[ i ].Text;
				CheckBoxTmp.Text = m_ItemList[ i ].Text;
				// Name holds the index as text; GetValue parses it back to find the item's Tag.
				CheckBox.Name = i.ToString();
				CheckBox.Font = this.Font;
				CheckBox.ContextMenu = this.ContextMenu;
				CheckBox.ForeColor = this.ForeColor;
				CheckBox.BackColor = backColor;
                CheckBox.UseMnemonic = m_UseMnemonic;	// ここでニーモニックの仕様が効かないため別で設定
                CheckBoxTmp.UseMnemonic = m_UseMnemonic;
				CheckBox.AutoTextSize = false;

				// The temporary default CheckBox supplies only a starting size; the real width is
				// set later by MeasuredCheckBox and LayoutCheckBox.
				CheckBox.Size = CheckBoxTmp.Size;

				// Remove-then-add keeps exactly one subscription per handler on reused boxes.
				CheckBox.CheckedChanged -= new EventHandler( Cb_CheckedChanged );
				CheckBox.CheckedChanged += new EventHandler( Cb_CheckedChanged );
				CheckBox.Enter -= new EventHandler( Cb_Enter );
				CheckBox.Enter += new EventHandler( Cb_Enter );
				CheckBox.Leave -= new EventHandler( Cb_Leave );
				CheckBox.Leave += new EventHandler( Cb_Leave );
				CheckBox.VisibleChanged -= new EventHandler( Cb_VisibleChanged );
				CheckBox.VisibleChanged += new EventHandler( Cb_VisibleChanged );

				// The parent depends on the mode: the group box for both frame modes, this control
				// otherwise.
				if( m_GroupBoxVisible || m_LabeledLineVisible )
				{
					//配置コントロールの親をグループボックス上に移す。
					this.Controls.Remove( CheckBox );
					m_GroupBox.Controls.Add( CheckBox );
				}
				else
				{
					//配置コントロールの親をコントロール上に置く
					m_GroupBox.Controls.Remove( CheckBox );
					this.Controls.Add( CheckBox );
				}
			}
		}

		/// <summary>
		/// Computes each item's pixel width into Item.Width and the shared m_CbWidthMax,
		/// m_CbWidthMin and m_CbHeight used by all later sizing and layout.
		/// </summary>
		private void MeasuredCheckBox()
		{
			if( m_SizeUnit == null )
			{
				return;
			}

			// With no items or boxes the previous measurements are left as they were.
			if( m_ItemList.Count == 0 || m_CbList.Count == 0 )
			{
				return;
			}

			//項目の幅を設定
			m_CbWidthMax = 0;
			// 10000 is a start value above normal widths so the first item sets the minimum.
			m_CbWidthMin = 10000;
			m_CbHeight = 0;

			//ダミー活性化用Panel作成
			Panel panel = new Panel();

			// Every item is measured, visible or not; hidden items are filtered out only when
			// columns are computed and placed.
			for( int i = 0; i < m_ItemList.Count; i++ )
			{
				CheckBox cbx = m_CbList[ i ];
				SizeF size;

				// サイズを指定する場合
				if( 0 < m_ItemList[ i ].TextLength )
				{
					// A fixed TextLength gives width GetControlWidth(TextLength) and height
					// BaseHeight, ignoring the text.
					size = new SizeF( m_SizeUnit.GetControlWidth(
						m_ItemList[ i ].TextLength ),
						m_SizeUnit.BaseHeight );
				}
				else
				{
					// チェックボックス作成（サイズ取得用）
					CheckBox work = new CheckBox();
					work.AutoSize = false;
					work.Text = cbx.Text;
					work.Font = cbx.Font;
					// AutoSize is switched on only after text and font are set, so the throwaway
					// box sizes itself to them while parented to the panel.
					work.AutoSize = true;
					work.UseMnemonic = this.UseMnemonic;
					panel.Controls.Add( work );

					// サイズ計測
					size = new SizeF( work.Width,
						GetTextSize( cbx.Text, cbx ).Height );

					// チェックボックス削除
					panel.Controls.Remove( work );
					work.Dispose();
				}

				// 縦方向のサイズは余裕を持ってサイズを取る。
				size.Height += m_YTextMargin;

				// Height includes m_YTextMargin: a measured height of 16 gives 20, and m_CbHeight
				// keeps the tallest item.
				m_ItemList[ i ].Width = ( int )size.Width;
				//幅の最大値をメンバに保持する。
				m_CbWidthMax = Math.Max( m_CbWidthMax, ( int )size.Width );

				//幅の最小値をメンバに保持する。
				m_CbWidthMin = Math.Min( m_CbWidthMin, ( int )size.Width );

				//Item 高さは同じとして、最大値を保持する。
				m_CbHeight = Math.Max( m_CbHeight, ( int )size.Height );
			}

			panel.Dispose();
		}

		/// <summary>
		/// コントロールのサイズ調整を行います。<br />
		/// ※メソッド呼び出し前に MeasuredCheckBox メソッド呼び出しが必要です。
		/// </summary>
		/// <returns>サイズ</returns>
		private Size MeasuredControl()
		{
			// 表示サイズを取得する。
			Size size = this.Size;

			if( m_ItemList == null || m_CbList == null )
			{
				return size;
			}

			if( m_ItemList.Count == 0 || m_CbList.Count == 0 )
			{
				return size;
			}

			// Zero widths mean MeasuredCheckBox has not run, so the current size is kept.
			if( m_CbWidthMin == 0 || m_CbWidthMax == 0 )
			{
				return size;
			}
			
			TormetoMultiCheckBox.ItemCollection itemList;
			List<CheckBox> cbList;
			// Only visible boxes count toward the required size.
			this.GetShowItemListAndCbList( out itemList, out cbList );
			
			if( itemList.Count == 0 || cbList.Count == 0 )
			{
				return size;
			}

			// 列数＆行数を計算
			this.SetColumnCountAndRowCount();

			// 適切なサイズの取得
			size = this.MeasuredControlByColumnCountAndRowCount( m_ColumnCount, m_RowCount );

			return size;
		}

		/// <summary>
		/// 列数＆行数を設定します。<br />
		/// ※メソッド呼び出し前に MeasuredCheckBox メソッド呼び出しが必要です。
		/// </summary>
		private void SetColumnCountAndRowCount()
		{
			// Before the handle exists the previous counts are kept.
			if( m_SizeUnit == null )
			{
				return;
			}

			TormetoMultiCheckBox.ItemCollection itemList;
			List<System.Windows.Forms.CheckBox> cbList;

			this.GetShowItemListAndCbList( out itemList, out cbList );
			//-----------------------------
			// 横列数
			//-----------------------------

			// 1列を標準とする。
			m_ColumnCount = 1;

			// 横優先の場合のみ計算する（横優先で行数が固定されている場合は縦方向は計算しない）
			if( !m_Vertical )
			{
				// 固定配置列数が設定されている場合は固定する

				if( m_FixColumnCount != 0 )
				{
					// A fixed column count is taken as given in horizontal mode.
					m_ColumnCount = m_FixColumnCount;
				}

				// 文字数指定の場合

				else if( m_AutoTextSize
					&& m_MaxTextLength != 0 )
				{
					int fw;
					int[] col_width = new int[ itemList.Count ];
					int i;
					int j;

					// 横方向に配置可能な場合

					for( j = 1; j <= itemList.Count; j++ )
					{
						// 領域初期化
						for( i = 0; i < col_width.Length; i++ )
						{
							col_width[ i ] = 0;
						}

						// Item の最大幅を各列毎に格納する。
						for( i = 0; i < itemList.Count; i++ )
						{
							// Tries 1, 2, and more columns, taking each column's widest item:
							// widths 50, 30, 40 with two columns give columns of 50 and 30.
							int col_wk = i % j;
							col_width[ col_wk ] = Math.Max( col_width[ col_wk ], itemList[ i ].Width );
						}

						// 配置の幅を計算する
						fw = m_XOffset * ( j - 1 ) + 2 * CheckBoxXMargin;
						foreach( int w in col_width )
						{
							fw += w;
						}

						// グループボックスの幅を超えていたら終了
						if( m_SizeUnit.GetTextBoxWidth(
							m_MaxTextLength ) < fw )
						{
							// Stops at the first column count whose total width exceeds
							// GetTextBoxWidth(MaxTextLength); the last count that fitted stays,
							// and at least one column is kept.
							break;
						}

						m_ColumnCount = j;
					}
				}

				// 標準
				else
				{
					// Without a fixed count or a character width, every visible item goes in a
					// single row.
					m_ColumnCount = itemList.Count;
				}

				// 行数ここで求めておく
				m_RowCount = ( itemList.Count + m_ColumnCount - 1 ) / m_ColumnCount;

				// 余分な列はない用調整
				if( m_ColumnCount > itemList.Count )
				{
					// Rows are computed first by rounding up: 7 items in 3 columns give (7+3-1)/3
					// = 3 rows; then a column count above the item count is cut down.
					m_ColumnCount = itemList.Count;
				}

				if( m_RowCount <= 0 )
				{
					m_RowCount = 1;
				}
			}
			//-----------------------------
			// 縦列数
			//-----------------------------
			else
			{
				// FixRowCount 指定ならば固定する。
				if( m_FixRowCount != 0 )
				{
					m_RowCount = m_FixRowCount;
				}
				else
				{
					// Without FixRowCount every visible item is stacked in one column.
					m_RowCount = itemList.Count;
				}

				// 列数＆行数を確定する。
				m_ColumnCount = ( itemList.Count + m_RowCount - 1 ) / m_RowCount;

				// 余分な行はない用調整
				if( m_RowCount > itemList.Count )
				{
					// Columns are computed by rounding up first: 5 items with FixRowCount 2 give
					// (5+2-1)/2 = 3 columns; then a row count above the item count is cut down.
					m_RowCount = itemList.Count;
				}

				if( m_ColumnCount <= 0 )
				{
					m_ColumnCount = 1;
				}
			}
		}

		/// <summary>
		/// 指定した列数＆行数でコントロールのサイズ調整を行います。<br />
		/// ※メソッド呼び出し前に MeasuredCheckBox メソッド呼び出しが必要です。<br />
		/// ※第1引数と第2引数には、SetColumnCountAndRowCountメソッド
		/// を呼び出す事により計算された適切な値を指定してください。
		/// </summary>
		/// <param name="columnCount">列数</param>
		/// <param name="rowCount">行数</param>
		/// <returns>サイズ</returns>
		private Size MeasuredControlByColumnCountAndRowCount(
			int columnCount, int rowCount )
		{
			// 表示サイズを取得する。
			Size size = this.Size;

			// 列数 or 行数共に０は計算できない。
			if( columnCount == 0 || rowCount == 0 )
			{
				// Zero counts cannot be measured, so the current size is returned.
				return size;
			}

			TormetoMultiCheckBox.ItemCollection itemList;
			List<CheckBox> cbList;
			this.GetShowItemListAndCbList( out itemList, out cbList );
			
			// Height before adjustments: 2 rows of 20 with YOffset 5 and YMargin 6 give 20*2 + 5 +
			// 12 = 57.
			int w = 0;

			//-----------------------------
			// 横幅
			//-----------------------------

			// 文字数指定

			if( m_AutoTextSize && m_MaxTextLength != 0 )
			{
				// A fixed character width sets the item area width to
				// GetTextBoxWidth(MaxTextLength) regardless of item widths.
				w = m_SizeUnit.GetTextBoxWidth( m_MaxTextLength );
			}

			// 標準

			else
			{
				int[] col_width = new int[ columnCount ];

				// 領域クリア
				for( int i = 0; i < col_width.Length; i++ )
				{
					col_width[ i ] = 0;
				}

				// Item の最大幅を各列毎に格納する。
				for( int i = 0; i < itemList.Count; i++ )
				{
					int col_wk = 0;

					// 横優先
					if( !m_Vertical )
					{
						// An item's column is i % columns when rows are filled first and i / rows
						// when columns are filled first: with 5 items in 2 rows, item 3 goes to
						// column 1.
						col_wk = i % columnCount;
					}

					// 縦優先
					else
					{
						col_wk = i / rowCount;
					}

					col_width[ col_wk ] = Math.Max( col_width[ col_wk ], itemList[ i ].Width );
				}

				// 配置の幅を計算する。
				w = m_XOffset * ( columnCount - 1 ) + 2 * this.CheckBoxXMargin;
				// Width is the column widths plus XOffset between columns plus the margin on both
				// sides.
				foreach( int j in col_width )
				{
					w += j;
				}
			}

			//-----------------------------
			// 縦幅
			//-----------------------------

			// とりあえず全要素を配置する縦幅を求める
			int h = m_CbHeight * rowCount + m_YOffset * ( rowCount - 1 ) + m_YMargin * 2;

			// 縦自動マージン指定

			if( this.AutoYMargin )
			{
				// An auto vertical margin replaces the height formula: group box mode starts from
				// 5/2 of ControlHeight for the first row, labeled-line mode from twice
				// ControlHeight, and plain mode drops the margins.
				if( m_GroupBoxVisible )
				{
					// 計算式は変更しない方針のため、以前と同じ計算式
					h = m_SizeUnit.ControlHeight * 5 / 2;
					h += m_CbHeight * ( rowCount - 1 ) + m_YOffset * ( rowCount - 1 );
				}
				else if( m_LabeledLineVisible )
				{
					h = m_SizeUnit.ControlHeight * 2;
					h += m_CbHeight * ( rowCount - 1 ) + m_YOffset * ( rowCount - 1 );
				}
				else
				{
					h = m_CbHeight * rowCount + m_YOffset * ( rowCount - 1 );
				}
			}

			// グループボックス表示時は幅を＋
			if( m_GroupBoxVisible || m_LabeledLineVisible )
			{
				// テキストの幅で最大値に制限する。
				if( !m_AutoTextSize || m_MaxTextLength == 0 )
				{
					SizeF tsize = this.GetTextSize( m_GroupBox.Text, m_GroupBox );
					// The frame must be at least as wide as its title plus three base widths;
					// adding 0.9999 before the int cast rounds the title width up.
					w = Math.Max( w, ( int )( tsize.Width + 0.9999 + m_SizeUnit.BaseWidth * 3 ) );
				}

				// 縦幅変更
				if( !AutoYMargin )
				{
					// Adds one and a half base heights for the title band; labeled-line mode takes
					// back 6 pixels.
					h += m_SizeUnit.BaseHeight * 3 / 2;

					if( m_LabeledLineVisible )
					{
						h -= 6;
					}
				}
			}

			// グループボックス非表示の場合は Control 幅分＋
			else
			{
				// Without a frame the caption label width and 4 pixels of height are added, plus
				// the header box width when it is shown.
				w += m_SizeUnit.GetLabelWidth( this.MaxLabelLength );
				h += 4;

				if( m_CheckVisible && m_CheckBox != null )
				{
					w += m_CheckBox.Width;
				}
			}

			size = new Size( w, h );

			return size;

		}

		/// <summary>
		/// チェックボックスを配置します。<br />
		/// ※メソッド呼び出し前に MeasuredCheckBox メソッド呼び出しが必要です。
		/// </summary>
		private void LayoutCheckBox()
		{
			// Places the visible boxes: picks the column and row counts, computes the needed width
			// and height, spreads spare space when AutoLayout is on, sets each box's bounds, then
			// shows the group box or the side label.
			if( m_SizeUnit == null )
			{
				return;
			}

			// Without measured widths nothing is placed, leaving boxes where they were.
			if( m_ItemList == null || m_CbList == null
				|| m_ItemList.Count == 0
				|| m_CbList.Count == 0
				|| m_CbWidthMin == 0
                || m_CbWidthMax == 0 )
            {
                return;
            }

			// Label Margin
			int dx = this.CheckBoxXMargin;
			// dx becomes the left edge of the first column and cby the top of the first row; both
			// start at the margins and are shifted below.
			int dy = this.CheckBoxYMargin;

			// GroupBox, Control Y Pos
			int cbx = dx;	// x
			int cby = dy;	// y

			// Buffer
			int wy = 0;
			int wx;
			int update_w;
			int update_h = 0;

			int fw;
			int col_wk;
			int row_wk;
			int[] col_width = null;

			// Check Box Offsets
			TormetoMultiCheckBox.ItemCollection itemList;
			List<System.Windows.Forms.CheckBox> cbList;
			// Only visible boxes are placed; itemList[i] and cbList[i] refer to the same entry.
			this.GetShowItemListAndCbList( out itemList, out cbList );
			
			if( itemList.Count == 0 || cbList.Count == 0 )
			{
				return;
			}

			// 列数は必ず１。
			m_ColumnCount = 1;
			// checkX is the header box width, which shifts both the label and the items right.
			int checkX = 0;

			if( this.CheckVisible && m_CheckBox != null
				&& !this.GroupBoxVisible )
			{
				// The header box is centred vertically at the left edge.
				m_CheckBox.Top = ( this.Height - m_CheckBox.Height ) / 2;
				m_CheckBox.Left = 0;
				checkX = m_CheckBox.Width;
				dx += checkX;
			}

			// 横優先の場合のみ計算する
			if( !m_Vertical )
			{
				if( m_FixColumnCount == 0 )
				{
					//-----------------------------
					// 任意の横列数
					//-----------------------------

					int fix_cols;
					int max_cols; // この列数になれば横幅を超える。

					// FieldWidth is the client width less the label and header box in plain mode.
					int dispW = this.FieldWidth;

					// 計算を簡易的にするためにゼロの場合は最大を列数に
					if( m_CbWidthMin + m_XOffset == 0 )
					{
						fix_cols = itemList.Count;
					}
					else
					{
						// 横幅を超えない列数
						fix_cols = ( dispW - 2 * this.CheckBoxXMargin
							+ m_XOffset ) / ( m_CbWidthMin + m_XOffset );
					}

					// 計算を簡易的にするためにゼロの場合は最大を列数に
					if( m_CbWidthMax + m_XOffset == 0 )
					{
						max_cols = itemList.Count;
					}
					else
					{
						// 横幅を越える直前の列数
						max_cols = ( dispW - 2 * this.CheckBoxXMargin
							+ m_XOffset ) / ( m_CbWidthMax + m_XOffset );
					}

					// Example: dispW 300, margin 12, XOffset 0, narrowest 60 and widest 100 give
					// fix_cols (300-24)/60 = 4 and max_cols (300-24)/100 = 2.
					if( fix_cols > itemList.Count )
					{
						fix_cols = itemList.Count;
					}

					if( fix_cols <= 0 )
					{
						fix_cols = 1;
					}

					if( max_cols > fix_cols )
					{
						max_cols = fix_cols;
					}

					if( max_cols <= 0 )
					{
						max_cols = 1;
					}

					int[] work_width = new int[ fix_cols ];
					col_width = new int[ fix_cols ];
					// If no count fits, the loop breaks at once, leaving one column holding the
					// widest item, RowCount equal to the item count and wx at the control width.
					col_width[ 0 ] = m_CbWidthMax;

					// Item 最大幅から列数を取得する。
					wx = this.Width;
					m_RowCount = itemList.Count;

					// Tries each count from max_cols, where even the widest items fit, up to
					// fix_cols, where only the narrowest would, keeping the largest count whose
					// real per-column widths still fit dispW.
					for( int cols = max_cols; cols <= fix_cols; cols++ )
					{
						// 領域初期化
						for( int i = 0; i < work_width.Length; i++ )
						{
							work_width[ i ] = 0;
						}

						// Item の最大幅を各列毎に格納する。
						for( int i = 0; i < itemList.Count; i++ )
						{
							col_wk = i % cols;
							work_width[ col_wk ] = Math.Max( work_width[ col_wk ], itemList[ i ].Width );
						}

						// 配置の幅を計算する
						fw = m_XOffset * ( cols - 1 ) + 2 * this.CheckBoxXMargin;
						foreach( int w in work_width )
						{
							fw += w;
						}

						// グループボックスの幅を超えていたら終了
						if( fw > dispW )
						{
							break;
						}

						m_ColumnCount = cols;
						// Rows are rounded up for the accepted column count, and its column widths
						// are copied out of the scratch array.
						m_RowCount = ( itemList.Count + m_ColumnCount - 1 ) / m_ColumnCount;
						wx = fw;
						for( int c = 0; c < m_ColumnCount; c++ )
						{
							col_width[ c ] = work_width[ c ];
						}
					}

					work_width = null;
				}

				//-----------------------------
				// 固定横列数
				//-----------------------------

				else
				{
					m_ColumnCount = m_FixColumnCount;
					// Rows are rounded up: 10 items in 4 fixed columns give 3 rows.
					m_RowCount = ( itemList.Count + m_ColumnCount - 1 ) / m_ColumnCount;

					col_width = new int[ m_ColumnCount ];
					for( int i = 0; i < col_width.Length; i++ )
					{
						col_width[ i ] = 0;
					}

					// Item の最大幅を各列毎に格納する。
					for( int i = 0; i < itemList.Count; i++ )
					{
						col_wk = i % m_ColumnCount;
						col_width[ col_wk ] = Math.Max( col_width[ col_wk ], itemList[ i ].Width );
					}

					// 配置の幅を計算する
					wx = m_XOffset * ( m_ColumnCount - 1 ) + 2 * this.CheckBoxXMargin;
					foreach( int w in col_width )
					{
						wx += w;
					}
				}
			}

			//-----------------------------
			// 縦優先（縦方向を優先）
			//-----------------------------

			else
			{
				//-----------------------------
				// 任意の縦方向行数
				//-----------------------------

				if( m_FixRowCount == 0 )
				{
					// 縦方向に揃えられる個数を計算する。
					if( m_CbHeight + m_YOffset == 0 )
					{
						m_RowCount = itemList.Count;
					}
					else
					{
						// Example: height 100, margin 6, YOffset 5 and row height 20 give
						// (100-12+5)/25 = 3 rows.
						m_RowCount = ( this.Height - 2 * this.CheckBoxYMargin
							+ m_YOffset ) / ( m_CbHeight + m_YOffset );
					}

					if( m_RowCount <= 0 )
					{
						m_RowCount = 1;
					}
				}

				// FixRowCount 指定ならば固定する。
				else
				{
					m_RowCount = m_FixRowCount;
				}

				if( m_RowCount > itemList.Count )
				{
					m_RowCount = itemList.Count;
				}

				// 列数＆行数を確定する。
				m_ColumnCount = ( itemList.Count + m_RowCount - 1 ) / m_RowCount;

				if( m_ColumnCount <= 0 )
				{
					m_ColumnCount = 1;
				}

				col_width = new int[ m_ColumnCount ];
				for( int i = 0; i < itemList.Count; i++ )
				{
					// In vertical mode an item's column is its index divided by the row count.
					col_wk = i / m_RowCount;
					col_width[ col_wk ] = Math.Max( col_width[ col_wk ], itemList[ i ].Width );
				}

				// X 方向の焼き付け領域を確定する。
				wx = m_XOffset * ( m_ColumnCount - 1 ) + 2 * this.CheckBoxXMargin;
				foreach( int w in col_width )
				{
					wx += w;
				}
			}

			// Y方向の配置間隔を算出する必要があるかどうかはAutoLayoutで判定する。

			wy = m_CbHeight * m_RowCount + m_YOffset * ( m_RowCount - 1 ) + this.CheckBoxYMargin * 2;

			if( m_GroupBoxVisible || m_LabeledLineVisible )
			{
				// GroupBox は少し長く

				wx += m_SizeUnit.BaseWidth;
				// Adds one and a half base heights for the title band using integer division
				// first, so BaseHeight 15 adds 22.
				wy += ( int )( m_SizeUnit.BaseHeight * 3 / 2 + 0.5f );

				if( !AutoYMargin )
				{
					// Rows start one base height lower to clear the frame title.
					cby += m_SizeUnit.BaseHeight;
				}
				else
				{
					// Example: ControlHeight 20 gives (50-20)*9/15 + 2 = 20 pixels for the first
					// row's top.
					cby = ( m_SizeUnit.ControlHeight * 5 / 2 - m_SizeUnit.ControlHeight )
						* 9 / 15 + 2;
				}

				if( m_LabeledLineVisible == true )
				{
					// Labeled-line mode is 6 pixels shorter, and its rows start 4 pixels lower, or
					// at ControlHeight + 2 with an auto vertical margin.
					wy -= 6;

					if( !AutoYMargin )
					{
						cby += 4;
					}
					else
					{
						cby = m_SizeUnit.ControlHeight + 2;
					}
				}
			}

			// GroupBox 非表示時は Label, Control 分のサイズを表示
			else
			{
				wx += m_SizeUnit.GetControlWidth( this.MaxLabelLength );
				// The label column, measured as GetControlWidth of MaxLabelLength, is added both
				// to the needed width and to the items' start position.
				dx += m_SizeUnit.GetControlWidth( this.MaxLabelLength );
                wy += 4;

                cby += 2;
			}

			// 横幅に余裕がある場合は、横マージンを増やす。
			if( AutoLayout )
			{
				// Spare width widens each gap by (dispW - wx)/(columns - 1) and the remainder is
				// split left and right: dispW 300, wx 240 and 3 columns give gaps 30 wider and no
				// extra offset; a single column is centred.
				int dispW = this.FieldWidth;
				
				if( dispW > wx )
				{
					if( m_ColumnCount > 1 )
					{
						update_w = ( int )( ( dispW - wx ) / ( float )( m_ColumnCount - 1 ) );
						for( int c = 0; c < m_ColumnCount; c++ )
						{
							col_width[ c ] += update_w;
						}
					}
					else
					{
						update_w = 0;
					}

					dx += ( dispW - wx - update_w * ( m_ColumnCount - 1 ) ) / 2;
				}	

				// 縦幅に余裕がある場合は調整を行う。
				if( this.Height != wy )
				{
					// 縦幅を拡張する幅（１行分に加算する）
					if( 0 < ( m_RowCount ) )
					{
						// The height difference is split into RowCount+1 parts, one above the
						// first row and one after each row: height 100, wy 70 and 2 rows give 10;
						// a negative difference pulls the rows closer together.
						update_h = ( int )( ( this.Height - wy )
							/ ( float )( m_RowCount + 1 ) );
					}

					cby += update_h;
				}
			}

			// 配置横優先＆縦優先は計算式が異なる。
			if( !m_Vertical )
			{
				// 横優先
				int y = cby;

				// Rows fill left to right, with each box's column being its index modulo the
				// column count.
				for( int i = 0; i < itemList.Count; i++ )
				{
					col_wk = i % m_ColumnCount;

					System.Windows.Forms.CheckBox oItem = cbList[ i ];

					// 先頭行は cbx に初期値を設定する。
					if( col_wk == 0 )
					{
						cbx = dx;
					}

					// 幅は Item のサイズと開ける間隔が入る。
					oItem.Left = cbx;
					oItem.Top = y;
					// The box gets its own width, while the step to the next column uses that
					// column's widest item plus any spread and XOffset, so columns line up.
					oItem.Width = itemList[ i ].Width;
					oItem.Height = m_CbHeight;

					cbx += col_width[ col_wk ] + m_XOffset;

					// 行終了タイミングで、改行処理を行う。
					if( col_wk == m_ColumnCount - 1 )
					{
						// After the last column the row advances by the row height, the spread and
						// YOffset.
						y += m_CbHeight + update_h + m_YOffset;
					}
				}
			}
			else
			{
				// 縦優先
				cbx = dx;
				int y = cby;

				for( int i = 0; i < itemList.Count; i++ )
				{
					// col_wk here is the position within a column (i % RowCount) and row_wk is the
					// column number (i / RowCount).
					col_wk = i % m_RowCount;
					row_wk = i / m_RowCount;

					System.Windows.Forms.CheckBox oItem = cbList[ i ];

					// 先頭行は y に初期値を設定する。
					if( col_wk == 0 )
					{
						y = cby;
					}

					// 幅は Item のサイズと開ける間隔が入る。
					oItem.Left = cbx;
					oItem.Top = y;
					oItem.Width = itemList[ i ].Width;
					oItem.Height = m_CbHeight;

					y += m_CbHeight + update_h + m_YOffset;

					// 行終了タイミングで、改行処理を行う。
					if( col_wk == m_RowCount - 1 )
					{
						// After the bottom of a column, x advances by that column's width and
						// XOffset.
						cbx += col_width[ row_wk ] + m_XOffset;
					}
				}
			}

			col_width = null;


			//-----------------------------
			// Control 配置
			//-----------------------------

			if( m_GroupBoxVisible || m_LabeledLineVisible )
			{
				// In frame modes the side label is hidden and the group box covers the whole
				// control, holding the boxes.
				m_lblText.Visible = false;

				//親コントロールに張り付ける
				m_GroupBox.Location = new Point( 0, 0 );
				m_GroupBox.Size = new Size( this.Width, this.Height );

				//---------------------
				// END GroupBox 。
				//---------------------
			}
			else
			{
				int Y = 0;



				m_lblText.Visible = true;
				m_lblText.Top = Y;
				// The label sits right of the header box and spans the full height.
				m_lblText.Left = checkX;
				m_lblText.Width = m_SizeUnit.GetLabelWidth( this.MaxLabelLength );
				m_lblText.Height = this.Height;

				this.UpdateHelpButtonLayout();

                //---------------------
                // END Label 。
                //---------------------
                m_GroupBox.Location = new Point( -100, -100 );
                // In plain mode the group box stays in Controls but is moved off-screen at zero
                // size.
                m_GroupBox.Size = new Size( 0, 0 );
                this.Invalidate();
            }
		}

		/// <summary>
		/// ヘルプボタンの配置を調整
		/// </summary>
		private void UpdateHelpButtonLayout()
		{
			if( m_SizeUnit == null )
			{
				return;
			}

			// Without base measurements the button is left where it is.
			if( m_SizeUnit.BaseHeight == 0 && m_SizeUnit.BaseWidth == 0 )
			{
				return;
			}

			// m_HelpButton exists whenever the flag is true, because the HelpEnabled setter
			// creates it before turning layout on and disposes it when turning off.
			if( ( m_HelpEnabled && this.HelpEnabled ) )
			{
				// A square button two pixels smaller than ControlHeight, centred vertically and
				// one pixel from the label's right edge.
				m_HelpButton.Width = m_HelpButton.Height = m_SizeUnit.ControlHeight - 2;
				m_HelpButton.Top = ( m_lblText.Height - m_HelpButton.Height ) / 2;
				m_HelpButton.Left = m_lblText.Width - m_HelpButton.Width - 1;
			}
		}

		//ここから、内部コード

		/// <summary>
		/// 表示範囲の幅を取得します。
		/// </summary>
		/// <value>表示範囲の幅<c>Int32</c></value>
		private int FieldWidth
		{
			get
			{
				int labelWidth = this.ClientRectangle.Width;

				if( !m_GroupBoxVisible && !m_LabeledLineVisible )
				{
					// In plain mode the label column, and the header box when shown, are taken off
					// the client width.
					labelWidth -= m_SizeUnit.GetLabelWidth( MaxLabelLength );

					if( m_CheckVisible && m_CheckBox != null )
					{
						labelWidth -= m_CheckBox.Width;
					}
				}

				return labelWidth;
			}
		}

		/// <summary>
		/// 本コンポーネントの描画処理を行います。
		/// </summary>
		/// <param name="e"><see cref="E:System.Windows.Forms.Control.Paint"/> イベントを実行するのに必要なデータが格納された <see cref="T:System.Windows.Forms.PaintEventArgs"/>。</param>
		protected override void OnPaint( PaintEventArgs e )
		{

			if( m_LabeledLineVisible )
			{
				// Labeled-line mode draws only the line and title through TormetoLabeledLine and
				// skips base painting.
				TormetoLabeledLine.RenderLabeledLine( Application.RenderWithVisualStyles, e.Graphics, m_GroupBox, true );
			}
			else
			{
				base.OnPaint( e );

				if( !this.GroupBoxVisible && !m_LabeledLineVisible )
				{
					// The area right of the label is filled with RightBackColor, or
					// SystemColors.Control when disabled, and then bordered according to
					// BorderStyle.
					Rectangle bgRectangle = new Rectangle( m_lblText.Right, 0, this.Width - m_lblText.Right, this.Height );

					Brush brush;

					if( this.Enabled )
					{
						brush = new SolidBrush( RightBackColor );
					}
					else
					{
						brush = new SolidBrush( SystemColors.Control );
					}

					e.Graphics.FillRectangle( brush, bgRectangle );

					brush.Dispose();

					switch( m_BorderStyle )
					{
						case System.Windows.Forms.BorderStyle.None:
							//何も描画しない
							break;

						case System.Windows.Forms.BorderStyle.Fixed3D:
							// Fixed3D uses the visual-style text box border color when visual
							// styles are supported, otherwise ControlDark.
							Color FBColor = VisualStyleRenderer.IsSupported ?
								VisualStyleInformation.TextControlBorder
								: SystemColors.ControlDark;

							ControlPaint.DrawBorder( e.Graphics, bgRectangle, FBColor, ButtonBorderStyle.Solid );
							break;

						case System.Windows.Forms.BorderStyle.FixedSingle:
							ControlPaint.DrawBorder( e.Graphics, bgRectangle, Color.Black, ButtonBorderStyle.Solid );
							break;
					}
				}
			}
		}

		/// <summary>
		/// 選択値が変更されたときに発生します。
		/// </summary>
		[Description( "SelectedValue プロパティの値が Control で変更されたとき発生するイベントです。" )]
		[Category( "PCAプロパティ変更" )]
		public event EventHandler SelectedValueChanged;

		/// <summary>
		/// Itemのチェック状態が変更されたとき発生します。
		/// </summary>
		/// <value>イベントハンドラ。</value>
		/// <remarks>
		/// <list type="bullet">
		///		<item message="パフォーマンス">
		///		Itemの選択変更に使用します。イベントハンドラで別画面を開く場合は、
		///		<see cref="MultiCheckItemEventArgs.CheckedColumnIndex"/>からチェック状態をがれるので、
		///		SelectedItems、 SelectedValuesは使用しない方がパフォーマンスが良くなります。
		///		またSelectedValueChanged イベントを乱用するとソフトの処理が重くなるので、ご注意ください。
		///		 </item>
		/// </list>
		/// </remarks>
		[Category("TORMETO")]
		[Description("コントロール内のCheckedChangedプロパティが変更されるときに発生します。")]
		[Browsable(true)]
		public event EventHandler<MultiCheckItemEventArgs> ItemCheckedChanged;

		/// <summary>
		/// CheckBox のチェックが変更された時の処理。
		/// </summary>
		/// <param name="sender">イベントハンドラ。</param>
		/// <param name="e">イベント引数。</param>
		private void Cb_CheckedChanged( object sender, System.EventArgs e )
		{
			// 選択値変更イベントを発行する。
			if( SelectedValueChanged != null && m_EventEnabled )
			{
				SelectedValueChanged( this, new EventArgs() );
			}

			// ItemCheckedChanged is not held back by m_EventEnabled, so batch operations raise it
			// for each box.
			if (ItemCheckedChanged != null &&
				sender != null && m_CbList != null && m_CbList.Count > 0)
			{
				System.Windows.Forms.CheckBox checkBox = sender as System.Windows.Forms.CheckBox;
				this.OnItemCheckedChanged(checkBox);
			}

			// 親チェックボックス変更処理
			if( m_CheckVisible
				&& m_CheckBox != null
				&& !m_CheckBox.Checked
				&& this.IsChildChecked() )
			{
				// Checking any item also checks the header box; unchecking items never clears it.
				m_CheckBox.Checked = true;
			}
		}

		/// <summary>
		/// 子供チェックボックスのチェック判定
		/// </summary>
		/// <returns>true:チェックあり false:チェックなし</returns>
		private bool IsChildChecked()
		{
			bool retValue = false;

			for( int i = 0; i < m_CbList.Count; i++ )
			{
				if( m_CbList[ i ].Checked )
				{
					retValue = true;
					break;
				}
			}

			return retValue;
		}

		/// <summary>
		/// <see cref="ItemCheckedChanged"/>のイベントハンドラです。
		/// </summary>
		/// <param name="checkBox">Itemのチェック状態を取得するために使用します。</param>
		private void OnItemCheckedChanged(System.Windows.Forms.CheckBox checkBox)
		{
			int columnIndex = -1;
			// The index is the position in m_CbList, so it counts hidden boxes; a sender not in
			// the list raises nothing.
			for (int x = 0; x < m_CbList.Count; x++)
			{
				if (checkBox == m_CbList[x])
				{
					columnIndex = x;
					break;
				}
			}

			if( 0 <= columnIndex )
			{
				MultiCheckItemEventArgs evt = new MultiCheckItemEventArgs(columnIndex);
				ItemCheckedChanged.Invoke(this, evt);
			}

		}

		/// <summary>
		/// 項目変更イベントハンドラから呼び出し
		/// </summary>
		/// <param name="sender">イベントハンドラ。</param>
		/// <param name="e">イベント引数。</param>
		private void m_ItemList_ItemUpdate( object sender, System.EventArgs e )
		{
			// Every item change runs the full rebuild; before the handle exists only box creation
			// and recoloring do any work.
			this.UpdateCheckBox();
		}

		/// <summary>
		/// <see cref="ItemList"/>が変更されたときの動作を定義します。
		/// </summary>
		private void UpdateCheckBox()
		{
			//中身の数や文字が変わったのでコントロールを再作成する
			this.CreateCheckBox();
			//コントロールの幅は設定されてないので、
			//文字数から計算して設定する
			this.MeasuredCheckBox();

			//コントロールを再配置する
			this.RedrawControls();

			//チェックボックスの色を設定する
			this.SetChildControlsBackColor( this.MultiCheckBoxBackColor );

			//コントロールを書き直し
			this.Invalidate();
		}

		/// <summary>
		/// チェックボックスの項目値を取得します。
		/// </summary>
		/// <param name="name">チェックボックスの Name プロパティ。</param>
		/// <returns>項目値。</returns>
		private object GetValue( string name )
		{
			object vValue;
			int indx;

			try
			{
				// Name is the index set in CreateCheckBox; a non-numeric name or an index past the
				// list yields DBNull.Value.
				indx = Convert.ToInt32( name );
				vValue = m_ItemList[ indx ].Tag;
			}
			catch
			{
				indx = -1;
				vValue = System.DBNull.Value;
			}

			return vValue;
		}

		/// <summary>
		/// 選択されている項目の項目値を取得します。
		/// </summary>
		/// <returns>選択されている項目の項目値。</returns>
		private object[] GetSelectedValues()
		{
			ArrayList oValues = new ArrayList();

			for( int i = 0; i < m_CbList.Count; i++ )
			{
				CheckBox oCheckBox = m_CbList[ i ];
				if( oCheckBox.Checked )
				{
					// Values come out in box order, one per checked box, mapped through each box's
					// Name.
					oValues.Add( GetValue( oCheckBox.Name ) );
				}
			}

			return ( object[] )oValues.ToArray( typeof( object ) );
		}

		/// <summary>
		/// チェックボックスのチェック状態を設定します。
		/// </summary>
		/// <param name="value">項目値。</param>
		private void SetSelectedValues( object[] value )
		{
			// Nothing happens with no boxes or no items, so values set before the boxes exist are
			// not kept for later.
			if( m_CbList.Count == 0
				|| m_ItemList.Count == 0 )
			{
				return;
			}

			//値の設定がなければ、選択されていない状態
			this.ClearSelected();

			if( value == null || value.Length == 0 )
			{
				return;
			}

			for( int j = 0; j < m_ItemList.Count; j++ )
			{
				for( Int32 i = 0; i < value.Length; i++ )
				{
					// Matching uses string forms, so int 2 and "2" both select a Tag of 2, and
					// every item whose Tag matches is checked.
					if( (value[ i ].ToString()).Equals( m_ItemList[ j ].Tag.ToString() ) )
					{
						//m_CbList[0]のみチェック状態のChangedイベント起動するため
						//イベントを抑止する
						m_EventEnabled = false;

						//チェック状態を設定する
						m_CbList[ j ].Checked = true;

						//イベント止めていたものを戻す
						m_EventEnabled = true;
					}
				}
			}

			//SelectedValueChangedイベントを明示的に起動する
			Cb_CheckedChanged( m_CbList[ 0 ], new EventArgs() );
		}

		/// <summary>
		/// 文字列からサイズを取得します。
		/// </summary>
		/// <param name="Text">計測する文字列。</param>
		/// <param name="ctrl">計測に使用するコントロール。</param>
		/// <returns>サイズ。</returns>
		private SizeF GetTextSize( String Text, Control ctrl )
		{
			Int32 m_TextSize;
			Int32 TextBoxsize;

			// A separate ControlSizeUnit is made for the given control so its font is used; the
			// width is GetControlWidth of the half-width character count plus 2 and the height is
			// BaseHeight.
			ControlSizeUnit oT = new ControlSizeUnit( ctrl );
			m_TextSize = StringTool.GetStringWidth( Text );

			//「1」では変換に失敗するケース有
			m_TextSize = m_TextSize + 2;

			TextBoxsize = oT.GetControlWidth( m_TextSize );

			return new SizeF( TextBoxsize, oT.BaseHeight );

		}

		/// <summary>
		/// マルチチェックボックスラベル クリック処理
		/// マルチチェックボックスラベルをクリックした時
		/// ラベルクリックでフォーカスと状態を変更する仕様かどうか、またチェックを入れられる状態かにより
		/// 処理を分ける
		/// </summary>
		/// <param name="sender">イベントハンドラ</param>
		/// <param name="e">イベント引数</param>
		private void m_lblText_Click( object sender, System.EventArgs e )
		{
			if( this.CheckVisible )
			{
				// チェックボックスにフォーカスがないとフォーカスを移す
				// また、自分がフォーカスを持つ or フォーカスを持たない場合でもチェックボックスにフォーカスがあると
				// チェックボックスにフォーカスを移す
				if( !this.Focused || m_CheckBox.Focused )
				{
					// コンボボックスラベルあり
					if( m_CbList != null && 0 < m_CbList.Count )
					{
						// Focus goes to the first item box when one exists, otherwise to the
						// header box.
						m_CbList[ 0 ].Focus();
					}

					// コンボボックスラベルなし
					else
					{
						m_CheckBox.Focus();
					}
				}

				// フォーカスを持つなら
				// ラベルクリックで状態を変更したいのでCheckのfalseとtrueを切り替える
				m_CheckBox.Checked = !m_CheckBox.Checked;
			}

			// チェックボックスを表示しない場合
			else
			{
				// 自分がフォーカスを持たない場合でチェックボックスラベルが存在するとき
				// チェックボックスラベルにフォーカスを移す
				if( !this.Focused && m_CbList != null && 0 < m_CbList.Count )
				{
					// Without a header box, a click only moves focus to the first item box.
					m_CbList[ 0 ].Focus();
				}
			}
		}

		/// <summary>
		/// VisualStyleの状態が変更された時に実行される処理
		/// </summary>
		/// <param name="sender">イベントハンドラ</param>
		/// <param name="e">イベント引数</param>
		private void NecessaryToChangeChildControlsBackColor( object sender, System.EventArgs e )
		{
			// Also usable as a UserPreferenceChanged handler, where only the VisualStyle category
			// recolors; any other EventArgs, such as from EnabledChanged, always recolors.
			if( e is UserPreferenceChangedEventArgs )
			{
				if( ( ( UserPreferenceChangedEventArgs )e ).Category != UserPreferenceCategory.VisualStyle )
				{
					return;
				}
			}

			this.SetChildControlsBackColor( this.MultiCheckBoxBackColor );
		}

		/// <summary>
		/// 子供CheckBoxの背景色を設定します
		/// </summary>
		/// <param name="backColor">背景色</param>
		private void SetChildControlsBackColor( Color backColor )
		{
			// The caption label and group box are left alone; only the item boxes are recolored.
			if( m_CbList != null )
			{
				foreach( CheckBox cb in m_CbList )
				{
					cb.BackColor = backColor;
				}
			}
		}

		/// <summary>
		/// MultiCheckBox系コントロールの適切な背景色を取得する
		/// </summary>
		/// <value>MultiCheckBox系コントロールの背景色</value>
		private Color MultiCheckBoxBackColor
		{
			get
			{
				Color backColor;

				if( this.Enabled )
				{
					// Frame modes use BackColor; plain mode uses RightBackColor, or
					// SystemColors.Control when disabled, matching the area OnPaint fills behind
					// the items.
					backColor = ( m_GroupBoxVisible || m_LabeledLineVisible ) ? this.BackColor : this.RightBackColor;
				}
				else
				{
					backColor = ( m_GroupBoxVisible || m_LabeledLineVisible ) ? this.BackColor : SystemColors.Control;
				}

				return backColor;
			}
		}

		/// <summary>
		/// <see cref="Item"/>に値が入力されたことを通知します。
		/// </summary>
		/// <value>値</value>
		/// <remarks>
		/// <list type="bullet">
		///		<item message="パフォーマンス">
		///		値の選択変更に使用します。イベントハンドラで別画面を開く場合は、
		///		<see cref="MultiCheckItemEventArgs.CheckedColumnIndex"/>からチェック状態をがれるので、SelectedItems、SelectedValuesは使用しない方がパフォーマンスが良くなります。
		///		またSelectedValueChanged イベントを乱用するとソフトの処理が重くなるので、ご注意ください。
		///		 </item>
		/// </list>
		/// </remarks>
		[Category("TORMETO")]
		[Description("マルチチェックボックスのアイテムが入力されたことを通知するイベントです。")]
		[Browsable(true)]
		public event EventHandler<MultiCheckItemEventArgs> EnterItem;

		/// <summary>
		/// マルチチェックボックスのアイテムが入力されたことを通知します。
		/// </summary>
		/// <param name="sender">イベントハンドラ</param>
		/// <param name="e">イベント引数</param>
		private void Cb_Enter( object sender, System.EventArgs e )
		{
			if (this.EnterItem != null && 
				sender != null && m_CbList != null && m_CbList.Count > 0)
			{
				int columnIndex = -1;
				for (int x = 0; x < m_CbList.Count; x++)
				{
					// The index is the box's position in m_CbList, hidden boxes included; a sender
					// not in the list raises nothing.
					if ((CheckBox)sender == m_CbList[x])
					{
						columnIndex = x;
						break;
					}
				}

				if( 0 <= columnIndex )
				{
					MultiCheckItemEventArgs evt = new MultiCheckItemEventArgs(columnIndex);
					this.EnterItem.Invoke(this, evt);
				}
			}
		}

		/// <summary>
		/// マルチチェックボックスのアイテムから入力フォーカスが離れたことを通知します。
		/// </summary>
		/// <remarks>
		/// <list type="bullet">
		///		<item message="パフォーマンス">
		///		値の選択変更に使用します。イベントハンドラで別画面を開く場合は、
		///		<see cref="MultiCheckItemEventArgs.CheckedColumnIndex"/>からチェック状態をがれるので、SelectedItems、SelectedValuesは使用しない方がパフォーマンスが良くなります。
		///		またSelectedValueChanged イベントを乱用するとソフトの処理が重くなるので、ご注意ください。
		///		 </item>
		/// </list>
		      /// </remarks>
		[Category("TORMETO")]
		[Description("マルチチェックボックスのアイテムから入力フォーカスが離れたことを通知するイベントです。")]
		[Browsable(true)]
		public event EventHandler<MultiCheckItemEventArgs> LeaveItem;

		/// <summary>
		/// マルチチェックボックスのアイテムから入力フォーカスが離れたことを通知します。
		/// </summary>
		/// <param name="sender">イベントハンドラ</param>
		/// <param name="e">イベント引数</param>
		private void Cb_Leave( object sender, System.EventArgs e )
		{
			if (this.LeaveItem != null && 
				sender != null && m_CbList != null && m_CbList.Count > 0)
			{
				int columnIndex = -1;
				for (int x = 0; x < m_CbList.Count; x++)
				{
					// Same position lookup as Cb_Enter, so EnterItem and LeaveItem report matching
					// indices for a box.
					if ((CheckBox)sender == m_CbList[x])
					{
						columnIndex = x;
						break;
					}
				}

				if( 0 <= columnIndex )
				{
					MultiCheckItemEventArgs evt = new MultiCheckItemEventArgs(columnIndex);
					this.LeaveItem(this, evt);
				}
			}
		}

		private void Cb_VisibleChanged(object sender, System.EventArgs e)
		{
			// Skipped while this control or the box is being disposed.
			if( this.Disposing || ( ( CheckBox )sender ).Disposing )
			{
				return;
			}
			// A box's visibility changes which items take space, so widths and layout are
			// recomputed.
			this.MeasuredCheckBox();
			this.RedrawControls();
		}

		// 表示状態の項目リストとチェックボックスリストを取得する
		private void GetShowItemListAndCbList(
			out TormetoMultiCheckBox.ItemCollection itemList, 
			out List<CheckBox> cbList )
		{
			itemList = new ItemCollection();
			// Items are added through IList so this temporary list does not subscribe to their
			// events. With ItemType String, string tags are left as they are.
			itemList.ItemType = TypeCode.String;
			cbList = new List<CheckBox>();
			
			if( m_ItemList == null || m_ItemList.Count == 0
				|| m_CbList == null || m_CbList.Count == 0 )
			{
				return;
			}
			
			for( int i = 0; i < m_ItemList.Count; i++ )
			{
				// m_CbList is indexed by item index, so a hidden box and its item are left out
				// together and the two returned lists stay aligned.
				if( m_CbList[ i ].Visible )
				{
					( ( IList )itemList ).Add( m_ItemList[ i ] );
					cbList.Add( m_CbList[ i ] );
				}
			}
		}

		#endregion


}
}
