/*
 * Holds a cell's display settings: format provider and pattern, fixed and lock text, horizontal
 * and vertical alignment, border sides, anchor, border look and color. A property setter raises
 * StyleChanged when it stores a new value. NewRowStyle builds a style in which every setting is
 * marked unset with null, -1 cast to the enum, or Color.Empty. Merge then copies onto this style
 * only those settings of another style that count as set. Clone returns a memberwise copy that
 * carries no StyleChanged subscribers.
 */
namespace TORMETO.Controls
{
	using System;
	using System.Windows.Forms;
	using System.Drawing;

	/// <summary>
	/// セルのスタイルを指定するクラスです。
	/// </summary>
	public class TormetoCellStyle : ICloneable
	{
		#region フィールド


		/// <summary>
		/// 表示形式を制御する情報を提供
		/// </summary>
		private IFormatProvider m_FormatProvider;


		/// <summary>
		/// 表示形式を制御する情報
		/// </summary>
		private string m_FormatStyle = "{0}";


		/// <summary>
		/// 表示される固定値
		/// </summary>
		private string m_FixText;


		/// <summary>
		/// テストモード専用のロック時に表示される値
		/// </summary>
		private string m_LockText;


		/// <summary>
		/// セルの左右配置
		/// </summary>
		private StringAlignment m_Alignment = StringAlignment.Near;


		/// <summary>
		/// セルの左右配置（拡張）
		/// </summary>
		private StringAlignmentEx m_AlignmentEx;


		/// <summary>
		/// セルの上下配置
		/// </summary>
		private StringAlignment m_LineAlignment = StringAlignment.Center;


		/// <summary>
		/// 指す辺
		/// </summary>
		private CellBorderSide m_BorderSide = CellBorderSide.All;


		/// <summary>
		/// アンカー
		/// </summary>
		private CellAnchorStyles m_AnchorStyles = CellAnchorStyles.Left;


		/// <summary>
		/// 指定した辺の外観
		/// </summary>
		private BorderStyle m_BorderStyle = BorderStyle.None;


		/// <summary>
		/// 指定した辺の外観（拡張）
		/// </summary>
		private CellBorderStyle m_BorderStyleEx = CellBorderStyle.Solid;


		/// <summary>
		/// 端点の調整後の座標
		/// </summary>
		private CellBorderSide m_CorrectBorderSide;


		/// <summary>
		/// 辺の色
		/// </summary>
		private Color m_BorderColor = SystemColors.ControlDark;

		#endregion


		#region イベント


		/// <summary>
		/// スタイルが変化したときのイベント
		/// </summary>
		internal event EventHandler StyleChanged;

		#endregion


		#region プロパティ


		/// <summary>
		/// すべての値が未指定の新規行用スタイルを生成する
		/// </summary>
		/// <returns>新規行用スタイル</returns>
		internal static TormetoCellStyle NewRowStyle()
		{
			// The field defaults are overwritten one by one. Each setter may raise StyleChanged,
			// but the new instance has no subscribers yet.
			TormetoCellStyle newRowStyle = new TormetoCellStyle();
			newRowStyle.FormatProvider = null;
			newRowStyle.FormatStyle = null;
            newRowStyle.FixText = null;
            newRowStyle.LockText = null;
            // C# allows an out-of-range integer to be cast to an enum. Merge's switch matches no
            // case for -1 and so skips this setting.
            newRowStyle.Alignment = (StringAlignment)(-1);
            newRowStyle.AlignmentEx = (StringAlignmentEx)(-1);
            newRowStyle.LineAlignment = (StringAlignment)(-1);
            newRowStyle.BorderSide = (CellBorderSide)(-1);
            newRowStyle.Anchor = (CellAnchorStyles)(-1);
            newRowStyle.Border = (BorderStyle)(-1);
            newRowStyle.BorderEx = (CellBorderStyle)(-1);
            newRowStyle.CorrectBorderSide = (CellBorderSide)(-1);
            newRowStyle.BorderColor = Color.Empty;

			return newRowStyle;
		}


		/// <summary>
		/// 表示形式を制御する情報を提供
		/// </summary>
		public IFormatProvider FormatProvider
		{
			get { return m_FormatProvider; }
			set
			{
				// Unlike the other setters, this one does not compare first, so assigning the same
				// provider still raises StyleChanged.
				m_FormatProvider = value;
				RaiseStyleChangedEvent();
			}
		}


		/// <summary>
		/// 表示形式を制御する情報
		/// </summary>
		public string FormatStyle
		{
			get { return m_FormatStyle; }
			set
			{
				// String != compares contents, so assigning equal text raises no event.
				if (m_FormatStyle != value)
				{
					m_FormatStyle = value;
					RaiseStyleChangedEvent();
				}
			}
		}


		/// <summary>
		/// 表示される固定値
		/// </summary>
		public string FixText
		{
			get { return m_FixText; }
			set
			{
				if (m_FixText != value)
				{
					m_FixText = value;
					RaiseStyleChangedEvent();
				}
			}
		}


		/// <summary>
		/// テストモード専用のロック時に表示される値
		/// </summary>
		public string LockText
		{
			get { return m_LockText; }
			set
			{
				if (m_LockText != value)
				{
					m_LockText = value;
					RaiseStyleChangedEvent();
				}
			}
		}


		/// <summary>
		/// セルの左右配置
		/// </summary>
		public StringAlignment Alignment
		{
			get { return m_Alignment; }
			set
			{
				if (m_Alignment != value)
				{
					m_Alignment = value;
					RaiseStyleChangedEvent();
				}
			}
		}


		/// <summary>
		/// セルの左右配置（拡張）
		/// </summary>
		public StringAlignmentEx AlignmentEx
		{
			get { return m_AlignmentEx; }
			set
			{
				if (m_AlignmentEx != value)
				{
					m_AlignmentEx = value;
					RaiseStyleChangedEvent();
				}
			}
		}


		/// <summary>
		/// セルの上下配置
		/// </summary>
		public StringAlignment LineAlignment
		{
			get { return m_LineAlignment; }
			set
			{
				if (m_LineAlignment != value)
				{
					m_LineAlignment = value;
					RaiseStyleChangedEvent();
				}
			}
		}


		/// <summary>
		/// 辺を表示するかどうかを取得指定する
		/// </summary>
		public CellBorderSide BorderSide
		{
			get { return m_BorderSide; }
			set
			{
				if (m_BorderSide != value)
				{
					m_BorderSide = value;
					RaiseStyleChangedEvent();
				}
			}
		}


		/// <summary>
		/// アンカー
		/// </summary>
		public CellAnchorStyles Anchor
		{
			get { return m_AnchorStyles; }
			set
			{
				if (m_AnchorStyles != value)
				{
					m_AnchorStyles = value;
					RaiseStyleChangedEvent();
				}
			}
		}


		/// <summary>
		/// 指定した辺の外観
		/// </summary>
		public BorderStyle Border
		{
			get { return m_BorderStyle; }
			set
			{
				if (m_BorderStyle != value)
				{
					m_BorderStyle = value;
					RaiseStyleChangedEvent();
				}
			}
		}


		/// <summary>
		/// 指定した辺の外観（拡張）
		/// </summary>
		public CellBorderStyle BorderEx
		{
			get { return m_BorderStyleEx; }
			set
			{
				if (m_BorderStyleEx != value)
				{
					m_BorderStyleEx = value;
					RaiseStyleChangedEvent();
				}
			}
		}


		/// <summary>
		/// 端点の調整後の座標
		/// </summary>
		public CellBorderSide CorrectBorderSide
		{
			get { return m_CorrectBorderSide; }
			set
			{
				if (m_CorrectBorderSide != value)
				{
					m_CorrectBorderSide = value;
					RaiseStyleChangedEvent();
				}
			}
		}


		/// <summary>
		/// 辺の色
		/// </summary>
		public Color BorderColor
		{
			get { return m_BorderColor; }
			set
			{
				if (m_BorderColor != value)
				{
					m_BorderColor = value;
					RaiseStyleChangedEvent();
				}
			}
		}

		#endregion


		#region メソッド


		/// <summary>
		/// スタイルが変化したときのイベントを発行する
		/// </summary>
		private void RaiseStyleChangedEvent()
		{
			// The sender is null rather than this style, so handlers must not depend on it.
			// TormetoColumn's handler ignores the sender.
			if (StyleChanged != null) StyleChanged(null, EventArgs.Empty);
		}


		/// <summary>
		/// 指定したスタイルを現在のスタイルに反映する。
		/// </summary>
		/// <param name="cellStyle">反映するスタイル</param>
		internal void Merge(TormetoCellStyle cellStyle)
		{
			// For reference-type settings null means unset, so a null in the source never clears a
			// value here.
			if (cellStyle.FormatProvider != null) this.FormatProvider = cellStyle.FormatProvider;
			if (cellStyle.FormatStyle != null) this.FormatStyle = cellStyle.FormatStyle;
			if (cellStyle.FixText != null) this.FixText = cellStyle.FixText;
			if (cellStyle.LockText != null) this.LockText = cellStyle.LockText;

			// Alignment is copied only when it is Near, Center or Far. For example, the -1 from
			// NewRowStyle falls through and leaves this.Alignment as it was.
			switch (cellStyle.Alignment)
			{
				case StringAlignment.Near:
				case StringAlignment.Center:
				case StringAlignment.Far:
					this.Alignment = cellStyle.Alignment;
					break;
			}

			// Only the three listed members count as set; any other value leaves AlignmentEx
			// unchanged.
			switch (cellStyle.AlignmentEx)
			{
				case StringAlignmentEx.None:
				case StringAlignmentEx.Distribute:
				case StringAlignmentEx.DistributeWithoutKeyword:
					this.AlignmentEx = cellStyle.AlignmentEx;
					break;
			}

			switch (cellStyle.LineAlignment)
			{
				case StringAlignment.Near:
				case StringAlignment.Center:
				case StringAlignment.Far:
					this.LineAlignment = cellStyle.LineAlignment;
					break;
			}

			// These settings treat only -1 as unset, so every other value is copied.
			if (cellStyle.BorderSide != (CellBorderSide)(-1)) this.BorderSide = cellStyle.BorderSide;
			if (cellStyle.Anchor != (CellAnchorStyles)(-1)) this.Anchor = cellStyle.Anchor;

			// Only None, FixedSingle and Fixed3D are copied. The -1 marker and any other value are
			// ignored.
			switch (cellStyle.Border)
			{
				case BorderStyle.None:
				case BorderStyle.FixedSingle:
				case BorderStyle.Fixed3D:
					this.Border = cellStyle.Border;
					break;
			}

			if (cellStyle.BorderEx != (CellBorderStyle)(-1)) this.BorderEx = cellStyle.BorderEx;
			if (cellStyle.CorrectBorderSide != (CellBorderSide)(-1)) this.CorrectBorderSide = cellStyle.CorrectBorderSide;

			// Every copy above goes through a setter, so one Merge can raise StyleChanged several
			// times.
			if (cellStyle.BorderColor != Color.Empty) this.BorderColor = cellStyle.BorderColor;
		}


		/// <summary>
		/// このインスタンスのクローンであるオブジェクトを返します。 
		/// </summary>
		/// <returns>クローン</returns>
		internal TormetoCellStyle Clone()
		{
			// MemberwiseClone also copies the event's delegate field. Clearing it stops the copy
			// from notifying the original's subscribers. The FormatProvider reference stays shared
			// between both styles.
			TormetoCellStyle copy = (TormetoCellStyle)this.MemberwiseClone();
			copy.StyleChanged = null;

			return copy;
		}


		object ICloneable.Clone()
		{
			return Clone();
		}

		#endregion
	}
}
