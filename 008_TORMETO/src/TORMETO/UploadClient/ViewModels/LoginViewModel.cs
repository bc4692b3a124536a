/*
 * Drives the login window. A non-blank subdomain enables the login command, which normalizes it,
 * builds a client for that endpoint and runs the authorization-code flow, closing the dialog with
 * success. Other commands open proxy settings, help and the about box.
 */
using System;
using System.Threading;
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Win32;
using TORMETO.Hub;
using TORMETO.Hub.EDoc;
using TORMETO.Hub.Models;
using TORMETO.UploadClient.Views;
using Serilog;

namespace TORMETO.UploadClient.ViewModels;

internal partial class LoginViewModel : ObservableObject
{
    /// <summary>
    /// Held weakly so the view model does not keep a closed window alive.
    /// </summary>
    private WeakReference? m_Window;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(LoginCommand))]
    private string? subdomain;

    private CancellationTokenSource? _cts;

    public LoginViewModel() { }

    public Window? Window
    {
        get => m_Window?.Target as Window;
        set => m_Window = value is not null ? new(value) : default;
    }

    public void NormalizeSubdomain()
    {
        // Subdomain is replaced only when the conversion succeeds; otherwise it stays as typed.
        if(TokenInfo.TryCreateEndpointUrl(Subdomain ?? string.Empty, out var endpoint))
        {
            Subdomain = endpoint;
        }
    }

    [RelayCommand(CanExecute = nameof(CanExecuteLogin))]
    private async void OnLogin()
    {
        // A repeated click cancels the attempt still running, so only the latest one completes.
        _cts?.Cancel(false);
        Window.SetWindowState(WindowState.Minimized);

        CancellationTokenSource? cts = default;
        try
        {
            NormalizeSubdomain();
            // A subdomain that cannot become an endpoint throws here and ends in the general error
            // handler below.
            var hubClient = new EDocClient(Utils.SubdomainToEndpoint(Subdomain?.Trim()) ?? throw new TormetoHubUriFormatException("サブドメインの形式が不正です。"), null, null);

            cts = _cts = new CancellationTokenSource();
            await hubClient.HubClient.AuthorizationCodeAsync(cts.Token);

            Window.SetDialogResult(true);
        }
        catch(OperationCanceledException) when(cts?.IsCancellationRequested ?? false)
        {
            // Reached only when this attempt's own token was cancelled, as by a newer click; the
            // window is restored with no error message.
            Window.SetWindowState(WindowState.Normal);
        }
        catch(Exception e)
        {
            Window.SetWindowState(WindowState.Normal);

            Log.Error(e, "コード認可中にエラーが発生しました。");
            RichMessageBox.ShowError(e.Message, "認可エラー");
        }
    }

    private bool CanExecuteLogin()
    {
        return !string.IsNullOrWhiteSpace(Subdomain);
    }

    [RelayCommand]
    private void OnOpenSettingsProxy()
    {
        var window = new SettingsProxyWindow {Owner = Window};
        window.ShowDialog();
    }

    [RelayCommand]
    private void OnOpenHelp()
    {
        ShellHelper.ShellExecute(App.HelpUrl);
    }

    [RelayCommand]
    private void OnOpenAbout()
    {
        App.ShowAbout();
    }
}
