/*
 * Runs the upload tool as a single-instance tray application. OnStartup takes a per-session named
 * mutex and exits if it is already held, then hands control to Squirrel, which calls the install,
 * uninstall or run callback. OnAppRun starts things in a fixed order: settings and logging, login
 * or token refresh, a reset of the client context, two SQLite databases next to the user settings
 * file, an optional update check, and then the resumed upload queue and the enabled tray icon.
 * UpdateAppAsync checks for, confirms and applies updates through Squirrel's UpdateManager.
 * PrepareShutdown holds the shared cleanup for exit and for the restart after an update.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using CommunityToolkit.Mvvm.Input;
using Hnx8.ReadJEnc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Win32;
using ModernWpf;
using TORMETO.FileWatcherLib;
using TORMETO.Hub;
using TORMETO.Hub.EDoc;
using TORMETO.Hub.Models;
using TORMETO.UploadClient.Properties;
using TORMETO.UploadClient.Updater;
using TORMETO.UploadClient.ViewModels;
using TORMETO.UploadClient.Views;
using Serilog;
using Serilog.Events;
using Squirrel;
using Squirrel.Sources;
using Vanara.PInvoke;
using static Extensions;
using static TORMETO.FileWatcherLib.EntityFrameworkHelper;
using static Squirrel.EasyModeMixin;

namespace TORMETO.UploadClient;

public partial class App : Application
{
    /// <summary>
    /// Created disabled in OnAppRun, and null before that. Its Text shows the current startup
    /// phase, and it is enabled only after the upload queue has resumed.
    /// </summary>
    private AppNotifyIcon _notifyIcon;

#region Constants

    public const string Title = "TORMETO Hub eDOC アップロードツール";

    public const string HelpUrl = "https://help.example/hub/doc/edoc_upload/index.html";

#endregion

    /// <summary>
    /// A single shared queue for the process. OnAppRun gives it the folder items and resumes it,
    /// and PrepareShutdown disposes it.
    /// </summary>
    internal static UploadTaskManager UploadTaskManager { get; } = new();

    /// <summary>
    /// アプリケーション実行確認用のミューテックス
    /// </summary>
    private static Mutex _mutex;

    /// <summary>
    /// The mutex is kept in a static field so it stays held for the life of the process.
    /// </summary>
    protected override void
        OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);

        // アプリケーションが既に起動しているか確認
        _mutex = new(false, "Local\\TORMETO.UploadClient");
        // WaitOne(0) returns at once. False means another process in the same logon session
        // ("Local\" scope) owns the mutex, so this one exits with code 1 without showing any
        // window.
        if (!_mutex.WaitOne(0, false))
        {
            _mutex.Dispose();
            Environment.Exit(1);
            return;
        }

        // 別コンテキストで動作するWindow内でDispatcherFrame.AddHook (別コンテキストのDispatcher.PushFrame)を動作させるのに必要
        DispatcherHelper.Initialize();

        // Squirrelのフックイベントを受け取って、ショートカットを追加したり削除したりする
        SquirrelAwareApp.HandleEvents(
            OnAppInstall,
            onAppUninstall: OnAppUninstall,
            onAppRun: OnAppRun
        );
    }

    // Squirrelにインストールされた時に呼ばれます
    private void OnAppInstall(SemanticVersion version, IAppTools tools)
    {
        // ショートカットを追加
        tools.CreateShortcutForThisExe(ShortcutLocation.StartMenuRoot | ShortcutLocation.Desktop);

        Log.Information(Title + " をインストールしました。");
        RichMessageBox.ShowInformation(Title + " のインストールを完了しました。", Title);
    }

    // Squirrelにアンインストールされた時に呼ばれます
    private void OnAppUninstall(SemanticVersion version, IAppTools tools)
    {
        // ショートカットを削除
        tools.RemoveShortcutForThisExe(ShortcutLocation.StartMenuRoot | ShortcutLocation.Desktop);

        // スタートアップ情報を削除
        SettingsViewModel.SetStartupRegistry(false);

        Log.Information(Title + " をアンインストールしました。");
    }

    // Squirrelから実行された時に呼ばれます
    private async void OnAppRun(SemanticVersion version, IAppTools tools, bool firstRun)
    {
        // Gives this process the app user model ID that Squirrel uses, so it matches the shortcuts
        // made in OnAppInstall.
        tools.SetProcessAppUserModelId();

        // Starts disabled so the tray menu cannot be used while startup is still running.
        _notifyIcon = new AppNotifyIcon() { Text = Title + " - 開始中", Enabled = false };

        // Raises the pool minimum so bursts of blocking work, such as the GetResult calls in
        // LoginIfNeed, get threads without waiting for gradual thread injection.
        ThreadPool.SetMinThreads(workerThreads: 20, completionPortThreads: 20);

        // DLLスキャン用ワーキングディレクトリ確保
        Environment.CurrentDirectory = Path.GetDirectoryName(Process.GetCurrentProcess()?.MainModule?.FileName);

        // 設定の初期化
        var appDataDir = InitializeSettings();

        // ログイン／リフレッシュ トークン更新
        var loginResult = LoginIfNeed();
        // Failed means that neither the stored session nor the login dialog produced a user.
        // Shutdown then runs OnExit and PrepareShutdown.
        if (loginResult == LoginResult.Failed)
        {
            Shutdown();
            return;
        }

        // アプリケーション設定の取得
        var context = ClientContext.Default;
        // Read after LoginIfNeed because a new login may have saved a different subdomain.
        var profile = UserProfile.Get();
        var settings = context.GetUserSettings();

        // 変更後のサブドメインでリセット
        context.EDocClient = new(profile.Subdomain.ToEndpoint());

        context.AppDataDir = appDataDir;

        // 設定データベースの初期化
        FileSystemDbContext.DatabaseFilePath = Path.Combine(Path.GetDirectoryName(settings.FileName),
            Path.GetFileNameWithoutExtension(settings.FileName) + "-fscache.db");
        new FileSystemDbContext().VerifyAndRepairSQLite(createIfNotExists: true);

        // アップロードタスク履歴データベースの初期化
        ClientDbContext.DatabaseFilePath = Path.Combine(Path.GetDirectoryName(settings.FileName),
            Path.GetFileNameWithoutExtension(settings.FileName) + "-taskHistory.db");
        new ClientDbContext().VerifyAndRepairSQLite(createIfNotExists: true);

        // プロファイル
        Log.Information("現在のユーザープロファイル: Subdomain = " + profile.Subdomain + ", UserId = " + profile.UserId);

        // The folder settings page opens only after a fresh interactive login with no folders
        // configured. A refreshed session skips it.
        if (loginResult == LoginResult.NewLoginSuccess && !settings.FolderItems.Any())
        {
            // フォルダ設定ウィンドウを開く
            SettingsWindow.Open(SettingPages.Folder);
        }

        // アプリケーションのアップデートをチェック
        var autoUpdateEnabled = 1;
        // The default value 1 keeps updates on when the value is absent. A missing key returns
        // null, and a string value such as "0" is not an int, so in both cases auto update stays
        // enabled.
        var registryValue = Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\RENTEREL\EDocUploadTool", "AutoUpdate", 1);
        if (registryValue is int value)
        {
            autoUpdateEnabled = value;
            if (autoUpdateEnabled == 0)
            {
                // HKEY_CURRENT_USER\SOFTWARE\RENTEREL\EDocUploadTool の AutoUpdate により自動アップデートは無効に設定されています。
                Log.Information(@"HKEY_CURRENT_USER\SOFTWARE\RENTEREL\EDocUploadTool の AutoUpdate により自動アップデートは無効に設定されています。");
            }
        }
        if (autoUpdateEnabled is not 0)
        {
            _notifyIcon.Text = Title + " - アップデートチェック中";
            // Awaited so that the upload queue does not start until the silent check has finished.
            // In silent mode only an error brings up a dialog.
            await UpdateAppAsync(silentUpdate: true);
        }

        _notifyIcon.Text = Title + " - 開始中";

        // タスクトレイアイコンのポップアップウィンドウの初期化
        _notifyIcon.InitializePopup();

        // アップロードタスクキューの初期化
        var taskManager = UploadTaskManager;
        // Folder items are set before resuming so that resumed tasks see the configured folders.
        // ResumeAsync is not awaited, so startup continues while it runs.
        taskManager.SetFolderItems(settings.FolderItems);
        taskManager.ResumeAsync();

        _notifyIcon.Text = Title;
        _notifyIcon.Enabled = true;

        // While startup is enabled, the registry entry is rewritten on every run.
        if (settings.StartupEnabled)
        {
            // スタートアップ情報を更新
            SettingsViewModel.SetStartupRegistry(true);
        }
    }


    /// <summary>
    /// 設定ファイルおよび簡易ログの初期化
    /// </summary>
    private static string InitializeSettings()
    {
        // 現在のアプリケーションに関する情報を取得(バージョン、イメージパス、社名、コピーライトその他)
        var versionString =
            FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion;

        // この値でトークンキャッシュやローカルフォルダ設定の保存場所を変えている
        var appDataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"TORMETO\EDocUploadClient");
        // CreateDirectory does nothing if the directory already exists.
        Directory.CreateDirectory(appDataDir);

        // ユーザー Subdomain 固定ディレクトリ
        TokenInfo.CacheDir = appDataDir;
        // Every settings class shares one directory. This must happen before LoginIfNeed calls
        // UserProfile.Get, which is why InitializeSettings runs first in OnAppRun.
        UserProfile.SettingsDir = appDataDir;
        UserSettings.SettingsDir = appDataDir;
        WebProxySettings.SettingsDir = appDataDir;

        // アプリケーションを識別する文字列
        TORMETOHubClient.DefaultCallerAppId = "EDocUpload";
        TORMETOHubClient.DefaultUserAgent = "TORMETO-EDocUploadTool/" + versionString;

        var settings = TORMETO.UploadClient.Properties.Settings.Default;

        var logPath = Path.Combine(appDataDir, @"Logs/UploadClient-.log");
        // Parsed case-insensitively, so "debug" gives Debug. An empty or unknown value falls back
        // to Information.
        var logLevel = Enum.TryParse(settings.LogMinimumLevel, true, out LogEventLevel result)
            ? result
            : LogEventLevel.Information;
        Log.Logger = new LoggerConfiguration()
            .WriteTo.File(logPath, logLevel)
            .WriteTo.Debug(logLevel)
            .CreateLogger();
        Log.Information($@"
アプリケーションを開始します。
オペレーティングシステム: {Environment.OSVersion}
イメージパス: {Process.GetCurrentProcess()?.MainModule?.FileName}
バージョン: {versionString}
マシン名: {Environment.MachineName}
実行ユーザー: {Utils.GetEnvironmentUserName()}
コンソールセッション: {(SystemParameters.IsRemoteSession ? "ターミナル サービス セッション" : "標準セッション")}
".Trim());

        var hubCoreLogPath = Path.Combine(appDataDir, @"Logs/HubCoreError-.log");
        // A separate logger for the hub client that uses the same level. PrepareShutdown flushes
        // it.
        TORMETOHubClient.Logger = new LoggerConfiguration()
            .WriteTo.File(hubCoreLogPath, logLevel)
            .WriteTo.Debug(logLevel)
            .CreateLogger();


        // Returned so OnAppRun can store it in the client context.
        return appDataDir;
    }


#region アカウント

    /// <summary>
    /// Returns RefreshSuccess when the stored subdomain and user id allow a token refresh and a
    /// profile fetch. Otherwise it shows the login dialog and returns NewLoginSuccess if the dialog
    /// is accepted and the profile fetch succeeds, and Failed in every other case. Async calls are
    /// blocked on with GetResult, which rethrows the original exception rather than an
    /// AggregateException.
    /// </summary>
    private static LoginResult LoginIfNeed(CancellationToken cancellationToken = default)
    {
        var profile = UserProfile.Get();
        var context = ClientContext.Default;

        if (
            // サブドメイン指定を含むインスタンスを生成できれば、ドメイン指定の終端用ファイルが存在することを表し、
            EDocClient.TryCreate(profile.Subdomain.ToEndpoint(), out var client) &&
            // ユーザーIDの取得済みであることが確認できれば、アカウントが有効であることを表します。(nullはありえないが一応) 
            !string.IsNullOrEmpty(profile.UserId))
        {
            try
            {
                client.HubClient.RefreshTokenIfNeedAsync(true, true, cancellationToken).GetAwaiter().GetResult();
                // The context gets a client for the stored subdomain before RefreshMeAsync, which
                // works through the context.
                context.EDocClient = new(profile.Subdomain.ToEndpoint());
                context.RefreshMeAsync(cancellationToken).GetAwaiter().GetResult();

                return LoginResult.RefreshSuccess;
            }
            catch (Exception e)
            {
                // This failure is not fatal. Execution falls through to the interactive login.
                Log.Error(e, "アカウントおよびテナントイメージの取得中にエラーが発生しました。");
            }
        }

        Log.Information("ログインを実行します。");

        var window = new LoginWindow();
        // ShowDialog returns bool?, and only true counts. Cancelling or closing the dialog returns
        // Failed.
        if (window.ShowDialog() == true)
        {
            profile.Subdomain = window.Subdomain;
            // Saved before the profile fetch, so the chosen subdomain persists even if the fetch
            // fails.
            profile.Save();
            context.EDocClient = new(profile.Subdomain.ToEndpoint());

            // ユーザー情報を取得
            try
            {
                var userResponse = context.RefreshMeAsync(cancellationToken).GetAwaiter().GetResult();
                Log.Information(
                    $"ログインに成功しました。subdomain = {window.Subdomain}, preferred_username = {userResponse.preferred_username}, login_name = {userResponse.login_name}, user_id = {userResponse.user_id}");

                return LoginResult.NewLoginSuccess;
            }
            catch (Exception e)
            {
                Log.Error(e, "ログイン中にエラーが発生しました。");
                return LoginResult.Failed;
            }
        }

        return LoginResult.Failed;
    }

#endregion

#region 自動更新

    /// <summary>
    /// Resolves the update source, checks the installed version, asks for confirmation unless
    /// silent, applies the update and restarts. Awaits use ConfigureAwait(false), so all UI work is
    /// routed through DispatcherHelper.
    /// </summary>
    public static async Task UpdateAppAsync(bool silentUpdate)
    {
        // Declared outside the try so that the catch can name the step that failed. If the failure
        // comes before the check, action is still null and the error message starts with the bare
        // suffix.
        UpdateInfo updateInfo = null;
        string action = null;

        var updateUrl = TORMETO.UploadClient.Properties.Settings.Default.UpdateUrl;

        // レジストリで上書きされていたら使用
        if (Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\RENTEREL\EDocUploadTool", "UpdateUrl", null) is string url &&
            Uri.TryCreate(url, UriKind.Absolute, out _))
        {
            // アップデートサービスに HKEY_CURRENT_USER\SOFTWARE\RENTEREL\EDocUploadTool の UpdateUrl の値 '" + url + "' を使用します。
            Log.Information(@"アップデートサービスに HKEY_CURRENT_USER\SOFTWARE\RENTEREL\EDocUploadTool の UpdateUrl の値 '" + url +
                            "' を使用します。");
            // Only an absolute URI replaces the setting. A relative or malformed value keeps the
            // default.
            updateUrl = url;
        }

        string? testDate;
        // The as cast turns a non-string value into null, which is then treated like an empty
        // value.
        testDate = Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\RENTEREL\EDocUploadTool", "TestDate", string.Empty) as string;

        if (!string.IsNullOrEmpty(testDate))
        {
            // 検証用URLのテスト用公開予定日に HKEY_CURRENT_USER\SOFTWARE\RENTEREL\EDocUploadTool の TestDate の値 '" + testDate
            // + "' を使用します。
            Log.Information(@"検証用URLのテスト用公開予定日に HKEY_CURRENT_USER\SOFTWARE\RENTEREL\EDocUploadTool の TestDate の値 '" + testDate +
                            "' を使用します。");
            // The pattern wants six digits and then three hyphen-separated groups of one or two
            // digits, such as "123456-1-2-3". A mismatch only logs a warning, and the value is
            // still passed on.
            if (!Regex.IsMatch(testDate, @"^\d{6}-\d{1,2}-\d{1,2}-\d{1,2}"))
            {
                Log.Warning($"TestDate '" + testDate + "' は不正な書式です。");
            }
        }

        var (redirected, redirectedUrl) =
            await TormetoUpdateFileDownloader.GetUpdateUrlAsync(updateUrl, testDate, CancellationToken.None).ConfigureAwait(false);
        // Redirected with an empty URL means the service has no entry for this tool, so the method
        // returns before any manager is created.
        if (redirected && string.IsNullOrEmpty(redirectedUrl))
        {
            Log.Information(
                "TORMETO アップデートサービスに " + Title + "の更新情報が見つかりませんでした。");
            return;
        }

        // A redirected source uses the custom downloader with testDate. Otherwise Squirrel's
        // default downloader is used.
        var mgr = redirected
            ? new UpdateManager(redirectedUrl, fileDownloader: new TormetoUpdateFileDownloader(testDate))
            : new UpdateManager(updateUrl, fileDownloader: null);
        // Disposes the manager on every return path and on exceptions.
        using (mgr)
        {
            try
            {
                // This is the case when the exe runs outside a Squirrel install. The user is told
                // only when the check was started manually.
                if (!mgr.IsInstalledApp)
                {
                    Log.Information("現在のインスタンスはインストールされていません。アップデートを実行できません。");

                    // 更新確認時のみ
                    if (!silentUpdate)
                    {
                        await DispatcherHelper.InvokeAsync(new Action(() =>
                        {
                            RichMessageBox.ShowInformation(
                                "現在のインスタンスはインストールされていません。" + Environment.NewLine +
                                "アップデートを実行できません。", "アップデート");
                        }));
                    }

                    return;
                }

                // アップデートを確認
                action = "アップデートの確認";
                Log.Information("アップデートを確認します。(" + updateUrl + ")");
                updateInfo = await mgr.CheckForUpdate().ConfigureAwait(false);

                // If CurrentlyInstalledVersion is null, the lifted <= comparison is false, so the
                // method goes on to update.
                if (updateInfo.FutureReleaseEntry.Version <= updateInfo.CurrentlyInstalledVersion?.Version)
                {
                    Log.Information($"バージョン {updateInfo.CurrentlyInstalledVersion} は最新です。");

                    // 更新確認時のみ
                    if (!silentUpdate)
                    {
                        await DispatcherHelper.InvokeAsync(new Action(() =>
                        {
                            RichMessageBox.ShowInformation(
                                $"バージョン {updateInfo.CurrentlyInstalledVersion.Version} は最新です。", "アップデート");
                        }));
                    }

                    return;
                }

                // 更新確認時のみ
                if (!silentUpdate)
                {
                    var dialogResult = await DispatcherHelper.InvokeAsync(() =>
                    {
                        return RichMessageBox.ShowQuestion(
                            $"新しいバージョン {updateInfo.FutureReleaseEntry.Version} が見つかりました。{Environment.NewLine}アップデートを開始しますか？",
                            "アップデート",
                            Ookii.Dialogs.Wpf.ButtonType.Yes);
                    });
                    // Any answer other than Yes, including closing the dialog, cancels the update.
                    if (!(dialogResult == Ookii.Dialogs.Wpf.ButtonType.Yes))
                    {
                        Log.Information("アップデートはユーザーにキャンセルされました。");
                        return;
                    }
                }

                action = "アップデート";
                Log.Information($"バージョン {updateInfo.FutureReleaseEntry.Version} にアップデートを開始します。");
                var result = await mgr.UpdateApp().ConfigureAwait(false);

                Log.Information($"バージョン {result.Version} にアップデートしました。");

                // アップデート完了後に自動で再起動
                (Current as App)
                    .PrepareShutdown();
                Log.Information("アプリを再起動します。");
                UpdateManager.RestartApp();
            }
            catch (Exception e)
            {
                // action names the failed step, check or update. The error dialog is shown even in
                // silent mode.
                Log.Error(e, $"{action}中にエラーが発生しました。");
                await DispatcherHelper.InvokeAsync(new Action(() =>
                {
                    RichMessageBox.ShowError(
                        $"{action}中にエラーが発生しました。" + Environment.NewLine +
                        e.Message,
                        "アップデート");
                }));
            }
        }
    }
#endregion

#region 終了処理

    /// <summary>
    /// Runs synchronously on the UI dispatcher, so disposal happens on that thread even when called
    /// from UpdateAppAsync's pool-thread continuation. If one dispose throws, the later ones are
    /// skipped, but the finally still flushes the main log.
    /// </summary>
    private void PrepareShutdown() // アプリケーションのシャットダウンに関する処理
    {
        Dispatcher.Invoke(new Action(() =>
        {
            try
            {
                TORMETOHubClient.Logger.CloseAndFlush();
                _notifyIcon?.Dispose();
                _mutex?.Dispose();
                UploadTaskManager.Dispose();
            }
            catch (Exception e)
            {
                Log.Error(e, "アプリの終了処理中にエラーが発生しました。");
            }
            finally
            {
                Log.CloseAndFlush();
            }
        }));
    }

    protected override void OnExit(ExitEventArgs e) //アプリケーション終了時に発生
    {
        PrepareShutdown();
        Log.Information("アプリケーションをシャットダウンします。");
        base.OnExit(e);
    }

    /// <summary>
    /// Can be called from any thread. It closes the settings window first and then shuts down on
    /// the UI thread, and it returns without waiting.
    /// </summary>
    public void RequestShutdown()
    {
        // アプリケーションをシャットダウンを要求
        DispatcherHelper.InvokeAsync(new Action(() =>
        {
            // 設定ウィンドウを閉じる
            SettingsWindow.CloseCancel();

            Shutdown();
        }));
    }

#endregion

    /// <summary>
    /// The lookup and creation run on the UI thread. An open About window is activated instead of
    /// opening a second one, and a new one is shown modally.
    /// </summary>
    public static void ShowAbout()
    {
        DispatcherHelper.InvokeAsync(new Action(() =>
        {
            var existWindow = Current.Windows.OfType<AboutWindow>().FirstOrDefault();
            if (existWindow is not null)
            {
                existWindow.Activate();
                return;
            }

            var aboutWindow = new AboutWindow();
            aboutWindow.ShowDialog();
        }));
    }
}
