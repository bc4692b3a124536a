using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using TORMETO.FileWatcherLib;
using TORMETO.Hub;
using TORMETO.Hub.EDoc.Models;

namespace TORMETO.UploadClient
{
    /// <summary>
    /// アップロード先ルート フォルダ配下の相対パスとフォルダ ノードの対応を保持し、ないフォルダはサーバーに作成します。
    /// 取得したノードは一定時間キャッシュします (サーバー側で削除・移動されても、期限が切れれば取得し直します)。
    /// </summary>
    internal class EDocFolderDictionary
    {
        private static readonly TimeSpan s_CacheLifetime = TimeSpan.FromMinutes(5);

        private readonly string m_RootNodeId;

        /// <summary>
        /// Keys are case-insensitive and use the platform separator. The empty key is the root
        /// node.
        /// </summary>
        private readonly ConcurrentDictionary<string, (ResponseNode Node, DateTime Expires)> m_Nodes = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 同じフォルダを二重に作成しないよう、作成を直列化します。
        /// </summary>
        private readonly SemaphoreSlim m_Lock = new(1, 1);

        public EDocFolderDictionary(string rootNodeId)
        {
            if (string.IsNullOrEmpty(rootNodeId)) throw new ArgumentNullException(nameof(rootNodeId));
            this.m_RootNodeId = rootNodeId;
        }

        /// <summary>
        /// ルート フォルダからの相対パス (例: 2024\請求書、ルート自身は ".") のフォルダ ノードを取得します。ないフォルダは作成します。
        /// </summary>
        /// <exception cref="FolderNodeDictionaryException">同名のファイルがあるなど、フォルダを用意できませんでした。</exception>
        public async Task<ResponseNode> CreateFolderFromPathIfNeedAsync(string relativePath, CancellationToken cancellationToken)
        {
            // "." segments are dropped and ".." is rejected, so a path can never leave the root
            // folder.
            var names = relativePath.PathSplit().Where(n => n != ".").ToArray();
            if (names.Any(n => n == "..")) throw new FolderNodeDictionaryException($"ルート フォルダの外のパス {relativePath} は指定できません。");

            // For example, ".\2024\請求書" becomes "2024\請求書", and "." alone becomes "", the root.
            var key = string.Join(Path.DirectorySeparatorChar, names);
            // Fast path without the lock. It also covers folders cached by another caller.
            if (this.TryGetCache(key, out var cached)) return cached;

            var client = ClientContext.Default.EDocClient;
            await this.m_Lock.WaitAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                // The root node is cached under the empty key. When there are no names, it is
                // returned as is.
                if (!this.TryGetCache(string.Empty, out var node))
                {
                    node = await client.GetNodeAsync(this.m_RootNodeId, cancellationToken).ConfigureAwait(false);
                    this.SetCache(string.Empty, node);
                }

                for (var i = 0; i < names.Length; i++)
                {
                    // For "2024\請求書", i=0 gives "2024" and i=1 gives "2024\請求書".
                    var path = string.Join(Path.DirectorySeparatorChar, names.Take(i + 1));
                    if (this.TryGetCache(path, out var child))
                    {
                        node = child;
                        continue;
                    }

                    try
                    {
                        // NodeType.both also finds a file with the same name. That file is then
                        // rejected below instead of a folder being created next to it.
                        child = await client.GetRelativePathNodeAsync(this.m_RootNodeId, NodeType.both, path, cancellationToken).ConfigureAwait(false);
                    }
                    catch (TormetoHubException ex) when (ex.StatusCode == HttpStatusCode.NotFound)
                    {
                        // Created under the parent node resolved in the previous step.
                        child = await client.CreateFolderAsync(node.node_id, names[i], cancellationToken).ConfigureAwait(false);
                        Serilog.Log.Information($"フォルダ {child.fullpath} を作成しました。({child.node_id})");
                    }
                    if (child.node_type != NodeType.folder)
                    {
                        throw new FolderNodeDictionaryException($"{child.fullpath} はフォルダではないため、アップロード先にできません。");
                    }

                    this.SetCache(path, child);
                    node = child;
                }
                return node;
            }
            finally
            {
                // Released in finally so a failure or a cancellation does not block later calls.
                this.m_Lock.Release();
            }
        }

        private bool TryGetCache(string key, out ResponseNode node)
        {
            // Expiry uses local DateTime.Now, so a change to the clock moves the expiry too.
            if (this.m_Nodes.TryGetValue(key, out var entry) && entry.Expires > DateTime.Now)
            {
                node = entry.Node;
                return true;
            }
            node = null!;
            return false;
        }

        private void SetCache(string key, ResponseNode node) => this.m_Nodes[key] = (node, DateTime.Now + s_CacheLifetime);
    }
}
