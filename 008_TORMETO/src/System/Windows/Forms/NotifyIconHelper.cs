using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.InteropServices;
using CommunityToolkit.Diagnostics;
using Vanara.PInvoke;

namespace System.Windows.Forms
{
    /// <summary>
    /// <see cref="NotifyIcon"/> のヘルパー メソッドを提供します。
    /// </summary>
    internal static class NotifyIconHelper
    {
        /// <summary>
        /// タスクトレイ上のアイコンの表示レイアウト情報を取得します。
        /// </summary>
        /// <param name="notifyIcon">対象 <see cref="NotifyIcon"/></param>
        /// <param name="notifyIconRect">タスクトレイ上のアイコンの表示レイアウト情報</param>
        /// <returns>
        /// 操作が成功した場合は <see langword="true"/>、
        /// それ以外は <see langword="false"/>
        /// </returns>
        public static bool TryGetNotifyIconRect(this NotifyIcon notifyIcon,
            [NotNullWhen(true)] out Rect notifyIconRect)
        {
            notifyIconRect = default;
            Guard.IsNotNull(notifyIcon, nameof(notifyIcon));

            try
            {
                var type = typeof(NotifyIcon);
                // The icon id and the hidden owner window are read by reflection from NotifyIcon's
                // private fields. A missing field gives an id of 0 or a null window, and the null
                // window returns false.
                // .NET 5 以降は "_id" (uint) / "_window"、.NET Framework は "id" / "window"
                var notifyIconId = Convert.ToUInt32((type.GetField("_id",
                        BindingFlags.NonPublic | BindingFlags.Instance) ?? type.GetField("id",
                        BindingFlags.NonPublic | BindingFlags.Instance))
                    ?.GetValue(notifyIcon) ?? 0u);
                var window = (NativeWindow?)(type.GetField("_window",
                    BindingFlags.NonPublic | BindingFlags.Instance) ?? type.GetField("window",
                    BindingFlags.NonPublic | BindingFlags.Instance))
                    ?.GetValue(notifyIcon);

                // 念のため hWnd が 0 の場合は失敗とする
                if (window is null || window.Handle == IntPtr.Zero)
                    return false;

                var identifier = new Shell32.NOTIFYICONIDENTIFIER
                {
                    cbSize = (uint)Marshal.SizeOf(typeof(Shell32.NOTIFYICONIDENTIFIER)),
                    uID = notifyIconId,
                    hWnd = (HWND)window.Handle
                };
                var rect = new RECT();

                // Shell_NotifyIconGetRect returns S_OK, which is 0, on success. Any failing
                // HRESULT falls through and returns false, with the output left as default.
                if (Shell32.Shell_NotifyIconGetRect(ref identifier, ref rect) == 0)
                {
                    // The rectangle is copied in screen pixel coordinates as Left, Top, Width and
                    // Height, with no DPI conversion.
                    notifyIconRect = new Rect(rect.left, rect.top, rect.Width, rect.Height);
                    return true;
                }
            }
            catch (Exception)
            {
                // Any reflection or interop exception is reported as false rather than being
                // thrown to the caller.
                return false;
            }

            return false;
        }
    }
}
