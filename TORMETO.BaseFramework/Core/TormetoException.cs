using System;
using System.Runtime.Serialization;

namespace TORMETO.BaseFramework
{
	/// <summary>
	/// フレームワークの基本例外です。
	/// </summary>
	[Serializable]
	public class TormetoException : Exception
	{
		#region コンストラクタ

		/// <summary>
		/// 既定のメッセージで作成します。
		/// </summary>
		public TormetoException()
		{
		}

		/// <summary>
		/// メッセージを指定して作成します。
		/// </summary>
		public TormetoException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// メッセージと原因の例外を指定して作成します。
		/// </summary>
		public TormetoException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// シリアル化したデータから作成します。
		/// </summary>
		protected TormetoException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#endregion
	}
}
