using System;

namespace TORMETO.BaseFramework
{
	/// <summary>
	/// OperatingSystem の拡張メソッド（Windows の版の判定）。Windows 以外ではすべて false です。
	/// </summary>
	public static class OperationSystemExtension
	{
		/// <summary>
		/// Windows XP（5.1 / 5.2）かどうか。
		/// </summary>
		public static bool IsWindowsXP(this OperatingSystem os)
		{
			return os.Platform == PlatformID.Win32NT && os.Version.Major == 5 && 1 <= os.Version.Minor;
		}

		/// <summary>
		/// Windows Vista 以降かどうか。
		/// </summary>
		public static bool IsWindowsVistaOrLater(this OperatingSystem os)
		{
			return os.Platform == PlatformID.Win32NT && 6 <= os.Version.Major;
		}

		/// <summary>
		/// Windows 2000 以降かどうか。
		/// </summary>
		public static bool IsWindows2000OrLater(this OperatingSystem os)
		{
			return os.Platform == PlatformID.Win32NT && 5 <= os.Version.Major;
		}

		/// <summary>
		/// Windows 2000 より前の Windows かどうか。
		/// </summary>
		public static bool IsEarlierThanWindows2000(this OperatingSystem os)
		{
			return (os.Platform == PlatformID.Win32NT && os.Version.Major < 5)
				|| os.Platform == PlatformID.Win32Windows;
		}
	}
}
