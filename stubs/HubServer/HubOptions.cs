// Settings of the Hub stand-in (command line: --Hub:Name value).
namespace HubServer;

/// <summary>The tenant, its one user and its licence.</summary>
public sealed class HubOptions
{
	public string ClientId { get; set; } = "edoc-upload-tool";
	public string? Issuer { get; set; }
	public int AccessTokenLifetime { get; set; } = 3600;
	public string UserId { get; set; } = "u-0001";
	public string LoginName { get; set; } = "user1";
	public string UserName { get; set; } = "User One";
	public string CompanyName { get; set; } = "Example Co.";
	public long CapacityDiskSize { get; set; } = 10L * 1024 * 1024 * 1024;
	public DateTime LicenseEnd { get; set; } = DateTime.MaxValue;
}
