/*
 * Event data carrying one popup message, set at construction and read-only after.
 */
using System;

using TORMETO.BaseFramework;

namespace TORMETO.Controls {
	/// <summary>
	/// F-003 : 入力担保日付の補正結果通知イベントに引き渡される情報を含んでいるクラスです。
	/// </summary>
	internal class InputDateCorrectedEventArgs : EventArgs {

		/// <summary>
		/// The constructor always replaces this empty default with its argument, null included.
		/// </summary>
		private string m_PopupText = string.Empty;

		public InputDateCorrectedEventArgs(string popupText){
			m_PopupText = popupText;
		}

		public string PopupText{
			get { return m_PopupText; }
		}
	}
}
