/*
 * Runs EDocClient against the shared Hub test server. Most tests first create their own folder
 * with a unique GUID name under a root node, so they can share one server without name clashes.
 * Each test then checks one operation the upload tool relies on: lookup by relative path, upload
 * under each overwrite mode and the storage quota, moving, renaming with properties, voucher
 * types, and licence capacity.
 */
using System.Security.Cryptography;
using System.Text;
using TORMETO.Hub.EDoc.Models;
using Xunit;

namespace TORMETO.Hub.Tests;

/// <summary>One test per eDoc operation the upload tool uses, through EDocClient against the Hub test server.</summary>
[Collection("Hub")]
public class EDocClientTests
{
	private readonly HubServerFixture m_Hub;
	private readonly EDoc.EDocClient m_Client;
	private readonly CancellationToken m_Ct = CancellationToken.None;

	public EDocClientTests(HubServerFixture hub)
	{
		m_Hub = hub;
		m_Client = hub.Client;
	}

	/// <summary>
	/// Single throws unless exactly one root has the namespace ("shared" or "my" here). The new
	/// folder is named by a hyphen-free GUID, so every call yields an empty folder that nothing
	/// else touches.
	/// </summary>
	private async Task<ResponseNode> NewFolderAsync(string ns = "shared")
	{
		var root = (await m_Client.GetRootNodesAsync(m_Ct)).Single(n => n.@namespace == ns);
		return await m_Client.CreateFolderAsync(root.node_id, Guid.NewGuid().ToString("N"), m_Ct);
	}

	/// <summary>
	/// Wraps the UTF-8 bytes in a fresh stream; "hello" is 5 bytes, which is the progress value the
	/// upload test expects.
	/// </summary>
	private static MemoryStream Text(string s) => new(Encoding.UTF8.GetBytes(s));

	[Fact]
	public async Task GetMe_ReturnsSignedInUser()
	{
		var me = await m_Client.GetMeAsync(m_Ct);
		Assert.Equal("user1", me.login_name);
		Assert.False(string.IsNullOrEmpty(me.user_id));
	}

	[Fact]
	public async Task CreateFolder_ThenFoundByRelativePath_OnlyForItsNodeType()
	{
		var top = await NewFolderAsync();
		var sub = await m_Client.CreateFolderAsync(top.node_id, "月次", m_Ct);

		var found = await m_Client.GetRelativePathNodeAsync(top.node_id, NodeType.folder, @"月次", m_Ct);
		Assert.Equal(sub.node_id, found.node_id);
		Assert.Equal("月次", found.path.Last().name);
		// A "." path resolves to the start node itself when either node type is accepted.
		Assert.Equal(top.node_id, (await m_Client.GetRelativePathNodeAsync(top.node_id, NodeType.both, ".", m_Ct)).node_id);
		// The same name asked for as a file must fail, because the lookup matches on node type as
		// well as name.
		await Assert.ThrowsAnyAsync<TormetoHubException>(() => m_Client.GetRelativePathNodeAsync(top.node_id, NodeType.file, "月次", m_Ct));
		await Assert.ThrowsAsync<TormetoHubConflictException>(() => m_Client.CreateFolderAsync(top.node_id, "月次", m_Ct));
	}

	[Fact]
	public async Task Upload_NewFile_ReturnsFileNodeWithHashAndUrl_AndIdenticalIsSkipped()
	{
		var folder = await NewFolderAsync();
		// SyncProgress writes this synchronously, so it holds the last reported byte count once
		// UploadAsync returns.
		long reported = 0;
		var (node, url, skip) = await m_Client.UploadAsync(folder.node_id, "a.txt", Text("hello"), Overwrite.overwrite, new SyncProgress(v => reported = v), m_Ct);

		Assert.False(skip);
		Assert.Equal(5, reported);
		// The node hash is the lowercase hex SHA-512 of the uploaded bytes.
		Assert.Equal(Convert.ToHexString(SHA512.HashData(Encoding.UTF8.GetBytes("hello"))).ToLowerInvariant(), node.hash);
		// The returned URL lies under the endpoint's "/d/" path and maps back to the same node id.
		Assert.Equal(node.node_id, EDoc.EDocClient.UrlToNodeId(url));
		Assert.StartsWith(m_Hub.Endpoint + "/d/", url);
		Assert.IsType<ResponseFile>(await m_Client.GetNodeAsync(node.node_id, m_Ct));

		// Same name and same content with Overwrite.skip is not a conflict: it returns skip = true
		// and the existing node.
		var again = await m_Client.UploadAsync(folder.node_id, "a.txt", Text("hello"), Overwrite.skip, null, m_Ct);
		Assert.True(again.skip);
		Assert.Equal(node.node_id, again.node.node_id);
	}

	[Fact]
	public async Task Upload_ExistingNameWithOtherContent_FollowsOverwrite()
	{
		var folder = await NewFolderAsync();
		var first = (await m_Client.UploadAsync(folder.node_id, "b.txt", Text("1"), Overwrite.overwrite, null, m_Ct)).node;

		var overwritten = (await m_Client.UploadAsync(folder.node_id, "b.txt", Text("2"), Overwrite.overwrite, null, m_Ct)).node;
		// Overwriting keeps the node id and raises the version from 1 to 2.
		Assert.Equal(first.node_id, overwritten.node_id);
		Assert.Equal(2, overwritten.version);

		var renamed = (await m_Client.UploadAsync(folder.node_id, "b.txt", Text("3"), Overwrite.rename, null, m_Ct)).node;
		// Rename inserts " (1)" before the extension when "b.txt" is taken.
		Assert.Equal("b (1).txt", renamed.name);

		// Unlike the identical-content case, skip with differing content raises a conflict.
		await Assert.ThrowsAsync<TormetoHubConflictException>(() => m_Client.UploadAsync(folder.node_id, "b.txt", Text("4"), Overwrite.skip, null, m_Ct));
	}

	[Fact]
	public async Task Upload_OverQuota_IsDeniedAndNothingStored()
	{
		var folder = await NewFolderAsync();
		var ex = await Assert.ThrowsAsync<TormetoHubAccessDeniedException>(() =>
			m_Client.UploadAsync(folder.node_id, "big.bin", new MemoryStream(new byte[HubServerFixture.Capacity + 1]), Overwrite.overwrite, null, m_Ct));
		Assert.Equal("StorageLimitExceeded", ex.Code);
		// The failed lookup afterwards shows the refused upload left no file behind.
		await Assert.ThrowsAnyAsync<TormetoHubException>(() => m_Client.GetRelativePathNodeAsync(folder.node_id, NodeType.file, "big.bin", m_Ct));
	}

	[Fact]
	public async Task MoveNode_ChangesParentAndFullPath()
	{
		var from = await NewFolderAsync();
		var to = await NewFolderAsync();
		var file = (await m_Client.UploadAsync(from.node_id, "c.txt", Text("c"), Overwrite.overwrite, null, m_Ct)).node;

		var moved = await m_Client.MoveNodeAsync(file.node_id, to.node_id, m_Ct);
		Assert.Equal(to.node_id, moved.parent_node_id);
		// The moved file's full path is the target folder's path joined with "/c.txt".
		Assert.Equal(to.fullpath + "/c.txt", moved.fullpath);
		Assert.IsType<ResponseFile>(moved);
	}

	[Fact]
	public async Task PatchNode_RenamesAndSetsUserProperties()
	{
		var folder = await NewFolderAsync();
		var file = (await m_Client.UploadAsync(folder.node_id, "d.txt", Text("d"), Overwrite.overwrite, null, m_Ct)).node;

		await m_Client.PatchNodeAsync(file.node_id, new RequestPatchNode { name = "e.txt", properties = new() { ["取引先"] = "A社" } }, m_Ct);
		var node = await m_Client.GetNodeAsync(file.node_id, m_Ct);
		Assert.Equal("e.txt", node.name);
		Assert.Equal("A社", node.properties["取引先"]);
	}

	[Fact]
	public async Task PutNodeVoucherType_SetsSharedFile_RefusesPersonalFile()
	{
		var shared = (await m_Client.UploadAsync((await NewFolderAsync()).node_id, "f.pdf", Text("f"), Overwrite.overwrite, null, m_Ct)).node;
		var node = (ResponseFile)await m_Client.PutNodeVoucherTypeAsync(shared.node_id, new VoucherType("invoice"), m_Ct);
		Assert.Equal(new VoucherType("invoice"), node.voucher_type);

		// A folder under the "my" root gives a file in the personal namespace, which the voucher
		// call below must refuse.
		var personal = (await m_Client.UploadAsync((await NewFolderAsync("my")).node_id, "g.pdf", Text("g"), Overwrite.overwrite, null, m_Ct)).node;
		Assert.Equal("my", personal.@namespace);
		await Assert.ThrowsAnyAsync<TormetoHubException>(() => m_Client.PutNodeVoucherTypeAsync(personal.node_id, new VoucherType("invoice"), m_Ct));
	}

	[Fact]
	public async Task GetActiveAppLicenseItem_ReportsCapacityAndFreeSpace()
	{
		var licence = await m_Client.GetActiveAppLicenseItemAync(m_Ct);
		Assert.Equal(HubServerFixture.Capacity, licence.capacity_disk_size);
		// Free space must lie between 0 and the reported capacity, inclusive.
		Assert.InRange(licence.free_disk_size, 0, licence.capacity_disk_size);
	}

	/// <summary>Reports synchronously (Progress&lt;T&gt; would post to the thread pool).</summary>
	private sealed class SyncProgress(Action<long> report) : IProgress<long>
	{
		public void Report(long value) => report(value);
	}
}
