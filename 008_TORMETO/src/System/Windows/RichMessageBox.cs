/*
 * Wraps the Ookii TaskDialog so callers can show message-box style dialogs and get back the
 * pressed ButtonType. Every convenience overload funnels into one of two owner-taking methods: the
 * general Show, or the ShowError that takes an exception. Overloads without an owner pass
 * Utils.GetActiveWindow() as the owner. The exception variant adds a footer hyperlink. Clicking it
 * writes a plain-text report of the environment and the exception chain to the temp folder through
 * CreateExceptionReportFile, then opens that file. Each dialog is created, shown modally and
 * disposed within a single call, so no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Automation;
using Microsoft.Win32;
using Ookii.Dialogs.Wpf;
using TORMETO.UploadClient;

namespace System.Windows
{
    /// <summary>
    /// Ookii.Dialogs.Wpf の TaskDialog クラスをメッセージボックススタイルで使用するクラスです。
    /// </summary>
    internal static class RichMessageBox
    {
        /// <summary>
        /// メッセージボックスを表示します。
        /// </summary>
        /// <param name="owner">親ウィンドウ</param>
        /// <param name="message">メッセージボックスに表示する文字列</param>
        /// <param name="caption">メッセージボックスに表示するタイトル文字列</param>
        /// <param name="icon">メッセージ左に表示する <see cref="TaskDialogIcon"/> の列挙値</param>
        /// <param name="buttonTypes">表示する <see cref="ButtonType"/> の列挙値の一覧</param>
        /// <param name="defaultButtonType">既定値としてフォーカスを設定する <see cref="ButtonType"/> の列挙値</param>
        /// <returns><see cref="ButtonType"/></returns>
        public static ButtonType? Show(Window? owner, string message, string caption, TaskDialogIcon? icon, IEnumerable<ButtonType> buttonTypes, ButtonType? defaultButtonType = default)
        {
            // AllowDialogCancellation lets Esc or the close button dismiss the dialog. The dialog
            // is centred on the owner only when one is given, and the using declaration disposes
            // it when Show returns.
            using var taskDialog = new TaskDialog()
            {
                WindowTitle = caption,
                Content = message,
                AllowDialogCancellation = true,
                CenterParent = owner is not null
            };

            // With no icon, MainIcon keeps the TaskDialog default.
            if (icon.HasValue)
                taskDialog.MainIcon = icon.Value;

            // A null list is treated as empty. A null defaultButtonType never equals a button, so
            // no button is marked default; for example, Yes/No with default No marks only the No
            // button.
            foreach (var buttonType in buttonTypes ?? Array.Empty<ButtonType>())
                taskDialog.Buttons.Add(new TaskDialogButton(buttonType)
                {
                    Default = buttonType == defaultButtonType
                });
            // ShowDialog blocks until the dialog closes. When it returns no button, the
            // null-conditional yields null instead of throwing, which is why the result is
            // nullable.
            return taskDialog.ShowDialog(owner)?.ButtonType;
        }

        /// <summary>
        /// メッセージボックスを表示します。
        /// </summary>
        /// <param name="message">メッセージボックスに表示する文字列</param>
        /// <param name="caption">メッセージボックスに表示するタイトル文字列</param>
        /// <param name="icon">メッセージ左に表示する <see cref="TaskDialogIcon" /> の列挙値</param>
        /// <param name="buttonTypes">表示する <see cref="ButtonType" /> の列挙値の一覧</param>
        /// <param name="defaultButtonType">既定値としてフォーカスを設定する <see cref="ButtonType" /> の列挙値</param>
        /// <returns><see cref="ButtonType" /></returns>
        public static ButtonType? Show(string message, string caption, TaskDialogIcon? icon,
            IEnumerable<ButtonType> buttonTypes, ButtonType? defaultButtonType = default) =>
            Show(Utils.GetActiveWindow(), message, caption, icon, buttonTypes, defaultButtonType);

        /// <summary>
        /// 情報メッセージを表示します。
        /// </summary>
        /// <param name="owner">親ウィンドウ</param>
        /// <param name="message">メッセージボックスに表示する文字列</param>
        /// <param name="caption">メッセージボックスに表示するタイトル文字列</param>
        public static void ShowInformation(Window owner, string message, string caption) =>
            _ = Show(owner, message, caption, TaskDialogIcon.Information, new[] { ButtonType.Ok });

        /// <summary>
        /// 情報メッセージを表示します。
        /// </summary>
        /// <param name="message">メッセージボックスに表示する文字列</param>
        /// <param name="caption">メッセージボックスに表示するタイトル文字列</param>
        public static void ShowInformation(string message, string caption) =>
            ShowInformation(Utils.GetActiveWindow(), message, caption);

        /// <summary>
        /// 確認メッセージを表示します。
        /// </summary>
        /// <param name="window">親ウィンドウ</param>
        /// <param name="message">メッセージボックスに表示する文字列</param>
        /// <param name="caption">メッセージボックスに表示するタイトル文字列</param>
        /// <param name="defaultButtonType">既定値としてフォーカスを設定する <see cref="ButtonType" /> の列挙値</param>
        /// <returns><see cref="ButtonType" /></returns>
        public static ButtonType? ShowQuestion(Window window, string message, string caption,
            ButtonType defaultButtonType = ButtonType.Yes) =>
            Show(window, message, caption, null, new[] { ButtonType.Yes, ButtonType.No }, defaultButtonType);

        /// <summary>
        /// 確認メッセージを表示します。
        /// </summary>
        /// <param name="message">メッセージボックスに表示する文字列</param>
        /// <param name="caption">メッセージボックスに表示するタイトル文字列</param>
        /// <param name="defaultButtonType">既定値としてフォーカスを設定する <see cref="ButtonType" /> の列挙値</param>
        /// <returns><see cref="ButtonType" /></returns>
        public static ButtonType? ShowQuestion(string message, string caption,
            ButtonType defaultButtonType = ButtonType.Yes) =>
            ShowQuestion(Utils.GetActiveWindow(), message, caption, defaultButtonType);

        /// <summary>
        /// 警告メッセージを表示します。
        /// </summary>
        /// <param name="window">親ウィンドウ</param>
        /// <param name="message">メッセージボックスに表示する文字列</param>
        /// <param name="caption">メッセージボックスに表示するタイトル文字列</param>
        public static void ShowWarning(Window window, string message, string caption) =>
            _ = Show(window, message, caption, TaskDialogIcon.Warning, new[] { ButtonType.Ok });

        /// <summary>
        /// 警告メッセージを表示します。
        /// </summary>
        /// <param name="message">メッセージボックスに表示する文字列</param>
        /// <param name="caption">メッセージボックスに表示するタイトル文字列</param>
        public static void ShowWarning(string message, string caption) =>
            ShowWarning(Utils.GetActiveWindow(), message, caption);

        /// <summary>
        /// エラーメッセージを表示します。
        /// </summary>
        /// <param name="window">親ウィンドウ</param>
        /// <param name="message">メッセージボックスに表示する文字列</param>
        /// <param name="caption">メッセージボックスに表示するタイトル文字列</param>
        public static void ShowError(Window window, string message, string caption) =>
            _ = Show(window, message, caption, TaskDialogIcon.Error, new[] { ButtonType.Ok });

        /// <summary>
        /// エラーメッセージを表示します。
        /// </summary>
        /// <param name="message">メッセージボックスに表示する文字列</param>
        /// <param name="caption">メッセージボックスに表示するタイトル文字列</param>
        public static void ShowError(string message, string caption) =>
            ShowError(Utils.GetActiveWindow(), message, caption);

        /// <summary>
        /// 例外情報付きのエラーメッセージを表示します。
        /// </summary>
        /// <param name="owner">親ウィンドウ</param>
        /// <param name="message">メッセージボックスに表示する文字列</param>
        /// <param name="caption">メッセージボックスに表示するタイトル文字列</param>
        /// <param name="exception">例外情報</param>
        public static void ShowError(Window? owner, string message, string caption, Exception exception)
        {
            // Checked before the dialog is built, so no window appears for a null exception.
            if (exception is null) throw new ArgumentNullException(nameof(exception));

            // EnableHyperlinks makes the anchor in Footer clickable and raises HyperlinkClicked
            // when it is clicked.
            using var taskDialog = new TaskDialog
            {
                WindowTitle = caption,
                Content = message,
                MainIcon = TaskDialogIcon.Error,
                AllowDialogCancellation = true,
                CenterParent = owner is not null,
                EnableHyperlinks = true,
                Footer = "<a>エラー情報の表示</a>"
            };
            // Only an OK button is offered.
            taskDialog.Buttons.Add(new TaskDialogButton(ButtonType.Ok));
            // The report is written lazily, so nothing touches disk unless the user clicks the
            // link. Each click writes a fresh file from the captured exception and hands its path
            // to ShellHelper.ShellExecute.
            EventHandler<HyperlinkClickedEventArgs> hyperlinkClicked =
                (sender, e) => ShellHelper.ShellExecute(CreateExceptionReportFile(exception));
            taskDialog.HyperlinkClicked += hyperlinkClicked;

            _ = taskDialog.ShowDialog(owner);
            // Detaching after the modal call returns drops the handler's reference to the
            // exception before the using declaration disposes the dialog.
            taskDialog.HyperlinkClicked -= hyperlinkClicked;
        }

        /// <summary>
        /// 例外情報付きのエラーメッセージを表示します。
        /// </summary>
        /// <param name="message">メッセージボックスに表示する文字列</param>
        /// <param name="caption">メッセージボックスに表示するタイトル文字列</param>
        /// <param name="exception">例外情報</param>
        public static void ShowError(string message, string caption, Exception exception) =>
            ShowError(Utils.GetActiveWindow(), message, caption, exception);

        /// <summary>
        /// 例外情報を書き出した一時ファイルを作成します。
        /// </summary>
        /// <param name="exception">例外情報</param>
        /// <returns>一時ファイルのパス</returns>
        private static string CreateExceptionReportFile(Exception exception)
        {
            // Guards direct calls; the click handler passes the exception that ShowError has
            // already checked for null.
            if (exception is null) throw new ArgumentNullException(nameof(exception));

            // The name is ErrorReport_ plus the local time to the second, in the form
            // ErrorReport_yyyyMMdd_HHmmss.txt in the user's temp folder. File.CreateText
            // overwrites a file of the same name, so two clicks within the same second share one
            // file.
            var reportFilePath = Path.Combine(Path.GetTempPath(),
                $"ErrorReport_{DateTime.Now:yyyyMMdd_HHmmss}.txt");
            // The using declaration closes the writer when the method returns, so the file is
            // complete before the caller opens it.
            using var writer = File.CreateText(reportFilePath);
            // The version line uses the file version resource of the executing assembly's file.
            var version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            writer.WriteLine("TORMETO Hub eDOC アップロードツール");
            writer.WriteLine();
            writer.WriteLine($"オペレーティングシステム: {Environment.OSVersion}");
            // MainModule can be null, in which case the image path is left blank.
            writer.WriteLine($"イメージパス: {Process.GetCurrentProcess()?.MainModule?.FileName}");
            writer.WriteLine($"バージョン: {version}");
            writer.WriteLine($"マシン名: {Environment.MachineName}");
            writer.WriteLine($"実行ユーザー: {Utils.GetEnvironmentUserName()}");
            // IsRemoteSession picks between the terminal-services label and the standard-session
            // label.
            writer.WriteLine($"コンソールセッション: {(SystemParameters.IsRemoteSession ? "ターミナル サービス セッション" : "標準セッション")}");
            // Walks the InnerException chain from the outermost exception inward, writing the type
            // and message of each.
            for (var ex = exception; ex is not null; ex = ex.InnerException)
            {
                writer.WriteLine();
                writer.WriteLine($"[{ex.GetType()}] {ex.Message}");
                // Splitting on both CR and LF with empty entries removed turns CRLF line ends into
                // single lines with no blanks between them. An exception that was never thrown has
                // a null StackTrace and writes no lines.
                foreach (var line in ex.StackTrace?.Split(new[] { '\r', '\n' },
                             StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>())
                    writer.WriteLine($"  {line}");

                // The 80-dash separator goes only between entries, so the last exception in the
                // chain ends the file without one.
                if (ex.InnerException is not null)
                {
                    writer.WriteLine("");
                    writer.WriteLine(new string('-', 80));
                }
            }

            return reportFilePath;
        }
    }
}
