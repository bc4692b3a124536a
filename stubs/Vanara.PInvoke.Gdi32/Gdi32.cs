// Stand-in for the Vanara.PInvoke.Gdi32 package, which no registry here serves.
// Only the members the upload tool calls: SafeHBITMAP (ShellHelper.GetImage) and DeleteObject.
using System;
using System.Runtime.InteropServices;

namespace Vanara.PInvoke
{
    /// <summary>Items from gdi32.dll.</summary>
    public static class Gdi32
    {
        /// <summary>Deletes a GDI object (pen, brush, font, bitmap, region or palette).</summary>
        [DllImport("gdi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DeleteObject(IntPtr hObject);

        /// <summary>Deletes the bitmap held by <paramref name="hObject"/> and releases the handle.</summary>
        public static bool DeleteObject(SafeHBITMAP hObject)
        {
            if (hObject is null || hObject.IsInvalid || hObject.IsClosed) return false;
            hObject.Dispose();
            return true;
        }

        /// <summary>An owned HBITMAP that is deleted with DeleteObject when released.</summary>
        public class SafeHBITMAP : SafeHandle
        {
            /// <summary>Creates an empty handle (filled by the marshaller).</summary>
            public SafeHBITMAP() : base(IntPtr.Zero, true) { }

            /// <summary>Wraps an existing HBITMAP.</summary>
            public SafeHBITMAP(IntPtr preexistingHandle, bool ownsHandle = true) : base(IntPtr.Zero, ownsHandle) => SetHandle(preexistingHandle);

            /// <inheritdoc/>
            public override bool IsInvalid => handle == IntPtr.Zero;

            /// <inheritdoc/>
            protected override bool ReleaseHandle() => DeleteObject(handle);
        }
    }
}
