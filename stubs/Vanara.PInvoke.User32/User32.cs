// Stand-in for the Vanara.PInvoke.User32 package, which no registry here serves.
// Only the members the upload tool calls (System.Windows.WindowPlacement): SystemParametersInfo with
// SPI_GETWORKAREA, WINDOWPLACEMENT and Get/SetWindowPlacement, declared against user32.dll.
using System;
using System.Runtime.InteropServices;

namespace Vanara.PInvoke
{
    /// <summary>Items from user32.dll.</summary>
    public static class User32
    {
        /// <summary>System-wide parameters for <see cref="SystemParametersInfo"/>.</summary>
        public enum SPI : uint
        {
            /// <summary>Retrieves the size of the work area on the primary display monitor (a RECT).</summary>
            SPI_GETWORKAREA = 0x0030,
        }

        /// <summary>Whether a changed parameter is written to the user profile and broadcast.</summary>
        [Flags]
        public enum SPIF : uint
        {
            /// <summary>Neither.</summary>
            None = 0,
            /// <summary>Writes the new setting to the user profile.</summary>
            SPIF_UPDATEINIFILE = 0x01,
            /// <summary>Broadcasts WM_SETTINGCHANGE.</summary>
            SPIF_SENDCHANGE = 0x02,
        }

        /// <summary>Flags of <see cref="WINDOWPLACEMENT"/>.</summary>
        [Flags]
        public enum WindowPlacementFlags : uint
        {
            /// <summary>No flag.</summary>
            None = 0,
            /// <summary>The minimized position may be specified.</summary>
            WPF_SETMINPOSITION = 0x0001,
            /// <summary>The restored window will be maximized.</summary>
            WPF_RESTORETOMAXIMIZED = 0x0002,
            /// <summary>The placement is done asynchronously.</summary>
            WPF_ASYNCWINDOWPLACEMENT = 0x0004,
        }

        /// <summary>The show state and the restored, minimized and maximized positions of a window.</summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WINDOWPLACEMENT
        {
            /// <summary>The length of the structure, in bytes.</summary>
            public uint length;
            /// <summary>The flags that control the minimized window position and restoration.</summary>
            public WindowPlacementFlags flags;
            /// <summary>The current show state of the window.</summary>
            public ShowWindowCommand showCmd;
            /// <summary>The upper-left corner when minimized.</summary>
            public POINT ptMinPosition;
            /// <summary>The upper-left corner when maximized.</summary>
            public POINT ptMaxPosition;
            /// <summary>The window's coordinates when restored.</summary>
            public RECT rcNormalPosition;
            /// <summary>Device rectangle (not used by Windows; left out of <see cref="length"/>).</summary>
            public RECT rcDevice;
        }

        /// <summary>Retrieves or sets a system-wide parameter.</summary>
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SystemParametersInfo(SPI uiAction, uint uiParam, IntPtr pvParam, SPIF fWinIni);

        /// <summary>Retrieves the show state and positions of a window.</summary>
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetWindowPlacement(HWND hWnd, ref WINDOWPLACEMENT lpwndpl);

        /// <summary>Sets the show state and positions of a window.</summary>
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetWindowPlacement(HWND hWnd, ref WINDOWPLACEMENT lpwndpl);
    }
}
