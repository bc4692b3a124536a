/*
 * Backs the general settings page. The constructor loads user settings and the signed-in user's
 * token into bindable properties. Commands open the browser or the log folder, reset the
 * extension, or log out, and CopyTo writes the edited values back into a UserSettings object. The
 * file extension is always held without its leading dot. Logout closes the settings window,
 * suspends uploads, clears the saved profile and shuts the app down.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Win32;
using Ookii.Dialogs.Wpf;
using TORMETO.Hub;
using TORMETO.Hub.EDoc;
using TORMETO.Hub.Models;
using TORMETO.UploadClient.Models;
using TORMETO.UploadClient.Views;
using Serilog;

namespace TORMETO.UploadClient.ViewModels;

internal partial class GeneralPageViewModel : ObservableObject
{
    [ObservableProperty] private ImageSource? tenantImage;
    [ObservableProperty] private string? tenantName;
    [ObservableProperty] private ImageSource? accountImage;
    [ObservableProperty] private string? accountName;

    [ObservableProperty] private bool startupEnabled;
    [ObservableProperty] private int syncCycle;

    [ObservableProperty] private string userPropertyFileExtension = string.Empty;

    public GeneralPageViewModel()
    {
        var userSettings = ClientContext.Default.GetUserSettings();
        StartupEnabled = userSettings.StartupEnabled;
        SyncCycle = userSettings.SyncCycle;
        // Stored without the leading dot; the change handler below also normalizes this
        // assignment.
        UserPropertyFileExtension = userSettings.UserPropertyFileExtension.TrimStart('.');

        var context = ClientContext.Default;
        var token = TokenInfo.Get(context.ClientId, context.Endpoint);
        var me = token?.personal;
        // Tenant and account fields stay null when there is no token or personal info. The backing
        // fields are assigned directly, so no change notifications fire for them.
        if(me != null)
        {
            tenantName = me.company_name;
            accountName = me.preferred_username + " (" + me.login_name + ")";

#pragma warning disable RS0030
            tenantImage = Utils.GetImage(TORMETOHubClient.GetTenantImagePath(context.ClientId), "/Resources/default_tenant_logo_large.png");
            accountImage = Utils.GetImage(TORMETOHubClient.GetAccountImagePath(context.ClientId), "/Resources/default_account_profile_large.png");
#pragma warning restore RS0030
        }
    }

    /// <summary>
    /// Values are seconds that match the labels, so the 5-minute entry is 5 * 60 = 300. Each access
    /// builds a new array.
    /// </summary>
    public IEnumerable<BindingItem<int>> SyncCycleItems => new[]
    {
        BindingItem.Create("すぐに", 10),
        BindingItem.Create("1 分後", 60),
        BindingItem.Create("5 分後", 5 * 60),
        BindingItem.Create("10 分後", 10 * 60),
        BindingItem.Create("30 分後", 30 * 60),
    };

    [RelayCommand]
    private void OnOpenInBrowser()
    {
        // Nothing opens unless the endpoint is an absolute URI. Because "/d/" starts with a slash,
        // it replaces any path on the endpoint and keeps only scheme, host and port.
        if(Uri.TryCreate(ClientContext.Default.Endpoint, UriKind.Absolute, out var endpoint))
        {
            ShellHelper.ShellExecute(new Uri(endpoint, "/d/").ToString());
        }
    }

    [RelayCommand]
    private async Task OnLogoutAsync()
    {
        var context = ClientContext.Default;
        var me = context.Me;

        var logout = RichMessageBox.ShowQuestion(
            me?.login_name + " をログアウトしますか？" + Environment.NewLine +
            "ログアウトするとアプリを終了し、次回の起動時にログイン操作が必要になります。", "ログアウト", ButtonType.Yes);
        if(logout != ButtonType.Yes)
        {
            return;
        }

        SettingsWindow.CloseCancel();
        await App.UploadTaskManager.SuspendAsync().ConfigureAwait(false);

        // NOTE: サインアウト
        context.EDocClient.HubClient.Unautorize();
        var userProfile = UserProfile.Get();
        // The subdomain is captured before it is cleared so the log line can still name it.
        var subdomain = userProfile.Subdomain;
        userProfile.Subdomain = default;
        userProfile.UserId = default;
        userProfile.Save();

        Log.Information(me?.login_name + " は " + subdomain + " からログアウトしました。");

        // NOTE: アプリケーション終了
        if(Application.Current is App app)
        {
            app.RequestShutdown();
        }
    }

    [RelayCommand]
    private void OnOpenLogFolder()
    {
        var logDir = Path.Combine(ClientContext.Default.AppDataDir, "Logs");
        // Creates the folder if it is missing so the shell has something to open; an existing
        // folder is left as is.
        Directory.CreateDirectory(logDir);
        ShellHelper.ShellExecute(logDir);
    }

    [RelayCommand]
    private void OnResetUserPropertyFileExtension()
    {
        UserPropertyFileExtension = UserPropertyCsvHelper.DefaultExtension.TrimStart('.');
    }

    partial void OnUserPropertyFileExtensionChanged(string value)
    {
        // Re-assigning here calls this handler again, but the generated setter ignores equal
        // values. The loop stops once normalization returns the text already held.
        UserPropertyFileExtension = FileWatcherLib.PathExtensions.ExtensionNormalize(value, UserPropertyCsvHelper.DefaultExtension).TrimStart('.');
    }

    public void CopyTo(UserSettings settings)
    {
        settings.StartupEnabled = StartupEnabled;
        // A cycle that is not in SyncCycleItems falls back to the second item, 60: a stored 45 is
        // saved as 60.
        settings.SyncCycle = SyncCycleItems.Any(x => x.Value == SyncCycle) ? SyncCycle : SyncCycleItems.ElementAt(1).Value;
        settings.UserPropertyFileExtension = UserPropertyFileExtension.TrimStart('.');
    }
}
