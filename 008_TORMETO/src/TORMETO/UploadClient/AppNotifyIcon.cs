using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using TORMETO.UploadClient.Views;

namespace TORMETO.UploadClient
{
    /// <summary>
    /// タスクトレイ アイコンです。クリックするとアップロード状況のポップアップを表示します。
    /// </summary>
    internal sealed class AppNotifyIcon : IDisposable
    {
        private readonly NotifyIcon m_NotifyIcon;

        private TrayPopupWindow? m_Popup;

        public AppNotifyIcon()
        {
            this.m_NotifyIcon = new NotifyIcon
            {
                Icon = LoadIcon(),
                Visible = true,
            };
            this.m_NotifyIcon.MouseUp += this.OnMouseUp;
        }

        /// <summary>
        /// ツールチップの文字列
        /// </summary>
        public string Text
        {
            get => this.m_NotifyIcon.Text;
            // The NotifyIcon Text setter throws for text longer than 127 characters, so longer
            // text is cut to that length. The value must not be null.
            set => this.m_NotifyIcon.Text = value.Length > 127 ? value[..127] : value;
        }

        /// <summary>
        /// クリックでポップアップを表示するかどうか (開始処理中は false)
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// ポップアップ ウィンドウを作成します。
        /// </summary>
        public void InitializePopup()
        {
            // The window is created only on the first call. Later calls keep the same window.
            this.m_Popup ??= new TrayPopupWindow();
        }

        private static Icon LoadIcon()
        {
            try
            {
                var exePath = Environment.ProcessPath ?? Process.GetCurrentProcess().MainModule?.FileName;
                if (!string.IsNullOrEmpty(exePath)) return Icon.ExtractAssociatedIcon(exePath) ?? SystemIcons.Application;
            }
            catch (Exception)
            {
                // 既定のアイコンを使用する
            }
            return SystemIcons.Application;
        }

        private void OnMouseUp(object? sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Clicks do nothing until Enabled is set and InitializePopup has run.
            if (!this.Enabled || this.m_Popup is null) return;
            this.ShowPopup(this.m_Popup);
        }

        /// <summary>
        /// ポップアップをアイコンの近く (取得できなければ作業領域の右下) に表示します。
        /// </summary>
        private void ShowPopup(Window popup)
        {
            var workArea = SystemParameters.WorkArea;
            var left = workArea.Right - popup.Width;
            var top = workArea.Bottom - popup.Height;

            if (this.m_NotifyIcon.TryGetNotifyIconRect(out var iconRect))
            {
                // アイコンの位置は物理ピクセルなので DIP に変換する
                var dpi = VisualTreeHelper.GetDpi(popup);
                var icon = new Rect(iconRect.X / dpi.DpiScaleX, iconRect.Y / dpi.DpiScaleY, iconRect.Width / dpi.DpiScaleX, iconRect.Height / dpi.DpiScaleY);
                left = icon.Left + icon.Width / 2 - popup.Width / 2;
                // If the icon is in the upper half of the work area, the popup opens below the
                // icon. Otherwise it opens above the icon.
                top = icon.Top < workArea.Top + workArea.Height / 2 ? icon.Bottom : icon.Top - popup.Height;
            }

            // Clamped so the popup stays fully inside the work area, even when centring it on the
            // icon would push it past an edge.
            popup.Left = Math.Max(workArea.Left, Math.Min(left, workArea.Right - popup.Width));
            popup.Top = Math.Max(workArea.Top, Math.Min(top, workArea.Bottom - popup.Height));
            popup.Show();
            popup.Activate();
        }

        public void Dispose()
        {
            this.m_NotifyIcon.Visible = false;
            this.m_NotifyIcon.MouseUp -= this.OnMouseUp;
            this.m_NotifyIcon.Dispose();

            if (this.m_Popup is not null)
            {
                // Set before Close so the popup's own close handling lets this close go through.
                this.m_Popup.CanClose = true;
                this.m_Popup.Close();
                this.m_Popup = null;
            }
        }
    }
}
