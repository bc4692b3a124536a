/*
 * Shows the tray popup, bound to a TrayPopupViewModel that receives the upload task manager's
 * status at construction. Losing focus hides the window. A close request becomes a hide unless
 * CanClose is set, so one instance is reused. Only a real close disposes the view model.
 */
using System;
using System.ComponentModel;
using System.Windows;
using TORMETO.UploadClient.ViewModels;

namespace TORMETO.UploadClient.Views
{
    /// <summary>
    /// タスクトレイ アイコンのポップアップ ウィンドウです。閉じずに非表示にして使い回します。
    /// </summary>
    internal partial class TrayPopupWindow : Window
    {
        public TrayPopupWindow()
        {
            this.InitializeComponent();
            this.ViewModel = new TrayPopupViewModel { Window = this };
            this.ViewModel.UploadTaskManagerStatus = App.UploadTaskManager.Status;
            this.DataContext = this.ViewModel;
        }

        /// <summary>
        /// ViewModel
        /// </summary>
        public TrayPopupViewModel ViewModel { get; }

        /// <summary>
        /// アプリケーションの終了時に閉じます (通常の閉じる操作では非表示にします)。
        /// </summary>
        public bool CanClose { get; set; }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            // Started without awaiting so activation is not held up; disk usage is refreshed each
            // time the popup gains focus.
            _ = this.ViewModel.RefreshDiskUsageAsync();
        }

        protected override void OnDeactivated(EventArgs e)
        {
            base.OnDeactivated(e);
            this.Hide();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (!this.CanClose)
            {
                e.Cancel = true;
                this.Hide();
            }
            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            this.ViewModel.Dispose();
            base.OnClosed(e);
        }
    }
}
