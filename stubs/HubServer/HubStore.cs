// Stand-in for the Hub eDoc storage: folders and files (with their bytes, SHA-512 hash, version, user-defined
// properties and voucher type) kept in memory, plus the licence quota. One personal ("my") and one shared root.
using System.Security.Cryptography;

namespace HubServer;

/// <summary>An error the API returns as JSON {code, message}.</summary>
public sealed class HubError(int status, string code, string message) : Exception(message)
{
	public int Status { get; } = status;
	public string Code { get; } = code;
}

/// <summary>A folder or file.</summary>
public sealed class Node
{
	public required string Id { get; init; }
	public string? ParentId { get; set; }
	public required string Name { get; set; }
	public required string Namespace { get; init; }
	public bool IsFolder { get; init; }
	public byte[] Data { get; set; } = Array.Empty<byte>();
	public string Hash { get; set; } = "";
	public int Version { get; set; }
	public string? VoucherType { get; set; }
	public Dictionary<string, string> Properties { get; } = new();
}

/// <summary>All nodes; every method runs under one lock.</summary>
public sealed class HubStore
{
	private readonly Dictionary<string, Node> m_Nodes = new();
	private readonly HubOptions m_Options;

	public HubStore(HubOptions options)
	{
		m_Options = options;
		foreach (var ns in new[] { "my", "shared" })
			m_Nodes[ns + "-root"] = new Node { Id = ns + "-root", Name = ns == "my" ? "My" : "Shared", Namespace = ns, IsFolder = true };
	}

	public long UsedSize { get { lock (m_Nodes) return m_Nodes.Values.Sum(n => (long)n.Data.Length); } }

	public IEnumerable<object> Roots() { lock (m_Nodes) return m_Nodes.Values.Where(n => n.ParentId is null).Select(ToJson).ToList(); }

	public object Get(string id) { lock (m_Nodes) return ToJson(Find(id)); }

	public IEnumerable<object> Children(string id, string? nodeType)
	{
		lock (m_Nodes) return ChildrenOf(Find(id)).Where(n => Matches(n, nodeType)).Select(ToJson).ToList();
	}

	/// <summary>The node at a "/"-separated path below a root node.</summary>
	public object ByPath(string rootId, string? path, string? nodeType)
	{
		lock (m_Nodes)
		{
			var node = Find(rootId);
			foreach (var name in (path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries))
				node = ChildrenOf(node).FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase))
					?? throw new HubError(404, "NodeNotFound", $"'{path}' が見つかりません。");
			return Matches(node, nodeType) ? ToJson(node) : throw new HubError(404, "NodeNotFound", $"'{path}' が見つかりません。");
		}
	}

	public object CreateFolder(string parentId, string? name)
	{
		lock (m_Nodes)
		{
			var parent = Folder(parentId);
			CheckName(parent, name, null);
			var node = new Node { Id = NewId(), ParentId = parent.Id, Name = name!, Namespace = parent.Namespace, IsFolder = true };
			m_Nodes[node.Id] = node;
			return ToJson(node);
		}
	}

	/// <summary>Stores a file; returns the node and whether it was skipped as identical.</summary>
	public object Upload(string parentId, string? name, string? overwrite, byte[] data)
	{
		lock (m_Nodes)
		{
			var parent = Folder(parentId);
			if (overwrite is not ("overwrite" or "rename" or "skip"))
				throw new HubError(400, "InvalidParameter", "overwrite が不正です。");
			var hash = Convert.ToHexString(SHA512.HashData(data)).ToLowerInvariant();
			var existing = ChildrenOf(parent).FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
			if (existing is { IsFolder: false } && existing.Hash == hash)
				return new { node = ToJson(existing), skipped = true };
			if (existing is not null && overwrite == "rename")
			{
				var (stem, ext) = (Path.GetFileNameWithoutExtension(name!), Path.GetExtension(name!));
				name = Enumerable.Range(1, int.MaxValue).Select(i => $"{stem} ({i}){ext}").First(n => !ChildrenOf(parent).Any(c => string.Equals(c.Name, n, StringComparison.OrdinalIgnoreCase)));
				existing = null;
			}
			if (existing is not null && (overwrite == "skip" || existing.IsFolder))
				throw new HubError(409, "NodeAlreadyExists", $"'{name}' はすでに存在します。");
			if (existing is null)
				CheckName(parent, name, null);
			if (UsedSize - (existing?.Data.Length ?? 0) + data.Length > m_Options.CapacityDiskSize)
				throw new HubError(403, "StorageLimitExceeded", "ディスク容量が不足しています。");

			var node = existing ?? new Node { Id = NewId(), ParentId = parent.Id, Name = name!, Namespace = parent.Namespace };
			node.Data = data;
			node.Hash = hash;
			node.Version++;
			m_Nodes[node.Id] = node;
			return new { node = ToJson(node), skipped = false };
		}
	}

	public object Move(string id, string? toParentId)
	{
		lock (m_Nodes)
		{
			var node = Find(id);
			var to = Folder(toParentId ?? "");
			if (node.ParentId is null || Ancestors(to).Any(a => a.Id == node.Id))
				throw new HubError(400, "InvalidParameter", "このフォルダには移動できません。");
			if (to.Namespace != node.Namespace)
				throw new HubError(400, "InvalidParameter", "別の名前空間には移動できません。");
			CheckName(to, node.Name, node);
			node.ParentId = to.Id;
			return ToJson(node);
		}
	}

	public object Patch(string id, string? name, Dictionary<string, string>? properties)
	{
		lock (m_Nodes)
		{
			var node = Find(id);
			if (name is not null)
			{
				if (node.ParentId is null) throw new HubError(400, "InvalidParameter", "ルート フォルダの名前は変更できません。");
				CheckName(Find(node.ParentId), name, node);
				node.Name = name;
			}
			foreach (var (key, value) in properties ?? new())
				node.Properties[key] = value;
			return ToJson(node);
		}
	}

	public object PutVoucherType(string id, string? voucherType)
	{
		lock (m_Nodes)
		{
			var node = Find(id);
			if (node.IsFolder || node.Namespace == "my")
				throw new HubError(400, "InvalidNodeType", "証憑種類は共有フォルダのファイルにのみ設定できます。");
			node.VoucherType = string.IsNullOrEmpty(voucherType) ? throw new HubError(400, "InvalidParameter", "voucher_type が必要です。") : voucherType;
			return ToJson(node);
		}
	}

	private Node Find(string id) => m_Nodes.TryGetValue(id, out var n) ? n : throw new HubError(404, "NodeNotFound", $"ノード {id} が見つかりません。");

	private Node Folder(string id) => Find(id) is { IsFolder: true } f ? f : throw new HubError(400, "InvalidNodeType", "フォルダではありません。");

	private IEnumerable<Node> ChildrenOf(Node folder) => m_Nodes.Values.Where(n => n.ParentId == folder.Id);

	private List<Node> Ancestors(Node node)
	{
		var list = new List<Node>();
		for (Node? n = node; n is not null; n = n.ParentId is null ? null : m_Nodes[n.ParentId])
			list.Insert(0, n);
		return list;
	}

	private void CheckName(Node parent, string? name, Node? self)
	{
		if (string.IsNullOrWhiteSpace(name) || name is "." or ".." || name.IndexOfAny(new[] { '/', '\\' }) >= 0)
			throw new HubError(400, "InvalidName", $"'{name}' は名前に使用できません。");
		if (ChildrenOf(parent).Any(c => c != self && string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)))
			throw new HubError(409, "NodeAlreadyExists", $"'{name}' はすでに存在します。");
	}

	private static bool Matches(Node n, string? nodeType)
		=> nodeType switch { "file" => !n.IsFolder, "folder" => n.IsFolder, _ => true };

	private static string NewId() => Guid.NewGuid().ToString("N");

	private object ToJson(Node n)
	{
		var path = Ancestors(n);
		var json = new Dictionary<string, object?>
		{
			["node_id"] = n.Id, ["parent_node_id"] = n.ParentId, ["name"] = n.Name, ["namespace"] = n.Namespace,
			["node_type"] = n.IsFolder ? "folder" : "file",
			["fullpath"] = "/" + string.Join("/", path.Select(p => p.Name)),
			["path"] = path.Select(p => new { node_id = p.Id, name = p.Name }).ToList(),
			["properties"] = new Dictionary<string, string>(n.Properties),
		};
		if (!n.IsFolder)
		{
			json["version"] = n.Version;
			json["size"] = n.Data.Length;
			json["hash"] = n.Hash;
			json["voucher_type"] = n.VoucherType;
		}
		return json;
	}
}
