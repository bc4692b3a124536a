/*
 * Hosts a SettingsViewModel that it creates and links back to itself, so the view model's commands
 * can close the window. Open reuses a settings window that is already open, selects the requested
 * page and brings the window forward. CloseCancel closes every open settings window without
 * saving.
 */
using System;
using System.Linq;
using System.Windows;
using TORMETO.UploadClient.ViewModels;

namespace TORMETO.UploadClient.Views
{
    /// <summary>
    /// 設定ウィンドウです。同時に開くのは 1 つだけです。
    /// </summary>
    internal partial class SettingsWindow : Window
    {
        public SettingsWindow()
        {
            this.InitializeComponent();
            // Setting Window lets OnSave and OnCancel in the view model close this window.
            this.ViewModel = new SettingsViewModel { Window = this };
            this.DataContext = this.ViewModel;
        }

        /// <summary>
        /// ViewModel
        /// </summary>
        public SettingsViewModel ViewModel { get; }

        /// <summary>
        /// 設定ウィンドウを開きます。すでに開いているときはそのウィンドウを前面に出してページを切り替えます。
        /// </summary>
        /// <param name="page">表示するページ</param>
        public static void Open(SettingPages page = SettingPages.General)
        {
            // Looks for an open instance first, so calls through Open never create a second
            // window.
            var window = Application.Current.Windows.OfType<SettingsWindow>().FirstOrDefault() ?? new SettingsWindow();
            window.ViewModel.SelectedPageIndex = (int)page;
            window.Show();
            // Show and Activate alone leave a minimized window minimized, so the state is restored
            // first.
            if (window.WindowState == WindowState.Minimized) window.WindowState = WindowState.Normal;
            window.Activate();
        }

        /// <summary>
        /// 開いている設定ウィンドウを、変更を保存せずに閉じます。
        /// </summary>
        public static void CloseCancel()
        {
            var app = Application.Current;
            if (app is null) return;
            // Invoke lets callers on other threads use this method. ToList takes a copy first
            // because closing removes windows from the collection being walked.
            app.Dispatcher.Invoke(() =>
            {
                foreach (var window in app.Windows.OfType<SettingsWindow>().ToList())
                {
                    window.Close();
                }
            });
        }
    }
}
