/*
 * Lets the user set proxy options before login through its own NetworkPageViewModel, which is
 * bound as the data context. OK copies those values into the user settings and saves them. On
 * success, setting DialogResult to true ends the modal dialog; on failure the error is logged and
 * shown, and the window stays open.
 */
using System;
using System.Windows;
using TORMETO.UploadClient.ViewModels;

namespace TORMETO.UploadClient.Views
{
    /// <summary>
    /// ログイン前にプロキシを設定するウィンドウです。
    /// </summary>
    internal partial class SettingsProxyWindow : Window
    {
        private readonly NetworkPageViewModel m_ViewModel = new();

        public SettingsProxyWindow()
        {
            this.InitializeComponent();
            this.DataContext = this.m_ViewModel;
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            try
            {
                var settings = ClientContext.Default.GetUserSettings();
                this.m_ViewModel.CopyTo(settings);
                settings.Save();
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "プロキシ設定の保存中にエラーが発生しました。");
                RichMessageBox.ShowError(this, "プロキシ設定を保存できませんでした。", "プロキシ設定", ex);
            }
        }
    }
}
