using System.Diagnostics.CodeAnalysis;

namespace AutoGrid
{
	/// <summary>
	/// Fill stretches a panel that is too small; Auto and Ignored leave it as it is.
	/// </summary>
	public enum StackPanelFill {
		/// <summary>
		/// 何もしない
		/// </summary>
		Auto,

		/// <summary>
		/// 小さいとき引き伸ばす
		/// </summary>
		[SuppressMessage("Naming", "CA1720")]
		Fill,

		/// <summary>
		/// 何もしない
		/// </summary>
		Ignored,
	}
}
