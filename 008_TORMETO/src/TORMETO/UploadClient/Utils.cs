/*
 * Collects stateless helpers shared by the client: loading an image from disk with a packaged
 * fallback, formatting the account name, finding the active WPF window, moving a file with
 * retries, and turning a subdomain into an endpoint URL.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using TORMETO.Hub.Models;

namespace TORMETO.UploadClient
{
    /// <summary>
    /// アプリケーション共通のユーティリティ メソッドを提供します。
    /// </summary>
    internal static class Utils
    {
        /// <summary>
        /// 画像ファイルを読み込みます。ファイルがないか読み込めないときは <paramref name="defaultPackUri"/> のリソース画像を返します。
        /// </summary>
        /// <param name="path">画像ファイルのパス</param>
        /// <param name="defaultPackUri">既定の画像のパック URI (例: /Resources/x.png)</param>
        public static BitmapSource? GetImage(string? path, string defaultPackUri)
        {
            try
            {
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    var image = new BitmapImage();
                    image.BeginInit();
                    // ファイルをロックしないよう読み込み時にすべて展開する
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    // IgnoreImageCache forces a fresh read, so an image replaced at the same path
                    // is not served from WPF's image cache.
                    image.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                    image.UriSource = new Uri(path, UriKind.Absolute);
                    image.EndInit();
                    // A frozen bitmap can be used from threads other than the one that created it.
                    image.Freeze();
                    return image;
                }
            }
            catch (Exception)
            {
                // 壊れた画像は既定の画像に置き換える
            }

            try
            {
                // The pack prefix resolves defaultPackUri against the application's resources; if
                // that also fails, the caller gets null rather than an exception.
                var image = new BitmapImage(new Uri("pack://application:,,," + defaultPackUri, UriKind.Absolute));
                image.Freeze();
                return image;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 実行ユーザー名 (ドメイン\ユーザー) を取得します。
        /// </summary>
        public static string GetEnvironmentUserName()
        {
            return string.IsNullOrEmpty(Environment.UserDomainName)
                ? Environment.UserName
                : Environment.UserDomainName + "\\" + Environment.UserName;
        }

        /// <summary>
        /// アクティブなウィンドウを取得します。UI スレッド以外から呼ばれたときやアクティブなウィンドウがないときは null を返します。
        /// </summary>
        public static Window? GetActiveWindow()
        {
            var app = Application.Current;
            // Window objects may be touched only on their dispatcher thread, so calls from other
            // threads get null here instead of an exception.
            if (app is null || !app.Dispatcher.CheckAccess()) return null;
            return app.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);
        }

        /// <summary>
        /// ファイルを移動します。ほかのプロセスが使用中などで失敗したときは 1 秒おきに <paramref name="retryCount"/> 回まで再試行します。
        /// </summary>
        public static async Task MoveFileAsync(string sourceFileName, string destFileName, int retryCount)
        {
            for (var i = 0; ; i++)
            {
                try
                {
                    File.Move(sourceFileName, destFileName);
                    return;
                }
                catch (IOException) when (i < retryCount && File.Exists(sourceFileName))
                {
                    await Task.Delay(TimeSpan.FromSeconds(1)).ConfigureAwait(false);
                }
                catch (UnauthorizedAccessException) when (i < retryCount && File.Exists(sourceFileName))
                {
                    await Task.Delay(TimeSpan.FromSeconds(1)).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// サブドメイン (または Hub の URL) をエンドポイント URL に変換します。変換できないときは null を返します。
        /// </summary>
        public static string? SubdomainToEndpoint(string? subdomain)
        {
            // A null subdomain is passed as an empty string; a non-null one is trimmed first.
            return TokenInfo.TryCreateEndpointUrl(subdomain?.Trim() ?? string.Empty, out var endpoint) ? endpoint : null;
        }
    }
}
