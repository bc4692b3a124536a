/*
 * Wraps the Hub eDoc REST API for nodes (files and folders), uploads, the signed-in user and the
 * active app license. Each public API method builds a path relative to /api/edoc/v1 and passes it
 * to SendAsync. SendAsync sends it through the one HubClient created in the constructor and parses
 * the body as JSON. Node results then go through ToNode, which gives a ResponseFile when node_type
 * is file and a ResponseNode otherwise. TryCreate builds a client only when a token for the
 * endpoint is already cached, and CreateNodeUrl and UrlToNodeId convert between node IDs and
 * browser URLs under /d/.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using TORMETO.Hub.EDoc.Models;
using TORMETO.Hub.Models;

namespace TORMETO.Hub.EDoc
{
    /// <summary>
    /// Hub の電子文書 (eDoc) API のクライアント。
    /// </summary>
    [DebuggerDisplay("Endpoint = {Endpoint}")]
    public class EDocClient
    {
        /// <summary>eDoc API のパス。</summary>
        private const string ApiPath = "/api/edoc/v1";

        /// <summary>ブラウザーでノードを開く URL のパス。</summary>
        private const string NodeUrlPath = "/d/";

        #region 初期化

        /// <summary>指定されたエンドポイントの EDocClient を初期化します。</summary>
        /// <param name="endpoint">Hub のエンドポイント URL (またはサブドメイン)。</param>
        public EDocClient(string endpoint)
            : this(endpoint, null, null)
        {
        }

        /// <summary>指定されたエンドポイントの EDocClient を初期化します。</summary>
        /// <param name="endpoint">Hub のエンドポイント URL (またはサブドメイン)。</param>
        /// <param name="callerAppId">呼び出し元アプリケーション ID。null ならば既定値。</param>
        /// <param name="userAgent">User-Agent。null ならば既定値。</param>
        public EDocClient(string endpoint, string callerAppId, string userAgent)
        {
            // Every request and the Endpoint property go through this one HubClient, so the URLs
            // built below start with whatever endpoint string it exposes rather than the raw
            // constructor argument.
            this.HubClient = new TORMETOHubClient(endpoint, callerAppId, userAgent);
        }

        /// <summary>サインイン済み (トークンがキャッシュされている) ならば、指定されたエンドポイントの EDocClient を作成します。</summary>
        /// <param name="endpoint">Hub のエンドポイント URL。</param>
        /// <param name="client">作成された EDocClient。</param>
        /// <returns>作成できたならば true。</returns>
        public static bool TryCreate(string endpoint, [NotNullWhen(true)] out EDocClient client)
        {
            // The out value must be set on every path; leaving it null matches the
            // NotNullWhen(true) contract for the false returns.
            client = null;
            // A null endpoint is passed on as an empty string. Failing to form an endpoint URL and
            // finding no cached token for the configured ClientId both end in false, and the token
            // lookup is skipped when the URL fails.
            if (!TokenInfo.TryCreateEndpointUrl(endpoint ?? string.Empty, out var url) || TokenInfo.Get(Settings.Default.ClientId, url) is null)
            {
                return false;
            }
            // Built from the URL that TryCreateEndpointUrl produced, not the raw argument, with
            // the default caller application ID and User-Agent.
            client = new EDocClient(url);
            return true;
        }

        /// <summary>認証・トークン管理を行う Hub クライアントを取得します。</summary>
        public TORMETOHubClient HubClient { get; }

        /// <summary>Hub のエンドポイント URL を取得します。</summary>
        public string Endpoint => this.HubClient.Endpoint;

        #endregion

        #region ノードの URL

        /// <summary>指定されたノードをブラウザーで開く URL を作成します。</summary>
        public string CreateNodeUrl(string nodeId)
            => Url.Combine(this.Endpoint, NodeUrlPath, Uri.EscapeDataString(nodeId ?? throw new ArgumentNullException(nameof(nodeId))));

        /// <summary><see cref="CreateNodeUrl(string)"/> で作成された URL からノードの ID を取り出します。</summary>
        /// <returns>ノードの ID。ノードの URL でなければ null。</returns>
        public static string UrlToNodeId(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || !uri.AbsolutePath.StartsWith(NodeUrlPath, StringComparison.Ordinal))
            {
                return null;
            }
            // Continuing the example, the remainder after /d/ is a%20b/, and the trailing slash is
            // trimmed to give a%20b.
            var id = uri.AbsolutePath.Substring(NodeUrlPath.Length).TrimEnd('/');
            // An empty ID (a bare /d/) or one that still contains a slash (such as /d/a/b) is not
            // a node URL. Otherwise unescaping reverses CreateNodeUrl, turning a%20b into "a b".
            return id.Length == 0 || id.Contains('/') ? null : Uri.UnescapeDataString(id);
        }

        #endregion

        #region API

        /// <summary>サインインしているユーザーの情報を取得します。</summary>
        public async Task<ResponseSimpleUser> GetMeAsync(CancellationToken cancellationToken)
            => (await this.SendAsync(HttpMethod.Get, "/me", null, cancellationToken).ConfigureAwait(false)).ToObject<ResponseSimpleUser>();

        /// <summary>ルート フォルダ (個人フォルダ・共有フォルダ) の一覧を取得します。</summary>
        public async Task<IReadOnlyList<ResponseNode>> GetRootNodesAsync(CancellationToken cancellationToken)
            => (await this.SendAsync(HttpMethod.Get, "/nodes", null, cancellationToken).ConfigureAwait(false)).Select(ToNode).ToList();

        /// <summary>指定されたノードを取得します。</summary>
        public async Task<ResponseNode> GetNodeAsync(string nodeId, CancellationToken cancellationToken)
            => ToNode(await this.SendAsync(HttpMethod.Get, $"/nodes/{Uri.EscapeDataString(nodeId)}", null, cancellationToken).ConfigureAwait(false));

        /// <summary>指定されたフォルダの子ノードの一覧を取得します。</summary>
        public async Task<IReadOnlyList<ResponseNode>> GetChildNodesAsync(string nodeId, NodeType nodeType, CancellationToken cancellationToken)
            => (await this.SendAsync(HttpMethod.Get, $"/nodes/{Uri.EscapeDataString(nodeId)}/children?node_type={nodeType}", null, cancellationToken).ConfigureAwait(false)).Select(ToNode).ToList();

        /// <summary>指定されたルート ノードからの相対パス (区切り文字は \ または /) にあるノードを取得します。</summary>
        /// <exception cref="TormetoHubException">ノードが見つかりません。</exception>
        public async Task<ResponseNode> GetRelativePathNodeAsync(string rootNodeId, NodeType nodeType, string relativePath, CancellationToken cancellationToken)
        {
            // Splits on both separators and drops empty and "." segments, so \A\.\B//c.pdf becomes
            // A/B/c.pdf and a null path becomes an empty string; ".." segments are kept as
            // written.
            var path = string.Join("/", (relativePath ?? string.Empty).Split('\\', '/').Where(name => name.Length > 0 && name != "."));
            // The node type goes into the query by enum name (file, folder or both). The whole
            // joined path is escaped as one query value, so its slashes are sent as %2F.
            return ToNode(await this.SendAsync(HttpMethod.Get, $"/nodes/{Uri.EscapeDataString(rootNodeId)}/path?node_type={nodeType}&path={Uri.EscapeDataString(path)}", null, cancellationToken).ConfigureAwait(false));
        }

        /// <summary>指定されたフォルダの下にフォルダを作成します。</summary>
        /// <exception cref="TormetoHubConflictException">同名のノードがすでにあります。</exception>
        public async Task<ResponseNode> CreateFolderAsync(string parentNodeId, string name, CancellationToken cancellationToken)
            => ToNode(await this.SendAsync(HttpMethod.Post, $"/nodes/{Uri.EscapeDataString(parentNodeId)}/folders", new JsonContent(new JObject { ["name"] = name }), cancellationToken).ConfigureAwait(false));

        /// <summary>指定されたフォルダにファイルをアップロードします。</summary>
        /// <param name="parentNodeId">アップロード先フォルダのID。</param>
        /// <param name="fileName">ファイル名。</param>
        /// <param name="stream">ファイルの内容 (現在位置から末尾まで送信し、送信後に閉じます)。</param>
        /// <param name="overwrite">同名のファイルがあるときの動作。</param>
        /// <param name="progress">送信済みバイト数の通知先。</param>
        /// <param name="cancellationToken">キャンセル トークン。</param>
        /// <returns>ファイル ノード、ブラウザーで開く URL、サーバーと同一の内容のため保存しなかったならば true。</returns>
        /// <exception cref="TormetoHubConflictException"><paramref name="overwrite"/> が skip で同名のファイルがあります。</exception>
        public async Task<(ResponseFile node, string remoteUrl, bool skip)> UploadAsync(string parentNodeId, string fileName, Stream stream, Overwrite overwrite, IProgress<long> progress, CancellationToken cancellationToken)
        {
            var content = new ProgressableStreamContent(stream, progress, cancellationToken);
            // The file bytes are sent raw as the body, so the content type is octet-stream and the
            // file name travels in the query instead.
            content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            // The overwrite mode is sent by its enum name, for example overwrite=rename.
            var json = await this.SendAsync(HttpMethod.Post, $"/nodes/{Uri.EscapeDataString(parentNodeId)}/files?name={Uri.EscapeDataString(fileName)}&overwrite={overwrite}", content, cancellationToken).ConfigureAwait(false);
            // The response object holds the node under "node" and a "skipped" flag. A missing node
            // makes ToNode return null and a non-file node fails the cast; both become an
            // invalid-response error.
            var node = ToNode(json["node"]) as ResponseFile ?? throw new TormetoHubInvalidResponseException();
            // The browser URL is derived locally from the node ID rather than read from the
            // response.
            return (node, this.CreateNodeUrl(node.node_id), json.Value<bool>("skipped"));
        }

        /// <summary>指定されたノードを別のフォルダに移動します。</summary>
        public async Task<ResponseNode> MoveNodeAsync(string nodeId, string toParentNodeId, CancellationToken cancellationToken)
            => ToNode(await this.SendAsync(HttpMethod.Post, $"/nodes/{Uri.EscapeDataString(nodeId)}/move", new JsonContent(new JObject { ["to_parent_node_id"] = toParentNodeId }), cancellationToken).ConfigureAwait(false));

        /// <summary>指定されたノードの名前・ユーザー定義プロパティを変更します。</summary>
        public async Task<ResponseNode> PatchNodeAsync(string nodeId, RequestPatchNode request, CancellationToken cancellationToken)
            => ToNode(await this.SendAsync(HttpMethod.Patch, $"/nodes/{Uri.EscapeDataString(nodeId)}", new JsonContent((object)request), cancellationToken).ConfigureAwait(false));

        /// <summary>指定されたファイル ノードの証憑種類を設定します。</summary>
        public async Task<ResponseNode> PutNodeVoucherTypeAsync(string nodeId, VoucherType voucherType, CancellationToken cancellationToken)
            => ToNode(await this.SendAsync(HttpMethod.Put, $"/nodes/{Uri.EscapeDataString(nodeId)}/voucher_type", new JsonContent(new JObject { ["voucher_type"] = voucherType?.Value }), cancellationToken).ConfigureAwait(false));

        /// <summary>サインインしているユーザーの有効なアプリライセンスを取得します。</summary>
        public async Task<ResponseUserGetAppLicenseItem> GetActiveAppLicenseItemAync(CancellationToken cancellationToken)
            => (await this.SendAsync(HttpMethod.Get, "/user/app_licenses/active", null, cancellationToken).ConfigureAwait(false)).ToObject<ResponseUserGetAppLicenseItem>();

        #endregion

        #region 内部処理

        /// <summary>eDoc API に要求を送信し、応答の JSON を返します。</summary>
        private async Task<JToken> SendAsync(HttpMethod method, string path, HttpContent content, CancellationToken cancellationToken)
        {
            using var request = new HttpRequestMessage(method, this.Endpoint + ApiPath + path) { Content = content };
            using var res = await this.HubClient.SendAsync(request, cancellationToken).ConfigureAwait(false);
            try
            {
                return await res.Content.ReadAsJsonAsync().ConfigureAwait(false);
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                // Any failure reading or parsing the body, except cancellation, is rethrown as
                // TormetoHubInvalidResponseException with the cause kept as the inner exception,
                // so cancellation still reaches callers unchanged.
                throw new TormetoHubInvalidResponseException(innerException: ex);
            }
        }

        /// <summary>ノードの JSON を、ファイルならば <see cref="ResponseFile"/>、それ以外は <see cref="ResponseNode"/> に変換します。</summary>
        private static ResponseNode ToNode(JToken json)
            => json?.Value<string>("node_type") == nameof(NodeType.file) ? json.ToObject<ResponseFile>() : json?.ToObject<ResponseNode>();

        #endregion
    }
}
