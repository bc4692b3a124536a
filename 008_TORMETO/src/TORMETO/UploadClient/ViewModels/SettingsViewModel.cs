/*
 * Backs the settings window, whose general, network and folder pages each have a view model built
 * along with it. Save refuses to run while a folder entry is being edited. Otherwise it copies all
 * three pages into one user-settings object, saves it, applies it to the startup Run entry and the
 * upload task manager's folder list, then closes Window. Cancel just closes Window.
 * SetStartupRegistry is static and can be called on its own.
 */
using System;
using System.Diagnostics;
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Win32;
using Serilog;

namespace TORMETO.UploadClient.ViewModels
{
    /// <summary>
    /// 設定ウィンドウ (全般・ネットワーク・フォルダの各ページ) の ViewModel です。
    /// </summary>
    internal partial class SettingsViewModel : ObservableObject
    {
        /// <summary>
        /// スタートアップ登録先のレジストリキー (HKCU)
        /// </summary>
        private const string RunKeyName = @"Software\Microsoft\Windows\CurrentVersion\Run";

        /// <summary>
        /// スタートアップ登録の値の名前
        /// </summary>
        private const string RunValueName = "TORMETO.UploadClient";

        /// <summary>
        /// SettingsWindow.Open assigns this from a SettingPages value cast to int, so the enum
        /// values must line up with the page indexes.
        /// </summary>
        [ObservableProperty]
        private int selectedPageIndex;

        /// <summary>
        /// 全般ページ
        /// </summary>
        public GeneralPageViewModel General { get; } = new();

        /// <summary>
        /// ネットワークページ
        /// </summary>
        public NetworkPageViewModel Network { get; } = new();

        /// <summary>
        /// フォルダページ
        /// </summary>
        public FolderPageViewModel Folder { get; } = new();

        /// <summary>
        /// 表示中のウィンドウ
        /// </summary>
        public Window? Window { get; set; }

        /// <summary>
        /// 各ページの値を保存し、スタートアップ登録と監視フォルダに反映してウィンドウを閉じます。
        /// </summary>
        [RelayCommand]
        private void OnSave()
        {
            // Returns with a warning and leaves the window open, so an unfinished folder edit is
            // never saved half done.
            if (this.Folder.EditingItem is not null)
            {
                RichMessageBox.ShowWarning("フォルダの編集を完了するか、キャンセルしてください。", "設定");
                return;
            }

            // If saving or applying throws, the error is shown and the method returns early, so
            // the window stays open for another try.
            try
            {
                var settings = ClientContext.Default.GetUserSettings();
                this.General.CopyTo(settings);
                this.Network.CopyTo(settings);
                this.Folder.CopyTo(settings);
                settings.Save();

                // SetStartupRegistry catches and logs its own errors, so a registry failure still
                // lets the save finish and the window close.
                SetStartupRegistry(settings.StartupEnabled);
                App.UploadTaskManager.SetFolderItems(settings.FolderItems);
                Log.Information("設定を保存しました。");
            }
            catch (Exception ex)
            {
                Log.Error(ex, "設定の保存中にエラーが発生しました。");
                RichMessageBox.ShowError("設定を保存できませんでした。", "設定", ex);
                return;
            }

            this.Window?.Close();
        }

        [RelayCommand]
        private void OnCancel()
        {
            this.Window?.Close();
        }

        /// <summary>
        /// Windows の起動時に開始するよう、現在の実行ファイルを HKCU の Run キーに登録または削除します。
        /// </summary>
        public static void SetStartupRegistry(bool enabled)
        {
            try
            {
                using var key = Registry.CurrentUser.CreateSubKey(RunKeyName);
                if (enabled)
                {
                    var exePath = Environment.ProcessPath ?? Process.GetCurrentProcess().MainModule?.FileName;
                    // Quoting keeps a path that contains spaces together as one command.
                    key.SetValue(RunValueName, "\"" + exePath + "\"");
                }
                else
                {
                    // With throwOnMissingValue false, removing an entry that is not there is not
                    // an error.
                    key.DeleteValue(RunValueName, false);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "スタートアップ情報の更新中にエラーが発生しました。");
            }
        }
    }
}
