/*
 * Runs sign-in and token handling against the shared hub server of the Hub collection. The tests
 * cover the cached token after sign-in, refresh that rotates tokens only when forced, and id_token
 * validation rejecting four kinds of tampering. They also cover sign-out for a second client and
 * parsing of endpoint input. All tests share the fixture's signed-in client, so the test that
 * rotates tokens leaves new ones for the tests that follow.
 */
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TORMETO.Hub.EDoc;
using TORMETO.Hub.Models;
using Xunit;

namespace TORMETO.Hub.Tests;

/// <summary>Sign-in, token refresh through TORMETOHubClient/OpenIdUtility, id_token checks and sign-out.</summary>
[Collection("Hub")]
public class TokenTests
{
	private readonly HubServerFixture m_Hub;

	/// <summary>
	/// Supplied by xUnit from the Hub collection fixture, which is one instance shared by all tests
	/// in the collection.
	/// </summary>
	public TokenTests(HubServerFixture hub) => m_Hub = hub;

	[Fact]
	public void SignIn_CachesValidatedToken_SoTryCreateSucceeds()
	{
		var token = m_Hub.Client.HubClient.Token;
		Assert.True(token.validated);
		Assert.False(string.IsNullOrEmpty(token.nonce));
		Assert.Equal("user1", token.personal.login_name);
		// TryCreate relies on the token cached by the sign-in for this endpoint; after Unautorize
		// it fails, as the sign-out test shows.
		Assert.True(EDocClient.TryCreate(m_Hub.Endpoint, out var client));
		Assert.Equal(m_Hub.Endpoint, client.Endpoint);
	}

	[Fact]
	public async Task RefreshTokenIfNeed_RotatesTokensKeepsNonce_AndOldRefreshTokenIsRefused()
	{
		var hub = m_Hub.Client.HubClient;
		var before = hub.Token;

		// With false as the first argument and a fresh token, nothing is rotated, so the access
		// token stays the same.
		Assert.True(await hub.RefreshTokenIfNeedAsync(false, true, default));
		Assert.Equal(before.access_token, hub.Token.access_token);

		// With true, the tokens rotate: new access and refresh tokens, the same nonce, and an
		// expiry more than 50 minutes ahead.
		Assert.True(await hub.RefreshTokenIfNeedAsync(true, true, default));
		var after = hub.Token;
		Assert.NotEqual(before.access_token, after.access_token);
		Assert.NotEqual(before.refresh_token, after.refresh_token);
		Assert.Equal(before.nonce, after.nonce);
		Assert.True(after.expires > DateTime.Now.AddMinutes(50));
		Assert.Equal("user1", (await m_Hub.Client.GetMeAsync(default)).login_name);

		// The refresh token from before the rotation is refused, so a spent refresh token cannot
		// be used again.
		await Assert.ThrowsAsync<TormetoHubAuthorizationException>(() => OpenIdUtility.RefreshTokenAsync(hub.RootAuth, hub.Issuer, hub.Endpoint, before, default));
	}

	public static TheoryData<string> TamperedCases => new() { "payload", "nonce", "issuer", "audience" };

	[Theory]
	[MemberData(nameof(TamperedCases))]
	public async Task ValidateIdToken_RefusesTamperedOrForeignToken(string tamper)
	{
		var hub = m_Hub.Client.HubClient;
		// A JSON round trip gives a separate copy, so tampering leaves the shared client's token
		// alone. The untampered copy is validated first to show that the baseline passes.
		var token = JsonConvert.DeserializeObject<TokenInfo>(JsonConvert.SerializeObject(hub.Token));
		await OpenIdUtility.ValidateIdTokenAsync(hub.RootAuth, hub.Issuer, token, default);

		var issuer = hub.Issuer;
		switch (tamper)
		{
			case "payload":
				// Changes the sub claim and re-encodes the payload but keeps the old signature, so
				// the signature check must fail.
				var parts = token.id_token.Split('.');
				var claims = JObject.Parse(Encoding.ASCII.GetString(parts[1].FromBase64UrlWithoutPadding()));
				claims["sub"] = "someone-else";
				token.id_token = $"{parts[0]}.{Encoding.UTF8.GetBytes(claims.ToString(Formatting.None)).ToBase64UrlWithoutPadding()}.{parts[2]}";
				break;
			case "nonce": token.nonce = "another-nonce"; break;
			// In the issuer and audience cases the id_token itself is intact, but it is checked
			// against a different issuer or a different client.
			case "issuer": issuer = "http://issuer.invalid"; break;
			case "audience": token.client_id = "another-client"; break;
		}
		await Assert.ThrowsAsync<TormetoHubAuthorizationException>(() => OpenIdUtility.ValidateIdTokenAsync(hub.RootAuth, issuer, token, default));
	}

	[Fact]
	public async Task Unautorize_DropsSignIn()
	{
		// A second sign-in under another host name of the same server keeps the shared token untouched.
		var client = new EDocClient($"http://localhost:{m_Hub.Port}");
		// Signs in through the authorization-code flow, giving up after 60 seconds.
		await client.HubClient.AuthorizationCodeAsync(new CancellationTokenSource(TimeSpan.FromSeconds(60)).Token);
		Assert.True(EDocClient.TryCreate(client.Endpoint, out _));

		// After sign-out the endpoint has no token, so TryCreate fails and calls throw
		// TormetoHubNotAuthorizationException.
		client.HubClient.Unautorize();
		Assert.False(EDocClient.TryCreate(client.Endpoint, out _));
		await Assert.ThrowsAsync<TormetoHubNotAuthorizationException>(() => client.GetMeAsync(default));
	}

	/// <summary>
	/// A bare name expands to a subdomain of the hub's domain, and a URL keeps only its scheme,
	/// host and port. Names with invalid characters and schemes other than http and https are
	/// refused with a null endpoint.
	/// </summary>
	[Theory]
	[InlineData("acme", "https://acme.hub.example")]
	[InlineData("http://127.0.0.1:5080", "http://127.0.0.1:5080")]
	[InlineData("http://127.0.0.1:5080/d/x?y=1", "http://127.0.0.1:5080")]
	[InlineData("bad_name!", null)]
	[InlineData("ftp://host", null)]
	public void TryCreateEndpointUrl_AcceptsSubdomainOrUrl(string input, string expected)
	{
		Assert.Equal(expected is not null, TokenInfo.TryCreateEndpointUrl(input, out var endpoint));
		Assert.Equal(expected, endpoint);
		if (expected is not null)
		{
			// A produced endpoint parses back to itself.
			Assert.True(TokenInfo.TryCreateEndpointUrl(endpoint, out var again));
			Assert.Equal(endpoint, again);
		}
	}
}
