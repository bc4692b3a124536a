using System;
using System.Runtime.Serialization;

namespace TORMETO.BaseFramework
{
	/// <summary>
	/// 引数が不正なときの例外です。
	/// </summary>
	[Serializable]
	public class TormetoArgumentException : TormetoException
	{
		#region コンストラクタ

		/// <summary>
		/// 既定のメッセージで作成します。
		/// </summary>
		public TormetoArgumentException()
		{
		}

		/// <summary>
		/// メッセージを指定して作成します。
		/// </summary>
		public TormetoArgumentException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// メッセージと原因の例外を指定して作成します。
		/// </summary>
		public TormetoArgumentException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// シリアル化したデータから作成します。
		/// </summary>
		protected TormetoArgumentException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#endregion
	}
}
