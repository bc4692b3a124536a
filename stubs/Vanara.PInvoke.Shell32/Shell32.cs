// Stand-in for the Vanara.PInvoke.Shell32 package, which no registry here serves.
// Only the members the upload tool calls: IShellItemImageFactory + SHCreateItemFromParsingName
// (Microsoft.Win32.ShellHelper) and NOTIFYICONIDENTIFIER + Shell_NotifyIconGetRect
// (System.Windows.Forms.NotifyIconHelper), declared against shell32.dll.
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Vanara.PInvoke
{
    /// <summary>Items from shell32.dll.</summary>
    public static class Shell32
    {
        /// <summary>Options of <see cref="IShellItemImageFactory.GetImage"/>.</summary>
        [Flags]
        public enum SIIGBF
        {
            /// <summary>Shrink the bitmap as necessary to fit.</summary>
            SIIGBF_RESIZETOFIT = 0x00,
            /// <summary>Stretch and crop the bitmap to a square.</summary>
            SIIGBF_BIGGERSIZEOK = 0x01,
            /// <summary>Return the item only if it is already in memory.</summary>
            SIIGBF_MEMORYONLY = 0x02,
            /// <summary>Return only the icon, never the thumbnail.</summary>
            SIIGBF_ICONONLY = 0x04,
            /// <summary>Return only the thumbnail, never the icon.</summary>
            SIIGBF_THUMBNAILONLY = 0x08,
            /// <summary>Allows access to the disk, but only to retrieve a cached item.</summary>
            SIIGBF_INCACHEONLY = 0x10,
        }

        /// <summary>Gets an image that represents a shell item.</summary>
        [ComImport, Guid("bcc18b79-ba16-442f-80c4-8a59c30c463b"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IShellItemImageFactory
        {
            /// <summary>Gets an HBITMAP that represents the item.</summary>
            [PreserveSig]
            HRESULT GetImage(SIZE size, SIIGBF flags, out Gdi32.SafeHBITMAP phbm);
        }

        /// <summary>Identifies a notification-area icon for <see cref="Shell_NotifyIconGetRect"/>.</summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct NOTIFYICONIDENTIFIER
        {
            /// <summary>The size of this structure, in bytes.</summary>
            public uint cbSize;
            /// <summary>The window that receives the icon's notifications.</summary>
            public HWND hWnd;
            /// <summary>The application-defined identifier of the icon.</summary>
            public uint uID;
            /// <summary>The icon's GUID, when it is identified by one.</summary>
            public Guid guidItem;
        }

        /// <summary>Creates and initializes a shell item object from a parsing name.</summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern HRESULT SHCreateItemFromParsingName(string pszPath, IBindCtx pbc, in Guid riid,
            [MarshalAs(UnmanagedType.Interface, IidParameterIndex = 2)] out object ppv);

        /// <summary>Gets the screen coordinates of the bounding rectangle of a notification icon.</summary>
        [DllImport("shell32.dll", ExactSpelling = true)]
        public static extern HRESULT Shell_NotifyIconGetRect(ref NOTIFYICONIDENTIFIER identifier, ref RECT iconLocation);
    }
}
