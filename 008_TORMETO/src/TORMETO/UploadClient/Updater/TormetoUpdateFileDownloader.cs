/*
 * Implements Squirrel's IFileDownloader against the update service. TryParse splits an update URL
 * into the service endpoint and the path after it. GetUpdateUrlAsync asks the latestcatalogs API
 * for the newest RELEASES entry and derives the feed URL from it. The download methods turn each
 * Squirrel request into a POST to the packages API through GetAsync. Every request goes through
 * SendUpdateServiceAsync, which adds an API key and a one-time token built from decrypted
 * application settings, plus Basic credentials when the endpoint is the test service. An optional
 * test date travels as a testdate query string on catalog and package calls.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TORMETO.Hub;
using Squirrel.SimpleSplat;
using Squirrel.Sources;

namespace TORMETO.UploadClient.Updater
{
    class TormetoUpdateFileDownloader : IFileDownloader, IEnableLogger
    {
        /// <summary>
        /// Appended as ?testdate= to package requests; null or empty sends no query.
        /// </summary>
        readonly string _testDate;

        public TormetoUpdateFileDownloader(string testDate)
        {
            _testDate = testDate;
        }

        /// <summary>
        /// Succeeds only for absolute http/https URLs on the expected update host (optionally with
        /// the stg- prefix) whose path starts with the service or testservice updater API; both
        /// outputs stay null on failure.
        /// </summary>
        public static bool TryParse(string url, [NotNullWhen(true)] out string? endpoint, [NotNullWhen(true)] out string? afterEndpoint)
        {
            endpoint = afterEndpoint = null;

            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri? uri)) return false;

            if (!Regex.IsMatch(uri.Scheme, @"^https?$", RegexOptions.IgnoreCase | RegexOptions.Compiled)) return false;
            if (!Regex.IsMatch(uri.Host, @"^(stg-)?update\.vendor\.example$", RegexOptions.IgnoreCase | RegexOptions.Compiled)) return false;

            // For a path of /testservice/api/v2/updater/packages/a.nupkg, endpoint captures
            // /testservice/api/v2/updater and after captures /packages/a.nupkg; the lazy group
            // anchored by $ takes the rest of the path and query, or nothing.
            var m = Regex.Match(uri.PathAndQuery, @"^(?<endpoint>/(test)?service/api/v2/updater)(?<after>.*?)$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            if (!m.Success) return false;

            endpoint = Url.Combine(uri.Scheme + "://" + uri.Authority, m.Groups["endpoint"].Value);
            afterEndpoint = m.Groups["after"].Value ?? string.Empty;

            return true;
        }

        /// <summary>
        /// Returns (false, null) only when the URL cannot be parsed, (true, null) when no RELEASES
        /// entry exists or the query fails, and otherwise (true, feed URL).
        /// </summary>
        public static async Task<(bool IsSucceeded, string? Url)> GetUpdateUrlAsync(string url, string testDate, CancellationToken cancellationToken = default)
        {
            if (!TryParse(url, out string? endpoint, out string? afterEndpoint))
            {
                Debug.WriteLine($"'{url}' をパースできませんでした");
                return (false, default);
            }

            var content = new JsonContent(new[] { new { Product = "edocuploadtool", File = "RELEASES" } });
            // When testQuery stays null, concatenating it adds nothing to the URL.
            var testQuery = !string.IsNullOrEmpty(testDate) ? ("?testdate=" + testDate) : default;

            try
            {
                var res = await SendUpdateServiceAsync(HttpMethod.Post, Url.Combine(endpoint, "latestcatalogs") + testQuery, content, cancellationToken: cancellationToken).ConfigureAwait(false);
                res.EnsureSuccessStatusCode();

                var updateEntries = (await res.Content.ReadAsJsonAsync().ConfigureAwait(false))["UpdateEntry"]!.DeserializeObject<UpdateEntry[]>();

                // Keeps entries whose Link ends in /RELEASES, ignoring case and skipping null
                // links, then takes the newest by PublishDate.
                var lastUpdate = updateEntries!
                    .Where(entry => entry.Link?.EndsWith("/RELEASES", StringComparison.OrdinalIgnoreCase) ?? false)
                    .OrderByDescending(entry => entry.PublishDate)
                    .FirstOrDefault()
                    ;

                // The range drops the trailing /RELEASES, so a Link of /packages/app/RELEASES
                // becomes /packages/app before it is combined with the endpoint.
                return lastUpdate == null ? (true, default) : (true, Url.Combine(endpoint, lastUpdate.Link![..^("/RELEASES".Length)]));
            }
            catch (Exception err)
            {
                Serilog.Log.Error(err, $"アップデート URL '{endpoint}' への問い合わせ中にエラーが発生しました。");
                return (true, default);
            }
        }

        /// <summary>
        /// Builds and sends an authenticated request; the URL must pass TryParse, and any missing
        /// or undecryptable credential setting is logged and rethrown before anything is sent.
        /// </summary>
        static Task<HttpResponseMessage> SendUpdateServiceAsync(HttpMethod method, string url, HttpContent? content, string? accept = null, HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead, CancellationToken cancellationToken = default)
        {
            if (!TryParse(url, out string? endpoint, out string? afterEndpoint)) throw new ArgumentException(nameof(url));

            string? apikey, token;

            try
            {
                var settings = Properties.Settings.Default;
                apikey = settings.UpdateApiKey.DecryptoAes() ?? throw new InvalidOperationException($"{nameof(settings.UpdateApiKey)} 設定が不正です。");
                var tokenKey = settings.UpdateTokenKey.DecryptoAes() ?? throw new InvalidOperationException($"{nameof(settings.UpdateTokenKey)} 設定が不正です。");
                var challengeKey = settings.UpdateChallengeKey.DecryptoAes() ?? throw new InvalidOperationException($"{nameof(settings.UpdateChallengeKey)} 設定が不正です。");
                // A token is produced for each request from the decrypted token and challenge
                // keys.
                token = TormetoOneTimeToken.GetToken(tokenKey, challengeKey);
            }
            catch (Exception err)
            {
                Serilog.Log.Error(err, $"TORMETO アップデートサーバーへの認証設定に問題があります。");
                throw;
            }


            var req = new HttpRequestMessage(method, url) { Content = content };
            req.Headers.Add("x-tormeto-apikey", apikey!);
            req.Headers.Add("x-tormeto-token", token!);

            if (!string.IsNullOrEmpty(accept)) req.Headers.Add("accept", accept);

            // TEST NET
            if (endpoint.Contains("/testservice", StringComparison.OrdinalIgnoreCase))
            {
                var settings = Properties.Settings.Default;
                // Test-service requests also need Basic credentials; if either setting fails to
                // decrypt, the exception names that setting and the dll.config file.
                if (!settings.UpdateTestServiceBasicUserName.TryDecryptoAes(out var userId)) throw new InvalidOperationException($"{Assembly.GetExecutingAssembly().GetName().Name}.dll.config に正しい {nameof(settings.UpdateTestServiceBasicUserName)} が設定されていません。");
                if (!settings.UpdateTestServiceBasicPassword.TryDecryptoAes(out var password)) throw new InvalidOperationException($"{Assembly.GetExecutingAssembly().GetName().Name}.dll.config に正しい {nameof(settings.UpdateTestServiceBasicPassword)} が設定されていません。");

                // Basic scheme value: ASCII bytes of "user:password", base64 encoded.
                req.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes($"{userId}:{password}")));
            }

            // The caller owns the returned response and must check its status.
            return Hub.HttpClientService.SendAsync(req, completionOption, cancellationToken);
        }

        /// <summary>
        /// Squirrel's GET-style URL becomes a POST to the packages API that carries the relative
        /// path in the body; the URL must parse and contain /packages after the endpoint, or
        /// ArgumentException is thrown.
        /// </summary>
        async Task<HttpResponseMessage> GetAsync(string url, string? accept = null, HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead, CancellationToken cancellationToken = default)
        {
            // urlを正規化
            if (!TryParse(url, out string? endpoint, out string? afterEndpoint)) throw new ArgumentException(nameof(url));
            if (!Regex.IsMatch(afterEndpoint, @"/packages", RegexOptions.IgnoreCase | RegexOptions.Compiled)) throw new ArgumentException(nameof(url));

            // The leading slash is trimmed, so /packages/a.nupkg is sent as packages/a.nupkg
            // inside Body<string>.
            var content = new JsonContent(new Body<string>(afterEndpoint.TrimStart('/')));
            var testQuery = !string.IsNullOrEmpty(_testDate) ? ("?testdate=" + _testDate) : default;

            return await SendUpdateServiceAsync(HttpMethod.Post, Url.Combine(endpoint, "packages") + testQuery, content, accept, completionOption, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Downloads the whole body into memory; failures are logged and rethrown.
        /// </summary>
        public async Task<byte[]> DownloadBytes(string url, string? authorization = default, string? accept = default)
        {
            try
            {
                var res = await GetAsync(url, accept).ConfigureAwait(false);
               
                res.EnsureSuccessStatusCode();

                return await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);

            }
            catch (Exception err)
            {
                Serilog.Log.Error(err, $"アップデートサーバーへのアクセス時にエラーが発生しました。");
                throw;
            }
        }

        public async Task DownloadFile(string url, string targetFile, Action<int>? progress, string? authorization = null, string? accept = null)
        {
            try
            {
                // ResponseHeadersRead lets the body be streamed to disk instead of buffered in
                // full first.
                var res = await GetAsync(url, accept, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false);
                res.EnsureSuccessStatusCode();

                using var fs = File.Create(targetFile);
                using var s = await res.Content.ReadAsStreamAsync().ConfigureAwait(false);

                var totalBytes = res.Content.Headers.ContentLength;
                var read = 0;
                var totalReadBytes = 0L;
                // Copies the body in chunks of up to 1 MiB.
                var buffer = new byte[1024 * 1024];
                var lastProgress = 0;

                while ((read = s.Read(buffer, 0, buffer.Length)) > 0)
                {
                    totalReadBytes += read;
                    fs.Write(buffer, 0, read);

                    // Progress is reported only when Content-Length is known and at least 3
                    // percent has passed since the last report; with 10,000,000 bytes total, 4 MiB
                    // read gives (int)41.9 = 41.
                    if (totalBytes.HasValue && progress != null)
                    {
                        var percent = (int)(totalReadBytes * 100.0 / totalBytes);

                        if (percent - lastProgress >= 3)
                        {
                            lastProgress = percent;
                            progress(percent);
                        }
                    }
                }

                // A final 100 is always sent on success, even without Content-Length or after
                // skipped steps.
                progress?.Invoke(100);
            }
            catch (Exception err)
            {
                Serilog.Log.Error(err, $"アップデートサーバーへのアクセス時にエラーが発生しました。");
                throw;
            }
        }

        /// <summary>
        /// Returns the response body as a string; failures are logged and rethrown.
        /// </summary>
        public async Task<string> DownloadString(string url, string? authorization = null, string? accept = null)
        {
            try
            {
                var res = await GetAsync(url, accept).ConfigureAwait(false);
                res.EnsureSuccessStatusCode();

                return await res.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
            catch (Exception err)
            {
                Serilog.Log.Error(err, $"アップデートサーバーへのアクセス時にエラーが発生しました。");
                throw;
            }
        }
    }

    [DebuggerDisplay("AppId = {AppId}, AppName = {AppName}, Version = {Version}, Revision = {Revision}, PublishDate = {PublishDate}, Link = {Link}")]
    class UpdateEntry
    {
        public string? AppId { get; set; }
        public string? AppAlias { get; set; }
        public string? AppName { get; set; }
        public string? Version { get; set; }
        public string? Revision { get; set; }
        public DateTime PublishDate { get; set; }
        public long Size { get; set; }
        public string? Link { get; set; }
    }
}
