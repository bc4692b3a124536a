using System;
using System.Runtime.Serialization;

namespace TORMETO.BaseFramework
{
	/// <summary>
	/// ビジネスエンティティの値が不正なときの例外です。入力コントロールを示せます。
	/// </summary>
	[Serializable]
	public class TormetoBEException : TormetoException
	{
		#region コンストラクタ

		/// <summary>
		/// 既定のメッセージで作成します。
		/// </summary>
		public TormetoBEException()
		{
		}

		/// <summary>
		/// メッセージを指定して作成します。
		/// </summary>
		public TormetoBEException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// 見出し・メッセージ・対象コントロールを指定して作成します。
		/// </summary>
		public TormetoBEException(string caption, string message, object control)
			: base(message)
		{
			this.Caption = caption;
			this.Control = control;
		}

		/// <summary>
		/// シリアル化したデータから作成します。
		/// </summary>
		protected TormetoBEException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// 見出し。
		/// </summary>
		public string Caption { get; private set; }

		/// <summary>
		/// 不正な値を持つコントロール。
		/// </summary>
		[NonSerialized]
		private object m_Control;

		/// <summary>
		/// 不正な値を持つコントロール。
		/// </summary>
		public object Control
		{
			get { return this.m_Control; }
			private set { this.m_Control = value; }
		}

		#endregion
	}
}
