/*
 * Backs the tray popup, which shows the signed-in tenant and account, disk quota usage, and a list
 * of upload tasks kept in step with the app-wide upload task manager. The constructor fills the
 * list from the manager's current notifiers and subscribes to its TaskStarted and StatusChanged
 * events and to a messenger "Remove" message. Dispose undoes all three, and until then the
 * manager's events keep this instance reachable. Event handlers apply their changes through the
 * window's dispatcher, so they do nothing while Window is unset. Suspend and Resume are enabled
 * according to the status the manager last reported.
 */
using CommunityToolkit.Diagnostics;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Win32;
using TORMETO.Hub;
using TORMETO.Hub.EDoc.Models;
using TORMETO.Hub.Models;
using TORMETO.UploadClient.Views;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using WeakReferenceMessenger = CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger;

namespace TORMETO.UploadClient.ViewModels
{
    internal partial class TrayPopupViewModel : ObservableObject, IDisposable
    {
        /// <summary>
        /// Held weakly so that this view model, which stays reachable through the manager's event
        /// subscriptions, does not keep a closed window from being collected.
        /// </summary>
        private WeakReference? m_Window;

        [ObservableProperty]
        private BitmapSource? tenantImage;

        [ObservableProperty]
        private string? tenantName;

        [ObservableProperty]
        private BitmapSource? accountImage;

        [ObservableProperty]
        private string? accountName;

        [ObservableProperty]
        private string? statusMessage;

        [ObservableProperty]
        private double diskUsageRate;

        [ObservableProperty]
        private string? diskUsageDescription = "取得中...";

        /// <summary>
        /// A status change makes both commands re-check their CanExecute, which enables or disables
        /// the buttons.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SuspendCommand))]
        [NotifyCanExecuteChangedFor(nameof(ResumeCommand))]
        private UploadTaskManagerStatus uploadTaskManagerStatus;

        public ObservableCollection<TaskItemViewModel> Items { get; } = new();

        private ResponseUserGetAppLicenseItem? appLicense;
        /// <summary>
        /// Set to MinValue so that the first refresh always passes the 10-second throttle.
        /// </summary>
        private DateTime appLicenseGetTime = DateTime.MinValue;

        /// <summary>
        /// Read once here, so later changes to the setting affect only popups created afterwards.
        /// </summary>
        private readonly int maxHistoryDisplayCount;

        public TrayPopupViewModel()
        {
            ClientContext clientContext = ClientContext.Default;

            // If there is no token info or no personal data, the tenant and account properties
            // stay null.
            var personal = TokenInfo.Get(clientContext.ClientId, clientContext.Endpoint)?.personal;
            if (personal is not null)
            {
                this.TenantName = personal.company_name;
                this.AccountName = $"{personal.preferred_username} ({personal.login_name})";
                this.TenantImage = Utils.GetImage(TORMETOHubClient.GetTenantImagePath(clientContext.ClientId), "/Resources/default_tenant_logo_large.png");
                this.AccountImage = Utils.GetImage(TORMETOHubClient.GetAccountImagePath(clientContext.ClientId), "/Resources/default_account_profile_large.png");
            }

            var settings = Properties.Settings.Default;
            this.maxHistoryDisplayCount = settings.MaxHistoryDisplayCount;

            var taskManager = App.UploadTaskManager;

            Items.AddRange(taskManager.Notifiers.Select(notifier => new TaskItemViewModel(notifier)));

            taskManager.TaskStarted += this.UploadTaskManager_TaskStarted;
            taskManager.StatusChanged += this.UploadTaskManager_StatusChanged;

            // Removes the item sent with the "Remove" token. The removal goes through the window's
            // dispatcher, so the message is dropped while no window is attached.
            WeakReferenceMessenger.Default.Register<TaskItemViewModel, string>(this, "Remove", (recipient, item) =>
            {
                this.Window?.Dispatcher.Invoke(() => Items.Remove(item));
            }
            );
        }

        public Window? Window
        {
            get => m_Window?.Target as Window;
            set => m_Window = value is not null ? new WeakReference(value) : null;
        }

        private CancellationTokenSource? _ctsRefreshDiskUsage;
        [RelayCommand]
        public async Task RefreshDiskUsageAsync()
        {
            // Skips the fetch if the last successful one was less than 10 seconds ago. The time is
            // recorded only on success, so a failed fetch can be retried at once.
            if (DateTime.Now - this.appLicenseGetTime < TimeSpan.FromSeconds(10))
            {
                return;
            }

            try
            {
                // Cancels any fetch still running; that earlier call then ends in the
                // OperationCanceledException handler below, and only the newest request updates
                // the properties.
                this._ctsRefreshDiskUsage?.Cancel();
                this._ctsRefreshDiskUsage = new CancellationTokenSource();

                appLicense = await ClientContext.Default.EDocClient.GetActiveAppLicenseItemAync(this._ctsRefreshDiskUsage!.Token).ConfigureAwait(false);

                long quota = appLicense?.capacity_disk_size ?? 0;
                // Example: a quota of 10 GB with 4 GB free gives a usage of 6 GB and a rate of
                // 0.6, shown as 60 %. With no license, both values are 0 and the rate is 0.
                long usage = (quota - appLicense?.free_disk_size) ?? 0;
                this.DiskUsageRate = quota != 0 ? (double)usage / quota : 0d;
                this.DiskUsageDescription = $"{usage.ToSizeString()}/ {quota.ToSizeString()} ({DiskUsageRate * 100:#} %) を使用中";

                this.appLicenseGetTime = DateTime.Now;
            }
            catch (OperationCanceledException)
            {
                // すでに更新処理の要求がされているのでなにもしない
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"ディスク使用量の取得中にエラーが発生しました。");
            }
        }

        [RelayCommand(CanExecute = nameof(CanSuspend))]
        private void OnSuspend()
        {
            // The returned task is not awaited; the buttons update when the manager raises
            // StatusChanged.
            App.UploadTaskManager.SuspendAsync();
        }

        private bool CanSuspend()
        {
            return this.UploadTaskManagerStatus == UploadTaskManagerStatus.Running;
        }

        [RelayCommand(CanExecute = nameof(CanResume))]
        private void OnResume()
        {
            App.UploadTaskManager.ResumeAsync();
        }

        private bool CanResume()
        {
            return this.UploadTaskManagerStatus == UploadTaskManagerStatus.Suspend;
        }

        [RelayCommand]
        private void OnOpenSettings()
        {
            SettingsWindow.Open();
        }

        [RelayCommand]
        private void OnOpenHelp()
        {
            ShellHelper.ShellExecute(App.HelpUrl);
        }

        [RelayCommand]
        private async Task OnCheckUpdateAsync()
        {
            await App.UpdateAppAsync(false);
        }

        [RelayCommand]
        private void OnOpenAbout()
        {
            App.ShowAbout();
        }

        [RelayCommand]
        private void OnShutdown()
        {
            if (Application.Current is App app)
            {
                app.RequestShutdown();
            }
        }

        private void UploadTaskManager_TaskStarted(object? sender, UploadTaskStartedEventArgs e)
        {
            this.Window?.Dispatcher.Invoke(() =>
            {
                var item = new TaskItemViewModel(e.Notifier);
                var comparison = StringComparison.OrdinalIgnoreCase;
                // Drops any entry with the same local path, compared case-insensitively, so a file
                // that is uploaded again appears only once, at the top.
                Items.RemoveAll(item => string.Equals(item.LocalPath, e.Notifier.TaskReserved.FullPath, comparison));
                Items.Insert(0, item);

                // Trims entries from the end (the oldest) until the count is within the limit;
                // with a limit of 3 and 5 items, the last two are removed. Enumerable.Reverse
                // buffers the items first, so removing during the loop is allowed.
                foreach (var x in Items.Reverse())
                {
                    if (Items.Count <= this.maxHistoryDisplayCount)
                    {
                        break;
                    }

                    Items.Remove(x);
                }

                // Finds the list by its element name; if no such element exists, no scrolling
                // happens.
                var ListBoxTask = this.Window?.FindName("ListBoxTask") as ListBox;
                ListBoxTask?.ScrollIntoView(item);
            });
        }

        private void UploadTaskManager_StatusChanged(object? sender, UploadTaskManagerStatusChangedArgs e)
        {
            // Invoke runs the update synchronously on the UI thread, because the bound status and
            // the CanExecute notifications belong to the UI.
            this.Window?.Dispatcher.Invoke(() =>
            {
                this.UploadTaskManagerStatus = e.Status;
            });
        }

        public void Dispose()
        {
            WeakReferenceMessenger.Default.Unregister<TaskItemViewModel, string>(this, "Remove");

            var taskManager = App.UploadTaskManager;
            taskManager.TaskStarted -= this.UploadTaskManager_TaskStarted;
            taskManager.StatusChanged -= this.UploadTaskManager_StatusChanged;
        }

    }
}
