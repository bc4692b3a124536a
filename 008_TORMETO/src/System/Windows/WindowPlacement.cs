using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using Newtonsoft.Json;
using Vanara.PInvoke;

namespace System.Windows
{
    /// <summary>
    /// Window 位置を保存・復元するための処理を提供します。
    /// </summary>
    /// <remarks>
    /// <see href="https://msdn.microsoft.com/en-us/library/windows/desktop/ms633548.aspx"/>
    /// </remarks>
    public static class WindowPlacement
    {
        /// <summary>
        /// API で検出したプライマリスクリーンの作業領域のサイズ。
        /// </summary>
        private static RECT WorkArea
        {
            get
            {
                // The buffer is sized for one RECT and filled by SPI_GETWORKAREA, which gives the
                // primary monitor's work area in pixels.
                var ptr = Marshal.AllocHGlobal(Marshal.SizeOf<RECT>());
                var result = User32.SystemParametersInfo(User32.SPI.SPI_GETWORKAREA, 0, ptr, 0);
                var workArea = Marshal.PtrToStructure<RECT>(ptr);

                // On failure an all-zero rectangle is returned, so any window gets an empty
                // intersection below and is moved to the centred default.
                if (!result)
                    return new RECT(0, 0, 0, 0);

                Marshal.FreeHGlobal(ptr);

                return workArea;
            }
        }

        /// <summary>
        /// Window 位置を復元します。
        /// </summary>
        /// <param name="window"><see cref="Window"/> オブジェクト</param>
        /// <param name="placementJson"><see cref="GetPlacement"/> メソッドで取得した値</param>
        /// <param name="defaultWidth">デフォルトの幅</param>
        /// <param name="defaultHeight">デフォルトの高さ</param>
        public static void SetPlacement(this Window window, string placementJson, int defaultWidth, int defaultHeight)
        {
            // An empty saved value or an uninitialized window leaves the window where it is.
            if (string.IsNullOrEmpty(placementJson) || !window.IsInitialized)
                return;

            try
            {
                var windowPlacement = JsonConvert.DeserializeObject<User32.WINDOWPLACEMENT>(placementJson);

                // 最小サイズの場合は処理を抜ける
                if (windowPlacement.rcNormalPosition.Width < 50 || windowPlacement.rcNormalPosition.Height < 50)
                    return;

                // 現在のモニターの作業領域の輪郭に重なる四角形を取得する
                var workArea = WorkArea;
                // If the saved rectangle lies entirely outside the work area, IntersectRect collapses
                // the edges, so the width and height are zero.
                var intersectRect = IntersectRect(in workArea, in windowPlacement.rcNormalPosition);

                // 四角形が一定のサイズ以下の場合はウィンドウの位置を中央にする
                if (intersectRect.Width < 100 || intersectRect.Height < 100)
                {
                    // The default size starts at 0,0 and is offset by half the difference between
                    // the work area and the saved size. For example, a 1920x1040 work area and a
                    // saved 800x600 give an offset of (560, 220).
                    var rect = new RECT(0, 0, defaultWidth, defaultHeight);
                    windowPlacement.rcNormalPosition = rect.Offset(
                        (workArea.Width - windowPlacement.rcNormalPosition.Width) / 2,
                        (workArea.Height - windowPlacement.rcNormalPosition.Height) / 2
                    );
                }

                // 値を修正
                // 必ず length は現在の length - rcDevice を入れる
                windowPlacement.length = (uint)(Marshal.SizeOf(windowPlacement) -
                                                Marshal.SizeOf(windowPlacement.rcDevice));

                // 必ず flags は 0 を入れる
                // 典型的な間違いは、このメンバーを WPF の SizeToContent プロパティの値を保存するために使用すること。
                // これの値は必ず 0 を入れる。
                windowPlacement.flags = 0;

                // showCmd が最小化なら通常化する
                windowPlacement.showCmd = windowPlacement.showCmd == ShowWindowCommand.SW_SHOWMINIMIZED
                    ? ShowWindowCommand.SW_NORMAL
                    : windowPlacement.showCmd;

                // Window 位置を復元
                var handle = new WindowInteropHelper(window).Handle;
                // The handle is zero until the window's HWND is created, so this must be called
                // after SourceInitialized.
                User32.SetWindowPlacement((HWND)handle, ref windowPlacement);
            }
            catch (InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// Window 位置を取得します。
        /// </summary>
        /// <param name="window"><see cref="Window"/> オブジェクト</param>
        public static string GetPlacement(this Window window)
        {
            // A null window is rejected here, before a handle lookup is attempted.
            if (window is null) throw new ArgumentNullException(nameof(window));

            // Window 位置を取得する
            var windowPlacement = new User32.WINDOWPLACEMENT
            {
                length = (uint)(Marshal.SizeOf<User32.WINDOWPLACEMENT>() - Marshal.SizeOf<RECT>())
            };

            var handle = new WindowInteropHelper(window).Handle;

            // The return value is not checked; on failure the JSON holds the zero-initialized
            // fields, except length, and SetPlacement later rejects that because the normal
            // rectangle is smaller than 50x50.
            User32.GetWindowPlacement((HWND)handle, ref windowPlacement);

            // 取得した位置情報を JSON で返却
            return JsonConvert.SerializeObject(windowPlacement);
        }

        /// <summary>
        /// 指定された矩形と重なる領域の座標を格納した矩形構造体を取得します。
        /// </summary>
        /// <param name="rect1">矩形1</param>
        /// <param name="rect2">矩形2</param>
        private static RECT IntersectRect(this in RECT rect1, in RECT rect2)
        {
            // The overlap is the larger of the two left and top edges and the smaller of the two
            // right and bottom edges.
            var rect = new RECT
            {
                Left = Math.Max(rect1.Left, rect2.Left),
                Top = Math.Max(rect1.Top, rect2.Top),
                Right = Math.Min(rect1.Right, rect2.Right),
                Bottom = Math.Min(rect1.Bottom, rect2.Bottom)
            };

            // When the rectangles do not overlap, the edges cross, and collapsing them gives a
            // zero Width and Height.
            if (rect.Right < rect.Left)
                rect.Right = rect.Left;
            if (rect.Bottom < rect.Top)
                rect.Bottom = rect.Top;

            return rect;
        }

        /// <summary>
        /// 指定された量だけ、左、右、上、下にオフセットします。
        /// </summary>
        /// <param name="rect">RECT 構造体</param>
        /// <param name="x">X座標のオフセット値</param>
        /// <param name="y">Y座標のオフセット値</param>
        public static RECT Offset(this in RECT rect, int x, int y) =>
            new RECT(rect.Left + x, rect.Top + y, rect.Right + x, rect.Bottom + y);
    }
}
