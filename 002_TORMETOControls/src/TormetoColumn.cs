/*
 * Describes one column of a view: its cells, main and alternate styles, gradient settings,
 * inner-line points and user-resize flag, on top of ResizableUnit's sizing. Changes to its own
 * properties, to an assigned style or to any of its cells all end in ColumnStateChanged. It
 * reaches the view through the parent column collection (Parent.Parent), which also supplies the
 * size unit and the default styles used when no style is set. During resizing it computes
 * ResizingWidth from a rate or adds leftover width, then has its cells rescale to match.
 */
namespace TORMETO.Controls
{
	using System;
	using System.Windows.Forms;
	using System.Drawing;

	using TORMETO.BaseFramework;

	/// <summary>
	/// ビューの１列分のセルを定義するクラスです。
	/// </summary>
	public class TormetoColumn : ResizableUnit
	{
		#region フィールド


		/// <summary>
		/// スタイル
		/// </summary>
		private TormetoColumnStyle m_Style;


		/// <summary>
		/// 代替スタイル
		/// </summary>
		private TormetoColumnStyle m_AltStyle;


		/// <summary>
		/// キー項目表示時の背景のグラデーション有効フラグ
		/// </summary>
		private GradientEnabled m_GradientEnabled;

		/// <summary>
		/// キー項目表示時の背景のグラデーションモード
		/// </summary>
		private LabelGradientMode m_GradientMode = LabelGradientMode.VerticalLightToDark;
        


		/// <summary>
		/// 項目間に縦線を引く座標
		/// </summary>
		private PointF[] m_InnerLines;


		/// <summary>
		/// セルのコレクション
		/// </summary>
		private TormetoCellCollection m_Cells;


		/// <summary>
		/// 親コレクション
		/// </summary>
		private TormetoColumnCollection m_Parent;


		/// <summary>
		/// ユーザのカラムサイズ変更を有効にするか
		/// </summary>
		private bool m_AllowUserResize;

		#endregion


		#region イベント


		/// <summary>
		/// カラムの状態が変わったときのイベント
		/// </summary>
		internal event EventHandler ColumnStateChanged;

		#endregion



		/// <summary>
		/// 指定したカラム名の新しいインスタンスの初期化
		/// </summary>
		/// <param name="name">カラム名</param>
		public TormetoColumn(string name)
			: this(name, 10f)
		{
		}


		/// <summary>
		/// 指定した横幅と名前の新しいインスタンスの初期化
		/// </summary>
		/// <param name="name">カラム名</param>
		/// <param name="textWidth">文字数に対する横幅</param>
		public TormetoColumn(string name, float textWidth)
			: base(name)
		{
			// Parent is still null during construction, so the TextWidth override does not call
			// the view here.
			this.TextWidth = textWidth;

			m_Cells = new TormetoCellCollection(this);
			// Subscribing here turns every cell change into a column state change.
			m_Cells.CellsStateChanged += OnCellsStateChanged;
		}


		#region プロパティ


		/// <summary>
		/// 親コレクション
		/// </summary>
		internal TormetoColumnCollection Parent
		{
			get { return m_Parent; }
            set { m_Parent = value; }
		}


		/// <summary>
		/// 親ビュー
		/// </summary>
		internal TormetoView ParentView
		{
			get
			{
				if (Parent == null) return null;

				return Parent.Parent;
			}
		}


		/// <summary>
		/// 単位変換情報
		/// </summary>
		protected override ControlSizeUnit SizeUnit
		{
			get
			{
				// Without a parent collection there is no unit information, and null is returned.
				if (Parent == null) return null;
				return Parent.Parent.SizeUnit;
			}
		}


		/// <summary>
		/// カラムの表示位置と大きさ
		/// </summary>
		internal Rectangle Rect
		{
			// The origin is (0,0), so this is in column-local coordinates. The height comes from
			// the parent collection, so Parent must be set.
			get { return new Rectangle(0, 0, this.ResizingWidth, Parent.Height); }
		}


		/// <summary>
		/// カラムのスタイル
        /// 未設定の場合はデフォルトのスタイルを複製して返します。
		/// </summary>
		internal TormetoColumnStyle InternalStyle
		{
			get
			{
                if (m_Style == null)
                {
                    // Without an own style, the collection's DefaultStyle is cloned, so Parent
                    // must be set before this is read.
                    return this.Parent.DefaultStyle.Clone();
                }

				return m_Style;
			}
		}

		/// <summary>
		/// カラムのスタイル情報を更新する。
		/// デフォルト値を渡すとデフォルトのスタイルを有効化します。
		/// </summary>
		public TormetoColumnStyle Style
		{
			set
			{
				// Storing null makes InternalStyle fall back to the default. Only a non-null style
				// is subscribed, so that its own changes also reach ColumnStateChanged.
				m_Style = value;
				RaiseStateChangedEvent();

                if (m_Style != null) this.m_Style.StyleChanged += OnStyleChanged;
			}
		}


		/// <summary>
		/// カラムの代替スタイル
		/// 未設定の場合はデフォルトの代替スタイルを複製して返します。
		/// </summary>
		internal TormetoColumnStyle InternalAltStyle
		{
			get
			{
                if (m_AltStyle == null)
                {
                    return this.Parent.InternalDefaultAltStyle.Clone();
                }

				return m_AltStyle;
			}
		}


		/// <summary>
		/// カラムの代替スタイル
		/// デフォルト値を渡すとデフォルトの代替スタイルを有効化します。
		/// </summary>
		public TormetoColumnStyle AltStyle
		{
			set
			{
				m_AltStyle = value;
				RaiseStateChangedEvent();

                // Same pattern as Style: null falls back to the collection's default alternate
                // style.
                if (m_AltStyle != null) m_AltStyle.StyleChanged += OnStyleChanged;
			}
		}


		/// <summary>
		/// キー項目表示時の背景のグラデーション有効フラグを取得指定する
		/// </summary>
		public GradientEnabled Gradient
		{
			get { return m_GradientEnabled; }
			set
			{
				if (m_GradientEnabled != value)
				{
					m_GradientEnabled = value;
					RaiseStateChangedEvent();
				}
			}
		}


		/// <summary>
		/// キー項目表示時の背景のグラデーションモードを取得設定する
		/// </summary>
		public LabelGradientMode GradientMode
		{
			get { return m_GradientMode; }
			set
			{
				if (m_GradientMode != value)
				{
					m_GradientMode = value;
					RaiseStateChangedEvent();
				}
			}
		}


        /// <summary>
        /// 項目間に縦線を引く座標を取得指定する
        /// </summary>
        public PointF[] InnerLines
		{
			get { return m_InnerLines; }
			set
			{
				m_InnerLines = value;
				RaiseStateChangedEvent();
			}
		}


		/// <summary>
		/// セルのコレクション
		/// </summary>
		public TormetoCellCollection Cells
		{
			get { return m_Cells; }
        }


		/// <summary>
		/// ユーザのカラムサイズ変更を有効にするか
		/// </summary>
		public bool AllowUserResize
		{
			get { return m_AllowUserResize; }
			set { m_AllowUserResize = value; }
		}


		/// <summary>
		/// 文字数に対する横幅
		/// </summary>
		public override float TextWidth
		{
			get { return base.TextWidth; }
			set
			{
                // The view recomputes column starts only when the width moves from or to zero. For
                // example, 10 to 0 or 0 to 8 triggers it, but 10 to 12 does not.
                bool isUpdateNeeded = base.TextWidth == 0 || value == 0;

				base.TextWidth = value;

                if (isUpdateNeeded && ParentView != null) ParentView.UpdateViewColumnStart();
			}
		}

		#endregion


		#region メソッド


		/// <summary>
		/// カラムの横幅をユーザのリサイズに従って更新する。
		/// </summary>
		/// <param name="resizableWidth">リサイズすることが出来る幅</param>
		/// <param name="resizeRate">リサイズ割合</param>
		/// <param name="resizedTotalWidth">リサイズで増減した幅の合計</param>
		internal void ResizeWidth(int resizableWidth, float resizeRate, ref int resizedTotalWidth)
		{
			if (!CanResize) return;

			// Starts from the nominal Width so repeated resizes do not compound. With no resizable
			// width, the column returns to Width.
			ResizingWidth = Width;
			if (0 < resizableWidth)
			{
				// The cast truncates. For example, Width 80 at rate 1.25 gives 100 and adds 20 to
				// the running total. Width 75 at rate 1.1 gives 82, not 82.5.
				ResizingWidth = (int)(Width * resizeRate);
				resizedTotalWidth += ResizingWidth - Width;
			}

			// Cells are rescaled only after ResizingWidth is final, because
			// TormetoCellCollection.ResizeWidth reads it.
			Cells.ResizeWidth(this);
		}


		/// <summary>
		/// 指定した横幅を現在の横幅に加算する。
		/// </summary>
		/// <param name="remainingWidth">加算する横幅</param>
		/// <returns>加算したかどうか</returns>
		internal bool AddRemainingWidth(int remainingWidth)
		{
			if (!CanResize) return false;

			// Adds on top of the current ResizingWidth, and a negative value shrinks it. A false
			// return means nothing was added.
			ResizingWidth += remainingWidth;

			Cells.ResizeWidth(this);
			return true;
		}


		/// <summary>
		/// 単位変換に伴うサイズ更新処理
		/// </summary>
		internal override void UpdateSizeUnit()
		{
			base.UpdateSizeUnit();

			// The column's own size is updated first, then each cell.
			Cells.UpdateSizeUnit();
		}


		/// <summary>
		/// カラムの状態が変化したときのイベントを発行する。
		/// </summary>
		private void RaiseStateChangedEvent()
		{
			if (ColumnStateChanged != null) ColumnStateChanged(this, EventArgs.Empty);
		}

		#endregion


		#region イベント処理


		/// <summary>
		/// 単位変換したときのイベント
		/// </summary>
		protected override void OnUnitChanged()
		{
			RaiseStateChangedEvent();
		}


		/// <summary>
		/// スタイルが変わったときのイベント
		/// </summary>
		/// <param name="sender">イベント発行オブジェクト</param>
		/// <param name="e">イベントの引数</param>
		private void OnStyleChanged(object sender, EventArgs e)
		{
			RaiseStateChangedEvent();
		}


		/// <summary>
		/// セルの状態が変わったときのイベント
		/// </summary>
		/// <param name="sender">イベント発行オブジェクト</param>
		/// <param name="e">イベントの引数</param>
		private void OnCellsStateChanged(object sender, EventArgs e)
		{
			RaiseStateChangedEvent();
		}

        #endregion
    }
}
