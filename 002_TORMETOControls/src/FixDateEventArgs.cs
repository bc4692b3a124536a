using System;

using TORMETO.BaseFramework;

namespace TORMETO.Controls {
	/// <summary>
	/// F-003 : 表示日付要素の補正に伴うイベントハンドラに引き渡される情報を含んでいるクラスです。
	/// </summary>
	public class FixDateEventArgs : EventArgs {

		private int m_Year;
		private int m_Month;
		private int m_Day;
		private DateItemType m_ItemType;

		/// <summary>
		/// Set only by the FixedDate setter and never cleared, so once a handler assigns a date
		/// IsDirty stays true for the life of these args.
		/// </summary>
		private bool m_Dirty = false;

		/// <summary>
		/// Defaults to today's date; read IsDirty rather than this value to tell whether a handler
		/// supplied a date.
		/// </summary>
		private IntDate m_FixedDate = IntDate.Today;
		private string m_PopupText = string.Empty;
		private bool m_PopupSuppression = false;

		internal FixDateEventArgs(int year, int month, int day, DateItemType ItemType) {
			m_Year = year;
			m_Month = month;
			m_Day = day;
			m_ItemType = ItemType;
		}

		/// <summary>
		/// 補正対象となった年の値を表す値を返します。
		/// </summary>
		public int Year {
			get { return m_Year; }
		}

		/// <summary>
		/// 補正対象となった月の値を表す値を返します。
		/// </summary>
		public int Month {
			get { return m_Month; }
		}

		/// <summary>
		/// 補正対象となった日の値を表す値を返します。
		/// </summary>
		public int Day {
			get { return m_Day; }
		}

		/// <summary>
		/// 発生元の日付要素の種類を取得します。
		/// </summary>
		public DateItemType ItemType {
			get { return m_ItemType; }
		}

		/// <summary>
		/// GetFixedInputText または、 InputDateCorrected から呼ばれる場合に設定する日付を取得または設定します。
		/// </summary>
		public IntDate FixedDate {
			get { return m_FixedDate; }
			set {
				m_FixedDate = value;
				// Any assignment marks the args dirty, even assigning the same date back.
				m_Dirty = true;
			}
		}

		/// <summary>
		/// InputDateCorrected から呼ばれる場合に表示するメッセージを取得または設定します。
		/// </summary>
		public string PopupText {
			get { return m_PopupText; }
			set { m_PopupText = value; }
		}

		/// <summary>
		/// InputDateCorrected から呼ばれる場合に
		/// 補正を通知するポップを表示するかどうか示す値を取得または設定します。
		/// </summary>
		/// <remarks>
		/// 独特の表現ですが、ポップを抑制する場合に true にしてください。
		/// 逆に、抑制しない場合のデフォルト値は false となっています。
		/// </remarks>
		public bool PopupSuppression {
			get { return m_PopupSuppression; }
			set { m_PopupSuppression = value; }
		}

		/// <summary>
		/// True once a handler has assigned FixedDate; the event args expose no way to reset it.
		/// </summary>
		internal bool IsDirty {
			get { return m_Dirty; }
		}
	}
}
